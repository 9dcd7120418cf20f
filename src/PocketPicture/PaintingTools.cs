using System;
using System.Drawing;

namespace SolriLia.PocketPicture
{
    // SKELETON: to be written
    public class PencilTool : PaintTool
    {
        public PencilTool() : base("Select pencil") { Name = "Pencil"; ParentName = "BrushType"; }
    }

    // SKELETON: to be written
    public abstract class RectangularTool : PaintTool
    {
        public RectangularTool() : base("") { }
        protected abstract void DoDraw(Graphics gr, int x1, int y1, int x2, int y2);
    }

    // SKELETON: to be written
    public class RectangleTool : RectangularTool
    {
        public RectangleTool() { Name = "Rectangle"; ParentName = "Contours"; }
        protected override void DoDraw(Graphics gr, int x1, int y1, int x2, int y2) { }
    }

    // SKELETON: to be written
    public class EllipseTool : RectangularTool
    {
        public EllipseTool() { Name = "Ellipse"; ParentName = "Contours"; }
        protected override void DoDraw(Graphics gr, int x1, int y1, int x2, int y2) { }
    }

    // SKELETON: to be written
    public class FilledEllipseTool : RectangularTool
    {
        public FilledEllipseTool() { Name = "Filled ellipse"; ParentName = "Contours"; }
        protected override void DoDraw(Graphics gr, int x1, int y1, int x2, int y2) { }
    }

    // SKELETON: to be written
    public class LineTool : PaintTool
    {
        public LineTool() : base("Select line") { Name = "Line"; ParentName = "Contours"; }
    }

    // SKELETON: to be written
    public class FillTool : PaintTool
    {
        public FillTool() : base("Select flood fill") { Name = "Fill"; ParentName = "Contours"; }
    }

    // SKELETON: to be written
    public class PenWidthAction : Action
    {
        public PenWidthAction(int width) { Name = width.ToString(); ParentName = "BrushSize"; }
    }
}
