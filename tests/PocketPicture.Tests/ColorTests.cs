/*
 * Tests of choosing the current colour: the palette drop-down, the recent colours, typed values in
 * the colour dialog, the HSV drop-down and the pixel picker. The tests that build a form give it a
 * 20 × 10 picture. They act through element OnClick calls or mouse events raised by reflection,
 * then check PaletteSelectedColor and which drop-downs stay open. Colours are compared through
 * ToArgb because Color equality also compares names, so Color.Red would not equal FromArgb(255, 0,
 * 0).
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SolriLia.CommonLibrary;
using SolriLia.PocketPicture;
using Xunit;

namespace PocketPicture.Tests
{
    public class ColorTests
    {
        /// <summary>
        /// A press on the control at x, y, as the mouse gives it.
        /// </summary>
        private static void Press(Control control, int x, int y)
        {
            // OnMouseDown is protected, so it is fetched by reflection; invoking this virtual
            // method runs the control's own override with a single left click.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        private static SmallPaletteControl RecentColors(PocketPictureForm form)
        {
            return (SmallPaletteControl)typeof(PocketPictureForm)
                .GetField("smallPaletteControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void PaletteTapSelectsCellColourAndClosesDropDown()
        {
            var form = TestForm.CreateWithPicture(20, 10);
            PaletteControl palette = form.PaletteControl;
            form.AdvancedColor.Elements[0].OnClick(0, 0);
            // Seeing the palette inside a ToolDropDownForm here means the null parent after the
            // pick shows that the drop-down closed.
            Assert.IsType<ToolDropDownForm>(palette.Parent);

            // The second cell of the first row: no red, no green, blue at the second level.
            Press(palette, palette.SpanSize / 2 + palette.RectangleSize * 3 / 2, palette.SpanSize / 2 + 2);

            // The press above goes half a span in and one and a half cell sizes across, the middle
            // of the second cell: with SpanSize 4 and RectangleSize 16 it lands at x 2 + 24 = 26,
            // y 4.
            Assert.Equal(Color.FromArgb(0, 0, 64).ToArgb(), form.PaletteSelectedColor.ToArgb());
            Assert.Null(palette.Parent);
            form.Dispose();
        }

        [Fact]
        public void RecentColourTapSelectsItsColour()
        {
            var form = TestForm.CreateWithPicture(20, 10);
            // The colour is read before the click because picking reorders the recent colours, as
            // the next test shows.
            ColorElement cell = (ColorElement)RecentColors(form).ChildElements[2];
            Color color = cell.Color;

            cell.OnClick(1, 1);

            Assert.Equal(color.ToArgb(), form.PaletteSelectedColor.ToArgb());
            form.Dispose();
        }

        [Fact]
        public void RecentColoursKeepChosenFirstAndNoMoreThanTheirNumber()
        {
            var form = TestForm.CreateWithPicture(20, 10);
            SmallPaletteControl recent = RecentColors(form);
            int number = recent.ChildElements.Count;
            // One colour more than there are cells, so red 0 must fall out.
            for (int i = 0; i <= number; i++)
            {
                form.PaletteSelectedColor = Color.FromArgb(i, 100, 200);
            }
            // Re-picking a colour still listed: with eight cells holding red 8 down to 1, the
            // order should become 3, 8, 7, 6, 5, 4, 2, 1.
            form.PaletteSelectedColor = Color.FromArgb(3, 100, 200);

            var cells = recent.ChildElements.Cast<ColorElement>().ToList();
            Assert.Equal(number, cells.Count);
            Assert.Equal(Color.FromArgb(3, 100, 200).ToArgb(), cells[0].Color.ToArgb());
            Assert.Equal(1, cells.Count(c => c.Color.ToArgb() == Color.FromArgb(3, 100, 200).ToArgb()));
            Assert.Equal(Color.FromArgb(number, 100, 200).ToArgb(), cells[1].Color.ToArgb());
            Assert.Equal(new[] { cells[0] }, cells.Where(c => c.IsPushed));
            form.Dispose();
        }

        [Fact]
        public void ColorDialogOkTakesTypedValues()
        {
            using (var dialog = new SolriLia.PocketPicture.ColorDialog(false))
            {
                // Black first, so 10, 20, 30 can come only from the boxes, which are taken in
                // Controls order.
                dialog.ColorEdit = Color.Black;
                TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = "10";
                boxes[1].Text = "20";
                boxes[2].Text = "30";
                dialog.Menu.MenuItems[0].PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), dialog.ColorEdit.ToArgb());
            }
            using (var dialog = new SolriLia.PocketPicture.ColorDialog(true))
            {
                dialog.ColorEdit = Color.Black;
                TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = "120";
                boxes[1].Text = "100";
                boxes[2].Text = "100";
                dialog.Menu.MenuItems[0].PerformClick();
                // With true the boxes are read as hue, saturation and value: hue 120 at 100 and
                // 100 is pure green.
                Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), dialog.ColorEdit.ToArgb());
            }
        }

        [Fact]
        public void HsvPickOnCurrentRecentColourBecomesCurrentColour()
        {
            var form = TestForm.CreateWithPicture(20, 10);
            // A click on a recent colour then opens the HSV drop-down; white makes cell 0 the
            // current colour, with value 100.
            form.PaletteAsHSV = true;
            form.PaletteSelectedColor = Color.White;
            ColorElement current = (ColorElement)RecentColors(form).ChildElements[0];

            current.OnClick(1, 1);
            var hsv = (HSVDropDownControl)form.Controls.OfType<ToolDropDownForm>().Single().Panel;
            // Bottom left of the field: hue 0, full saturation; the value stays white's 100.
            Press(hsv, 0, hsv.Height - 1);
            // The sample along the top takes the colour.
            Press(hsv, 0, 0);

            Assert.Equal(Color.Red.ToArgb(), form.PaletteSelectedColor.ToArgb());
            Assert.Equal(Color.Red.ToArgb(), current.Color.ToArgb());
            Assert.Empty(form.Controls.OfType<ToolDropDownForm>());
            form.Dispose();
        }

        [Fact]
        public void ColourPickerTakesPixelColourAndReturnsToPreviousTool()
        {
            var form = TestForm.CreateWithPicture(20, 10);
            form.BitmapZoomer.Bitmap.SetPixel(4, 5, Color.FromArgb(10, 200, 30));
            // Kept so the test can check that the picker hands back this same tool.
            PaintTool previous = form.Mode;

            form.AdvancedColor.Elements[1].OnClick(1, 1);
            Assert.IsType<ColorSelectionTool>(form.Mode);
            // Picture coordinates, the pixel set above.
            form.Mode.MouseDown(4, 5);

            Assert.Equal(Color.FromArgb(10, 200, 30).ToArgb(), form.PaletteSelectedColor.ToArgb());
            Assert.Same(previous, form.Mode);
            form.Dispose();
        }
    }
}
