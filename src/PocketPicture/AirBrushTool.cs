/*
 * Cloud brush: DrawLine gives each pixel a percent that falls from 100 on the stroke's centre line
 * or joint centre to 0 at half the pen width, then blends the source pixel toward the selected
 * colour by that percent.
 */
using System;
using System.Drawing.Imaging;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
	/// <summary>
	/// <para>Cloud brush</para>
	/// </summary>
	public class AirBrushTool : BaseBrushTool
	{
    /// <summary>
		/// <para>Create new instance of the AirBrushTool</para>
    /// </summary>
    public AirBrushTool() : base("Select cloud brush")
		{
      Name="Cloud brush";
      ParentName="BrushType";
    }

    /// <inheritdoc/>
    public override void SelectTool()
    {
      Form.HintLabel.Text="Painting with cloud brush";
    }

    /// <inheritdoc/>
    protected override unsafe void DrawLine(byte* pSourceRow,byte* pTargetRow,int xs,int xe,int yn,bool circle)
    {
      ColorBgra* pSourcePixel=(ColorBgra*)pSourceRow;
      ColorBgra* pTargetPixel=(ColorBgra*)pTargetRow;
      pSourcePixel+=xs;
      pTargetPixel+=xs;
      int rowPart;
      int xCoefficient=0;
      if ( circle )
      {
        // Squared vertical distance from the joint centre; the horizontal part is added per pixel
        // inside the loop.
        rowPart=(yn-lastMouseXY.Y)*(yn-lastMouseXY.Y);
      }
      else
      {
        // rowPart/intL100 gives the signed distance to the segment line in thousandths... scaled so
        // squaring it matches the circle branch's *100 scale.
        rowPart=(currX*lastMouseXY.Y-lastMouseXY.X*currY+yn*intDX)*1000;
        xCoefficient=intDY*1000;
      }
      for ( int relX=xs;relX<=xe;relX++ )
      {
        int relPoint;
        if ( circle )
        {
          relPoint=relX-lastMouseXY.X;
          relPoint=(relPoint*relPoint+rowPart)*100;
        }
        else
        {
          relPoint=(rowPart-relX*xCoefficient)/intL100;
          relPoint*=relPoint;
        }
        // Maps the squared distance (scaled by 100) to a percent: with PenWidth 10 and distance 3,
        // 900*4/10/10=36 gives 64; at distance 5 it reaches 0 and beyond that it is clamped to 0.
        relPoint=100-relPoint*4/Form.PenWidth/Form.PenWidth;
        byte percent=(byte)Math.Max(0,relPoint);
        // Only a higher percent is written, and always from the source pixel, so a pixel reached
        // by several segments or caps ends at its peak value without compounding.
        if ( percent>coefs[relX,yn] )
        {
          coefs[relX,yn]=percent;
          *pTargetPixel=ColorBgra.LerpIntPercent(*pSourcePixel,selectedColor,percent);
        }
        pSourcePixel++;
        pTargetPixel++;
      }
    }
  }
}
