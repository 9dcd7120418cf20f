/*
 * Checks the selection tool's moves, copies, stretches, crops, turns and transparency on small
 * white pictures with chosen red pixels. Corners are chosen by tapping, and results are read from
 * single pixels and from the zoomer's SelectionRect. Create commits the starting picture to Undo
 * and chooses the selection tool before any gesture. Menu actions are found by the type of their
 * element's Tag, or by Name in the rotate-and-flip theory.
 */
using System.Drawing;
using System.Linq;
using SolriLia.PocketPicture;
using Xunit;
using Action = SolriLia.PocketPicture.Action;

namespace PocketPicture.Tests
{
    public class SelectionTests
    {
        /// <summary>
        /// A white picture with the given pixels red, committed; the selection tool chosen.
        /// </summary>
        private static PocketPictureForm Create(int width, int height, params Point[] red)
        {
            PocketPictureForm form = TestForm.CreateWithPicture(width, height);
            foreach (Point p in red)
            {
                form.BitmapZoomer.Bitmap.SetPixel(p.X, p.Y, Color.Red);
            }
            // Makes the red pixels part of the state Undo returns to, so later undo checks start
            // from them.
            form.PushToUndo();
            form.SelectionTool.DoAction();
            return form;
        }

        private static void Drag(PocketPictureForm form, int x1, int y1, int x2, int y2)
        {
            form.Mode.MouseDown(x1, y1);
            form.Mode.MouseMove(x2, y2);
            form.Mode.MouseUp();
        }

        /// <summary>
        /// Taps the two corners.
        /// </summary>
        private static void Select(PocketPictureForm form, int x1, int y1, int x2, int y2)
        {
            // Each tap is a drag of zero length; both corner pixels are included, so (1,1) and
            // (3,3) select a 3 × 3 area at (1,1).
            Drag(form, x1, y1, x1, y1);
            Drag(form, x2, y2, x2, y2);
        }

        private static void Do<T>(PocketPictureForm form, string menu) where T : Action
        {
            form.Menus[menu].Elements.Select(e => e.Tag).OfType<T>().First().DoAction();
        }

        private static int Pixel(PocketPictureForm form, int x, int y)
        {
            return form.BitmapZoomer.Bitmap.GetPixel(x, y).ToArgb();
        }

        [Fact]
        public void DragMovesSelectionAndFillsOldPlace()
        {
            var form = Create(20, 10, new Point(2, 2));
            Select(form, 1, 1, 3, 3);
            // The drag starts inside the selection and shifts it by 10 along x, giving the
            // rectangle at (11,1). The old place shows black, the pen colour set by
            // CreateWithPicture.
            Drag(form, 2, 2, 12, 2);
            Assert.Equal(new Rectangle(11, 1, 3, 3), form.BitmapZoomer.SelectionRect);
            Assert.Equal(Color.Red.ToArgb(), Pixel(form, 12, 2));
            Assert.Equal(Color.White.ToArgb(), Pixel(form, 11, 1));
            Assert.Equal(Color.Black.ToArgb(), Pixel(form, 2, 2));
            form.Dispose();
        }

        [Fact]
        public void ReplicateLeavesOriginal()
        {
            var form = Create(20, 10, new Point(2, 2));
            Select(form, 1, 1, 3, 3);
            // After the copy action the same drag must leave the red pixel at (2,2).
            Do<CopySelectionAction>(form, "Selection1");
            Drag(form, 2, 2, 12, 2);
            Assert.Equal(Color.Red.ToArgb(), Pixel(form, 12, 2));
            Assert.Equal(Color.Red.ToArgb(), Pixel(form, 2, 2));
            form.Dispose();
        }

        [Fact]
        public void ResizeStretchesSelection()
        {
            // a red 2 x 2 block stretched to 4 x 4 covers (2,2), white before
            var form = Create(10, 10, new Point(0, 0), new Point(1, 0), new Point(0, 1), new Point(1, 1));
            Select(form, 0, 0, 1, 1);
            Do<ResizeSelectionAction>(form, "Selection1");
            // Dragging the bottom-right corner from (1,1) to (3,3) makes the 2 × 2 selection 4 ×
            // 4.
            Drag(form, 1, 1, 3, 3);
            Assert.Equal(new Rectangle(0, 0, 4, 4), form.BitmapZoomer.SelectionRect);
            Assert.Equal(Color.Red.ToArgb(), Pixel(form, 2, 2));
            form.Dispose();
        }

        [Fact]
        public void CropLeavesSelectedPart()
        {
            var form = Create(10, 10, new Point(2, 2));
            // Corners tapped in reverse order. They span x 2..5 and y 2..4, so the crop is 4 × 3
            // and the red (2,2) becomes (0,0).
            Select(form, 5, 4, 2, 2);
            Do<CropSelectionAction>(form, "Selection1");
            Assert.Equal(new Size(4, 3), form.BitmapZoomer.Bitmap.Size);
            Assert.Equal(Color.Red.ToArgb(), Pixel(form, 0, 0));
            Assert.Equal(Rectangle.Empty, form.BitmapZoomer.SelectionRect);
            form.Dispose();
        }

        [Theory]
        [InlineData("Rotate left", 0, 2, 2)]
        [InlineData("Rotate right", 1, 0, 2)]
        [InlineData("Flip horizontally", 2, 0, 3)]
        [InlineData("Flip vertically", 0, 1, 3)]
        public void RotateAndFlipTurnSelection(string action, int redX, int redY, int width)
        {
            // a 3 x 2 selection with its top-left pixel red
            var form = Create(10, 10, new Point(0, 0));
            // A 3 × 2 selection. Rotating left sends the top-left pixel to the bottom-left, (0,2),
            // of a 2-wide result. Rotating right sends it to (1,0). Flipping sends it across to
            // (2,0) or down to (0,1).
            Select(form, 0, 0, 2, 1);
            form.Menus["Selection2"].Elements.Select(e => (Action)e.Tag).First(a => a.Name == action).DoAction();
            Assert.Equal(width, form.BitmapZoomer.SelectionRect.Width);
            Assert.Equal(Color.Red.ToArgb(), Pixel(form, redX, redY));
            Assert.Equal(Color.White.ToArgb(), Pixel(form, 0, 0));
            form.Dispose();
        }

        [Fact]
        public void TransparentSelectionKeepsPixelsUnderCurrentColor()
        {
            // selection (0,0) black (the current colour), (1,0) white; (5,0) red under the black one
            var form = Create(10, 10, new Point(5, 0));
            form.BitmapZoomer.Bitmap.SetPixel(0, 0, Color.Black);
            form.PushToUndo();
            // Set to a known value before the action runs. The assertions then expect the black
            // pixel of the selection to let the red beneath it through.
            form.CurrentColorIsTransparentColorForSelection = false;
            Do<TransparentSelectionAction>(form, "Selection2");
            Select(form, 0, 0, 1, 0);
            // A move of 5: (0,0) lands on the red (5,0), which must stay red, and the white (1,0)
            // lands on (6,0).
            Drag(form, 0, 0, 5, 0);
            Assert.Equal(Color.Red.ToArgb(), Pixel(form, 5, 0));
            Assert.Equal(Color.White.ToArgb(), Pixel(form, 6, 0));
            form.Dispose();
        }

        [Fact]
        public void SelectAllSelectsWholePictureFromOtherMode()
        {
            var form = TestForm.CreateWithPicture(20, 10);
            // Starts outside selection mode; the action must switch to the selection tool and
            // select the whole 20 × 10 picture.
            Do<SelectAllAction>(form, "Selection2");
            Assert.Same(form.SelectionTool, form.Mode);
            Assert.Equal(SelectionTool.StateType.MoveSelection, form.SelectionTool.State);
            Assert.Equal(new Rectangle(0, 0, 20, 10), form.BitmapZoomer.SelectionRect);
            form.Dispose();
        }

        [Fact]
        public void UndoCancelsSelectionThenTakesMoveBack()
        {
            var form = Create(20, 10, new Point(2, 2));
            Select(form, 1, 1, 3, 3);
            Drag(form, 2, 2, 12, 2);
            Action undo = form.MainToolBar.ChildElements.Select(e => e.Tag).OfType<UndoAction>().First();
            // The first Undo only drops the selection and leaves the moved red pixel in place. The
            // second takes the move back.
            undo.DoAction();
            Assert.Equal(SelectionTool.StateType.NoSelection, form.SelectionTool.State);
            Assert.Equal(Rectangle.Empty, form.BitmapZoomer.SelectionRect);
            Assert.Equal(Color.Red.ToArgb(), Pixel(form, 12, 2));
            undo.DoAction();
            Assert.Equal(Color.Red.ToArgb(), Pixel(form, 2, 2));
            Assert.Equal(Color.White.ToArgb(), Pixel(form, 12, 2));
            form.Dispose();
        }
    }
}
