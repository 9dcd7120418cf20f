/*
 * Semitransparent brush that blends each pixel once: the first span to reach it marks it in coefs
 * and writes the source pixel blended toward the selected colour, while later overlapping spans
 * skip it, keeping the tint even.
 */
using System.Drawing.Imaging;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
	/// <summary>
	/// <para>Semitransparent brush</para>
	/// </summary>
	public class SemiTransparentBrushTool : BaseBrushTool
	{
    /// <summary>
		/// <para>Create new instance of the SemiTransparentBrushTool</para>
    /// </summary>
    public SemiTransparentBrushTool() : base("Select semitransparent brush")
		{
      Name="Semitransparent brush";
      ParentName="BrushType";
    }

    /// <inheritdoc/>
    public override void SelectTool()
    {
      Form.HintLabel.Text="Painting with semitransparent brush";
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
        // Opacity is 100 minus Form.SemitransparentBrushTransparency percent, so transparency 30
        // gives 70.
        if ( coefs[relX,yn]==0 )
        {
          coefs[relX,yn]=1;
          *pTargetPixel=ColorBgra.LerpIntPercent(*pSourcePixel,selectedColor,100-Form.SemitransparentBrushTransparency);
        }
        pSourcePixel++;
        pTargetPixel++;
      }
    }
  }
}
