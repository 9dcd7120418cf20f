using System;
using System.Windows.Forms;

namespace SolriLia.PocketPicture
{
	/// <summary>
	/// Start of the program.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.Run(new PocketPictureForm());
		}
	}
}
