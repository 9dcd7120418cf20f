using System;
using System.Drawing;
using System.Windows.Forms;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// Drop-down to pick a colour by hue, saturation and value: a sample of the picked colour, and
    /// below it a field with hue across and saturation down, and a bar of values beside it.
    /// A tap on the sample makes the colour the form's current colour and closes the drop-down.
    /// </summary>
    public class HSVDropDownControl : Control, IDropDownControl
    {
        /// <summary>
        /// space around and between the parts
        /// </summary>
        private const int SpanSize = 4;

        private PocketPictureForm form;

        /// <summary>
        /// recent-colour cell the drop-down was opened for (it takes the picked colour), or null
        /// </summary>
        private ColorElement element;

        /// <summary>
        /// picked colour: hue 0-359, saturation and value 0-100
        /// </summary>
        private int hue;
        private int saturation;
        private int brightness;

        /// <summary>
        /// the part a press started in, which the moves go on changing
        /// </summary>
        private enum DragPart
        {
            None,
            Field,
            Bar
        }
        private DragPart dragPart = DragPart.None;

        /// <summary>
        /// the hue/saturation field at full value, made again when its size changes
        /// </summary>
        private Bitmap fieldBitmap;

        public event EventHandler CloseParentDropDown;

        /// <summary>
        /// Starts from the colour of the element, or from the form's current colour when element
        /// is null.
        /// </summary>
        public HSVDropDownControl(PocketPictureForm form, ColorElement element)
        {
            this.form = form;
            this.element = element;
            this.DoubleBuffered = true;
            this.BackColor = SystemColors.Window;
            this.ForeColor = SystemColors.ControlDark;
            Color start = element != null ? element.Color : form.PaletteSelectedColor;
            HsvFromColor(start, out hue, out saturation, out brightness);
        }

        #region HSV conversion
        /// <summary>
        /// Colour of hue 0-359, saturation 0-100 and value 0-100.
        /// </summary>
        internal static Color ColorFromHsv(int hue, int saturation, int value)
        {
            double h = (((hue % 360) + 360) % 360) / 60.0;
            double s = saturation / 100.0;
            double v = value / 100.0;
            int sector = (int)Math.Floor(h);
            double f = h - sector;
            double p = v * (1 - s);
            double q = v * (1 - s * f);
            double t = v * (1 - s * (1 - f));
            double r, g, b;
            switch (sector)
            {
                case 0: r = v; g = t; b = p; break;
                case 1: r = q; g = v; b = p; break;
                case 2: r = p; g = v; b = t; break;
                case 3: r = p; g = q; b = v; break;
                case 4: r = t; g = p; b = v; break;
                default: r = v; g = p; b = q; break;
            }
            return Color.FromArgb(ToByte(r), ToByte(g), ToByte(b));
        }

        private static int ToByte(double component)
        {
            return (int)Math.Round(component * 255, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Hue 0-359, saturation 0-100 and value 0-100 of a colour (rounded).
        /// </summary>
        internal static void HsvFromColor(Color color, out int hue, out int saturation, out int value)
        {
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));
            int delta = max - min;
            value = (int)Math.Round(max * 100.0 / 255, MidpointRounding.AwayFromZero);
            saturation = max == 0 ? 0 : (int)Math.Round(delta * 100.0 / max, MidpointRounding.AwayFromZero);
            double h;
            if (delta == 0)
            {
                h = 0;
            }
            else if (max == color.R)
            {
                h = 60.0 * (color.G - color.B) / delta;
            }
            else if (max == color.G)
            {
                h = 60.0 * (color.B - color.R) / delta + 120;
            }
            else
            {
                h = 60.0 * (color.R - color.G) / delta + 240;
            }
            hue = ((int)Math.Round(h, MidpointRounding.AwayFromZero) + 360) % 360;
        }
        #endregion

        #region Layout
        /// <summary>
        /// The sample is at the top, where a drop-down pushed against the bottom of the screen
        /// does not hide it.
        /// </summary>
        private Rectangle SampleBounds
        {
            get
            {
                return new Rectangle(SpanSize, SpanSize, Width - 2 * SpanSize, Math.Max(16, Height / 6));
            }
        }

        private Rectangle BarBounds
        {
            get
            {
                int width = Math.Max(12, Width / 8);
                int top = SampleBounds.Bottom + SpanSize;
                return new Rectangle(Width - SpanSize - width, top, width, Math.Max(1, Height - SpanSize - top));
            }
        }

        private Rectangle FieldBounds
        {
            get
            {
                Rectangle bar = BarBounds;
                return new Rectangle(SpanSize, bar.Top, Math.Max(1, bar.Left - 2 * SpanSize), bar.Height);
            }
        }
        #endregion

        private Color PickedColor
        {
            get { return ColorFromHsv(hue, saturation, brightness); }
        }

        private static int Clamp(int n, int min, int max)
        {
            return Math.Max(min, Math.Min(max, n));
        }

        /// <summary>
        /// Hue and saturation of the point of the field (clamped to it).
        /// </summary>
        private void SetHueSaturationAt(int x, int y)
        {
            Rectangle field = FieldBounds;
            hue = Clamp((x - field.Left) * 360 / field.Width, 0, 359);
            saturation = Clamp((y - field.Top) * 100 / Math.Max(1, field.Height - 1), 0, 100);
            Invalidate();
        }

        /// <summary>
        /// Value of the height in the bar (clamped to it): 100 at the top, 0 at the bottom.
        /// </summary>
        private void SetValueAt(int y)
        {
            Rectangle bar = BarBounds;
            brightness = Clamp(100 - (y - bar.Top) * 100 / Math.Max(1, bar.Height - 1), 0, 100);
            Invalidate();
        }

        /// <summary>
        /// The picked colour becomes the form's colour (and the colour of the element the
        /// drop-down was opened for), and the drop-down closes.
        /// </summary>
        private void TakeColor()
        {
            Color color = PickedColor;
            if (element != null)
            {
                element.Color = color;
            }
            form.PaletteSelectedColor = color;
            if (CloseParentDropDown != null)
            {
                CloseParentDropDown(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The control is split between its parts at the middle of the spans, so a press near a
        /// part's edge still counts for it: above the field and bar is the sample, right of the
        /// field the bar.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Y < SampleBounds.Bottom + SpanSize / 2)
            {
                dragPart = DragPart.None;
                TakeColor();
            }
            else if (e.X >= BarBounds.Left - SpanSize / 2)
            {
                dragPart = DragPart.Bar;
                SetValueAt(e.Y);
            }
            else
            {
                dragPart = DragPart.Field;
                SetHueSaturationAt(e.X, e.Y);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragPart == DragPart.Field)
            {
                SetHueSaturationAt(e.X, e.Y);
            }
            else if (dragPart == DragPart.Bar)
            {
                SetValueAt(e.Y);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragPart = DragPart.None;
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle field = FieldBounds;
            Rectangle bar = BarBounds;
            Rectangle sample = SampleBounds;

            if (fieldBitmap == null || fieldBitmap.Size != field.Size)
            {
                MakeFieldBitmap(field.Size);
            }
            g.DrawImage(fieldBitmap, field.X, field.Y);

            // The bar shows the values of the picked hue and saturation, full at the top.
            for (int y = 0; y < bar.Height; y++)
            {
                using (Pen pen = new Pen(ColorFromHsv(hue, saturation, 100 - y * 100 / Math.Max(1, bar.Height - 1))))
                {
                    g.DrawLine(pen, bar.Left, bar.Top + y, bar.Right - 1, bar.Top + y);
                }
            }

            Color picked = PickedColor;
            using (SolidBrush brush = new SolidBrush(picked))
            {
                g.FillRectangle(brush, sample);
            }

            using (Pen framePen = new Pen(ForeColor))
            {
                g.DrawRectangle(framePen, field.X - 1, field.Y - 1, field.Width + 1, field.Height + 1);
                g.DrawRectangle(framePen, bar.X - 1, bar.Y - 1, bar.Width + 1, bar.Height + 1);
                g.DrawRectangle(framePen, sample.X - 1, sample.Y - 1, sample.Width + 1, sample.Height + 1);
            }

            // Marks of the picked hue and saturation, and of the value.
            int markX = field.Left + hue * field.Width / 360;
            int markY = field.Top + saturation * (field.Height - 1) / 100;
            g.DrawEllipse(Pens.White, markX - 4, markY - 4, 8, 8);
            g.DrawEllipse(Pens.Black, markX - 3, markY - 3, 6, 6);
            int valueY = bar.Top + (100 - brightness) * (bar.Height - 1) / 100;
            g.DrawRectangle(Pens.White, bar.Left - 2, valueY - 2, bar.Width + 3, 4);
            g.DrawRectangle(Pens.Black, bar.Left - 1, valueY - 1, bar.Width + 1, 2);

            // The sample says that a tap on it takes the colour, in black or white to be read.
            Brush textBrush = (picked.R * 299 + picked.G * 587 + picked.B * 114) / 1000 > 128 ? Brushes.Black : Brushes.White;
            SizeF textSize = g.MeasureString("OK", Font);
            g.DrawString("OK", Font, textBrush, sample.Left + (sample.Width - textSize.Width) / 2,
                sample.Top + (sample.Height - textSize.Height) / 2);

            base.OnPaint(e);
        }

        /// <summary>
        /// Field of the given size: hue from 0 at the left to 359, saturation from 0 at the top
        /// to 100, value 100.
        /// </summary>
        private void MakeFieldBitmap(Size size)
        {
            if (fieldBitmap != null)
            {
                fieldBitmap.Dispose();
            }
            fieldBitmap = new Bitmap(size.Width, size.Height);
            for (int y = 0; y < size.Height; y++)
            {
                int s = y * 100 / Math.Max(1, size.Height - 1);
                for (int x = 0; x < size.Width; x++)
                {
                    fieldBitmap.SetPixel(x, y, ColorFromHsv(x * 360 / size.Width, s, 100));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
            base.Dispose(disposing);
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

        public bool DisposeWithForm
        {
            get { return true; }
        }

        public Size GetOptimalSize(int maxWidth, int maxHeight)
        {
            return new Size(Math.Min(maxWidth, 200), Math.Min(maxHeight, 180));
        }

        public void CloseDropDown()
        {
        }

        /// <summary>
        /// Frees the field's bitmap; it is made again if the control is painted once more.
        /// </summary>
        public void ReleaseResources()
        {
            if (fieldBitmap != null)
            {
                fieldBitmap.Dispose();
                fieldBitmap = null;
            }
        }

        public void Initialize()
        {
        }

        #endregion
    }
}
