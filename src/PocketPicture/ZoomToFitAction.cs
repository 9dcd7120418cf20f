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
            int xfactor;
            int yfactor;

            // Zoom factors are percentages. One pixel is taken off each dimension, and the result
            // is clamped to at least 1.
            xfactor = (Form.ScrollBox.Width - 1) * BitmapZoomer.ZoomFactorUnit / Form.BitmapZoomer.Bitmap.Width;
            yfactor = (Form.ScrollBox.Height - 1) * BitmapZoomer.ZoomFactorUnit / Form.BitmapZoomer.Bitmap.Height;
            int factor = Math.Min(xfactor, yfactor);

            if (factor < 1)
            {
                factor = 1;
            }

            Form.BitmapZoomer.ZoomFactor = factor;

            base.DoAction();
        }
    }
}
