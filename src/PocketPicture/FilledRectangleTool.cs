/*
 * Rectangle tool that fills the dragged area with the palette colour.
 */
using System.Drawing;

namespace SolriLia.PocketPicture
{
  public class FilledRectangleTool : RectangularTool
  {
    public FilledRectangleTool()
    {
      Name="Filled rectangle";
      ParentName="Contours";
      Hint="Draws filled rectangle";
    }

    protected override void DoDraw(Graphics gr,int x1,int y1,int x2,int y2)
    {
      int width=x2-x1;
      int height=y2-y1;
      // The +1 makes both corners inclusive: x1=2 and x2=5 fill 4 pixels.
      using ( SolidBrush brush=new SolidBrush(Form.PaletteSelectedColor) )
        gr.FillRectangle(brush,x1,y1,width+1,height+1);
    }
  }
}
