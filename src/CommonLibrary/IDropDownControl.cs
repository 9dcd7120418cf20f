using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolriLia.CommonLibrary
{
    /// <summary>
    /// A control that can be shown in a drop-down of a ToolPanel or placed in a ToolBand.
    /// </summary>
    public interface IDropDownControl
    {
        /// <summary>
        /// the control itself
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// area the control wants, used to share the space of a ToolBand
        /// </summary>
        float Area { get; }

        /// <summary>
        /// true if the control is disposed together with the form that shows it
        /// </summary>
        bool DisposeWithForm { get; }

        Size GetOptimalSize(int maxWidth, int maxHeight);

        /// <summary>
        /// closes drop-downs opened from this control
        /// </summary>
        void CloseDropDown();

        void ReleaseResources();

        /// <summary>
        /// called when the control is ready to be shown
        /// </summary>
        void Initialize();

        /// <summary>
        /// raised when the control asks the drop-down that shows it to close
        /// </summary>
        event EventHandler CloseParentDropDown;
    }
}
