using System;
using System.Collections.Generic;

namespace SolriLia.CommonLibrary 
{
	/// <summary>
	/// Attribute to mark a class as being unique. After the first load-operation,
	/// the object will be put in the reference dictionary, so all following
	/// references can be found.
	/// </summary>
	public class UniqueNameAttribute : Attribute 
	{
		/// <summary>
		/// Public constructor.
		/// </summary>
		public UniqueNameAttribute() 
		{
		}
	}

  /// <summary>
  /// Attribute to mark a normal property (get and set methods) as being serializable. Only applies if
  /// SerializeOnlyMarkedAsSerializable = true
  /// </summary>
  public class SerializeThisPropertyAttribute : Attribute 
  {
    /// <summary>
    /// Public constructor.
    /// </summary>
    public SerializeThisPropertyAttribute() 
    {
    }
  }

	/// <summary>
	/// Attribute to mark a property as being listable, i.e.
	/// offering a "get" method that returns an IList.
	/// </summary>
	public class SerializeAsNestedAttribute : Attribute 
	{
		/// <summary>
		/// Public constructor.
		/// </summary>
		public SerializeAsNestedAttribute() 
		{
		}
	}

	/// <summary>
	/// Attribute to mark a property as being saved as an object, i.e.
	/// it is not marked "unique" but should be saved anyway.
	/// </summary>
	public class SerializeAsObjectAttribute : Attribute 
	{
		/// <summary>
		/// Public constructor.
		/// </summary>
		public SerializeAsObjectAttribute() 
		{
		}
	}
	/// <summary>
	/// Attribute to explicitly forbid serialization of a property.
	/// </summary>
	public class DoNotSerializeAttribute : Attribute 
	{
		/// <summary>
		/// Public constructor.
		/// </summary>
		public DoNotSerializeAttribute() 
		{
		}
	}

	/// <summary>
	/// Attribute to mark a property as being loaded from a different type
	/// for a given version range.
	/// </summary>
	public class ChangedTypeAttribute : Attribute 
	{
		/// <summary>
		/// The range FromVersion..ToVersion is inclusive at both ends and is compared with
		/// Serialization.Version when a property is loaded.
		/// </summary>
		private string oldType;
		/// <summary>
		/// If several attributes on one property match the version, Serialization uses the first
		/// one that GetCustomAttributes returns.
		/// </summary>
		private int fromVersion;
		private int toVersion;
		/// <summary>
		/// Return previous type.
		/// </summary>
		public string OldType 
		{
			get 
			{
				return oldType;
			}
		}
		/// <summary>
		/// Read property value with old type from this version.
		/// </summary>
		public int FromVersion 
		{
			get 
			{
				return fromVersion;
			}
		}
		/// <summary>
		/// Read property value with old type up to this version.
		/// </summary>
		public int ToVersion
		{
			get 
			{
				return toVersion;
			}
		}
		/// <summary>
		/// Mark a serialized strucure with versioning information.
		/// </summary>
		/// <param name="oldType">Name of the type the property had in those versions.</param>
		/// <param name="fromVersion">Version from which this version is valid.</param>
		/// <param name="toVersion">Version up to which this version is valid.</param>
		public ChangedTypeAttribute(string oldType, int fromVersion, int toVersion) {
			// oldType is resolved with Type.GetType, so it must be a name that call can resolve.
			// The value read is converted to the current property type with Convert.ChangeType.
			this.oldType = oldType;
			this.fromVersion = fromVersion;
			this.toVersion = toVersion;
		}
	}

}
