using System.Drawing;
using System.Resources;

namespace SolriLia.PocketPicture.Properties
{
	/// <summary>
	/// The program's resources (Resources.resx).
	/// </summary>
	internal static class Resources
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
				{
					resourceManager = new ResourceManager("SolriLia.PocketPicture.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceManager;
			}
		}

		/// <summary>
		/// icon of the full-screen tool bar button
		/// </summary>
		internal static Bitmap FloatMenuAction16
		{
			get { return (Bitmap)ResourceManager.GetObject("FloatMenuAction16"); }
		}
	}
}
