using System;
using System.Drawing;

namespace SolriLia.PocketPicture
{
  /// <summary>
  /// Draws a straight line of pen width from the press to the release; while dragging the line is
  /// drawn anew over the picture as it was before the press.
  /// </summary>
  public class LineTool : PaintTool
  {
    private bool isDragging;
    private Point startPoint;
    /// <summary>
    /// area of the line drawn last, widened by the pen, so a move repaints what it leaves
    /// </summary>
    private Rectangle lastBounds;

    public LineTool() : base("Select line")
    {
      Name="Line";
      ImageName="LineTool";
      ParentName="Contours";
    }

    public override void SelectTool()
    {
      Form.HintLabel.Text="Drag from one end of the line to the other";
    }

    public override void ClearStatus()
    {
      isDragging=false;
      base.ClearStatus();
    }

    public override void MouseDown(int x,int y)
    {
      startPoint=new Point(x,y);
      lastBounds=Rectangle.Empty;
      isDragging=true;
      Redraw(x,y);
    }

    public override void MouseMove(int x,int y)
    {
      if ( isDragging )
        Redraw(x,y);
    }

    public override void MouseUp()
    {
      if ( isDragging )
      {
        isDragging=false;
        Form.PushToUndo();
      }
    }

    private void Redraw(int x,int y)
    {
      Graphics gr=Graphics.FromImage(Form.BitmapZoomer.Bitmap);
      Rectangle all=new Rectangle(0,0,Form.LastModifications.Width,Form.LastModifications.Height);
      gr.DrawImage(Form.LastModifications,all,all,GraphicsUnit.Pixel);
      Pen pen=new Pen(Form.PaletteSelectedColor,Form.PenWidth);
      gr.DrawLine(pen,startPoint.X,startPoint.Y,x,y);
      pen.Dispose();
      gr.Dispose();
      Rectangle bounds=Rectangle.FromLTRB(Math.Min(x,startPoint.X)-Form.PenWidth,Math.Min(y,startPoint.Y)-Form.PenWidth,
        Math.Max(x,startPoint.X)+Form.PenWidth+1,Math.Max(y,startPoint.Y)+Form.PenWidth+1);
      Rectangle changed=lastBounds.IsEmpty ? bounds : Rectangle.Union(lastBounds,bounds);
      Form.BitmapZoomer.InvalidateBitmap(changed.X,changed.Y,changed.Width,changed.Height);
      lastBounds=bounds;
    }
  }
}
