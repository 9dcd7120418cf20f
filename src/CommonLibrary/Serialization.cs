using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SolriLia.CommonLibrary
{
  /// <summary>
  /// This class handles serialization of persistent objects.
  /// </summary>
  public class Serialization
  {
    /// <summary>
    /// Keys have the form "FullTypeName&amp;&amp;Name". Entries are added only by LoadObject for
    /// types with UniqueNameAttribute, and entries stay across loads made with this instance.
    /// </summary>
    private Dictionary<string, object> loadedObjects = new Dictionary<string,object>();
    public Dictionary<string, object> LoadedObjects
    {
      get { return loadedObjects; }
    }
    /// <summary>
    /// Filled while saving links, and used by LoadObjLink as a fallback. A link therefore resolves
    /// when one instance both saves and loads.
    /// </summary>
    private Dictionary<string, object> linkedObjects = new Dictionary<string,object>();

    private bool serializeOnlyMarkedAsSerializable = false;
    public bool SerializeOnlyMarkedAsSerializable
    {
      get
      {
        return serializeOnlyMarkedAsSerializable;
      }
      set
      {
        serializeOnlyMarkedAsSerializable = value;
      }
    }

    private int version = 0;
    public int Version
    {
      get { return version; }
      set { version = value; }
    }

    /// <summary>
    /// Creates a complete copy of the passed object.
    /// All contained objects are also copied.
    /// </summary>
    /// <param name="obj">Object to copy</param>
    /// <returns>Copied object.</returns>
    static public object MakeCopy(object obj)
    {
      return MakeCopy(obj, false);
    }

    /// <summary>
    /// Creates a complete copy of the passed object.
    /// All contained objects are also copied.
    /// </summary>
    /// <param name="obj">Object to copy</param>
    /// <param name="serializeOnlyMarkedAsSerializable">Only serialize attributes that are marked as serializable</param>
    /// <returns>Copied object.</returns>
    static public object MakeCopy(object obj, bool serializeOnlyMarkedAsSerializable)
    {
      // One instance saves and loads. Objects saved as links are recorded in linkedObjects, so the
      // copy refers to the same shared objects instead of duplicating them.
      Serialization ser = new Serialization();
      ser.SerializeOnlyMarkedAsSerializable = serializeOnlyMarkedAsSerializable;
      Stream s = new MemoryStream();
      BinaryWriter sw = new BinaryWriter(s);
      ser.SaveObject(obj, sw);
      s.Seek(0, SeekOrigin.Begin);
      BinaryReader sr = new BinaryReader(s);
      // typeof(object) as the base type accepts any stored type.
      object result = ser.LoadObject(sr, typeof(object));
      s.Close();
      return result;
    }

    /// <summary>
    /// Saves a reference to an object. The link consists of the type name
    /// followed by the object's name.
    /// </summary>
    /// <param name="o">Object to save a reference of.</param>
    /// <param name="stream">Stream to save object to.</param>
    public void SaveObjLink(object o, BinaryWriter stream)
    {
      // store a clear text identification of the linked object
      // it lets us recover the class and name of the object
      // that's all we need to restore our own reference to it
      if (o == null)
      {
        // LoadObjLink reads no name after this marker.
        stream.Write("null");
      }
      else
      {
        PropertyInfo nameProperty;

        string type = o.GetType().FullName;
        stream.Write(type);

        // Linked types need a public string property Name. Its value must not be null, because
        // BinaryWriter.Write throws on a null string.
        nameProperty = o.GetType().GetProperty("Name");
        string name = (string)nameProperty.GetValue(o, null);
        stream.Write(name);

        // This key format must match the keys built in LoadObjLink and LoadObject.
        string key = type + "&&" + name;

        linkedObjects[key] = o;
      }
    }

    /// <summary>
    /// Fallback function to save an object's properties..
    /// </summary>
    /// <param name="obj">Object to save.</param>
    /// <param name="stream">Stream for saving.</param>
    public void SaveObjProperties(object obj, BinaryWriter stream)
    {
      ISerializeControl sc = obj as ISerializeControl;
      bool saveIt = true;
      if (sc != null)
      {
        saveIt = sc.BeforeSave(this, stream);
      }
      // When BeforeSave returns false, not even the end marker is written. BeforeLoad must then
      // also return false for the stream to stay in step.
      if (!saveIt)
      {
        return;
      }

      Type t = obj.GetType();
      // Property order does not matter, because the loader looks up each property by the name
      // written before its value.
      PropertyInfo[] properties = t.GetProperties();

      foreach (PropertyInfo pi in properties)
      {
        DoNotSerializeAttribute dnsa = (DoNotSerializeAttribute)Attribute.GetCustomAttribute(pi, typeof(DoNotSerializeAttribute));
        if (dnsa != null)
        {
          // do not serialize this property
          continue;
        }
        if (serializeOnlyMarkedAsSerializable)
        {
          SerializeThisPropertyAttribute stpa = (SerializeThisPropertyAttribute)Attribute.GetCustomAttribute(pi, typeof(SerializeThisPropertyAttribute));
          if (stpa == null)
          {
            // do not serialize this property, it is not marked as serializable
            continue;
          }
        }

        SerializeAsNestedAttribute sanested = (SerializeAsNestedAttribute)Attribute.GetCustomAttribute(pi, typeof(SerializeAsNestedAttribute));
        if (sanested != null)
        {
          // list property found, save all items
          stream.Write(pi.Name);
          object value = pi.GetValue(obj, null);
          if (value is IList)
          {
            IList coll = (IList)value;
            if (!coll.IsFixedSize)
            {
              SaveDynamicCollection(coll, stream);
            }
          }
          else if (value is IDictionary)
          {
            IDictionary dict = (IDictionary)value;
            SaveDictionary(dict, stream);
          }
          else
          {
            SaveObjProperties(value, stream);
          }
        }
        else if (!pi.CanWrite || !pi.CanRead)
        {
          if (serializeOnlyMarkedAsSerializable)
          {
            Trace.Assert(false, "Property " + pi.Name + " in class " + t.FullName + " is marked as serializable, but has no \"get\" or \"set\" clause. Maybe it should be marked with SerializeAsNestedAttribute?");
          }
        }
        else
        {
          stream.Write(pi.Name);
          SaveValue(pi.GetValue(obj, null), pi.PropertyType, true, 
            (Attribute.GetCustomAttribute(pi, typeof(SerializeAsObjectAttribute)) != null), 
            stream, "property " + pi.Name + " in class " + t.FullName);
        }
      }
      // The marker contains spaces, so it can never equal a property name.
      stream.Write("End of properties");

      if (sc != null)
      {
        sc.AfterSave(this, stream);
      }
    }

    /// <summary>
    /// Read a link from a file to an already loaded object. The method will first
    /// try to find the object in the <code>loadedObjects</code>, i.e. the currently
    /// loaded file. If it is not found there, it will also be attempted to find it in
    /// the <code>linkedObjects</code> collection.
    /// </summary>
    /// <param name="stream">Input stream to read from.</param>
    /// <returns>The object that the link references.</returns>
    public object LoadObjLink(BinaryReader stream)
    {
      object result = null;

      // retrieve identifying string
      string type = stream.ReadString();
      if (type != "null")
      {
        string name = stream.ReadString();
        // reconstruct key to find object reference in dictionary
        string key = type + "&&" + name;

        // Objects from the current load take precedence over objects this instance linked while
        // saving.
        if (!loadedObjects.TryGetValue(key, out result))
        {
          // if it isn't there, check the linked object dictionary
          if (!linkedObjects.TryGetValue(key, out result))
          {
            throw new SerializeFormatException("Object " + key + " not found in serialized object collection");
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Default function to load an object's properties, calling {@link ISerializeControl} hooks if the object implements it.
    /// </summary>
    /// <param name="obj">Object to load properties into.</param>
    /// <param name="stream">Stream with properties.</param>
    public void LoadObjProperties(object obj, BinaryReader stream)
    {
      ISerializeControl sc = obj as ISerializeControl;
      bool doLoad = true;
      if (sc != null)
      {
        doLoad = sc.BeforeLoad(this, stream);
      }
      if (!doLoad)
      {
        return;
      }

      Type t = obj.GetType();
      // read all properties
      for (string name = stream.ReadString(); name != "End of properties"; name = stream.ReadString())
      {
        // A stream naming a property the type no longer has cannot be loaded, so renaming or
        // removing a serialized property breaks older streams.
        PropertyInfo pi = t.GetProperty(name);
        if (pi == null)
        {
          throw new SerializeFormatException("Loaded serialized property " + name + " for object " + obj.GetType().FullName + " that is not contained in that type");
        }
        Type pt = pi.PropertyType;

        SerializeAsNestedAttribute sanested = (SerializeAsNestedAttribute)Attribute.GetCustomAttribute(pi, typeof(SerializeAsNestedAttribute));
        if (sanested != null)
        {
          // this property is a collection; ask the property for the collection's current contents
          object value = pi.GetValue(obj, null);
          if (value is IList)
          {
            IList coll = (IList)value;
            if (!coll.IsFixedSize)
            {
              // read all objects and append them to the end of the list
              LoadDynamicCollection(coll, stream);
            }
          }
          else if (value is IDictionary)
          {
            IDictionary dict = (IDictionary)value;
            LoadDictionary(dict, stream);
          }
          else
          {
            LoadObjProperties(value, stream);
          }
        }
        else
        {
          Type realType = pt;
          Attribute[] attributes = Attribute.GetCustomAttributes(pi, typeof(ChangedTypeAttribute));
          foreach (Attribute attribute in attributes)
          {
            ChangedTypeAttribute c = (ChangedTypeAttribute)attribute;
            if (c.FromVersion <= version && version <= c.ToVersion)
            {
              // The value is read with the type it had in that stream version.
              pt = Type.GetType(c.OldType);
              break;
            }
          }
          object value = LoadValue(pt, true, (Attribute.GetCustomAttribute(pi, typeof(SerializeAsObjectAttribute)) != null), stream, "property " + pi.Name + " for object " + obj.GetType().FullName);
          if (realType == pt) {
            pi.SetValue(obj, value, null);
          } else {
            // The conversion uses the invariant number format. For example, an Int32 3 stored by
            // an old version becomes 3.0 for a Double property.
            pi.SetValue(obj, Convert.ChangeType(value, realType, System.Globalization.CultureInfo.InvariantCulture.NumberFormat), null);
          }
        }
      }

      // AfterLoad runs after every property has been read and before LoadObject registers the
      // object by name.
      if (sc != null)
      {
        sc.AfterLoad(this, stream);
      }
    }

    /// <summary>
    /// Save an object to a stream.
    /// </summary>
    /// <param name="obj">Object to save.</param>
    /// <param name="stream">Stream to write to.</param>
    public void SaveObject(object obj, BinaryWriter stream)
    {
      SaveObject(obj, stream, true);
    }

    /// <summary>
    /// Save an object to a stream.
    /// </summary>
    /// <param name="obj">Object to save.</param>
    /// <param name="stream">Stream to write to.</param>
    /// <param name="writeType">Write type information.</param>
    public void SaveObject(object obj, BinaryWriter stream, bool writeType)
    {
      if (obj == null)
      {
        if (writeType) {
          stream.Write("null");
        }
      }
      else {
        if (writeType) {
          // write type
          stream.Write(obj.GetType().FullName);
        }
        SaveObjProperties(obj, stream);
      }
    }

    /// <summary>
    /// Load an object from a stream.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="baseType">Type that the loaded object must have or derive from.</param>
    /// <returns></returns>
    public object LoadObject(BinaryReader stream, Type baseType)
    {
      // read type
      string typename = stream.ReadString();
      return LoadObject(stream, typename, baseType);
    }

    /// <summary>
    /// Load an object from a stream.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="typeName">Type name.</param>
    /// <param name="baseType">Type that the loaded object must have or derive from.</param>
    /// <returns></returns>
    public object LoadObject(BinaryReader stream, string typeName, Type baseType)
    {
      if (typeName == "null")
      {
        return null;
      }
      // retrieve type based on identifying string
      Type type = FindLoadableType(typeName, baseType, "");

      // retrieve constructor without arguments
      ConstructorInfo constructor = type.GetConstructor(new Type[0]);
      // invoke constructor
      object newObj =  constructor.Invoke(null);

      // Properties are read before the key is built, so Name is already set.
      LoadObjProperties(newObj, stream);

      // check if class has unique name
      object[] uniqueName = type.GetCustomAttributes(typeof(UniqueNameAttribute), true);
      if (uniqueName.Length > 0)
      {
        // if the class has a unique name, add it to the dictionary
        string key = typeName + "&&" + (string)type.GetProperty("Name").GetValue(newObj, null);
        // On a duplicate key the earlier instance is returned and the newly read object is
        // dropped.
        if (loadedObjects.ContainsKey(key))
        {
          MessageBox.Show("Loaded objects already contain " + key);
          return loadedObjects[key];
        }
        loadedObjects.Add(key, newObj);
      }
      return newObj;
    }

    /// <summary>
    /// Save a property value.
    /// </summary>
    /// <param name="value">Value to save.</param>
    /// <param name="asObject">Save as object.</param>
    /// <param name="stream">Stream to save to.</param>
    public void SaveValue(object value, bool asObject, BinaryWriter stream, string errorContext)
    {
      if (value == null)
      {
        stream.Write("null");
        return;
      }
      // type of value might be derived
      stream.Write(value.GetType().FullName);
      SaveValue(value, value.GetType(), false, asObject, stream, errorContext);
    }

    /// <summary>
    /// Save a property value.
    /// </summary>
    /// <param name="value">Value to save.</param>
    /// <param name="type">Type of value to save.</param>
    /// <param name="writeType">Whether to write the type of the value.</param>
    /// <param name="asObject">Save as object.</param>
    /// <param name="stream">Stream to save to.</param>
    public void SaveValue(object value, Type type, bool writeType, bool asObject, BinaryWriter stream, string errorContext)
    {
      // String is a class but is written as a value. Other classes and interfaces are written
      // either as nested objects or as links.
      if ((type.IsClass && !type.Equals(typeof(System.String))) || type.IsInterface)
      {
        if (asObject)
        {
          // save the object with contained properties
          SaveObject(value, stream, writeType);
        }
        else
        {
          // Inherited attributes count, and the declared type is checked, not the runtime type.
          UniqueNameAttribute[] uniqueName = (UniqueNameAttribute[])type.GetCustomAttributes(typeof(UniqueNameAttribute), true);
          // save a weak link to the object
          if (uniqueName.Length > 0)
          {
            SaveObjLink(value, stream);
          }
          else
          {
            Trace.Assert(false, "Serializing " + errorContext + ", type " + type.FullName + " is class or interface and cannot be serialized. Maybe property should be marked with SerializeAsObjectAttribute or type should have UniqueNameAttribute?");
          }
        }
        return;
      }

      // if not class, save value directly
      if (type.Equals(typeof(Int32)))
      {
        stream.Write((Int32)value);
        return;
      }
      if (type.Equals(typeof(Double)))
      {
        stream.Write((Double)value);
        return;
      }
      if (type.Equals(typeof(Boolean)))
      {
        stream.Write((Boolean)value);
        return;
      }
      if (type.Equals(typeof(Color)))
      {
        Color c = (Color)value;
        // Only the ARGB value is kept. A named color such as Color.Red loads as an unnamed color
        // with the same ARGB, which Color.Equals treats as different.
        stream.Write(c.ToArgb());
        return;
      }
      if (type.Equals(typeof(String)))
      {
        if (value == null)
        {
          // A null string is written as empty and loads back as "".
          stream.Write("");
        } else {
          stream.Write((String)value);
        }
        return;
      }
      if (type.IsEnum)
      {
        // Enum values are stored by member name, so renaming a member breaks loading older
        // streams.
        stream.Write(value.ToString());
        return;
      }
      Trace.Assert(false, "Serializing " + errorContext + ", type " + type.FullName + " is not supported");
    }

    /// <summary>
    /// Finds the type that a stream names, also among the loaded assemblies, so that the types
    /// of the program that uses this library are found too. Only a type that the property or
    /// collection (baseType) can hold is accepted.
    /// </summary>
    private static Type FindLoadableType(string typename, Type baseType, string place)
    {
      // Without an assembly name, Type.GetType searches only this assembly and mscorlib. Next the
      // "SolriLia." prefix is tried, then every loaded assembly.
      Type type = Type.GetType(typename);
      if (type == null) {
        type = Type.GetType("SolriLia."+typename);
      }
      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (type != null) {
          break;
        }
        type = assembly.GetType(typename);
      }
      // This rejects a stream that names a type the target cannot hold.
      if (type == null || !baseType.IsAssignableFrom(type)) {
        throw new SerializeFormatException("Type " + typename + " found" + place + " where " + baseType.FullName + " is expected");
      }
      return type;
    }

    /// <summary>
    /// Load a property value.
    /// </summary>
    /// <param name="baseType">Type that the loaded value must have or derive from.</param>
    /// <param name="asObject">Whether to load class as an object.</param>
    /// <param name="stream">Input stream.</param>
    /// <returns>Loaded value.</returns>
    public object LoadValue(Type baseType, bool asObject, BinaryReader stream, string errorContext)
    {
      // read Type
      string typename = stream.ReadString();
      if (typename == "null")
      {
        return null;
      }
      // get type that was stored into load stream
      Type type = FindLoadableType(typename, baseType, " in " + errorContext);
      // Reading the type has been done here, so the nested call must not read it again.
      return LoadValue(type, false, asObject, stream, errorContext);
    }

    /// <summary>
    /// Load a property value.
    /// </summary>
    /// <param name="type">Type of the property to load.</param>
    /// <param name="loadType">loadType is false when the type is already known and 
    /// should not be read from the stream. null is never expected then.</param>
    /// <param name="asObject">Whether to load class as an object.</param>
    /// <param name="stream">Input stream.</param>
    /// <returns>Loaded value.</returns>
    public object LoadValue(Type type, bool loadType, bool asObject, BinaryReader stream, string errorContext)
    {
      object result;
      if ((type.IsClass && !type.Equals(typeof(System.String))) || type.IsInterface)
      {
        if (asObject)
        {
          if (loadType) {
            return LoadObject(stream, type);
          } else {
            return LoadObject(stream, type.FullName, type);
          }
        }
        UniqueNameAttribute[] uniqueName = (UniqueNameAttribute[])type.GetCustomAttributes(typeof(UniqueNameAttribute), true);
        if (uniqueName.Length > 0)
        {
          // if this type is marked as unique, load weak link
          return LoadObjLink(stream);
        }
        Trace.Assert(false, "Serializing " + errorContext + ", type " + type.FullName + " is class or interface and cannot be serialized. Maybe property should be marked with SerializeAsObjectAttribute or type should have UniqueNameAttribute?");
        return null;
      }

      // if no class, load value directly
      if (type.Equals(typeof(Int32)))
      {
        result = stream.ReadInt32();
      }
      else if (type.Equals(typeof(Double)))
      {
        result = stream.ReadDouble();
      }
      else if (type.Equals(typeof(Boolean)))
      {
        result = stream.ReadBoolean();
      }
      else if (type.Equals(typeof(Color)))
      {
        Int32 rgb = stream.ReadInt32();
        result = Color.FromArgb(rgb);
      }
      else if (type.Equals(typeof(String)))
      {
        result = stream.ReadString();
      }
      else if (type.IsEnum)
      {
        string s = stream.ReadString();
        result = Enum.Parse(type, s, false);
      }
      else
      {
        Trace.Assert(false, "Serializing " + errorContext + ", type " + type.FullName + " is not supported");
        result = null;
      }

      return result;
    }

    /// <summary>
    /// Write all objects of a list to a stream.
    /// </summary>
    /// <param name="list">List whose objects are written.</param>
    /// <param name="stream">Stream to save objects to.</param>
    public void SaveDynamicCollection(IList list, BinaryWriter stream)
    {
      foreach (Object o in list)
      {
        stream.Write("New object");
        // Each item is written with its runtime type and in full (asObject true), so items with
        // unique names are copied, not linked.
        SaveValue(o, true, stream, "collection");
      }
      stream.Write("End of collection");
    }

    /// <summary>
    /// Clear a list, then read objects from a stream and append them to it.
    /// </summary>
    /// <param name="list">List to append objects to.</param>
    /// <param name="stream">Stream to load object from.</param>
    public void LoadDynamicCollection(IList list, BinaryReader stream)
    {
      // clear list
      list.Clear();
      // a generic list names the type of its items
      Type listType = list.GetType().GetInterface("IList`1");
      // Non-generic lists accept items of any type.
      Type itemType = listType == null ? typeof(object) : listType.GetGenericArguments()[0];
      // get list entries
      for (string name = stream.ReadString(); name != "End of collection"; name = stream.ReadString())
      {
        if (name != "New object")
        {
          throw new SerializeFormatException("\"New object\" expected but " + name + " found");
        }
        // read value
        object item = LoadValue(itemType, true, stream, "collection");
        // add object to list
        list.Add(item);
      }
    }

    /// <summary>
    /// Write all key/value pairs of a dictionary to a stream.
    /// </summary>
    /// <param name="dictionary">Dictionary whose pairs are written.</param>
    /// <param name="stream">Stream to save pairs to.</param>
    public void SaveDictionary(IDictionary dictionary, BinaryWriter stream)
    {
      foreach (DictionaryEntry entry in dictionary)
      {
        stream.Write("New pair");
        SaveValue(entry.Key, true, stream, "dictionary key");
        SaveValue(entry.Value, true, stream, "dictionary value");
      }
      // Dictionaries end with the same terminator as lists.
      stream.Write("End of collection");
    }

    /// <summary>
    /// Clear a dictionary, then read key/value pairs from a stream and add them to it.
    /// </summary>
    /// <param name="dictionary">Dictionary to add pairs to.</param>
    /// <param name="stream">Stream to load pairs from.</param>
    public void LoadDictionary(IDictionary dictionary, BinaryReader stream)
    {
      // clear dictionary
      dictionary.Clear();
      // a generic dictionary names the types of its keys and values
      Type dictionaryType = dictionary.GetType().GetInterface("IDictionary`2");
      Type[] pairTypes = dictionaryType == null ? new Type[] { typeof(object), typeof(object) } : dictionaryType.GetGenericArguments();
      // get dictionary entries
      for (string name = stream.ReadString(); name != "End of collection"; name = stream.ReadString())
      {
        if (name != "New pair")
        {
          throw new SerializeFormatException("\"New pair\" expected but " + name + " found");
        }
        // read value
        object key = LoadValue(pairTypes[0], true, stream, "dictionary key");
        object value = LoadValue(pairTypes[1], true, stream, "dictionary value");
        // For a duplicate key the first pair read is kept and later pairs are ignored.
        if (!dictionary.Contains(key))
        {
          // add object to dictionary
          dictionary.Add(key, value);
        }
      }
    }

  }
}
