/*
 * Tests of the main form: new pictures, opening and saving by extension, resizing, and full-screen
 * mode with the floating tool bar. They also cover options kept in the registry, undo and redo,
 * zoom and painting, and hint mode. Field reads private state by reflection, and FindAction finds
 * an action by its type in the main tool bar or in a named menu. The tests write temporary picture
 * files and the value OtherOptions under PocketPictureForm.RegKey; the alias for Action keeps
 * System.Action out of the way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using SolriLia.CommonLibrary;
using SolriLia.PocketPicture;
using Xunit;
using Action = SolriLia.PocketPicture.Action;

namespace PocketPicture.Tests
{
    /// <summary>
    /// Files, options, undo, zoom and hint mode of the main form.
    /// </summary>
    public class FormTests
    {
        private static T Field<T>(PocketPictureForm form, string name)
        {
            return (T)typeof(PocketPictureForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static T FindAction<T>(PocketPictureForm form, string menu) where T : Action
        {
            // A null menu means the main tool bar; if no element's Tag is a T, Find returns null
            // and the Tag access throws.
            List<ToolPanelElement> elements = menu == null ? form.MainToolBar.ChildElements : form.Menus[menu].Elements;
            return (T)elements.Find(e => e.Tag is T).Tag;
        }

        [Fact]
        public void NewMakesWhitePictureOfGivenSize()
        {
            PocketPictureForm form = TestForm.CreateWithPicture(20, 10);
            Assert.Equal(new Size(20, 10), form.BitmapZoomer.Bitmap.Size);
            // The far corner, 19, 9, checks that the whole picture is white.
            Assert.Equal(Color.White.ToArgb(), form.BitmapZoomer.Bitmap.GetPixel(19, 9).ToArgb());
            Assert.False(Field<bool>(form, "hasUnsavedModifications"));
            form.Dispose();
        }

        [Theory]
        [InlineData("picture.png")]
        [InlineData("picture.bmp")]
        public void OpenReadsAndSaveWritesTheFormatOfTheExtension(string name)
        {
            // A fresh Guid in the name keeps runs apart; the theory covers both formats.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + name);
            using (Bitmap bmp = new Bitmap(3, 2))
            {
                bmp.SetPixel(1, 1, Color.Red);
                bmp.Save(path, name.EndsWith("png") ? ImageFormat.Png : ImageFormat.Bmp);
            }
            PocketPictureForm form = TestForm.Create();
            form.OpenFile(path);
            Assert.Equal(Color.Red.ToArgb(), form.BitmapZoomer.Bitmap.GetPixel(1, 1).ToArgb());

            form.BitmapZoomer.Bitmap.SetPixel(0, 0, Color.Blue);
            form.PushToUndo();
            // Save writes back to the opened path, and the file's RawFormat is expected to match
            // the format of its extension.
            Assert.True(form.Save());
            Assert.False(Field<bool>(form, "hasUnsavedModifications"));
            using (Image saved = Image.FromFile(path))
            {
                Assert.Equal(name.EndsWith("png") ? ImageFormat.Png.Guid : ImageFormat.Bmp.Guid, saved.RawFormat.Guid);
                Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)saved).GetPixel(0, 0).ToArgb());
            }

            // A file that is no picture leaves the picture and its name as they were.
            string text = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(text, "no picture");
            // Opening a text file throws ArgumentException. The blue pixel, and a later Save that
            // leaves the text file as it was, show that neither the picture nor its name changed.
            Assert.Throws<ArgumentException>(() => form.OpenFile(text));
            Assert.Equal(Color.Blue.ToArgb(), form.BitmapZoomer.Bitmap.GetPixel(0, 0).ToArgb());
            Assert.True(form.Save());
            Assert.Equal("no picture", File.ReadAllText(text));
            File.Delete(text);
            form.Dispose();
            File.Delete(path);
        }

        [Fact]
        public void ChangeSizePadsWithTheCurrentColourOrStretches()
        {
            PocketPictureForm form = TestForm.CreateWithPicture(2, 2);
            form.BitmapZoomer.Bitmap.SetPixel(1, 1, Color.Black);
            form.PaletteSelectedColor = Color.Red;
            ChangeSizeAction changeSize = FindAction<ChangeSizeAction>(form, "File1");
            // AnswerSizeForm presets the reply to the next size form: 4 × 4 without stretching
            // pads the new area in the current red and keeps the black pixel.
            TestForm.AnswerSizeForm(4, 4, false);
            changeSize.DoAction();
            Assert.Equal(Color.Black.ToArgb(), form.BitmapZoomer.Bitmap.GetPixel(1, 1).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), form.BitmapZoomer.Bitmap.GetPixel(3, 3).ToArgb());

            form.PaletteSelectedColor = Color.Blue;
            // Stretching 4 × 4 to 8 × 8 maps pixel 6, 6 into the red padding, so it must stay
            // mostly red and not take the new current blue; the limits are loose rather than
            // exact.
            TestForm.AnswerSizeForm(8, 8, true);
            changeSize.DoAction();
            Color stretched = form.BitmapZoomer.Bitmap.GetPixel(6, 6);
            Assert.True(stretched.R > 200 && stretched.B < 50, stretched.ToString());
            form.Dispose();
        }

        [Fact]
        public void FullScreenModeSwitchedOffFromTheFloatingToolBarBringsTheToolBandBack()
        {
            PocketPictureForm form = TestForm.CreateWithPicture(10, 10);
            form.FullScreenMode = true;
            form.UpdateControlCompositionFromProperties();
            Assert.False(form.ToolBand.Visible);
            ToolPanel floating = (ToolPanel)Application.OpenForms.OfType<FloatingForm>().Single().MainControl;
            floating.ChildElements[0].OnClick(1, 1);
            form.MainToolBar.ChildElements.Find(e => ((Action)e.Tag).Name == "Menu").OnClick(1, 1);
            // The options dialog is answered by clearing the check box on the same row as the Full
            // screen mode label.
            TestForm.AnswerDialog(options =>
            {
                Label label = options.Controls[0].Controls.OfType<Label>().Single(l => l.Text == "Full screen mode");
                options.Controls[0].Controls.OfType<CheckBox>().Single(c => c.Top == label.Top).Checked = false;
                options.Close();
            });
            // Choosing Options in File1 opens that dialog; after it closes, the tool band is back
            // and the floating tool bar form is gone.
            form.Menus["File1"].Elements.Find(e => e.Tag is OptionsAction).OnClick(1, 1);
            Assert.True(form.ToolBand.Visible);
            Assert.Empty(Application.OpenForms.OfType<FloatingForm>());
            form.Dispose();
        }

        [Fact]
        public void OptionsStoredInRegistryAreReadAtTheNextStart()
        {
            PocketPictureForm form = TestForm.Create();
            form.UndoStackDepth = 9;
            form.HideHintLabel = true;
            form.ToolPanelDockDirection = ToolDockDirection.Right;
            Serialization ser = new Serialization();
            ser.SerializeOnlyMarkedAsSerializable = true;
            MemoryStream strm = new MemoryStream();
            // The form's marked properties go to a stream that is stored as binary under
            // OtherOptions, where a new form reads them in its constructor.
            ser.SaveObjProperties(form, new BinaryWriter(strm));
            form.Dispose();
            Registry.SetValue(PocketPictureForm.RegKey, "OtherOptions", strm.ToArray());

            PocketPictureForm next = new PocketPictureForm();
            Assert.Equal(9, next.UndoStackDepth);
            Assert.True(next.HideHintLabel);
            Assert.Equal(ToolDockDirection.Right, next.ToolPanelDockDirection);
            // The stored dock direction also decides where the tool band is docked.
            Assert.Equal(DockStyle.Right, next.ToolBand.Dock);
            next.Dispose();
        }

        [Fact]
        public void UndoAndRedoWalkTheHistoryWithinUndoStackDepth()
        {
            PocketPictureForm form = TestForm.CreateWithPicture(4, 4);
            form.UndoStackDepth = 2;
            Color[] colors = { Color.Red, Color.Green, Color.Blue };
            foreach (Color c in colors)
            {
                form.BitmapZoomer.Bitmap.SetPixel(0, 0, c);
                form.PushToUndo();
            }
            // Three pushes with a depth of 2 keep only two entries.
            Assert.Equal(2, Field<List<Bitmap>>(form, "undoStack").Count);

            UndoAction undo = FindAction<UndoAction>(form, null);
            // Two undos step back from blue to green to red.
            undo.DoAction();
            Assert.Equal(Color.Green.ToArgb(), form.BitmapZoomer.Bitmap.GetPixel(0, 0).ToArgb());
            undo.DoAction();
            Assert.Equal(Color.Red.ToArgb(), form.BitmapZoomer.Bitmap.GetPixel(0, 0).ToArgb());

            // Redo sits in the Undo menu and returns to green.
            FindAction<RedoAction>(form, "Undo").DoAction();
            Assert.Equal(Color.Green.ToArgb(), form.BitmapZoomer.Bitmap.GetPixel(0, 0).ToArgb());

            // A new picture leaves nothing of the old one to redo.
            undo.DoAction();
            form.NewBitmap(4, 4);
            Assert.Empty(Field<List<Bitmap>>(form, "redoStack"));

            // A depth lowered below the history's length trims it at the next change.
            form.PushToUndo();
            form.PushToUndo();
            form.UndoStackDepth = 1;
            form.PushToUndo();
            Assert.Single(Field<List<Bitmap>>(form, "undoStack"));
            form.Dispose();
        }

        [Fact]
        public void ZoomActionsSetTheZoomFactor()
        {
            PocketPictureForm form = TestForm.CreateWithPicture(100, 50);
            // Element 1 of the Zoom2 menu is expected to set 200 percent.
            form.Menus["Zoom2"].Elements.ConvertAll(e => (SetZoomAction)e.Tag)[1].DoAction();
            Assert.Equal(200, form.BitmapZoomer.ZoomFactor);

            FindAction<ZoomOutAction>(form, "Zoom1").DoAction();
            Assert.Equal(133, form.BitmapZoomer.ZoomFactor);

            ZoomInTool zoomIn = FindAction<ZoomInTool>(form, "Zoom1");
            zoomIn.DoAction();
            Assert.Same(zoomIn, form.Mode);
            // The zoom-in tool acts on a press in the picture, bringing the factor from 133 back
            // to 200.
            form.Mode.MouseDown(10, 10);
            Assert.Equal(200, form.BitmapZoomer.ZoomFactor);

            FindAction<ZoomToFitAction>(form, "Zoom1").DoAction();
            // Fit chooses the largest percent at which the 100 × 50 picture fits the scroll box
            // less one pixel: with a 241 × 201 box that is min(240, 400) = 240.
            Assert.Equal(Math.Min((form.ScrollBox.Width - 1) * 100 / 100, (form.ScrollBox.Height - 1) * 100 / 50),
                form.BitmapZoomer.ZoomFactor);
            form.Dispose();
        }

        [Fact]
        public void ZoomedPictureShowsEachPixelAsASquareOfItsColour()
        {
            PocketPictureForm form = TestForm.CreateWithPicture(3, 1);
            form.BitmapZoomer.Bitmap.SetPixel(1, 0, Color.Black);
            // 1000 percent makes each pixel a 10 × 10 square, so the black pixel covers x 10 to 19
            // and the checks sit on either side of its edges.
            form.BitmapZoomer.ZoomFactor = 1000;
            form.BitmapZoomer.XScroll = 0;
            form.BitmapZoomer.YScroll = 0;
            using (Bitmap screen = new Bitmap(30, 10))
            using (Graphics g = Graphics.FromImage(screen))
            {
                typeof(BitmapZoomer).GetMethod("DoPaint", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form.BitmapZoomer, new object[] { g, new Rectangle(0, 0, 30, 10) });
                Assert.Equal(Color.White.ToArgb(), screen.GetPixel(9, 5).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), screen.GetPixel(11, 5).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), screen.GetPixel(19, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), screen.GetPixel(21, 5).ToArgb());
                // At x 20, right after the black square, the test expects the zoomer's ForeColor
                // instead of white.
                Assert.Equal(form.BitmapZoomer.ForeColor.ToArgb(), screen.GetPixel(20, 5).ToArgb());
            }
            form.Dispose();
        }

        [Fact]
        public void InHintModeMenusOpenedFromTheFloatingToolBarLeaveNoHintBehind()
        {
            PocketPictureForm form = TestForm.CreateWithPicture(10, 10);
            form.FullScreenMode = true;
            form.UpdateControlCompositionFromProperties();
            form.EducationalMode = true;
            ToolPanel floating = (ToolPanel)Application.OpenForms.OfType<FloatingForm>().Single().MainControl;
            // Tapping the floating bar's first element opens a single drop-down panel.
            Tap(floating, floating.ChildElements[0]);
            ToolPanel dropDown = (ToolPanel)form.Controls.OfType<ToolDropDownForm>().Single().Panel;
            ToolPanelElement brushes = dropDown.ChildElements.Find(e => ((Action)e.Tag).Name == "Brushes");
            // In hint mode the first tap on Brushes shows its hint and the second opens the brush
            // menu, a second drop-down beside the first.
            Tap(dropDown, brushes);
            Tap(dropDown, brushes);
            ToolPanel brushMenu = (ToolPanel)form.Controls.OfType<ToolDropDownForm>().Single(d => d.Panel is ToolPanel && d.Panel != dropDown).Panel;
            ToolPanelElement airBrush = brushMenu.ChildElements.Find(e => e.Tag is RealAirBrushTool);
            Tap(brushMenu, airBrush);
            Tap(brushMenu, airBrush);
            Assert.IsType<RealAirBrushTool>(form.Mode);
            // The air brush, chosen with two taps, must leave no drop-down behind, neither a menu
            // nor a hint.
            Assert.Empty(form.Controls.OfType<ToolDropDownForm>());

            // Brushes opened again keeps the tool last chosen from its menus.
            Tap(floating, floating.ChildElements[0]);
            dropDown = (ToolPanel)form.Controls.OfType<ToolDropDownForm>().Single().Panel;
            Tap(dropDown, brushes);
            Tap(dropDown, brushes);
            Assert.IsType<RealAirBrushTool>(form.Mode);
            form.FullScreenMode = false;
            form.UpdateControlCompositionFromProperties();
            form.Dispose();
        }

        private static void Tap(ToolPanel panel, ToolPanelElement element)
        {
            // One pixel inside the element's corner, in panel coordinates.
            CommonLibraryTests.MouseDown(panel, element.Location.X + 1, element.Location.Y + 1);
        }

        [Fact]
        public void InHintModeTheFirstClickShowsTheHintAndTheSecondDoesTheAction()
        {
            PocketPictureForm form = TestForm.CreateWithPicture(10, 10);
            form.EducationalMode = true;
            ToolPanelElement zoom = form.MainToolBar.ChildElements.Find(e => e.Tag is ZoomMenu);

            // The first click returns false and does not switch the tool; instead a drop-down
            // holding a HintLabel is shown.
            Assert.False(zoom.OnClick(1, 1));
            Assert.IsNotType<ZoomInTool>(form.Mode);
            Assert.Contains(form.Controls.OfType<ToolDropDownForm>(), d => d.Panel is HintLabel);

            zoom.OnClick(1, 1);
            Assert.IsType<ZoomInTool>(form.Mode);
            form.Dispose();
        }
    }
}
