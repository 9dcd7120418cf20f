using System.Drawing;

namespace SolriLia.PocketPicture
{
  public class FilledEllipseTool : RectangularTool
  {
    public FilledEllipseTool()
    {
      Name="Filled ellipse";
      ImageName="FilledEllipseTool";
      ParentName="Contours";
      Hint="Draws filled ellipse";
    }

    protected override void DoDraw(Graphics gr,int x1,int y1,int x2,int y2)
    {
      SolidBrush brush=new SolidBrush(Form.PaletteSelectedColor);
      // One is added because both corners are inclusive, as in FilledRectangleTool.
      gr.FillEllipse(brush,x1,y1,x2-x1+1,y2-y1+1);
      brush.Dispose();
    }
  }
}
