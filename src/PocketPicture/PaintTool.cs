namespace SolriLia.PocketPicture
{
    /// <summary>
    /// A tool that works on the picture: once chosen it is the form's mode and gets the picture's
    /// mouse events.
    /// </summary>
    public class PaintTool : Action
    {
        public PaintTool(string hint)
        {
            Hint = hint;
        }

        public virtual void MouseDown(int x, int y)
        {
        }

        public virtual void MouseMove(int x, int y)
        {
        }

        public virtual void MouseUp()
        {
        }

        /// <summary>
        /// called when the tool becomes the form's mode
        /// </summary>
        public virtual void SelectTool()
        {
        }

        /// <summary>
        /// forgets what the tool keeps between its mouse events
        /// </summary>
        public virtual void ClearStatus()
        {
        }

        /// <summary>
        /// cancels the operation in progress
        /// </summary>
        public virtual void Cancel()
        {
        }

        /// <summary>
        /// true if there is an operation that Cancel would take back
        /// </summary>
        public virtual bool CanCancel()
        {
            return false;
        }

        /// <summary>
        /// true if the tool is used only for a moment and never becomes the default mode
        /// </summary>
        public virtual bool TemporaryTool()
        {
            return false;
        }

        public override void DoAction()
        {
            Form.SetMode(this);
            base.DoAction();
        }
    }
}
