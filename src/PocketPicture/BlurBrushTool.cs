/*
 * Brush tool that replaces each painted pixel with a weighted average of the source pixels in a
 * square window around it. ComputeAdditionalData derives the window radius from the pen width,
 * builds the weight row and caches the bitmap. DrawLine then uses those fields for every span the
 * base brush asks it to paint. DrawLine keeps one vertical weighted sum per window column. When it
 * moves right by one pixel, it drops the leftmost column and computes only the new rightmost one,
 * so each pixel costs about two window widths of work instead of a whole window.
 */
using SolriLia.CommonLibrary;
using System.Drawing;
using System.Drawing.Imaging;

namespace SolriLia.PocketPicture
{
    public class BlurBrushTool : BaseBrushTool
    {
        public BlurBrushTool()
            : base("Select blur brush")
        {
            this.Name = "Blur brush";
            this.ParentName = "BrushType";
        }

        public override void SelectTool()
        {
            this.Form.HintLabel.Text = "Blurring with brush";
        }

        /// <summary>
        /// Window radius: the window reaches r pixels on each side of the painted pixel, both
        /// across and down.
        /// </summary>
        private int r;

        /// <summary>
        /// Weights are used down each column as w[m] and across columns as w[n], so a source
        /// pixel's weight is w[n] * w[m].
        /// </summary>
        private int[] w;

        private int wlen;

        /// <summary>
        /// Only the Width and Height of this bitmap are used, to bound reads from sourceBmpData, so
        /// the two must have the same size.
        /// </summary>
        private Bitmap bmp;

        /// <summary>
        /// Returns 2 * amount + 1 weights that rise by 16 from each end towards the centre and are
        /// mirrored. For amount 2 this gives [16, 32, 48, 32, 16]. Each pass writes a mirrored
        /// pair, and when n equals amount both indexes are the centre.
        /// </summary>
        public static int[] CreateGaussianBlurRow(int amount)
        {
            int len = 1 + amount * 2;
            int[] rowKernel8 = new int[len];
            for (int n = 0; n <= amount; n++)
            {
                rowKernel8[n] = 16 * (n + 1);
                rowKernel8[rowKernel8.Length - n - 1] = rowKernel8[n];
            }
            return rowKernel8;
        }

        protected override void ComputeAdditionalData()
        {
            this.bmp = this.Form.BitmapZoomer.Bitmap;
            // The radius is a third of the pen width, using integer division, and is at least 1. A
            // pen width of 7 gives radius 2 and a 5-wide window; widths 0 to 5 give radius 1.
            this.r = this.Form.PenWidth / 3;
            if (this.r < 1)
            {
                this.r = 1;
            }
            this.w = CreateGaussianBlurRow(this.r);
            this.wlen = this.w.Length;
            base.ComputeAdditionalData();
        }

        protected override unsafe void DrawLine(
            byte* pSourceRow,
            byte* pTargetRow,
            int xstart,
            int xend,
            int y,
            bool circle)
        {
            // An empty span (a row that the band or cap misses) paints nothing.
            if (xstart > xend)
            {
                return;
            }
            // The source pixels are read from sourceBmpData, not from pSourceRow. The stride is
            // used to step between rows because it can differ from Width * 4.
            byte* pSource = (byte*)this.sourceBmpData.Scan0.ToPointer();
            int sourceStride = this.sourceBmpData.Stride;

            // Per-column window state, indexed from left to right, so that slot n holds column
            // xstart + n - r. weightedRowSum is the total weight of the column's rows that lie
            // inside the bitmap, weightedSum is the same value scaled by 256, and the factor
            // arrays hold the weighted channel sums.
            long[] weightedRowSum = new long[wlen];
            long[] weightedSum = new long[wlen];

            long[] factorAlphaWeighted = new long[wlen];
            long[] factorBWeighted = new long[wlen];
            long[] factorGWeighted = new long[wlen];
            long[] factorRWeighted = new long[wlen];

            long sumWeightedRowSum = 0;
            long sumWeightedSum = 0;

            long sumAlphaByWeight = 0;
            long sumBByWeight = 0;
            long sumGByWeight = 0;
            long sumRByWeight = 0;

            ColorBgra* pTarget = (ColorBgra*)pTargetRow;
            // pTarget starts at xstart and advances one pixel per result, so the span is written
            // from left to right.
            pTarget += xstart;

            // Builds every column of the first pixel's window. Columns and rows outside the bitmap
            // are skipped, so at an edge the total weight shrinks and the division below
            // renormalises instead of darkening. For example, at y = 0 with r = 1 each column
            // weighs 32 + 16 = 48 instead of 64.
            for (int n = 0; n < wlen; n++)
            {
                int sourceX = xstart + n - r;

                weightedRowSum[n] = 0;
                weightedSum[n] = 0;

                factorAlphaWeighted[n] = 0;
                factorBWeighted[n] = 0;
                factorGWeighted[n] = 0;
                factorRWeighted[n] = 0;

                if (sourceX >= 0 && sourceX < this.bmp.Width)
                {
                    // Each pixel is 4 bytes; the row offset is added for each sample as
                    // sourceStride * sourceY.
                    byte* pThisSourceRow = pSource + sourceX * 4;
                    for (int m = 0; m < wlen; m++)
                    {
                        int sourceY = y + m - r;

                        if (sourceY >= 0 && sourceY < this.bmp.Height)
                        {
                            ColorBgra srcPixel = *((ColorBgra*)(pThisSourceRow + sourceStride * sourceY));

                            int weight = this.w[m];

                            weightedRowSum[n] += weight;
                            // The weight is scaled up by 8 bits for weightedSum and shifted back
                            // down for the channel products, so factor equals weight there.
                            int factor = weight << 8;
                            weightedSum[n] += factor;
                            factor >>= 8;

                            factorAlphaWeighted[n] += factor * srcPixel.A;
                            factorBWeighted[n] += factor * srcPixel.B;
                            factorGWeighted[n] += factor * srcPixel.G;
                            factorRWeighted[n] += factor * srcPixel.R;
                        }
                    }

                    int weightN = this.w[n];

                    sumWeightedRowSum += weightN * weightedRowSum[n];
                    sumWeightedSum += weightN * weightedSum[n];

                    sumAlphaByWeight += weightN * factorAlphaWeighted[n];
                    sumBByWeight += weightN * factorBWeighted[n];
                    sumGByWeight += weightN * factorGWeighted[n];
                    sumRByWeight += weightN * factorRWeighted[n];
                }
            }

            // Undoing the 8-bit scale makes sumWeightedSum equal to sumWeightedRowSum, and the
            // channel sums divided by it give the weighted mean. With w = [16, 32, 16] inside the
            // image, the total weight is 64 * 64 = 4096, and a uniform channel value of 100 gives
            // 409600 / 4096 = 100.
            sumWeightedSum >>= 8;

            // The total weight is zero only when no window pixel lies inside the bitmap; this
            // branch also keeps the divisions below from dividing by zero.
            if (sumWeightedSum == 0)
            {
                *pTarget = ColorBgra.FromRgb(0, 0, 0);
            }
            else
            {
                // Alpha is divided by sumWeightedRowSum and the colours by sumWeightedSum; after
                // the shift these hold the same value. Each result is clamped to a byte before it
                // is packed into the target pixel.
                int ca = (int)(sumAlphaByWeight / sumWeightedRowSum);
                int cb = (int)(sumBByWeight / sumWeightedSum);
                int cg = (int)(sumGByWeight / sumWeightedSum);
                int cr = (int)(sumRByWeight / sumWeightedSum);

                *pTarget = ColorBgra.FromRgba(
                    Utility.ClampToByte(cr),
                    Utility.ClampToByte(cg),
                    Utility.ClampToByte(cb),
                    Utility.ClampToByte(ca));
            }
            ++pTarget;

            // Each further pixel reuses the column sums: the columns shift left by one, so slot k
            // again holds column x + k - r.
            for (int x = xstart + 1; x <= xend; x++)
            {
                for (int k = 0; k < wlen - 1; k++)
                {
                    weightedRowSum[k] = weightedRowSum[k + 1];
                    weightedSum[k] = weightedSum[k + 1];

                    factorAlphaWeighted[k] = factorAlphaWeighted[k + 1];
                    factorBWeighted[k] = factorBWeighted[k + 1];
                    factorGWeighted[k] = factorGWeighted[k + 1];
                    factorRWeighted[k] = factorRWeighted[k + 1];
                }

                sumWeightedRowSum = 0;
                sumWeightedSum = 0;

                sumAlphaByWeight = 0;
                sumBByWeight = 0;
                sumGByWeight = 0;
                sumRByWeight = 0;

                // Column k now sits under weight w[k] rather than w[k + 1], so the horizontal
                // totals are recomputed from the kept columns rather than adjusted.
                for (int p = 0; p < wlen - 1; p++)
                {
                    long weightP = this.w[p];

                    sumWeightedRowSum += weightP * weightedRowSum[p];
                    sumWeightedSum += weightP * weightedSum[p];

                    sumAlphaByWeight += weightP * factorAlphaWeighted[p];
                    sumBByWeight += weightP * factorBWeighted[p];
                    sumGByWeight += weightP * factorGWeighted[p];
                    sumRByWeight += weightP * factorRWeighted[p];
                }

                // The new rightmost slot is cleared first. If its column, x + r, lies outside the
                // bitmap, it stays zero and adds nothing.
                weightedRowSum[wlen - 1] = 0;
                weightedSum[wlen - 1] = 0;

                factorAlphaWeighted[wlen - 1] = 0;
                factorBWeighted[wlen - 1] = 0;
                factorGWeighted[wlen - 1] = 0;
                factorRWeighted[wlen - 1] = 0;

                int sourceXRight = x + wlen - 1 - r;

                if (sourceXRight >= 0 && sourceXRight < this.bmp.Width)
                {
                    byte* pThisSourceRow = pSource + sourceXRight * 4;
                    for (int m = 0; m < wlen; m++)
                    {
                        int sourceY = y + m - r;

                        if (sourceY >= 0 && sourceY < this.bmp.Height)
                        {
                            ColorBgra srcPixel = *((ColorBgra*)(pThisSourceRow + sourceStride * sourceY));

                            long weight1 = this.w[m];

                            weightedRowSum[wlen - 1] += weight1;
                            long factor = weight1 << 8;
                            weightedSum[wlen - 1] += factor;
                            factor >>= 8;

                            factorAlphaWeighted[wlen - 1] += factor * srcPixel.A;
                            factorBWeighted[wlen - 1] += factor * srcPixel.B;
                            factorGWeighted[wlen - 1] += factor * srcPixel.G;
                            factorRWeighted[wlen - 1] += factor * srcPixel.R;
                        }
                    }

                    long weight = this.w[wlen - 1];

                    sumWeightedRowSum += weight * weightedRowSum[wlen - 1];
                    sumWeightedSum += weight * weightedSum[wlen - 1];

                    sumAlphaByWeight += weight * factorAlphaWeighted[wlen - 1];
                    sumBByWeight += weight * factorBWeighted[wlen - 1];
                    sumGByWeight += weight * factorGWeighted[wlen - 1];
                    sumRByWeight += weight * factorRWeighted[wlen - 1];
                }

                // Uses the same normalisation and zero-weight case as the first pixel.
                sumWeightedSum >>= 8;

                if (sumWeightedSum == 0)
                {
                    *pTarget = ColorBgra.FromRgb(0, 0, 0);
                }
                else
                {
                    int ca = (int)(sumAlphaByWeight / sumWeightedRowSum);
                    int cb = (int)(sumBByWeight / sumWeightedSum);
                    int cg = (int)(sumGByWeight / sumWeightedSum);
                    int cr = (int)(sumRByWeight / sumWeightedSum);

                    *pTarget = ColorBgra.FromRgba(
                        Utility.ClampToByte(cr),
                        Utility.ClampToByte(cg),
                        Utility.ClampToByte(cb),
                        Utility.ClampToByte(ca));
                }
                ++pTarget;
            }
        }
    }
}
