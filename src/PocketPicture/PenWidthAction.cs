using Microsoft.Win32;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// Sets the pen width of brushes and figures; the width is kept for the next start.
    /// </summary>
    public class PenWidthAction : Action
    {
        private int width;

        public PenWidthAction(int width)
        {
            this.width = width;
            Name = width.ToString();
            ParentName = "BrushSize";
            Hint = "Set pen width to " + width;
        }

        public override void DoAction()
        {
            Form.PenWidth = width;
            Registry.SetValue(PocketPictureForm.RegKey, "PenWidth", width);
            base.DoAction();
        }
    }
}
