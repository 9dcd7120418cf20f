using System;
using System.Drawing;

namespace SolriLia.PocketPicture
{
    // SKELETON: to be written
    public class SelectionTool : PaintTool
    {
        public enum StateType { NoSelection, HasFirstPoint, MoveSelection, CopySelection, ResizeSelection }

        private StateType state = StateType.NoSelection;
        private Bitmap selection;

        public SelectionTool() : base("Select an area")
        {
            Name = "Selection";
            ImageName = "SelectionTool";
        }

        public StateType State
        {
            get { return state; }
            set { state = value; }
        }

        public Bitmap Selection
        {
            get { return selection; }
            set { selection = value; }
        }

        public void SelectAll() { throw new NotImplementedException(); }
        public void ClearSelection(Graphics g) { throw new NotImplementedException(); }
        public void CopyOrMoveSelection(int x, int y) { throw new NotImplementedException(); }
    }
}
