using System;
using System.Drawing;
using System.Windows.Forms;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
    // SKELETON: to be written
    public class PaletteControl : Control, IDropDownControl
    {
        private int colorsInRow = 5, rectangleSize = 24, spanSize = 4;
        private Color selectedColor = Color.Black;
        public event EventHandler ColorSelected;
        public event EventHandler CloseParentDropDown;
        public int ColorsInRow { get { return colorsInRow; } set { colorsInRow = value; } }
        public int RectangleSize { get { return rectangleSize; } set { rectangleSize = value; } }
        public int SpanSize { get { return spanSize; } set { spanSize = value; } }
        public Color SelectedColor { get { return selectedColor; } set { selectedColor = value; } }
        public void SetPalette(PaletteColorNumber n) { }
        public Control Control { get { return this; } }
        public float Area { get { return Width * Height; } }
        public bool DisposeWithForm { get { return false; } }
        public Size GetOptimalSize(int maxWidth, int maxHeight) { return Size; }
        public void CloseDropDown() { }
        public void ReleaseResources() { }
        public void Initialize() { }
    }

    // SKELETON: to be written
    public class SmallPaletteControl : ToolPanel
    {
        public void SetColorNumber(int n) { }
        public void ColorChanged(Color c) { }
    }

    // SKELETON: to be written
    public class ColorElement : ToolPanelElement
    {
        private Color color;
        public Color Color { get { return color; } set { color = value; } }
    }

    // SKELETON: to be written
    public class HSVDropDownControl : Control, IDropDownControl
    {
        public HSVDropDownControl(PocketPictureForm form, ColorElement element) { }
        public event EventHandler CloseParentDropDown;
        public Control Control { get { return this; } }
        public float Area { get { return Width * Height; } }
        public bool DisposeWithForm { get { return true; } }
        public Size GetOptimalSize(int maxWidth, int maxHeight) { return new Size(100, 100); }
        public void CloseDropDown() { }
        public void ReleaseResources() { }
        public void Initialize() { }
    }

    // SKELETON: to be written
    public class ColorDialog : Form
    {
        private Color colorEdit;
        public ColorDialog(bool hsv) { }
        public Color ColorEdit { get { return colorEdit; } set { colorEdit = value; } }
    }

    // SKELETON: to be written
    public class ColorSelectionTool : PaintTool
    {
        public ColorSelectionTool() : base("Take colour from picture")
        {
            Name = "Color selection";
            ImageName = "ColorSelectionTool";
            ParentName = "AdvancedColor";
        }
    }
}
