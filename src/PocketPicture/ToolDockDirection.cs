using System.Windows.Forms;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// Side of the form a tool bar is docked to; the values are DockStyle's, since the form casts
    /// them.
    /// </summary>
    public enum ToolDockDirection
    {
        Top = DockStyle.Top,
        Bottom = DockStyle.Bottom,
        Left = DockStyle.Left,
        Right = DockStyle.Right
    }

    /// <summary>
    /// Number of colours in the palette.
    /// </summary>
    public enum PaletteColorNumber
    {
        /// <summary>
        /// five levels of each of red, green and blue
        /// </summary>
        Colors125 = 125
    }
}
