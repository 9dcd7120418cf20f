using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SolriLia.PocketPicture
{
  /// <summary>
  /// Draws a freehand line of pen width in the current colour, from mouse point to mouse point.
  /// </summary>
  public class PencilTool : PaintTool
  {
    private Point lastMouseXY;

    public PencilTool() : base("Select pencil")
    {
      Name="Pencil";
      ImageName="PencilTool";
      ParentName="BrushType";
    }

    public override void SelectTool()
    {
      Form.HintLabel.Text="Drawing with pencil";
    }

    public override void MouseDown(int x,int y)
    {
      lastMouseXY=new Point(x,y);
      // A press alone leaves a dot of pen width, since a line of no length draws nothing.
      Graphics gr=Graphics.FromImage(Form.BitmapZoomer.Bitmap);
      SolidBrush brush=new SolidBrush(Form.PaletteSelectedColor);
      if ( Form.PenWidth<=1 )
        gr.FillRectangle(brush,x,y,1,1);
      else
        gr.FillEllipse(brush,x-Form.PenWidth/2,y-Form.PenWidth/2,Form.PenWidth,Form.PenWidth);
      brush.Dispose();
      gr.Dispose();
      Form.BitmapZoomer.InvalidateBitmap(x-Form.PenWidth/2-1,y-Form.PenWidth/2-1,Form.PenWidth+2,Form.PenWidth+2);
    }

    public override void MouseMove(int x,int y)
    {
      Graphics gr=Graphics.FromImage(Form.BitmapZoomer.Bitmap);
      Pen pen=new Pen(Form.PaletteSelectedColor,Form.PenWidth);
      // Round ends join the segments of a wide line without notches.
      pen.StartCap=LineCap.Round;
      pen.EndCap=LineCap.Round;
      gr.DrawLine(pen,lastMouseXY.X,lastMouseXY.Y,x,y);
      pen.Dispose();
      gr.Dispose();
      Form.BitmapZoomer.InvalidateBitmap(Math.Min(x,lastMouseXY.X)-Form.PenWidth/2-1,Math.Min(y,lastMouseXY.Y)-Form.PenWidth/2-1,Math.Abs(x-lastMouseXY.X)+Form.PenWidth+2,Math.Abs(y-lastMouseXY.Y)+Form.PenWidth+2);
      lastMouseXY=new Point(x,y);
    }

    public override void MouseUp()
    {
      Form.PushToUndo();
    }
  }
}
