using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// Selects a rectangular area by two taps on its corners; a drag from inside the selection
    /// moves it, copies it or stretches it, according to State, and the release commits the
    /// change to undo.
    /// </summary>
    public class SelectionTool : PaintTool
    {
        public enum StateType { NoSelection, HasFirstPoint, MoveSelection, CopySelection, ResizeSelection }

        private StateType state = StateType.NoSelection;
        private Bitmap selection;

        /// <summary>
        /// the corner tapped first
        /// </summary>
        private Point firstPoint;

        /// <summary>
        /// where the selection lies in Form.LastModifications; empty when it is not there (a
        /// paste not yet committed)
        /// </summary>
        private Rectangle committedRect = Rectangle.Empty;

        /// <summary>
        /// true when the picture was changed since the last commit
        /// </summary>
        private bool pending;

        private bool dragging;
        private Point dragStart;
        private Rectangle dragStartRect;

        public SelectionTool() : base("Select an area")
        {
            Name = "Selection";
            ImageName = "SelectionTool";
            // Like a submenu, it shows its menus, so its drop-down stays open on a click.
            CreateChildMenu = true;
        }

        public StateType State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// the selected pixels
        /// </summary>
        public Bitmap Selection
        {
            get { return selection; }
            set { selection = value; }
        }

        /// <summary>
        /// Shows the selection menus like a submenu, then becomes the mode.
        /// </summary>
        public override void DoAction()
        {
            SubMenuAction.ShowMenusOf(this, new ToolMenu[] { Form.Selection1, Form.Selection2 });
            base.DoAction();
        }

        public override void SelectTool()
        {
            Forget();
            Form.HintLabel.Text = "Tap two corners of the area to select";
        }

        /// <summary>
        /// The selection is forgotten: the picture may be replaced or resized after this call.
        /// </summary>
        public override void ClearStatus()
        {
            Cancel();
            base.ClearStatus();
        }

        public override bool CanCancel()
        {
            return state != StateType.NoSelection;
        }

        /// <summary>
        /// Forgets the selection; a change not yet committed (a paste) is taken away.
        /// </summary>
        public override void Cancel()
        {
            if (pending)
            {
                Graphics g = Graphics.FromImage(Form.BitmapZoomer.Bitmap);
                DrawUnscaled(g, Form.LastModifications, 0, 0);
                g.Dispose();
            }
            Forget();
        }

        public override void MouseDown(int x, int y)
        {
            if (state == StateType.NoSelection)
            {
                firstPoint = new Point(x, y);
                Form.BitmapZoomer.AddSelectedPoint(x, y);
                state = StateType.HasFirstPoint;
            }
            else if (state == StateType.HasFirstPoint)
            {
                Select(Rectangle.FromLTRB(Math.Min(firstPoint.X, x), Math.Min(firstPoint.Y, y),
                    Math.Max(firstPoint.X, x) + 1, Math.Max(firstPoint.Y, y) + 1));
            }
            else if (Form.BitmapZoomer.SelectionRect.Contains(x, y))
            {
                dragging = true;
                dragStart = new Point(x, y);
                dragStartRect = Form.BitmapZoomer.SelectionRect;
            }
            else
            {
                // A tap outside keeps what is shown and starts a new selection there.
                if (pending)
                {
                    Commit();
                }
                Forget();
                MouseDown(x, y);
            }
        }

        public override void MouseMove(int x, int y)
        {
            if (!dragging)
            {
                return;
            }
            int dx = x - dragStart.X;
            int dy = y - dragStart.Y;
            if (state == StateType.ResizeSelection)
            {
                // The top-left stays; the bottom-right corner follows the pointer.
                Place(new Rectangle(dragStartRect.X, dragStartRect.Y,
                    Math.Max(1, dragStartRect.Width + dx), Math.Max(1, dragStartRect.Height + dy)), true);
            }
            else
            {
                CopyOrMoveSelection(dragStartRect.X + dx, dragStartRect.Y + dy);
            }
        }

        public override void MouseUp()
        {
            if (!dragging)
            {
                return;
            }
            dragging = false;
            if (pending)
            {
                Rectangle rect = Form.BitmapZoomer.SelectionRect;
                if (rect.Size != selection.Size)
                {
                    // The stretched pixels become the selection.
                    Bitmap stretched = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppRgb);
                    Graphics g = Graphics.FromImage(stretched);
                    DrawStretched(g, selection, new Rectangle(0, 0, rect.Width, rect.Height), null);
                    g.Dispose();
                    selection.Dispose();
                    selection = stretched;
                }
                Commit();
            }
        }

        /// <summary>
        /// Selects the whole picture and makes this tool the mode.
        /// </summary>
        public void SelectAll()
        {
            if (Form.Mode != this)
            {
                Form.SetMode(this);
            }
            else
            {
                if (pending)
                {
                    Commit();
                }
                Forget();
            }
            Bitmap bitmap = Form.BitmapZoomer.Bitmap;
            Select(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
        }

        /// <summary>
        /// Fills the selected area with the current colour.
        /// </summary>
        public void ClearSelection(Graphics g)
        {
            SolidBrush brush = new SolidBrush(Form.PaletteSelectedColor);
            g.FillRectangle(brush, Form.BitmapZoomer.SelectionRect);
            brush.Dispose();
        }

        /// <summary>
        /// Places the selection with its top-left at x, y over the picture as it was at the last
        /// commit; unless copying, its place there is filled with the current colour.
        /// </summary>
        public void CopyOrMoveSelection(int x, int y)
        {
            Place(new Rectangle(x, y, selection.Width, selection.Height), state != StateType.CopySelection);
        }

        /// <summary>
        /// Turns or flips the selection where it is and commits the change; without a selection,
        /// tells that one is needed, as the other selection actions do.
        /// </summary>
        public void RotateFlip(RotateFlipType type)
        {
            if (Form.Mode != this || state == StateType.NoSelection || state == StateType.HasFirstPoint)
            {
                MessageBox.Show("At first you must select an area");
                return;
            }
            Rectangle rect = Form.BitmapZoomer.SelectionRect;
            // libgdiplus frees memory twice turning a 32 bpp RGB bitmap that has been drawn on or
            // drawn with, so a fresh clone is turned.
            Bitmap turned = selection.Clone(new Rectangle(0, 0, selection.Width, selection.Height), selection.PixelFormat);
            selection.Dispose();
            turned.RotateFlip(type);
            selection = turned;
            Place(new Rectangle(rect.X, rect.Y, selection.Width, selection.Height), true);
            Commit();
        }

        private void Select(Rectangle rect)
        {
            Form.BitmapZoomer.SelectedPoints.Clear();
            selection = Form.BitmapZoomer.Bitmap.Clone(rect, PixelFormat.Format32bppRgb);
            Form.BitmapZoomer.SelectionRect = rect;
            committedRect = rect;
            state = StateType.MoveSelection;
            Form.BitmapZoomer.Refresh();
        }

        /// <summary>
        /// Draws the picture of the last commit, with the selection's place there filled with the
        /// current colour when lift is true, and the selection stretched to dest over it.
        /// </summary>
        private void Place(Rectangle dest, bool lift)
        {
            Rectangle old = Form.BitmapZoomer.SelectionRect;
            Graphics g = Graphics.FromImage(Form.BitmapZoomer.Bitmap);
            DrawUnscaled(g, Form.LastModifications, 0, 0);
            if (lift && !committedRect.IsEmpty)
            {
                SolidBrush brush = new SolidBrush(Form.PaletteSelectedColor);
                g.FillRectangle(brush, committedRect);
                brush.Dispose();
            }
            if (Form.CurrentColorIsTransparentColorForSelection)
            {
                // The colour key leaves the pixels out only from a bitmap with an alpha channel.
                Bitmap keyed = new Bitmap(selection.Width, selection.Height, PixelFormat.Format32bppArgb);
                Graphics kg = Graphics.FromImage(keyed);
                DrawUnscaled(kg, selection, 0, 0);
                kg.Dispose();
                ImageAttributes attributes = new ImageAttributes();
                attributes.SetColorKey(Form.PaletteSelectedColor, Form.PaletteSelectedColor);
                DrawStretched(g, keyed, dest, attributes);
                attributes.Dispose();
                keyed.Dispose();
            }
            else
            {
                DrawStretched(g, selection, dest, null);
            }
            g.Dispose();
            Form.BitmapZoomer.SelectionRect = dest;
            pending = true;

            Rectangle changed = Rectangle.Union(old, dest);
            if (!committedRect.IsEmpty)
            {
                changed = Rectangle.Union(changed, committedRect);
            }
            Form.BitmapZoomer.InvalidateBitmap(changed.X, changed.Y, changed.Width, changed.Height, true);
        }

        private void Commit()
        {
            Form.PushToUndo();
            pending = false;
            committedRect = Form.BitmapZoomer.SelectionRect;
        }

        /// <summary>
        /// Forgets the selection and its marks, leaving the picture as it is.
        /// </summary>
        private void Forget()
        {
            bool shown = state != StateType.NoSelection;
            state = StateType.NoSelection;
            dragging = false;
            pending = false;
            committedRect = Rectangle.Empty;
            if (selection != null)
            {
                selection.Dispose();
                selection = null;
            }
            Form.BitmapZoomer.SelectedPoints.Clear();
            Form.BitmapZoomer.SelectionRect = Rectangle.Empty;
            if (shown)
            {
                Form.BitmapZoomer.Refresh();
            }
        }

        private static void DrawUnscaled(Graphics g, Bitmap source, int x, int y)
        {
            g.DrawImage(source, new Rectangle(x, y, source.Width, source.Height),
                0, 0, source.Width, source.Height, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Draws every pixel of source as a block of dest, without blending neighbours.
        /// </summary>
        private static void DrawStretched(Graphics g, Bitmap source, Rectangle dest, ImageAttributes attributes)
        {
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = PixelOffsetMode.Half;
            g.DrawImage(source, dest, 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
            g.PixelOffsetMode = PixelOffsetMode.Default;
        }
    }
}
