using System;
using System.Drawing;

namespace SolriLia.PocketPicture
{
  /// <summary>
  /// A shape dragged from one corner to the other: each move draws it anew over the picture as it
  /// was before the press, and the release commits it.
  /// </summary>
  public abstract class RectangularTool : PaintTool
  {
    private bool isDragging;
    private Point firstCorner;
    /// <summary>
    /// area of the shape drawn last, widened by the pen, so a move repaints what it leaves
    /// </summary>
    private Rectangle lastBounds;

    public RectangularTool() : base("")
    {}

    /// <summary>
    /// Draws the shape between the two corners, both inclusive; x1 &lt;= x2 and y1 &lt;= y2.
    /// </summary>
    protected abstract void DoDraw(Graphics gr,int x1,int y1,int x2,int y2);

    public override void SelectTool()
    {
      Form.HintLabel.Text="Drag from one corner to the other";
    }

    public override void ClearStatus()
    {
      isDragging=false;
      base.ClearStatus();
    }

    public override void MouseDown(int x,int y)
    {
      firstCorner=new Point(x,y);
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

    public override bool CanCancel()
    {
      return isDragging;
    }

    public override void Cancel()
    {
      if ( isDragging )
      {
        isDragging=false;
        Graphics gr=Graphics.FromImage(Form.BitmapZoomer.Bitmap);
        RestorePicture(gr);
        gr.Dispose();
        Form.BitmapZoomer.Refresh();
      }
    }

    /// <summary>
    /// Puts back the picture as it was before the press, pixel for pixel.
    /// </summary>
    private void RestorePicture(Graphics gr)
    {
      Rectangle all=new Rectangle(0,0,Form.LastModifications.Width,Form.LastModifications.Height);
      gr.DrawImage(Form.LastModifications,all,all,GraphicsUnit.Pixel);
    }

    /// <summary>
    /// Draws the shape dragged from the first corner to the current point.
    /// </summary>
    protected virtual void Draw(Graphics gr,Point first,Point current)
    {
      DoDraw(gr,Math.Min(first.X,current.X),Math.Min(first.Y,current.Y),Math.Max(first.X,current.X),Math.Max(first.Y,current.Y));
    }

    private void Redraw(int x,int y)
    {
      int x1=Math.Min(firstCorner.X,x);
      int y1=Math.Min(firstCorner.Y,y);
      int x2=Math.Max(firstCorner.X,x);
      int y2=Math.Max(firstCorner.Y,y);
      Graphics gr=Graphics.FromImage(Form.BitmapZoomer.Bitmap);
      RestorePicture(gr);
      Draw(gr,firstCorner,new Point(x,y));
      gr.Dispose();
      Rectangle bounds=Rectangle.FromLTRB(x1-Form.PenWidth,y1-Form.PenWidth,x2+Form.PenWidth+1,y2+Form.PenWidth+1);
      Rectangle changed=lastBounds.IsEmpty ? bounds : Rectangle.Union(lastBounds,bounds);
      Form.BitmapZoomer.InvalidateBitmap(changed.X,changed.Y,changed.Width,changed.Height);
      lastBounds=bounds;
    }
  }
}
