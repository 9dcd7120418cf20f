/*
 * Zooms to one fixed percentage chosen at construction, labelled with it, like "200%".
 */
namespace SolriLia.PocketPicture
{
    /// <summary>
    /// Sets the zoom to a fixed percentage.
    /// </summary>
    public class SetZoomAction : Action
    {
        private int percent;

        public SetZoomAction(int percent)
        {
            this.percent = percent;
            this.Name = percent.ToString() + "%";
            this.ParentName = "Zoom2";
            this.Hint = "Zoom to " + percent.ToString() + "%";
        }

        public override void DoAction()
        {
            // The stored percentage is handed over unchanged as the zoomer's factor, so 200 sets
            // 200.
            Form.BitmapZoomer.ZoomFactor = percent;
            base.DoAction();
        }
    }
}
