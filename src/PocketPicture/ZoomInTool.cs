/*
 * A zoom-in tool and a zoom-out action, both under the Zoom1 parent, that scale ZoomFactor by 1.5
 * through Convert.ToInt32, which rounds to the nearest whole number and rounds halves to even.
 * Zooming out is therefore not an exact inverse: 100 becomes 67, and zooming back in gives 100.5,
 * which is stored as 100.
 */
using System;

namespace SolriLia.PocketPicture
{
    public class ZoomInTool : PaintTool
    {
        public ZoomInTool()
            : base("Select zoom-in tool")
        {
            this.Name = "Zoom in";
            this.ParentName = "Zoom1";
            this.ImageName = "ZoomIn";
        }

        public override void MouseDown(int x, int y)
        {
            // A tap passes the tapped point to SetZoom together with the new factor, so 100
            // becomes 150 around that point.
            Form.BitmapZoomer.SetZoom(Convert.ToInt32(Form.BitmapZoomer.ZoomFactor * 1.5), x, y);
        }

        public override void SelectTool()
        {
            Form.HintLabel.Text = "Point to image part to enlarge";
            base.SelectTool();
        }

        public override bool TemporaryTool()
        {
            return true;
        }

        public override void DoAction()
        {
            // Zooms in here only when this tool is already the active mode; otherwise this method
            // leaves the factor unchanged.
            if (Form.Mode == this)
            {
                Form.BitmapZoomer.ZoomFactor = Convert.ToInt32(Form.BitmapZoomer.ZoomFactor * 1.5);
            }

            base.DoAction();
        }
    }

    public class ZoomOutAction : Action
    {
        public ZoomOutAction()
            : base()
        {
            this.Name = "Zoom out";
            this.ParentName = "Zoom1";
            this.ImageName = "ZoomOut";
            this.Hint = "Zoom out";
        }

        public override void DoAction()
        {
            // Any active zoom-in mode is ended before the factor shrinks.
            if (Form.Mode is ZoomInTool)
            {
                Form.SetMode(null);
            }

			Form.BitmapZoomer.ZoomFactor = Convert.ToInt32(Form.BitmapZoomer.ZoomFactor / 1.5);
            base.DoAction();
        }
    }
}
