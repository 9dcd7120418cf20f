using System;

namespace SolriLia.PocketPicture
{
    public class ZoomToFitAction : Action
    {
        public ZoomToFitAction()
            : base()
        {
            this.Name = "Fit";
            this.ParentName = "Zoom1";
            this.Hint = "Zoom to fit image in window";
        }

        public override void DoAction()
        {
            int yfactor;
            int xfactor;

            // Zoom factors are percentages. The names are swapped: yfactor comes from widths. One
            // pixel is taken off each dimension, and the result is clamped to at least 1.
            yfactor = (Form.ScrollBox.Width - 1) * 100 / Form.BitmapZoomer.Bitmap.Width;
            xfactor = (Form.ScrollBox.Height - 1) * 100 / Form.BitmapZoomer.Bitmap.Height;
            int factor = Math.Min(yfactor, xfactor);

            if (factor < 1)
            {
                factor = 1;
            }

            Form.BitmapZoomer.ZoomFactor = factor;

            base.DoAction();
        }
    }
}
