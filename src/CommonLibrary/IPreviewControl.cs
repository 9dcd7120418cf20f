using System.Windows.Forms;

namespace SolriLia.CommonLibrary
{
    /// <summary>
    /// A preview of the selected file, shown in the CompleteFileDialog.
    /// </summary>
    public interface IPreviewControl
    {
        void DockToDialog(Panel panel, CompleteFileDialog dialog);
        void SelectedFileChanged();
        void UndockFromDialog();
        bool Visible { get; set; }
    }
}
