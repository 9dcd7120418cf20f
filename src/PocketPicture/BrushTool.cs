/*
 * Solid brush: DrawLine overwrites every pixel of each span with the selected colour, ignoring the
 * source and coefs, so overlapping spans give the same result.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
  public class BrushTool : BaseBrushTool
  {
    public BrushTool() : base("Select solid brush")
    {
      Name="Solid brush";
      ParentName="BrushType";
    }

    public override void SelectTool()
    {
      Form.HintLabel.Text="Painting with brush";
    }

    protected override unsafe void DrawLine(byte* pSourceRow,byte* pTargetRow,int xs,int xe,int yn,bool circle)
    {
      ColorBgra* pTargetPixel=(ColorBgra*)pTargetRow;
      pTargetPixel+=xs;
      for ( int relX=xs;relX<=xe;relX++ )
      {
        *pTargetPixel=selectedColor;
        pTargetPixel++;
      }
    }
  }
}
