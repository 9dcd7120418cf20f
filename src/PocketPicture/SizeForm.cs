using System;
using System.Windows.Forms;

namespace SolriLia.PocketPicture
{
    // SKELETON: to be written
    public class SizeForm : Form
    {
        public CheckBox ResizeCheck = new CheckBox();
        private int w, h;
        public int WidthEdit { get { return w; } set { w = value; } }
        public int HeightEdit { get { return h; } set { h = value; } }
    }

    // SKELETON: to be written
    public class SetZoomAction : Action
    {
        public SetZoomAction(int percent) { Name = percent + "%"; ParentName = "Zoom2"; }
    }
}
