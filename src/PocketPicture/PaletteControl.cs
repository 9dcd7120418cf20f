using System;
using System.Drawing;
using System.Windows.Forms;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// Cells of the palette's colours in rows; a tap on a cell selects its colour. It is docked in
    /// the form or shown as the drop-down of the palette button.
    /// </summary>
    public class PaletteControl : Control, IDropDownControl
    {
        private int colorsInRow = 5;
        private int rectangleSize = 24;
        private int spanSize = 4;
        private Color selectedColor = Color.Black;
        private Color[] colors = new Color[0];

        /// <summary>
        /// levels of each of red, green and blue in the palette
        /// </summary>
        private const int Levels = 5;

        /// <summary>
        /// columns the cells are painted in: ColorsInRow, or as GetOptimalSize found them for a
        /// drop-down
        /// </summary>
        private int columns = 5;

        /// <summary>
        /// Occurs when a tap on a cell has selected its colour.
        /// </summary>
        public event EventHandler ColorSelected;

        public event EventHandler CloseParentDropDown;

        public PaletteControl()
        {
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// number of cells in a row
        /// </summary>
        public int ColorsInRow
        {
            get { return colorsInRow; }
            set
            {
                colorsInRow = Math.Max(1, value);
                columns = colorsInRow;
                Invalidate();
            }
        }

        /// <summary>
        /// size of a cell; cells are made smaller when the control cannot hold them
        /// </summary>
        public int RectangleSize
        {
            get { return rectangleSize; }
            set
            {
                rectangleSize = value;
                Invalidate();
            }
        }

        /// <summary>
        /// space around the cells (half of it on each side)
        /// </summary>
        public int SpanSize
        {
            get { return spanSize; }
            set
            {
                spanSize = value;
                Invalidate();
            }
        }

        /// <summary>
        /// colour of the last tapped cell, or the form's current colour; its cell is marked
        /// </summary>
        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                selectedColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Fills the cells with the palette of the given number of colours.
        /// </summary>
        public void SetPalette(PaletteColorNumber n)
        {
            colors = CreateColors(n);
            Invalidate();
        }

        /// <summary>
        /// The colours of a palette: for Colors125 every mix of five levels (0, 64, 128, 191, 255)
        /// of red, green and blue, blue changing fastest.
        /// </summary>
        internal static Color[] CreateColors(PaletteColorNumber n)
        {
            // Colors125 is the only palette.
            Color[] result = new Color[Levels * Levels * Levels];
            int index = 0;
            for (int r = 0; r < Levels; r++)
            {
                for (int g = 0; g < Levels; g++)
                {
                    for (int b = 0; b < Levels; b++)
                    {
                        result[index++] = Color.FromArgb(Level(r), Level(g), Level(b));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Intensity of level i, evenly from 0 to 255 (rounded).
        /// </summary>
        private static int Level(int i)
        {
            return (int)Math.Round(i * 255.0 / (Levels - 1), MidpointRounding.AwayFromZero);
        }

        #region Cell layout
        private int RowCount
        {
            get { return (colors.Length + columns - 1) / columns; }
        }

        /// <summary>
        /// Size of a cell: RectangleSize, smaller when the rows or columns do not fit.
        /// </summary>
        private Size CellSize
        {
            get
            {
                int rows = Math.Max(1, RowCount);
                int width = Math.Min(rectangleSize, (Width - spanSize) / columns);
                int height = Math.Min(rectangleSize, (Height - spanSize) / rows);
                return new Size(Math.Max(1, width), Math.Max(1, height));
            }
        }

        private Rectangle CellBounds(int index, Size cell)
        {
            return new Rectangle(spanSize / 2 + (index % columns) * cell.Width,
                spanSize / 2 + (index / columns) * cell.Height, cell.Width, cell.Height);
        }

        /// <summary>
        /// Index of the cell at the point, -1 if there is none.
        /// </summary>
        private int CellAt(int x, int y)
        {
            Size cell = CellSize;
            x -= spanSize / 2;
            y -= spanSize / 2;
            if (x < 0 || y < 0)
            {
                return -1;
            }
            int column = x / cell.Width;
            int index = (y / cell.Height) * columns + column;
            if (column >= columns || index >= colors.Length)
            {
                return -1;
            }
            return index;
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Size cell = CellSize;
            int selected = -1;
            using (Pen gridPen = new Pen(ForeColor))
            {
                for (int i = 0; i < colors.Length; i++)
                {
                    Rectangle r = CellBounds(i, cell);
                    using (SolidBrush brush = new SolidBrush(colors[i]))
                    {
                        g.FillRectangle(brush, r);
                    }
                    g.DrawRectangle(gridPen, r.X, r.Y, r.Width - 1, r.Height - 1);
                    if (colors[i].ToArgb() == selectedColor.ToArgb())
                    {
                        selected = i;
                    }
                }
            }

            // The selected cell gets a black and a white frame, seen on any colour.
            if (selected >= 0)
            {
                Rectangle r = CellBounds(selected, cell);
                g.DrawRectangle(Pens.Black, r.X, r.Y, r.Width - 1, r.Height - 1);
                g.DrawRectangle(Pens.White, r.X + 1, r.Y + 1, r.Width - 3, r.Height - 3);
                g.DrawRectangle(Pens.Black, r.X + 2, r.Y + 2, r.Width - 5, r.Height - 5);
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// A tap on a cell selects its colour, raises ColorSelected and asks the drop-down that
        /// shows the palette to close.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            int index = CellAt(e.X, e.Y);
            if (index >= 0)
            {
                SelectedColor = colors[index];
                if (ColorSelected != null)
                {
                    ColorSelected(this, EventArgs.Empty);
                }
                if (CloseParentDropDown != null)
                {
                    CloseParentDropDown(this, EventArgs.Empty);
                }
            }
            base.OnMouseDown(e);
        }

        #region IDropDownControl Members

        public Control Control
        {
            get { return this; }
        }

        public float Area
        {
            get { return Width * Height; }
        }

        /// <summary>
        /// The palette is kept by the form and shown again, so the drop-down does not own it.
        /// </summary>
        public bool DisposeWithForm
        {
            get { return false; }
        }

        /// <summary>
        /// Cells of RectangleSize in at least ColorsInRow columns, whole runs of Levels (the blues
        /// of one red and green) in a row so that the rows show the palette's order. The cells get
        /// lower when the rows do not fit the height, and a run of columns is added when they
        /// would get lower than half a cell. The width is cut to maxWidth, which narrows the cells.
        /// </summary>
        public Size GetOptimalSize(int maxWidth, int maxHeight)
        {
            columns = (colorsInRow + Levels - 1) / Levels * Levels;
            while (columns < colors.Length &&
                (maxHeight - spanSize) / Math.Max(1, RowCount) < rectangleSize / 2)
            {
                columns += Levels;
            }
            int width = Math.Min(maxWidth, columns * rectangleSize + spanSize);
            int height = Math.Min(maxHeight, RowCount * rectangleSize + spanSize);
            return new Size(width, height);
        }

        public void CloseDropDown()
        {
        }

        public void ReleaseResources()
        {
        }

        public void Initialize()
        {
        }

        #endregion
    }
}
