/*
 * Outlines the rectangle between the ordered corners from RectangularTool in the current colour
 * and pen width.
 */
using System.Drawing;

namespace SolriLia.PocketPicture
{
  public class RectangleTool : RectangularTool
  {
    public RectangleTool()
    {
      Name="Rectangle";
      ImageName="RectangleTool";
      ParentName="Contours";
      Hint="Draws rectangle";
    }

    protected override void DoDraw(Graphics gr,int x1,int y1,int x2,int y2)
    {
      Pen pen=new Pen(Form.PaletteSelectedColor,Form.PenWidth);
      // Width x2-x1 spans x1 to x2 inclusive, e.g. 2 to 5 gives width 3.
      gr.DrawRectangle(pen,x1,y1,x2-x1,y2-y1);
      pen.Dispose();
    }
  }
}
