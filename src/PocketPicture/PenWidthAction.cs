using System;
using System.Drawing;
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

        /// <summary>
        /// A band as thick as the pen, as far as the icon allows.
        /// </summary>
        public override void DrawImage(Graphics gr)
        {
            Size imageSize = Form.ImageList.ImageSize;
            int thickness = Math.Min(width, imageSize.Height - 2);
            gr.FillRectangle(new SolidBrush(Color.Black), 1, (imageSize.Height - thickness) / 2, imageSize.Width - 2, thickness);
        }

        public override void DoAction()
        {
            Form.PenWidth = width;
            Registry.SetValue(PocketPictureForm.RegKey, "PenWidth", width);
            base.DoAction();
        }
    }
}
