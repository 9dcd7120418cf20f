using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;

namespace SolriLia.CommonLibrary
{
    /// <summary>
    /// Because in C# of compact framework there is no Point with floats...
    /// </summary>
    public struct PointF
    {
        public float X;
        public float Y;

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public PointF(Point p)
        {
            X = p.X;
            Y = p.Y;
        }

        /// <summary>
        /// This lets any Point be passed where a PointF is expected.
        /// </summary>
        public static implicit operator PointF(Point value)
        {
            return new PointF(value);
        }

        public override int GetHashCode()
        {
            // Fractions are truncated and order is lost: (2,3) and (3,2) both hash to 6, and
            // (0.5,1) or any point on an axis hashes to 0.
            return (int)(X * Y);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PointF)) return false;

            return ((PointF)obj) == this;
        }

        public static bool operator ==(PointF left, PointF right)
        {
            // float.Epsilon is the smallest positive float, so this is effectively exact
            // comparison, not a tolerance. A NaN coordinate never compares equal.
            return (Math.Abs(left.X - right.X) <= float.Epsilon) && (Math.Abs(left.Y - right.Y) <= float.Epsilon);
        }

        public static bool operator !=(PointF left, PointF right)
        {
            return !(left == right);
        }
    }

    public static class Utility
    {
        public static RectangleF RectangleFromCenter(PointF center, float halfSize)
        {
            // For example, center (10,10) with halfSize 3 gives X=7, Y=7, Width=6, Height=6.
            RectangleF retVal = new RectangleF(center.X, center.Y, 0, 0);
            retVal.X -= halfSize;
            retVal.Y -= halfSize;
            retVal.Width += halfSize * 2;
            retVal.Height += halfSize * 2;
            return retVal;
        }

        public static float Magnitude(PointF p)
        {
            return (float)Math.Sqrt(p.X * p.X + p.Y * p.Y);
        }

        /// <summary>
        /// Values in range are truncated, not rounded, so 12.9 gives 12.
        /// </summary>
        public static byte ClampToByte(double x)
        {
            if (x > 255)
                return 255;

            if (x < 0)
                return 0;

            return (byte)x;
        }


        public static byte ClampToByte(float x)
        {
            if (x > 255)
                return 255;

            if (x < 0)
                return 0;

            return (byte)x;
        }

        public static byte ClampToByte(int x)
        {
            if (x > 255)
                return 255;

            if (x < 0)
                return 0;

            return (byte)x;
        }        

        public static int LerpIntPercent(int from, int to, int percent)
        {
            // Integer division truncates: from 0 to 255 at 50 percent gives 12750/100 = 127. A
            // percent outside 0..100 extrapolates beyond the ends.
            return (from * (100 - percent) + to * percent) / 100;
        }

        public static float Lerp(float from, float to, float frac)
        {
            return from * (1 - frac) + to * frac;
        }

        public static double Lerp(double from, double to, double frac)
        {
            return from * (1 - frac) + to * frac;
        }

        /// <summary>
        /// compares RGB components of two colors
        /// </summary>
        /// <param name="a">color to compare</param>
        /// <param name="b">color to compare</param>
        /// <param name="tolerance">how far can be a and b (range from 0 to 255)</param>
        /// <returns>true if color are the same</returns>
        public static bool RGBEqual(Color a, Color b, int tolerance)
        {
            // The squared distance is compared with (2*tolerance)^2, so the allowed distance is
            // twice the tolerance. With tolerance 10, (0,0,0) and (20,0,0) match but (21,0,0) does
            // not. Alpha is ignored.
            int distance = 0, difference;
            difference = a.R - b.R;
            distance += (difference * difference);
            difference = a.G - b.G;
            distance += (difference * difference);
            difference = a.B - b.B;
            distance += (difference * difference);
            return distance <= tolerance * tolerance * 4;
        }
        public static bool RGBEqual(Color a, Color b)
        {
            return (a.R == b.R && a.G == b.G && a.B == b.B);
        }
              
        /// <summary>
        /// Rerenders item in listbox. Useful for updating colors.
        /// </summary>
        /// <param name="listBox">ListBox object to update</param>
        public static void UpdateSelectedItemInListBox(ListBox listBox)
        {
            // Removing and reinserting the item forces it to redraw, and the selection is restored
            // afterwards. This needs a selected item, since RemoveAt(-1) throws.
            int selectedIndex = listBox.SelectedIndex;
            object selectedItem = listBox.SelectedItem;
            listBox.Items.RemoveAt(selectedIndex);
            listBox.Items.Insert(selectedIndex, selectedItem);
            listBox.SelectedIndex = selectedIndex;
        }     

        public static void ScaleForm(Form form, int scaleFactor, float fontScaleFactor)
        {
        }

        /// <summary>
        /// used to displaay too long filenames, '~' replaces some letters
        /// </summary>
        /// <param name="s">filename to fit</param>
        /// <param name="gs">graphics to measure text</param>
        /// <param name="font">font to use when measuring</param>
        /// <param name="spaceForText">free space</param>
        /// <returns>=s if s can fit, otherwise fitted version</returns>
        public static string CutDownStringToFitWidth(string s, Graphics gs, Font font, int spaceForText)
        {
            SizeF stringSize = gs.MeasureString(s, font);

            int iterations = -1; //so that the first time we change s (or wanted to), we have zero iterations          
            // A single '~' is as short as the string gets, even where it does not fit.
            while (stringSize.Width > spaceForText && s.Length > 1)
            {
                /// only remove the overlap, always keep both ends
                /// we cannot use string.remove :( 
                int toRemove = Math.Max(0, (int)Math.Round(s.Length * spaceForText / stringSize.Width) - iterations);
                // For example, a 20-character string measuring twice spaceForText gives toRemove =
                // 10 + 1 = 11 on the first pass, keeping 5 leading and 6 trailing characters
                // around '~'. Each further pass re-estimates from the shortened string and
                // subtracts one more.
                int toStay = s.Length - toRemove;

                s = s.Substring(0, toRemove / 2) + '~' + s.Substring(toStay + toRemove / 2);
                stringSize = gs.MeasureString(s, font);
                iterations++;
            }

            return s;
        }
        
    }


    /// <summary>
    /// A common control to use as hint control
    /// </summary>
    public class HintLabel : Control, IDropDownControl
    {
        int optimalWidth = 0;
        int optimalHeight = 0;

        event EventHandler CloseParentDropDownEvent;
        public event EventHandler CloseParentDropDown 
        {            
            add { CloseParentDropDownEvent += value; }
            remove { CloseParentDropDownEvent -= value; }
        }

        /// <summary>
        /// Contructor
        /// </summary>
        /// <parents name="parentControl">parent control, Text should be set of parent control</parents>
        public HintLabel(Control parentControl, string text)
        {
            Graphics gr = parentControl.CreateGraphics();
            SizeF szHint = gr.MeasureString(text, parentControl.Font);
            // The extra 10 gives 5 pixels on each side, matching the text drawn at (5,5) in
            // OnPaint. The size is measured once here, so a later Text change does not resize the
            // popup.
            optimalWidth = (int)szHint.Width + 10;
            optimalHeight = (int)szHint.Height + 10;
            gr.Dispose();           

            Text = text;
            Font = parentControl.Font;
        }   

        protected override void OnPaint(PaintEventArgs e)
        {            
            using (Pen pen = new Pen(ForeColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
            using (SolidBrush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(Text, Font, brush, 5, 5);
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A tap on the hint asks the owning drop-down to close.
            if (CloseParentDropDownEvent != null)
                CloseParentDropDownEvent(this, new EventArgs()); 

            base.OnMouseDown(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        #region IDropDownControl Members

        public Size GetOptimalSize(int maxWidth, int maxHeight)
        {
            // The limits are ignored, and the size measured in the constructor is always returned.
            return new Size(optimalWidth, optimalHeight);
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

        public Control Control
        {
            get { return this; }           
        }

        public bool DisposeWithForm
        {
            get { return true; }           
        }

        public float Area
        {
            get { return optimalHeight * optimalWidth; }
        }

        #endregion
    }

    /// <summary>
    /// I dont have any better name for this class, simply Bitmap has problems when cloning
    /// </summary>
    public static class BitmapCloner
    {
        /// <summary>
        /// Clones bitmap with copying its data, the result is only visually same as 
        /// source bitmap
        /// </summary>
        /// <param name="src">source bitmap</param>
        /// <returns>data-cloned bitmap</returns>
        public static Bitmap CloneBitmap(Bitmap src)
        {
            // The copy is drawn into a new bitmap, so it shares no pixel data with src. The 32bpp
            // RGB format has no alpha channel, and the source pixel format is not kept. The caller
            // owns the result.
            Bitmap result = new Bitmap(src.Width, src.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            Graphics gs = Graphics.FromImage(result);
            gs.DrawImage(src, new Rectangle(0, 0, src.Width, src.Height), 
                new Rectangle(0, 0, src.Width, src.Height), GraphicsUnit.Pixel);
            gs.Dispose();

            return result;
        }
    }

    public class PanelClosedException : ApplicationException
    {
        public PanelClosedException() : base() {}
    }
}
