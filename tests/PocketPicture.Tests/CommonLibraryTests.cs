/*
 * Tests of the support library: Serialization of marked properties, nested collections, hooks and
 * changed types; the layout and clicks of ToolPanel and ToolBand; OwnerDrawnListBox selection and
 * scrolling; the CompleteFileDialog's listing, typed completion and preview; the property editors;
 * and ScrollBox. Save and Strings produce rewound streams that a load reads straight away.
 * MouseDown and Click raise protected handlers by reflection, and NewPanel, NewList and TempFolder
 * build the fixtures. Tests that create temp folders delete them at their end, and MouseDown is
 * shared with FormTests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SolriLia.CommonLibrary;
using SolriLia.PocketPicture;
using Xunit;

namespace PocketPicture.Tests
{
    /// <summary>The support library: serialization, tool panels, the file dialog's list.</summary>
    public class CommonLibraryTests
    {
        /// <summary>
        /// Marked properties of each kind the loader has to read, plus Unmarked, which a save
        /// limited to marked properties leaves out.
        /// </summary>
        public class Options
        {
            [SerializeThisProperty] public int Zoom { get; set; }
            [SerializeThisProperty] public bool Grid { get; set; }
            [SerializeThisProperty] public Color Pen { get; set; }
            [SerializeThisProperty] public TextPositionEnum Text { get; set; }
            [SerializeThisProperty] public string Folder { get; set; }
            public int Unmarked { get; set; }
            /// <summary>
            /// The collections are get-only, so a load has to fill the existing instances;
            /// SerializationKeepsNestedListsDictionariesAndObjects checks that earlier content is
            /// replaced.
            /// </summary>
            [SerializeThisProperty, SerializeAsNested] public List<int> Sizes { get; } = new List<int>();
            [SerializeThisProperty, SerializeAsNested] public List<string> Recent { get; } = new List<string>();
            [SerializeThisProperty, SerializeAsNested] public Dictionary<string, int> Widths { get; } = new Dictionary<string, int>();
            [SerializeThisProperty, SerializeAsNested] public OldOptions Inner { get; } = new OldOptions();
        }

        public class OldOptions { [SerializeThisProperty] public int Zoom { get; set; } }
        /// <summary>
        /// Zoom was an int in OldOptions; the attribute names that stored type, so a Version 1 load
        /// can turn the saved 3 into 3.0.
        /// </summary>
        public class NewOptions { [ChangedType("System.Int32", 0, 1)] public double Zoom { get; set; } }

        /// <summary>
        /// Writes a marker string around the properties and records the markers it reads back; with
        /// Skip set, the Before hooks return false.
        /// </summary>
        public class Hooked : ISerializeControl
        {
            public int Zoom { get; set; }
            public bool Skip;
            public List<string> Seen = new List<string>();
            public bool BeforeSave(Serialization s, BinaryWriter w) { w.Write("before"); return !Skip; }
            public void AfterSave(Serialization s, BinaryWriter w) { w.Write("after"); }
            public bool BeforeLoad(Serialization s, BinaryReader r) { Seen.Add(r.ReadString()); return !Skip; }
            public void AfterLoad(Serialization s, BinaryReader r) { Seen.Add(r.ReadString()); }
        }

        /// <summary>
        /// Rewinds to the start so the stream can be handed straight to a load.
        /// </summary>
        private static MemoryStream Save(object obj, bool onlyMarked)
        {
            MemoryStream ms = new MemoryStream();
            new Serialization { SerializeOnlyMarkedAsSerializable = onlyMarked }.SaveObjProperties(obj, new BinaryWriter(ms));
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Builds a stream of length-prefixed strings as BinaryWriter writes them, to feed the
        /// loader hand-made input.
        /// </summary>
        private static BinaryReader Strings(params string[] s)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            foreach (string x in s) w.Write(x);
            ms.Position = 0;
            return new BinaryReader(ms);
        }

        /// <summary>
        /// Uses the control's runtime type; GetMethod with NonPublic still finds a protected
        /// handler declared on a base class.
        /// </summary>
        internal static void MouseDown(Control c, int x, int y)
        {
            c.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        private static void Click(Control c)
        {
            c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void SerializationKeepsMarkedProperties()
        {
            // Unmarked is set to 5 but expected back as 0, since only marked properties are saved.
            Options o = new Options { Zoom = 7, Grid = true, Pen = Color.FromArgb(10, 20, 30), Text = TextPositionEnum.TextBelowImage, Folder = "pics", Unmarked = 5 };
            Options loaded = new Options();
            new Serialization().LoadObjProperties(loaded, new BinaryReader(Save(o, true)));
            Assert.Equal(new object[] { 7, true, o.Pen.ToArgb(), TextPositionEnum.TextBelowImage, "pics", 0 },
                new object[] { loaded.Zoom, loaded.Grid, loaded.Pen.ToArgb(), loaded.Text, loaded.Folder, loaded.Unmarked });
        }

        [Fact]
        public void SerializationKeepsNestedListsDictionariesAndObjects()
        {
            Options o = new Options();
            o.Inner.Zoom = 3;
            o.Sizes.AddRange(new[] { 4, 1, 9, 4 });
            o.Recent.Add("a.png");
            o.Widths["pen"] = 2;
            o.Widths["eraser"] = 8;
            Options loaded = new Options();
            // A leftover 99 must not survive: the loaded list is expected to hold only the saved
            // values, in order and with the duplicate 4.
            loaded.Sizes.Add(99);
            new Serialization().LoadObjProperties(loaded, new BinaryReader(Save(o, true)));
            Assert.Equal(new[] { 4, 1, 9, 4 }, loaded.Sizes);
            Assert.Equal(new[] { "a.png" }, loaded.Recent);
            Assert.Equal(8, loaded.Widths["eraser"]);
            Assert.Equal(2, loaded.Widths.Count);
            Assert.Equal(3, loaded.Inner.Zoom);
        }

        [Fact]
        public void SerializationReportsAWrongStream()
        {
            Serialization s = new Serialization();
            // Each stream names something the loader cannot match, or follows a list or dictionary
            // name with a bare string where its content belongs. Each must end in
            // SerializeFormatException rather than another exception.
            Assert.Throws<SerializeFormatException>(() => s.LoadObjProperties(new Options(), Strings("Colour", "x")));
            Assert.Throws<SerializeFormatException>(() => s.LoadObjProperties(new Options(), Strings("Sizes", "x")));
            Assert.Throws<SerializeFormatException>(() => s.LoadObjProperties(new Options(), Strings("Widths", "x")));
            Assert.Throws<SerializeFormatException>(() => s.LoadObjLink(Strings("Some.Type", "name")));
            // a list of names holds no options object
            Assert.Throws<SerializeFormatException>(() => s.LoadObjProperties(new Options(), Strings("Recent", "New object", typeof(OldOptions).FullName, "End of properties")));
        }

        [Fact]
        public void SerializeControlHooksWrapOrReplaceTheProperties()
        {
            // Runs once with the hooks letting the properties through and once with them returning
            // false.
            foreach (bool skip in new[] { false, true })
            {
                MemoryStream ms = Save(new Hooked { Zoom = 4, Skip = skip }, false);
                Hooked loaded = new Hooked { Skip = skip };
                new Serialization().LoadObjProperties(loaded, new BinaryReader(ms));
                // When skipped, only the before marker is read and Zoom stays 0: the properties
                // and the after hook are passed over on save as well as on load.
                Assert.Equal(skip ? new[] { "before" } : new[] { "before", "after" }, loaded.Seen);
                Assert.Equal(skip ? 0 : 4, loaded.Zoom);
                // The load consumes exactly what the save wrote, so nothing is left over for data
                // that follows.
                Assert.Equal(ms.Length, ms.Position);
            }
        }

        [Fact]
        public void SerializationReadsAPropertyInTheTypeItHadInAnOlderVersion()
        {
            NewOptions loaded = new NewOptions();
            new Serialization { Version = 1 }.LoadObjProperties(loaded, new BinaryReader(Save(new OldOptions { Zoom = 3 }, false)));
            Assert.Equal(3.0, loaded.Zoom);
        }

        /// <summary>
        /// Nothing here is marked, so MakeCopy must copy the plain and nested properties of a type
        /// defined in the test assembly.
        /// </summary>
        public class Swatch
        {
            public int Size { get; set; }
            [SerializeAsNested] public List<Color> Colors { get; } = new List<Color>();
        }

        [Fact]
        public void MakeCopyFindsTheTypesOfTheProgramThatUsesTheLibrary()
        {
            Swatch swatch = new Swatch { Size = 5 };
            swatch.Colors.Add(Color.Red);
            Swatch copy = (Swatch)Serialization.MakeCopy(swatch);
            Assert.Equal(5, copy.Size);
            Assert.Equal(new[] { Color.Red.ToArgb() }, copy.Colors.Select(c => c.ToArgb()));
        }

        /// <summary>
        /// Every element shares the one blank 16 × 16 image, and AssignSelfToElements links them to
        /// the panel. Only when a width is given is the panel sized and laid out; otherwise the
        /// elements keep their initial bounds.
        /// </summary>
        private static ToolPanel NewPanel(int count, string text, int width = 0)
        {
            ImageList images = new ImageList { ImageSize = new Size(16, 16) };
            images.Images.Add(new Bitmap(16, 16));
            ToolPanel panel = new ToolPanel { ImageList = images, ImageSize = 16, SpanSize = 4 };
            for (int i = 0; i < count; i++)
                panel.ChildElements.Add(new ToolPanelElement { ImageIndex = 0, Text = text });
            panel.AssignSelfToElements();
            if (width > 0)
            {
                panel.Size = new Size(width, 40);
                panel.ElementLayout();
            }
            return panel;
        }

        /// <summary>
        /// Single requires exactly one element to intersect e, which must be e itself. An empty
        /// rectangle intersects nothing, not even itself, so this also rejects elements of zero
        /// size.
        /// </summary>
        private static void AssertInsideWithoutOverlap(ToolPanel panel, Size size)
        {
            foreach (ToolPanelElement e in panel.ChildElements)
            {
                Assert.True(new Rectangle(Point.Empty, size).Contains(e.Bounds), e.Bounds + " outside " + size);
                Assert.Single(panel.ChildElements, o => o.Bounds.IntersectsWith(e.Bounds));
            }
        }

        [Theory, InlineData(DockStyle.Top), InlineData(DockStyle.Left)]
        public void ToolBandLaysOutElementsWithoutOverlapWrappingLines(DockStyle dock)
        {
            ToolBand band = new ToolBand { Dock = dock, Size = new Size(100, 100) };
            ToolPanel panel = NewPanel(10, "");
            band.Controls.Add(panel);
            band.LayoutPanels();
            AssertInsideWithoutOverlap(panel, panel.Size);
            // Ten 16-pixel images with 4-pixel spans need about 200 pixels in one line, more than
            // the band's 100, so the elements are expected on more than one row or column.
            Assert.True(panel.ChildElements.Select(e => dock == DockStyle.Top ? e.Location.Y : e.Location.X).Distinct().Count() > 1);
        }

        [Fact]
        public void ElementSizeFollowsThePanelsTextSettings()
        {
            ToolPanel panel = NewPanel(1, "Rectangle");
            ToolPanelElement e = panel.ChildElements[0];
            ToolPanelElement textOnly = new ToolPanelElement { Text = "Rectangle", Panel = panel };
            Size text;
            // The text is measured with the panel's own font on a 1 × 1 bitmap, with the width
            // rounded up, as the expectations below need.
            using (Graphics g = Graphics.FromImage(new Bitmap(1, 1)))
                text = Size.Ceiling(g.MeasureString("Rectangle", panel.Font));
            Assert.Equal(new Size(16, 16), e.ComputeSize());
            Size s = textOnly.ComputeSize();
            Assert.True(s.Width >= text.Width && s.Width <= text.Width + 2 && s.Height == text.Height, "text only " + s);
            // Showing text puts it beside the image, so the widths add and the taller part sets
            // the height; TextBelowImage then stacks them, so the heights add and the wider part
            // sets the width.
            panel.ShowText = ShowTextEnum.AlwaysShowText;
            s = e.ComputeSize();
            Assert.True(s.Width >= 16 + text.Width && s.Height == Math.Max(16, text.Height), "after " + s);
            panel.TextPosition = TextPositionEnum.TextBelowImage;
            Assert.Equal(new Size(Math.Max(16, text.Width), 16 + text.Height), e.ComputeSize());
        }

        [Fact]
        public void DropDownPanelFitsElementsNeverLaidOut()
        {
            ToolPanel source = NewPanel(3, "Rectangle");
            ToolPanel panel = new ToolPanel { ShowText = ShowTextEnum.AlwaysShowText, TextPosition = TextPositionEnum.TextBelowImage, ImageSize = 16, SpanSize = 4, ImageList = source.ImageList };
            // The elements come from a panel never laid out, so GetOptimalSize itself has to size
            // and place them within 400 × 400.
            panel.AddElements(source.ChildElements);
            Size size = panel.GetOptimalSize(400, 400);
            AssertInsideWithoutOverlap(panel, size);
        }

        [Fact]
        public void ClickOnElementReachesClickElementRelativeToIt()
        {
            ToolPanel panel = NewPanel(4, "", 200);
            ToolPanelElement target = panel.ChildElements[2], got = null;
            Point at = Point.Empty;
            panel.ClickElement += (e, x, y) => { got = e; at = new Point(x, y); return false; };
            // The tap is 3, 5 inside the third element, and ClickElement must get that element
            // with coordinates relative to its corner rather than to the panel.
            MouseDown(panel, target.Location.X + 3, target.Location.Y + 5);
            Assert.Same(target, got);
            Assert.Equal(new Point(3, 5), at);
        }

        [Fact]
        public void ClickElementResultClosesDropDownAndGapsAreNoClick()
        {
            ToolPanel panel = NewPanel(2, "", 200);
            bool close = false;
            int clicks = 0, closes = 0;
            panel.ClickElement += (e, x, y) => { clicks++; return close; };
            panel.CloseParentDropDown += delegate { closes++; };
            // The corner 0, 0 lies in the span before the first element and raises no
            // ClickElement.
            MouseDown(panel, 0, 0);
            Assert.Equal(0, clicks);
            Point p = panel.ChildElements[1].Location;
            MouseDown(panel, p.X, p.Y);
            Assert.Equal(0, closes);
            // A handler returning true asks for the drop-down to close, so only this second tap on
            // the element raises CloseParentDropDown.
            close = true;
            MouseDown(panel, p.X, p.Y);
            Assert.Equal(new[] { 2, 1 }, new[] { clicks, closes });
        }

        private static OwnerDrawnListBox NewList(int rows)
        {
            // Rows of 10 pixels in a list 50 pixels high, so five rows fit.
            OwnerDrawnListBox list = new OwnerDrawnListBox { ItemHeight = 10, Size = new Size(100, 50) };
            for (int i = 0; i < rows; i++) list.Items.Add("row " + i);
            list.UpdateItems();
            return list;
        }

        private static int TopRow(OwnerDrawnListBox list)
        {
            // Clearing the selection first means the index read after a tap at y 1 is the top
            // visible row, not an earlier choice.
            list.SelectedIndex = -1;
            MouseDown(list, 5, 1);
            return list.SelectedIndex;
        }

        [Fact]
        public void ListSelectsTheTappedRow()
        {
            OwnerDrawnListBox list = NewList(3);
            int changes = 0;
            list.SelectedIndexChanged += delegate { changes++; };
            // y 25 falls in row 25 / 10 = 2.
            MouseDown(list, 5, 25);
            Assert.Equal(2, list.SelectedIndex);
            Assert.Equal("row 2", list.SelectedItem);
            // y 45 lies below the last of three rows and 21 is row 2 again; neither changes the
            // selection, so SelectedIndexChanged fires once in all.
            MouseDown(list, 5, 45);
            MouseDown(list, 5, 21);
            Assert.Equal(2, list.SelectedIndex);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void ListScrollsToRowsThatDoNotFit()
        {
            OwnerDrawnListBox list = NewList(20);
            new Form().Controls.Add(list); // as in the file dialog before it is shown
            // Bringing row 12 into view scrolls just far enough to show it last, so the top row is
            // 12 - 5 + 1 = 8; row 3, above the view, then becomes the top row.
            list.EnsureVisible(12);
            Assert.Equal(8, TopRow(list));
            list.EnsureVisible(3);
            Assert.Equal(3, TopRow(list));
            // The four rows left fit in the five visible, so the list scrolls back to row 0.
            list.Items.RemoveRange(4, 16);
            list.UpdateItems();
            Assert.Equal(0, TopRow(list));
        }

        private static string TempFolder(params string[] names)
        {
            // Names ending in / become subfolders. Files hold their own name as text, so their
            // size equals the name's length, such as 5 bytes for x.png.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            foreach (string n in names)
            {
                if (n.EndsWith("/")) Directory.CreateDirectory(Path.Combine(dir, n));
                else File.WriteAllText(Path.Combine(dir, n), n);
            }
            return dir;
        }

        private static string Listing(OwnerDrawnListBox list)
        {
            // Each row as name:image index:size, for example x.png:1:5.
            return string.Join(" ", list.Items.Cast<CompleteFileDialog.FileItem>().Select(i => i.FileName + ":" + i.ImageIndex + ":" + i.Size));
        }

        [Fact]
        public void FileListShowsSubfoldersAndFilesTheFilterAllows()
        {
            string dir = TempFolder("b/", "a/", "x.png", "pic.bmp", "notes.txt");
            OwnerDrawnListBox list = new OwnerDrawnListBox();
            CompleteFileDialog.ReadDirectoryContent(dir, list, true, false, null, new[] { "*.png", "*.bmp" });
            // The parent entry .. comes first with image 2, then folders with image 0 and files
            // with image 1. Each group is sorted by name although b was created before a, and
            // notes.txt is left out by the filter.
            Assert.Equal("..:2:0 a:0:0 b:0:0 pic.bmp:1:7 x.png:1:5", Listing(list));
            // as before a filter is set
            CompleteFileDialog.ReadDirectoryContent(dir, list, true, false, null, null);
            Assert.Equal("..:2:0 a:0:0 b:0:0 notes.txt:1:9 pic.bmp:1:7 x.png:1:5", Listing(list));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FolderListSelectsTheChildFolderAndOmitsFiles()
        {
            string dir = TempFolder("b/", "a/", "x.png");
            OwnerDrawnListBox list = new OwnerDrawnListBox();
            // With the flags turned the other way and b named, only the folders are listed,
            // without the parent entry, and b's row is selected.
            CompleteFileDialog.ReadDirectoryContent(dir, list, false, true, "b", null);
            Assert.Equal("a:0:0 b:0:0", Listing(list));
            Assert.Equal(1, list.SelectedIndex);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The program's file dialog on a folder, shown as Open shows it (without waiting).
        /// </summary>
        private static CompleteFileDialog ShowFileDialog(string dir, string filter)
        {
            CompleteFileDialog dialog = new CompleteFileDialog();
            dialog.PreviewControl = new FileDialogPicturePreview();
            dialog.InitialDirectory = dir;
            dialog.Filter = filter;
            // Show rather than ShowDialog, so the test goes on while the dialog is open.
            dialog.Show();
            return dialog;
        }

        private static T Field<T>(CompleteFileDialog dialog, string name)
        {
            return (T)typeof(CompleteFileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
        }

        [Fact]
        public void TypedPathCompletesOnlyWithAFileNameThatStartsWithIt()
        {
            string dir = TempFolder("a.png");
            CompleteFileDialog dialog = ShowFileDialog(dir, "PNG file (*.png)|*.png");
            TextBox name = Field<TextBox>(dialog, "fileNameTextBox");
            // typing replaces the completion offered so far
            foreach (char c in dir + "/out1.png")
            {
                // SelectedText replaces any completion the box has selected, as a typed key would.
                name.SelectedText = c.ToString();
            }
            // No file starts with out1, so nothing is added; typing a alone then completes to
            // a.png.
            Assert.Equal(dir + "/out1.png", name.Text);
            name.Text = "";
            foreach (char c in dir + "/a")
            {
                name.SelectedText = c.ToString();
            }
            Assert.Equal(dir + "/a.png", name.Text);
            dialog.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PreviewStaysEmptyForAFileThatIsNoPicture()
        {
            string dir = TempFolder("notes.txt");
            CompleteFileDialog dialog = ShowFileDialog(dir, "All files (*.*)|*.*");
            OwnerDrawnListBox list = Field<OwnerDrawnListBox>(dialog, "filesListView");
            // The first row is the parent entry, so ItemHeight + 1 taps the second row, the text
            // file.
            MouseDown(list, 5, list.ItemHeight + 1);
            Assert.Equal(Path.Combine(dir, "notes.txt"), dialog.FileName);
            // The preview is read back as a PictureBox; a text file leaves its Image null.
            Assert.Null(((PictureBox)dialog.PreviewControl).Image);
            dialog.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FileListDrawsInADialogAsNarrowAsASmallScreen()
        {
            string dir = TempFolder("x.png");
            CompleteFileDialog dialog = ShowFileDialog(dir, "PNG file (*.png)|*.png");
            dialog.ClientSize = new Size(240, 196);
            OwnerDrawnListBox list = Field<OwnerDrawnListBox>(dialog, "filesListView");
            // No assertion: drawing the list of a 240 × 196 dialog must simply not throw.
            list.DrawToBitmap(new Bitmap(list.Width, list.Height), new Rectangle(Point.Empty, list.Size));
            dialog.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ListEditorWritesBackTheChoiceShown()
        {
            ListEditor editor = new ListEditor(typeof(object), new ArrayList { "none", 5, 7 }, new ArrayList { "none", "five", "seven" }, false);
            int height;
            ComboBox combo = (ComboBox)editor.CreateEditor(new PropertyEditors(), "Zoom", "Zoom", typeof(int), null, 5, new Panel(), 0, out height);
            Assert.Equal("five", combo.SelectedItem);
            combo.SelectedIndex = 1;
            bool ok;
            // GetValueFromEditor gives back the value behind the chosen label, not the label text.
            Assert.Equal(7, editor.GetValueFromEditor(combo, "Zoom", null, out ok));
        }

        public class Shape { }
        public class Circle : Shape { }

        [Fact]
        public void ObjectEditorButtonEditsAValueOfATypeNotOffered()
        {
            Circle circle = new Circle();
            ObjectEditor editor = new ObjectEditor(new PropertyEditors(), "Frame", "Frame", typeof(Shape), null, circle);
            bool edited = false;
            // The answer is registered before the click that opens the dialog; it records the call
            // and closes the dialog.
            TestForm.AnswerDialog(dialog => { edited = true; dialog.Close(); });
            Click(editor.Controls.OfType<Button>().Single());
            Assert.True(edited);
            // Closing the dialog leaves the editor's value the same Circle instance.
            Assert.Same(circle, editor.value);
        }

        [Fact]
        public void NestedButtonOpensTheListEditorForAnArray()
        {
            NestedButton button = new NestedButton { PropertyEditors = new PropertyEditors(), NestedObject = new[] { 4, 1, 9 } };
            int rows = 0;
            // The list dialog is expected to show one row per array element.
            TestForm.AnswerDialog(dialog => { rows = dialog.Controls.OfType<ListBox>().Single().Items.Count; dialog.Close(); });
            Click(button);
            Assert.Equal(3, rows);
        }

        [Fact]
        public void ScrollBoxShowsOnlyTheControlLastGiven()
        {
            ScrollBox box = new ScrollBox();
            BitmapZoomer first = new BitmapZoomer(), second = new BitmapZoomer();
            box.ScrollableControl = first;
            box.ScrollableControl = second;
            // Assigning a second control takes the first out of the box.
            Assert.Null(first.Parent);
            Assert.Same(box, second.Parent);
        }
    }
}
