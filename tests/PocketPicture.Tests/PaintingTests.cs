/*
 * Drives each painting tool through its menu action and the mode's mouse calls on a small white
 * picture with a black pen, then checks single pixels as ARGB integers. Shared helpers pick a tool
 * by its menu element's Tag, replay a press–move–release gesture, read pixels, and set up a
 * starting picture that Undo returns to. Tests that cover Undo compare whole flattened pictures
 * before and after. Each test builds its own form and disposes it at the end.
 */
using System.Drawing;
using System.Linq;
using Microsoft.Win32;
using SolriLia.PocketPicture;
using Xunit;

namespace PocketPicture.Tests
{
    /// <summary>
    /// The painting tools, chosen as a button click chooses them and driven as the picture's mouse
    /// events drive them.
    /// </summary>
    public class PaintingTests
    {
        /// <summary>
        /// Kept as ARGB integers so comparisons with GetPixel results are exact, alpha included.
        /// </summary>
        private static readonly int White = Color.White.ToArgb();
        private static readonly int Black = Color.Black.ToArgb();

        private static T Find<T>(PocketPictureForm form, string menu, string name = null) where T : SolriLia.PocketPicture.Action
        {
            // Takes the Tag of each element in the named menu and keeps those of type T. With no
            // name, the first one wins. First throws if nothing matches, so a tool missing from a
            // menu fails the test.
            return form.Menus[menu].Elements.Select(e => e.Tag).OfType<T>().First(a => name == null || a.Name == name);
        }

        /// <summary>
        /// A single MouseMove between press and release, so a tool sees only the two end points of
        /// the stroke.
        /// </summary>
        private static void Drag(PocketPictureForm form, int x1, int y1, int x2, int y2)
        {
            form.Mode.MouseDown(x1, y1);
            form.Mode.MouseMove(x2, y2);
            form.Mode.MouseUp();
        }

        private static int At(PocketPictureForm form, int x, int y)
        {
            return form.BitmapZoomer.Bitmap.GetPixel(x, y).ToArgb();
        }

        /// <summary>
        /// Flattens the picture row by row so Assert.Equal can compare two pictures element by
        /// element.
        /// </summary>
        private static int[] Pixels(PocketPictureForm form)
        {
            Bitmap bitmap = form.BitmapZoomer.Bitmap;
            // Index i maps to (i % width, i / width); with width 40, i = 85 is pixel (5, 2).
            return Enumerable.Range(0, bitmap.Width * bitmap.Height)
                .Select(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb()).ToArray();
        }

        /// <summary>
        /// Paints on the picture outside any tool and makes it the state Undo returns to.
        /// </summary>
        private static void Prepare(PocketPictureForm form, System.Action<Graphics> paint)
        {
            using (Graphics gr = Graphics.FromImage(form.BitmapZoomer.Bitmap))
            {
                paint(gr);
            }
            form.PushToUndo();
        }

        private static void ClickUndo(PocketPictureForm form)
        {
            // Goes through the toolbar's UndoAction, the way a click would, rather than calling
            // into the undo stack directly.
            form.MainToolBar.ChildElements.Select(e => e.Tag).OfType<UndoAction>().First().DoAction();
        }

        [Fact]
        public void SolidBrushPaintsTheColourAlongTheStroke()
        {
            var form = TestForm.CreateWithPicture(40, 20);
            form.PaletteSelectedColor = Color.Red;
            Find<BrushTool>(form, "BrushType").DoAction();
            // The default pen width is used, so (15,12), two rows off the stroke line, stays
            // white.
            Drag(form, 5, 10, 30, 10);
            Assert.Equal(Color.Red.ToArgb(), At(form, 15, 10));
            Assert.Equal(White, At(form, 15, 12));
            // A stroke dragged beside the picture paints nothing on its edge column.
            Drag(form, -3, 2, -3, 18);
            Assert.Equal(White, At(form, 0, 10));
            form.Dispose();
        }

        [Fact]
        public void PencilDrawsALineThroughTheMousePoints()
        {
            var form = TestForm.CreateWithPicture(40, 20);
            Find<PencilTool>(form, "BrushType").DoAction();
            Drag(form, 5, 5, 25, 15);
            Assert.Equal(Black, At(form, 5, 5));
            Assert.Equal(Black, At(form, 15, 10));
            Assert.Equal(Black, At(form, 25, 15));
            // (15,5) lies off the line from (5,5) to (25,15), which passes through (15,10).
            Assert.Equal(White, At(form, 15, 5));
            form.Dispose();
        }

        [Fact]
        public void CloudBrushFadesFromTheMiddleOfTheStroke()
        {
            var form = TestForm.CreateWithPicture(40, 40);
            form.PenWidth = 9;
            Find<AirBrushTool>(form, "BrushType").DoAction();
            Drag(form, 5, 20, 35, 20);
            Assert.Equal(Black, At(form, 20, 20));
            // A lower red channel means darker. (20,23) must be grey, (20,22) nearer the middle
            // must be darker still, and (20,26) lies outside the width-9 stroke.
            int nearEdge = form.BitmapZoomer.Bitmap.GetPixel(20, 23).R;
            Assert.InRange(nearEdge, 1, 254);
            Assert.True(form.BitmapZoomer.Bitmap.GetPixel(20, 22).R < nearEdge);
            Assert.Equal(White, At(form, 20, 26));
            form.Dispose();
        }

        [Fact]
        public void BlurBrushAveragesAnEdge()
        {
            var form = TestForm.CreateWithPicture(40, 20);
            // Black covers columns 0–19 and white starts at column 20, so the stroke along x = 20
            // sits on the edge. A blur must then turn both sides grey.
            Prepare(form, gr => gr.FillRectangle(Brushes.Black, 0, 0, 20, 20));
            form.PenWidth = 5;
            Find<BlurBrushTool>(form, "BrushType").DoAction();
            Drag(form, 20, 2, 20, 17);
            Assert.InRange(form.BitmapZoomer.Bitmap.GetPixel(19, 10).R, 1, 254);
            Assert.InRange(form.BitmapZoomer.Bitmap.GetPixel(20, 10).R, 1, 254);
            Assert.Equal(Black, At(form, 10, 10));
            Assert.Equal(White, At(form, 30, 10));
            form.Dispose();
        }

        [Fact]
        public void AirBrushPaintsAboutDensityPercentOfTheStroke()
        {
            var form = TestForm.CreateWithPicture(200, 40);
            form.AirBrushDensity = 30;
            form.PenWidth = 15;
            Find<RealAirBrushTool>(form, "BrushType").DoAction();
            Drag(form, 5, 20, 195, 20);
            int painted = 0, all = 0;
            // The window is 121 columns by 13 rows, 1573 pixels. It lies inside the width-15
            // stroke around y = 20 (about 13 to 27) and away from both stroke ends.
            for (int x = 40; x <= 160; x++)
            {
                for (int y = 14; y <= 26; y++)
                {
                    all++;
                    if (At(form, x, y) == Black) painted++;
                }
            }
            // Integer percentage of black pixels, accepted within 6 points of the density of 30.
            Assert.InRange(painted * 100 / all, 24, 36);
            Assert.Equal(White, At(form, 100, 30));
            form.Dispose();
        }

        [Fact]
        public void SemitransparentBrushBlendsByTheTransparency()
        {
            var form = TestForm.CreateWithPicture(40, 20);
            Find<SemiTransparentBrushTool>(form, "BrushType").DoAction();
            Drag(form, 5, 10, 30, 10);
            // Integer arithmetic: a transparency of 50 would give 255 * 50 / 100 = 127, a grey of
            // (127,127,127).
            int expected = 255 * form.SemitransparentBrushTransparency / 100;
            Assert.Equal(Color.FromArgb(expected, expected, expected).ToArgb(), At(form, 15, 10));
            Assert.Equal(White, At(form, 15, 12));
            form.Dispose();
        }

        [Fact]
        public void BrushSizeSetsTheWidthOfTheStroke()
        {
            var form = TestForm.CreateWithPicture(40, 40);
            Find<PenWidthAction>(form, "BrushSize", "9").DoAction();
            Find<BrushTool>(form, "BrushType").DoAction();
            Drag(form, 5, 20, 35, 20);
            // Width 9 centred on y = 20 spans rows 16 to 24: 20 − 4 and 20 + 4. Rows 15 and 25
            // must stay white.
            Assert.Equal(Black, At(form, 20, 16));
            Assert.Equal(Black, At(form, 20, 24));
            Assert.Equal(White, At(form, 20, 15));
            Assert.Equal(White, At(form, 20, 25));
            // The chosen size must also be written to the registry under PenWidth.
            Assert.Equal(9, Registry.GetValue(PocketPictureForm.RegKey, "PenWidth", 1));
            form.Dispose();
        }

        [Fact]
        public void RectangleFollowsTheDragAndOutlinesTheCorners()
        {
            var form = TestForm.CreateWithPicture(40, 30);
            Find<RectangleTool>(form, "Contours").DoAction();
            form.Mode.MouseDown(30, 20);
            // The press stays fixed as one corner. This first move, to (38,28), must not leave a
            // trace once the mouse moves on.
            form.Mode.MouseMove(38, 28);
            form.Mode.MouseMove(10, 5);
            form.Mode.MouseUp();
            Assert.Equal(Black, At(form, 10, 12));
            Assert.Equal(Black, At(form, 30, 12));
            Assert.Equal(Black, At(form, 20, 5));
            Assert.Equal(Black, At(form, 20, 20));
            Assert.Equal(White, At(form, 20, 12));
            // (38,24) would lie on the right edge of the rectangle reached by the first move.
            Assert.Equal(White, At(form, 38, 24));
            form.Dispose();
        }

        [Fact]
        public void EllipseOutlinesBetweenTheCorners()
        {
            var form = TestForm.CreateWithPicture(40, 30);
            Find<EllipseTool>(form, "Contours").DoAction();
            Drag(form, 10, 5, 30, 25);
            // The bounding box is 10..30 by 5..25, so the ellipse touches it at the midpoint of
            // each side. The box corner (10,5) and the centre stay white.
            Assert.Equal(Black, At(form, 10, 15));
            Assert.Equal(Black, At(form, 30, 15));
            Assert.Equal(Black, At(form, 20, 5));
            Assert.Equal(Black, At(form, 20, 25));
            Assert.Equal(White, At(form, 20, 15));
            Assert.Equal(White, At(form, 10, 5));
            form.Dispose();
        }

        [Fact]
        public void FilledEllipseFillsBetweenTheCorners()
        {
            var form = TestForm.CreateWithPicture(40, 30);
            Find<FilledEllipseTool>(form, "Contours").DoAction();
            // Dragged from bottom-right to top-left, so the tool has to order the corners itself.
            Drag(form, 30, 25, 10, 5);
            Assert.Equal(Black, At(form, 20, 15));
            Assert.Equal(Black, At(form, 11, 15));
            Assert.Equal(White, At(form, 10, 5));
            Assert.Equal(White, At(form, 31, 15));
            form.Dispose();
        }

        [Fact]
        public void FilledRectangleFillsBetweenTheCorners()
        {
            var form = TestForm.CreateWithPicture(40, 30);
            Find<FilledRectangleTool>(form, "Contours").DoAction();
            Drag(form, 30, 20, 10, 5);
            // Both dragged corners are painted, so the fill includes the end pixels; one pixel
            // beyond, at (31,12) and (20,21), stays white.
            Assert.Equal(Black, At(form, 10, 5));
            Assert.Equal(Black, At(form, 30, 20));
            Assert.Equal(White, At(form, 31, 12));
            Assert.Equal(White, At(form, 20, 21));
            form.Dispose();
        }

        [Fact]
        public void LineFollowsTheDragFromPressToRelease()
        {
            var form = TestForm.CreateWithPicture(40, 20);
            Find<LineTool>(form, "Contours").DoAction();
            form.Mode.MouseDown(5, 5);
            form.Mode.MouseMove(35, 5);
            // As with the rectangle, the point reached by the first move, (35,5), is dropped; only
            // the segment from press to release stays.
            form.Mode.MouseMove(25, 15);
            form.Mode.MouseUp();
            Assert.Equal(Black, At(form, 5, 5));
            Assert.Equal(Black, At(form, 15, 10));
            Assert.Equal(Black, At(form, 25, 15));
            Assert.Equal(White, At(form, 30, 5));
            form.Dispose();
        }

        [Fact]
        public void FillStopsAtTheBorderAndHonoursTheTolerance()
        {
            var form = TestForm.CreateWithPicture(40, 30);
            Prepare(form, gr =>
            {
                // The outline runs over x 5..30 and y 5..25. Inside it, a 250-grey area and a
                // 200-grey block sit on white.
                gr.DrawRectangle(Pens.Black, 5, 5, 25, 20);
                gr.FillRectangle(new SolidBrush(Color.FromArgb(250, 250, 250)), 6, 6, 10, 19);
                gr.FillRectangle(new SolidBrush(Color.FromArgb(200, 200, 200)), 20, 10, 5, 5);
            });
            form.Tolerance = 5;
            form.PaletteSelectedColor = Color.Red;
            Find<FillTool>(form, "Contours").DoAction();
            // The fill starts on white at (25,20). It must spread into the 250 area (10,10), which
            // lies within a tolerance of 5 of white. It must leave the 200 block, the black border
            // and the white outside unchanged.
            form.Mode.MouseDown(25, 20);
            form.Mode.MouseUp();
            Assert.Equal(Color.Red.ToArgb(), At(form, 25, 20));
            Assert.Equal(Color.Red.ToArgb(), At(form, 10, 10));
            Assert.Equal(Color.FromArgb(200, 200, 200).ToArgb(), At(form, 22, 12));
            Assert.Equal(Black, At(form, 5, 15));
            Assert.Equal(White, At(form, 2, 2));
            form.Dispose();
        }

        [Fact]
        public void UndoTakesEachToolsChangeBack()
        {
            var form = TestForm.CreateWithPicture(40, 30);
            // The black line gives the blur tool something to change; on a plain white picture a
            // blur leaves every pixel as it is.
            Prepare(form, gr => gr.DrawLine(Pens.Black, 20, 0, 20, 29));
            form.PenWidth = 5;
            int[] before = Pixels(form);
            // Covers every PaintTool in both tool menus. Each stroke must change the picture, and
            // one Undo must restore it exactly.
            foreach (PaintTool tool in form.Menus["BrushType"].Elements.Concat(form.Menus["Contours"].Elements)
                .Select(e => e.Tag).OfType<PaintTool>())
            {
                tool.DoAction();
                Drag(form, 10, 10, 30, 20);
                Assert.NotEqual(before, Pixels(form));
                ClickUndo(form);
                Assert.Equal(before, Pixels(form));
            }
            form.Dispose();
        }

        [Fact]
        public void UndoWhileDraggingAShapeCancelsOnlyTheShape()
        {
            var form = TestForm.CreateWithPicture(40, 30);
            Find<PencilTool>(form, "BrushType").DoAction();
            Drag(form, 2, 2, 2, 28);
            int[] drawn = Pixels(form);
            Find<RectangleTool>(form, "Contours").DoAction();
            form.Mode.MouseDown(10, 5);
            form.Mode.MouseMove(30, 20);
            // Undo arrives between the move and the release. After the release the picture must
            // still match the pencil stroke alone.
            ClickUndo(form);
            form.Mode.MouseUp();
            Assert.Equal(drawn, Pixels(form));
            form.Dispose();
        }

        [Fact]
        public void CloudBrushPaintsPastTheOldSizeAfterChangeSize()
        {
            var form = TestForm.CreateWithPicture(20, 20);
            Find<AirBrushTool>(form, "BrushType").DoAction();
            Drag(form, 2, 2, 10, 2);
            // The answer is registered first because the size dialog is modal and is answered from
            // Application.Idle once it shows.
            TestForm.AnswerSizeForm(60, 60, true);
            Find<ChangeSizeAction>(form, "File1").DoAction();
            Assert.Equal(60, form.BitmapZoomer.Bitmap.Width);
            // Row 50 lies beyond the old height of 20, so the brush must cover the enlarged
            // picture.
            Drag(form, 10, 50, 50, 50);
            Assert.Equal(Black, At(form, 30, 50));
            form.Dispose();
        }
    }
}
