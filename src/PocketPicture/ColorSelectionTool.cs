namespace SolriLia.PocketPicture
{
    /// <summary>
    /// Colour picker: a press on the picture makes the pixel's colour the current colour. It is a
    /// temporary tool: after the press the previous tool is selected again, if the option says so.
    /// </summary>
    public class ColorSelectionTool : PaintTool
    {
        public ColorSelectionTool()
            : base("Take color from picture")
        {
            this.Name = "Color selection";
            this.ImageName = "ColorSelectionTool";
            this.ParentName = "AdvancedColor";
        }

        public override void MouseDown(int x, int y)
        {
            Form.PaletteSelectedColor = Form.BitmapZoomer.Bitmap.GetPixel(x, y);
            if (Form.ReturnToPreviousModeAfterColorSelectionTool)
            {
                Form.SetMode(Form.DefaultMode);
            }
        }

        public override void SelectTool()
        {
            Form.HintLabel.Text = "Point to the color to take";
            base.SelectTool();
        }

        /// <summary>
        /// Marks this tool as temporary.
        /// </summary>
        public override bool TemporaryTool()
        {
            return true;
        }
    }
}
