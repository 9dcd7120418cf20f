/*
 * Shared painting engine for the brushes: MouseDown records the start point and allocates the
 * per-pixel coefs table, each MouseMove paints the band from the previous point to the new one,
 * and MouseUp paints the closing joint and pushes an undo step. DrawSegment locks the visible
 * bitmap as target and Form.LastModifications as source, scans the band row by row, then fills the
 * round joint at the previous point with bresenhamCircle. The joint is clipped by two
 * HemisphereInfo settings to wedges between the perpendiculars of the previous and current
 * segments. Subclasses decide how each pixel span is coloured through DrawLine.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
  public abstract class BaseBrushTool : PaintTool
  {
    /// <summary>
    /// Previous pointer position: the start of the segment being drawn and the centre of the joint
    /// circle until DrawSegment replaces it at the end.
    /// </summary>
    protected Point lastMouseXY;
    /// <summary>
    /// Perpendicular factor at the end of the previous segment; with the next two fields it shapes
    /// the next joint.
    /// </summary>
    private double lastPerpFactor;
    private bool isLastPerpFactorInfinite;
    private bool outerForLastPerpIsOnTheLeft;
    /// <summary>
    /// True from MouseDown until the first DrawSegment, which then either paints a full dot or
    /// seeds the previous-segment fields.
    /// </summary>
    private bool isFirst;
    /// <summary>
    /// Target and source pixel data, valid only inside DrawSegment between LockBits and UnlockBits;
    /// DrawLine reaches them through row pointers.
    /// </summary>
    private BitmapData bmpData;
    protected BitmapData sourceBmpData;
    /// <summary>
    /// Clip for circle rows with negative offsets from the centre; highHemisphere takes the
    /// positive offsets.
    /// </summary>
    private HemisphereInfo lowHemisphere=new HemisphereInfo();
    private HemisphereInfo highHemisphere=new HemisphereInfo();
    protected int bitmapWidth,bitmapHeight;
    /// <summary>
    /// Last circle row bresenhamCircle drew in full; it starts at r+1 so the first row is always
    /// drawn whole.
    /// </summary>
    private int oldBresenhamY;
    protected int currX,currY;
    /// <summary>
    /// Segment length and offsets from the new point back to lastMouseXY; intL100 is the length in
    /// hundredths, rounded, so length 5 gives 500. All are zero for a zero-length segment.
    /// </summary>
    protected double l,dx,dy;
    protected int intL100,intDX,intDY;
    protected ColorBgra selectedColor;
    /// <summary>
    /// One byte per bitmap pixel, indexed [x,y], where subclasses record what a pixel already
    /// received; allocated on MouseDown only when null, so it persists until ClearStatus.
    /// </summary>
    protected byte[,] coefs;

    public BaseBrushTool(string hint) : base(hint)
    {}

    public override void SelectTool()
    {
      Form.HintLabel.Text="Painting with brush";
    }

    public override void ClearStatus()
    {
      // Dropping the table makes the next MouseDown allocate a new one sized to the current
      // bitmap.
      coefs=null;
      base.ClearStatus();
    }

    public override void MouseDown(int x,int y)
    {
      lastMouseXY.X=x;
      lastMouseXY.Y=y;
      isFirst=true;
      if ( coefs==null )
        coefs=new byte[Form.BitmapZoomer.Bitmap.Width,Form.BitmapZoomer.Bitmap.Height];
    }

    /// <summary>
    /// Hook called after the segment geometry is set and before any pixel is drawn, so subclasses
    /// can precompute per-segment values.
    /// </summary>
    protected virtual void ComputeAdditionalData()
    {}

    /// <summary>
    /// Paints the band from lastMouseXY to (x,y), then the joint at lastMouseXY, then moves
    /// lastMouseXY to (x,y); both bitmaps stay locked for the whole call.
    /// </summary>
    protected unsafe void DrawSegment(int x,int y,bool useLastNorm)
    {
      bool isNormInfinite;
      bool isLeftForRPset,isLeftForRSet;
      double perpFactor;
      Bitmap bitmap=Form.BitmapZoomer.Bitmap;
      Rectangle rect=new Rectangle(0,0,bitmap.Width,bitmap.Height);
      bmpData=bitmap.LockBits(rect,ImageLockMode.ReadWrite,ColorBgra.PixelFormat);
      sourceBmpData=Form.LastModifications.LockBits(rect,ImageLockMode.ReadWrite,ColorBgra.PixelFormat);
      bitmapHeight=bitmap.Height;
      bitmapWidth=bitmap.Width;
      currX=x;
      currY=y;
      selectedColor=ColorBgra.FromColor(Form.PaletteSelectedColor);
      // Zero-length move, including the call from MouseUp: no band is drawn and the previous
      // perpendicular is reused, so only the joint is painted.
      if ( x==lastMouseXY.X && y==lastMouseXY.Y )
      {
        perpFactor=lastPerpFactor;
        isNormInfinite=isLastPerpFactorInfinite;
        isLeftForRSet=outerForLastPerpIsOnTheLeft;
        isLeftForRPset=outerForLastPerpIsOnTheLeft;
        l=0;
        intL100=0;
        dx=0;
        intDX=0;
        dy=0;
        intDY=0;
        ComputeAdditionalData();
      }
      else
      {
        l=Math.Sqrt((double)(y-lastMouseXY.Y)*(y-lastMouseXY.Y)+(double)(x-lastMouseXY.X)*(x-lastMouseXY.X));
        intL100=(int)(l*100+0.5);
        dx=lastMouseXY.X-x;
        intDX=lastMouseXY.X-x;
        dy=lastMouseXY.Y-y;
        intDY=lastMouseXY.Y-y;
        double r1=0,r2=0,temp;
        // r1 and r2 are the right-hand sides of the two band edges PenWidth/2 either side of the
        // segment: a pixel (X,Y) is inside when Y*dx-X*dy lies between them. A horizontal segment
        // skips this and its rows span the full width before the perpendicular limits.
        if ( lastMouseXY.Y!=y )
        {
          r1=Form.PenWidth*l/2-x*lastMouseXY.Y+lastMouseXY.X*y;
          r2=-Form.PenWidth*l/2-x*lastMouseXY.Y+lastMouseXY.X*y;
          // Swap so r1 yields the smaller X on each row whatever the sign of dy.
          if ( -r1/dy>-r2/dy )
          {
            temp=r1;
            r1=r2;
            r2=temp;
          }
        }
        int lineStartY,lineEndY;
        double scanLineStartPos,scanLineEndPos;
        // Vertical segment: its perpendiculars are horizontal, so the rows run exactly between the
        // endpoints and the perpendicular factor is marked infinite.
        if ( lastMouseXY.X==x )
        {
          isNormInfinite=true;
          if ( y<lastMouseXY.Y)
          {
            lineStartY=y;
            lineEndY=lastMouseXY.Y;
            isLeftForRPset=true;
            isLeftForRSet=false;
          }
          else
          {
            lineStartY=lastMouseXY.Y;
            lineEndY=y;
            isLeftForRPset=false;
            isLeftForRSet=true;
          }
          perpFactor=0;
          scanLineStartPos=0;
          scanLineEndPos=bitmap.Width;
        }
        else
        {
          isNormInfinite=false;
          // Rows extend PenWidth/2 past both endpoints because a slanted band's corners reach
          // beyond them; the perpendicular limits cut off the excess.
          if ( y<lastMouseXY.Y )
          {
            lineStartY=y-Form.PenWidth/2;
            lineEndY=lastMouseXY.Y+Form.PenWidth/2;
          }
          else
          {
            lineStartY=lastMouseXY.Y-Form.PenWidth/2;
            lineEndY=y+Form.PenWidth/2;
          }
          // The perpendicular through an endpoint (px,py) is X+Y*dy/dx = px+py*dy/dx; scanLine*Pos
          // hold those constants, and after the sign flip each row's limit is pos+perpFactor*Y.
          perpFactor=dy/dx;
          if ( lastMouseXY.X>x )
          {
            scanLineStartPos=x+y*perpFactor;
            scanLineEndPos=lastMouseXY.X+lastMouseXY.Y*perpFactor;
            // isLeftForRPset is true when the new point is the left end (the upper end for a
            // vertical segment); isLeftForRSet is always its opposite here.
            isLeftForRPset=true;
            isLeftForRSet=false;
          }
          else
          {
            scanLineEndPos=x+y*perpFactor;
            scanLineStartPos=lastMouseXY.X+lastMouseXY.Y*perpFactor;
            isLeftForRPset=false;
            isLeftForRSet=true;
          }
          perpFactor=-perpFactor;
        }
        // Rows are clamped to the bitmap before the row pointers are offset to the first row.
        if ( lineStartY<0 )
          lineStartY=0;
        if ( lineEndY>=bitmap.Height )
          lineEndY=bitmap.Height-1;

        ComputeAdditionalData();

        IntPtr firstSourcePixel=sourceBmpData.Scan0;
        byte* pSourceRow=(byte*)firstSourcePixel.ToPointer();
        IntPtr firstTargetPixel=bmpData.Scan0;
        byte* pTargetRow=(byte*)firstTargetPixel.ToPointer();
        pSourceRow+=lineStartY*sourceBmpData.Stride;
        pTargetRow+=lineStartY*bmpData.Stride;

        int xs,xe,relY;
        for ( relY=lineStartY;relY<=lineEndY;relY++ )
        {
          if ( lastMouseXY.Y!=y )
          {
            // Ceiling and Floor keep only the pixels whose X lies between the two band edges.
            xs=(int)Math.Ceiling((r1-relY*dx)/-dy);
            xe=(int)Math.Floor((r2-relY*dx)/-dy);
          }
          else
          {
            xs=0;
            xe=bitmap.Width-1;
          }
          // Cut each row at the perpendiculars through both endpoints, so the band becomes a
          // rectangle.
          xs=Math.Max(xs,(int)Math.Ceiling(scanLineStartPos+perpFactor*relY));
          xe=Math.Min(xe,(int)Math.Floor(scanLineEndPos+perpFactor*relY));
          // Only the ends outside the bitmap are clamped, so a row that the band misses stays
          // an empty span (xs>xe) and paints nothing.
          if ( xs<0 )
            xs=0;
          if ( xe>=Form.BitmapZoomer.Bitmap.Width )
            xe=Form.BitmapZoomer.Bitmap.Width-1;
          // circle=false tells DrawLine the span belongs to the straight band, not the joint.
          DrawLine(pSourceRow,pTargetRow,xs,xe,relY,false);
          pSourceRow+=sourceBmpData.Stride;
          pTargetRow+=bmpData.Stride;
        }
      }
      // First call with no movement: paint the whole disc.
      if ( x==lastMouseXY.X && y==lastMouseXY.Y && isFirst )
      {
        lowHemisphere.drawHemisphere=true;
        lowHemisphere.isLeftSideUnlimited=true;
        lowHemisphere.isRightSideUnlimited=true;
        highHemisphere.drawHemisphere=true;
        highHemisphere.isLeftSideUnlimited=true;
        highHemisphere.isRightSideUnlimited=true;
        isFirst=false;
      }
      else
      {
        // First call after moving: seed the previous-segment fields from this segment so the joint
        // rules below have a direction to compare against.
        if ( isFirst )
        {
          lastPerpFactor=perpFactor;
          outerForLastPerpIsOnTheLeft=isLeftForRSet;
          isLastPerpFactorInfinite=isNormInfinite;
          isFirst=false;
        }
        // Same outer side as before: each hemisphere is bounded on one side by one of the two
        // perpendiculars, CompareFactors decides which goes where, and an infinite factor turns
        // off the half it would bound or leaves it unbounded.
        if ( isLeftForRSet==outerForLastPerpIsOnTheLeft )
        {
          if ( !isLeftForRSet )
          {
            if ( CompareFactors(perpFactor,lastPerpFactor,isNormInfinite,isLastPerpFactorInfinite)<0 || ( isNormInfinite && isLastPerpFactorInfinite ) )
            {
              lowHemisphere.drawHemisphere=!isNormInfinite;
              lowHemisphere.isLeftSideUnlimited=false;
              lowHemisphere.isRightSideUnlimited=true;
              lowHemisphere.leftSideLineFactor=perpFactor;
              lowHemisphere.rightSideLineFactor=0;
              highHemisphere.drawHemisphere=true;
              highHemisphere.isLeftSideUnlimited=isLastPerpFactorInfinite;
              highHemisphere.isRightSideUnlimited=true;
              highHemisphere.leftSideLineFactor=lastPerpFactor;
              highHemisphere.rightSideLineFactor=0;
            }
            else
            {
              lowHemisphere.drawHemisphere=!isLastPerpFactorInfinite;
              lowHemisphere.isLeftSideUnlimited=false;
              lowHemisphere.isRightSideUnlimited=true;
              lowHemisphere.leftSideLineFactor=lastPerpFactor;
              lowHemisphere.rightSideLineFactor=0;
              highHemisphere.drawHemisphere=true;
              highHemisphere.isLeftSideUnlimited=isNormInfinite;
              highHemisphere.isRightSideUnlimited=true;
              highHemisphere.leftSideLineFactor=perpFactor;
              highHemisphere.rightSideLineFactor=0;
            }
          }
          else
          {
            if ( CompareFactors(perpFactor,lastPerpFactor,isNormInfinite,isLastPerpFactorInfinite)>0 || ( isNormInfinite && isLastPerpFactorInfinite ) )
            {
              lowHemisphere.drawHemisphere=true;
              lowHemisphere.isLeftSideUnlimited=true;
              lowHemisphere.isRightSideUnlimited=isNormInfinite;
              lowHemisphere.leftSideLineFactor=0;
              lowHemisphere.rightSideLineFactor=perpFactor;
              highHemisphere.drawHemisphere=!isLastPerpFactorInfinite;
              highHemisphere.isLeftSideUnlimited=true;
              highHemisphere.isRightSideUnlimited=false;
              highHemisphere.leftSideLineFactor=0;
              highHemisphere.rightSideLineFactor=lastPerpFactor;
            }
            else
            {
              lowHemisphere.drawHemisphere=true;
              lowHemisphere.isLeftSideUnlimited=true;
              lowHemisphere.isRightSideUnlimited=isLastPerpFactorInfinite;
              lowHemisphere.leftSideLineFactor=0;
              lowHemisphere.rightSideLineFactor=lastPerpFactor;
              highHemisphere.drawHemisphere=!isNormInfinite;
              highHemisphere.isLeftSideUnlimited=true;
              highHemisphere.isRightSideUnlimited=false;
              highHemisphere.leftSideLineFactor=0;
              highHemisphere.rightSideLineFactor=perpFactor;
            }
          }
        }
        else if ( isLastPerpFactorInfinite && isNormInfinite )
        {
          lowHemisphere.drawHemisphere=false;
          highHemisphere.drawHemisphere=false;
        }
        else
        {
          // Otherwise the joint is a single wedge between the two perpendiculars, placed in the
          // hemisphere chosen by comparing their factors; the other hemisphere is switched off.
          HemisphereInfo chosenHemisphere,deletedHemisphere;
          if ( outerForLastPerpIsOnTheLeft )
          {
            if ( CompareFactors(perpFactor,lastPerpFactor,isNormInfinite,isLastPerpFactorInfinite)>0 )
            {
              chosenHemisphere=lowHemisphere;
              deletedHemisphere=highHemisphere;
            }
            else
            {
              chosenHemisphere=highHemisphere;
              deletedHemisphere=lowHemisphere;
            }
            chosenHemisphere.drawHemisphere=true;
            chosenHemisphere.isLeftSideUnlimited=isNormInfinite;
            chosenHemisphere.isRightSideUnlimited=isLastPerpFactorInfinite;
            chosenHemisphere.leftSideLineFactor=perpFactor;
            chosenHemisphere.rightSideLineFactor=lastPerpFactor;
            deletedHemisphere.drawHemisphere=false;
          }
          else
          {
            if ( CompareFactors(lastPerpFactor,perpFactor,isLastPerpFactorInfinite,isNormInfinite)>0 )
            {
              chosenHemisphere=lowHemisphere;
              deletedHemisphere=highHemisphere;
            }
            else
            {
              chosenHemisphere=highHemisphere;
              deletedHemisphere=lowHemisphere;
            }
            chosenHemisphere.drawHemisphere=true;
            chosenHemisphere.isLeftSideUnlimited=isLastPerpFactorInfinite;
            chosenHemisphere.isRightSideUnlimited=isNormInfinite;
            chosenHemisphere.leftSideLineFactor=lastPerpFactor;
            chosenHemisphere.rightSideLineFactor=perpFactor;
            deletedHemisphere.drawHemisphere=false;
          }
        }
      }
      // bresenhamCircle reads bmpData and sourceBmpData, so it has to run before the unlock below.
      if ( lowHemisphere.drawHemisphere || highHemisphere.drawHemisphere )
        bresenhamCircle();
      bitmap.UnlockBits(bmpData);
      Form.LastModifications.UnlockBits(sourceBmpData);
      // Invalidates the bounding box of both endpoints widened by PenWidth/2+1 on each side:
      // points (10,10) and (20,10) with PenWidth 6 give x 6, y 6, width 18, height 8.
      Form.BitmapZoomer.InvalidateBitmap(Math.Min(x,lastMouseXY.X)-Form.PenWidth/2-1,Math.Min(y,lastMouseXY.Y)-Form.PenWidth/2-1,Math.Abs(x-lastMouseXY.X)+Form.PenWidth+2,Math.Abs(y-lastMouseXY.Y)+Form.PenWidth+2);
      // The new point becomes the next joint centre; the stored side takes the RP flag, the
      // reverse of the R flag for a moved segment, because this segment's end is the next one's
      // start.
      lastMouseXY=new Point(x,y);
      lastPerpFactor=perpFactor;
      isLastPerpFactorInfinite=isNormInfinite;
      outerForLastPerpIsOnTheLeft=isLeftForRPset;
    }

    /// <summary>
    /// Orders two perpendicular factors, treating an infinite one as smaller than any finite one
    /// and two infinite ones as equal; returns -1, 0 or 1.
    /// </summary>
    private int CompareFactors(double C1,double C2,bool isC1Infinite,bool isC2Infinite)
    {
      if ( isC1Infinite )
      {
        if ( isC2Infinite )
          return 0;
      }
      if ( isC1Infinite )
        return -1;
      if ( isC2Infinite )
        return 1;
      if ( C1==C2 )
        return 0;
      if ( C1<C2 )
        return -1;
      return 1;
    }

    protected abstract unsafe void DrawLine(byte* pSourceRow,byte* pTargetRow,int xs,int xe,int yn,bool circle);

    /// <summary>
    /// Draws the circle row at offset y from lastMouseXY over offsets x1..x2, narrowed on each
    /// limited side to the line X offset = y*factor, and clamped to the bitmap.
    /// </summary>
    private unsafe void drawLineInHemisphere(int x1,int x2,int y,HemisphereInfo info)
    {
      if ( !info.drawHemisphere )
        return;
      int relY=y+lastMouseXY.Y;
      if ( relY<0 || relY>=bitmapHeight )
        return;
      int lineStart;
      if ( info.isLeftSideUnlimited )
      {
        lineStart=x1+lastMouseXY.X;
      }
      else
      {
        // The cast truncates toward zero: y=-3 with factor 0.5 gives -1.
        lineStart=Math.Max(x1,(int)(y*info.leftSideLineFactor))+lastMouseXY.X;
      }
      if ( lineStart<0 )
        lineStart=0;
      int lineEnd;
      if ( info.isRightSideUnlimited )
      {
        lineEnd=x2+lastMouseXY.X;
      }
      else
      {
        lineEnd=Math.Min(x2,(int)(y*info.rightSideLineFactor))+lastMouseXY.X;
      }
      // Only the outer ends are clamped; a span pushed past the opposite edge ends with
      // lineStart>lineEnd and DrawLine paints nothing.
      if ( lineEnd>=bitmapWidth )
        lineEnd=bitmapWidth-1;
      IntPtr firstSourcePixel=sourceBmpData.Scan0;
      byte* pSourceRow=(byte*)firstSourcePixel.ToPointer()+relY*sourceBmpData.Stride;
      IntPtr firstTargetPixel=bmpData.Scan0;
      byte* pTargetRow=(byte*)firstTargetPixel.ToPointer()+relY*bmpData.Stride;
      DrawLine(pSourceRow,pTargetRow,lineStart,lineEnd,relY,true);
    }

    /// <summary>
    /// Midpoint circle of radius PenWidth/2 around lastMouseXY, filled with horizontal spans: each
    /// step covers rows at offsets ±y and ±x, positive ones through highHemisphere and negative
    /// ones through lowHemisphere.
    /// </summary>
    private void bresenhamCircle()
    {
      int x,y,d;
      int r=Form.PenWidth/2;
      // Decision value: PenWidth 10 gives r=5 and d=-7, so the first step keeps y and d becomes
      // -1.
      d=3-2*r;
      x=0;
      oldBresenhamY=r+1;
      for ( y=r;x<=y;x++ )
      {
        // When y has not changed since the last full row, the inner part of rows ±y is already
        // drawn, so only the two end pixels are added.
        if ( oldBresenhamY!=y )
        {
          drawLineInHemisphere(-x,x,y,highHemisphere);
          drawLineInHemisphere(-x,x,-y,lowHemisphere);
          oldBresenhamY=y;
        }
        else
        {
          drawLineInHemisphere(-x,-x+1,y,highHemisphere);
          drawLineInHemisphere( x-1, x,y,highHemisphere);
          drawLineInHemisphere(-x,-x+1,-y,lowHemisphere);
          drawLineInHemisphere( x-1, x,-y,lowHemisphere);
        }
        drawLineInHemisphere(-y,y,x,highHemisphere);
        drawLineInHemisphere(-y,y,-x,lowHemisphere);
        if ( d<0 )
        {
          d=d+4*x+6;
        }
        else
        {
          d=d+4*(x-y)+10;
          y--;
        }
      }
    }

    public override void MouseMove(int x,int y)
    {
      DrawSegment(x,y,true);
    }

    public override void MouseUp()
    {
      // A zero-length segment at the last point paints the final joint, or a full dot if the mouse
      // never moved, before the undo step.
      DrawSegment(lastMouseXY.X,lastMouseXY.Y,true);
      Form.PushToUndo();
    }

    /// <summary>
    /// Clip settings for one half of the joint circle; a side marked unlimited ignores its factor.
    /// </summary>
    private class HemisphereInfo
    {
      public bool drawHemisphere;
      public bool isLeftSideUnlimited;
      public bool isRightSideUnlimited;
      public double leftSideLineFactor;
      public double rightSideLineFactor;

      public HemisphereInfo()
      {}
    }
  }
}
