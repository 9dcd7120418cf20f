using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
  /// <summary>
  /// Fills with the current colour the area joined (4-connected) to the pressed pixel whose colour
  /// is within Form.Tolerance of the pressed pixel's colour.
  /// </summary>
  public class FillTool : PaintTool
  {
    private BitmapData bmpData;
    /// <summary>
    /// pixels already filled; they are never tested again, so filling an area with a colour
    /// within the tolerance (or its own colour) ends
    /// </summary>
    private bool[,] filled;
    private Color areaColor;

    public FillTool() : base("Select flood fill")
    {
      Name="Fill";
      ImageName="FillTool";
      ParentName="Contours";
    }

    public override void SelectTool()
    {
      Form.HintLabel.Text="Tap the area to fill";
    }

    /// <summary>
    /// Scanline fill: each seed fills the whole run of its row, then leaves one seed for each run
    /// of joining pixels in the rows above and below.
    /// </summary>
    public override unsafe void MouseDown(int x,int y)
    {
      Bitmap bitmap=Form.BitmapZoomer.Bitmap;
      bmpData=bitmap.LockBits(new Rectangle(0,0,bitmap.Width,bitmap.Height),ImageLockMode.ReadWrite,ColorBgra.PixelFormat);
      filled=new bool[bitmap.Width,bitmap.Height];
      ColorBgra* pPressed=Pixel(x,y);
      areaColor=Color.FromArgb(pPressed->R,pPressed->G,pPressed->B);
      ColorBgra fillColor=ColorBgra.FromColor(Form.PaletteSelectedColor);
      Stack<Point> seeds=new Stack<Point>();
      seeds.Push(new Point(x,y));
      while ( seeds.Count>0 )
      {
        Point seed=seeds.Pop();
        if ( !Joins(seed.X,seed.Y) )
          continue;
        int left=seed.X;
        int right=seed.X;
        while ( left>0 && Joins(left-1,seed.Y) )
          left--;
        while ( right<bmpData.Width-1 && Joins(right+1,seed.Y) )
          right++;
        ColorBgra* pTargetPixel=Pixel(left,seed.Y);
        for ( int relX=left;relX<=right;relX++ )
        {
          *pTargetPixel=fillColor;
          filled[relX,seed.Y]=true;
          pTargetPixel++;
        }
        PushRuns(seeds,left,right,seed.Y-1);
        PushRuns(seeds,left,right,seed.Y+1);
      }
      bitmap.UnlockBits(bmpData);
      filled=null;
      Form.BitmapZoomer.Refresh();
      Form.PushToUndo();
    }

    private unsafe ColorBgra* Pixel(int x,int y)
    {
      return (ColorBgra*)((byte*)bmpData.Scan0.ToPointer()+y*bmpData.Stride)+x;
    }

    /// <summary>
    /// true for a pixel not filled yet whose colour is within the tolerance of the pressed one
    /// </summary>
    private unsafe bool Joins(int x,int y)
    {
      if ( filled[x,y] )
        return false;
      ColorBgra* pPixel=Pixel(x,y);
      return Utility.RGBEqual(Color.FromArgb(pPixel->R,pPixel->G,pPixel->B),areaColor,Form.Tolerance);
    }

    private void PushRuns(Stack<Point> seeds,int left,int right,int y)
    {
      if ( y<0 || y>=bmpData.Height )
        return;
      bool inRun=false;
      for ( int relX=left;relX<=right;relX++ )
      {
        bool joins=Joins(relX,y);
        if ( joins && !inRun )
          seeds.Push(new Point(relX,y));
        inRun=joins;
      }
    }
  }
}
