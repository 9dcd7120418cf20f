/*
 * Outlines an ellipse in the palette's selected colour and pen width, inside the box whose corners
 * DoDraw receives.
 */
using System.Drawing;

namespace SolriLia.PocketPicture
{
  public class EllipseTool : RectangularTool
  {
    public EllipseTool()
    {
      Name="Ellipse";
      ImageName="EllipseTool";
      ParentName="Contours";
      Hint="Draws ellipse";
    }

    protected override void DoDraw(Graphics gr,int x1,int y1,int x2,int y2)
    {
      Pen pen=new Pen(Form.PaletteSelectedColor,Form.PenWidth);
      // The size is the corners' difference with no one added, so corners 0,0 and 10,6 give a 10
      // by 6 box.
      gr.DrawEllipse(pen,x1,y1,x2-x1,y2-y1);
      pen.Dispose();
    }
  }
}
