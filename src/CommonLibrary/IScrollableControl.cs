using System.Windows.Forms;

namespace SolriLia.CommonLibrary
{
    /// <summary>
    /// A control whose content is scrolled by a ScrollBox.
    /// </summary>
    public interface IScrollableControl
    {
        Control Control { get; }

        int XScroll { get; set; }
        int YScroll { get; set; }
        int XMaxScroll { get; set; }
        int YMaxScroll { get; set; }
        int XSmallChange { get; set; }
        int YSmallChange { get; set; }
        int XLargeChange { get; set; }
        int YLargeChange { get; set; }
    }
}
