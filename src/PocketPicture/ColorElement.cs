using System.Drawing;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// A cell of SmallPaletteControl: a square painted in its colour. A tap hands it to the
    /// panel's ClickElement, which makes the colour the current one.
    /// </summary>
    public class ColorElement : ToolPanelElement
    {
        private Color color;

        public ColorElement(Color color)
        {
            this.color = color;
        }

        /// <summary>
        /// the colour of the cell
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// A square of the panel's ImageSize.
        /// </summary>
        public override Size ComputeSize()
        {
            int imageSize = Panel != null ? Panel.ImageSize : 0;
            Size = new Size(imageSize, imageSize);
            return Size;
        }

        /// <summary>
        /// The cell in its colour; a pushed cell (the current colour) is framed in the panel's
        /// SelectionColor over the half span around it.
        /// </summary>
        public override void Paint(Graphics g, int x, int y)
        {
            if (IsPushed)
            {
                int halfSpan = Panel.SpanSize / 2;
                using (SolidBrush selectionBrush = new SolidBrush(Panel.SelectionColor))
                {
                    g.FillRectangle(selectionBrush, x - halfSpan, y - halfSpan,
                        Size.Width + 2 * halfSpan, Size.Height + 2 * halfSpan);
                }
            }
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, x, y, Size.Width, Size.Height);
            }
            if (Panel.ShowGrid)
            {
                using (Pen pen = new Pen(Panel.ForeColor))
                {
                    g.DrawRectangle(pen, x, y, Size.Width - 1, Size.Height - 1);
                }
            }
        }
    }
}
