/*
 * Air brush: DrawLine paints each pixel of a span with the selected colour at random, with a
 * chance set by Form.AirBrushDensity, and ignores coefs, so each pass over a pixel rolls again.
 */
using System;
using System.Drawing.Imaging;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
	/// <summary>
	/// <para>Air brush</para>
	/// </summary>
	public class RealAirBrushTool : BaseBrushTool
  {
    private Random random=new Random();

    /// <summary>
		/// <para>Create new instance of the RealAirBrushTool</para>
    /// </summary>
    public RealAirBrushTool() : base("Select air brush")
		{
      Name="Air brush";
      ParentName="BrushType";
		}

    /// <inheritdoc/>
    public override void SelectTool()
    {
      Form.HintLabel.Text="Painting with air brush";
    }

    /// <inheritdoc/>
    protected override unsafe void DrawLine(byte* pSourceRow,byte* pTargetRow,int xs,int xe,int yn,bool circle)
    {
      ColorBgra* pSourcePixel=(ColorBgra*)pSourceRow;
      ColorBgra* pTargetPixel=(ColorBgra*)pTargetRow;
      pSourcePixel+=xs;
      pTargetPixel+=xs;
      for ( int relX=xs;relX<=xe;relX++ )
      {
        // random.Next()%100 falls in 0..99, so density 30 paints about 30 of every 100 pixels.
        if ( random.Next()%100<Form.AirBrushDensity )
          *pTargetPixel=selectedColor;
        pSourcePixel++;
        pTargetPixel++;
      }
    }
  }
}
