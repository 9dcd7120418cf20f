using System.Drawing;

namespace SolriLia.PocketPicture
{
  /// <summary>
  /// Draws a straight line of pen width from the press to the release; while dragging the line is
  /// drawn anew over the picture as it was before the press.
  /// </summary>
  public class LineTool : RectangularTool
  {
    public LineTool()
    {
      Name="Line";
      ImageName="LineTool";
      ParentName="Contours";
      Hint="Select line";
    }

    public override void SelectTool()
    {
      Form.HintLabel.Text="Drag from one end of the line to the other";
    }

    /// <summary>
    /// The line goes from the press to the pointer, so the corners are not ordered.
    /// </summary>
    protected override void Draw(Graphics gr,Point first,Point current)
    {
      Pen pen=new Pen(Form.PaletteSelectedColor,Form.PenWidth);
      gr.DrawLine(pen,first,current);
      pen.Dispose();
    }

    protected override void DoDraw(Graphics gr,int x1,int y1,int x2,int y2)
    {
    }
  }
}
