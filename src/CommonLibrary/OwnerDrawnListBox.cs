using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SolriLia.CommonLibrary
{
	/// <summary>
	/// Draws one row of an OwnerDrawnListBox at x, y.
	/// </summary>
	public delegate void DrawItemHandler(Graphics gs, object obj, int index, int x, int y, bool selected);

	/// <summary>
	/// A list whose rows are drawn by the DrawItem event. A tap selects a row; a scroll bar
	/// appears when the rows do not fit.
	/// </summary>
	public class OwnerDrawnListBox : Control
	{
		private ArrayList items = new ArrayList();
		private int selectedIndex = -1;
		private int itemHeight = 16;
		private Color highlightBackColor = SystemColors.Highlight;
		private Color highlightForeColor = SystemColors.HighlightText;
		private VScrollBar scrollBar = new VScrollBar();

		public event DrawItemHandler DrawItem;
		public event EventHandler SelectedIndexChanged;

		public OwnerDrawnListBox()
		{
			BackColor = SystemColors.Window;
			scrollBar.Dock = DockStyle.Right;
			scrollBar.Visible = false;
			scrollBar.ValueChanged += new EventHandler(scrollBar_ValueChanged);
			Controls.Add(scrollBar);
		}

		public ArrayList Items
		{
			get { return items; }
		}

		/// <summary>
		/// index of the selected row, -1 for none
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if (selectedIndex != value)
				{
					selectedIndex = value;
					Invalidate();
					if (SelectedIndexChanged != null)
					{
						SelectedIndexChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public object SelectedItem
		{
			get { return selectedIndex >= 0 && selectedIndex < items.Count ? items[selectedIndex] : null; }
			set { SelectedIndex = value == null ? -1 : items.IndexOf(value); }
		}

		public int ItemHeight
		{
			get { return itemHeight; }
			set { itemHeight = value; }
		}

		public Color HighlightBackColor
		{
			get { return highlightBackColor; }
			set { highlightBackColor = value; }
		}

		public Color HighlightForeColor
		{
			get { return highlightForeColor; }
			set { highlightForeColor = value; }
		}

		/// <summary>
		/// Never less than one row, so a control shorter than a row still scrolls one row at a
		/// time. Height 50 with ItemHeight 10 gives 5.
		/// </summary>
		private int VisibleRows
		{
			get { return Math.Max(1, ClientSize.Height / itemHeight); }
		}

		private int TopIndex
		{
			get { return scrollBar.Value; }
		}

		/// <summary>
		/// Call after Items changed: sets the scroll bar up for the number of rows.
		/// </summary>
		public void UpdateItems()
		{
			// Drops a selection past the end without raising SelectedIndexChanged, because the
			// field is set directly.
			if (selectedIndex >= items.Count)
			{
				selectedIndex = -1;
			}
			scrollBar.Visible = items.Count > VisibleRows;
			scrollBar.Minimum = 0;
			// With Maximum at Count - 1 and LargeChange at VisibleRows, the scroll bar reaches at
			// most Count - VisibleRows. For 20 rows and 5 visible that is 19 - 5 + 1 = 15.
			scrollBar.Maximum = Math.Max(0, items.Count - 1);
			scrollBar.LargeChange = VisibleRows;
			scrollBar.SmallChange = 1;
			// After rows are removed the top row is pulled back so no empty space is scrolled in.
			// With 4 rows and 5 visible it becomes 0.
			if (scrollBar.Value > Math.Max(0, items.Count - VisibleRows))
			{
				scrollBar.Value = Math.Max(0, items.Count - VisibleRows);
			}
			Invalidate();
		}

		/// <summary>
		/// Scrolls so that the row is visible.
		/// </summary>
		public void EnsureVisible(int index)
		{
			// Nothing scrolls when every row fits or the index is not a row.
			if (items.Count <= VisibleRows || index < 0 || index >= items.Count)
			{
				return;
			}
			if (index < scrollBar.Value)
			{
				scrollBar.Value = index;
			}
			else if (index >= scrollBar.Value + VisibleRows)
			{
				// Scrolls only far enough to put the row at the bottom. Row 12 with 5 visible
				// makes row 8 the top row.
				scrollBar.Value = Math.Min(index - VisibleRows + 1, items.Count - VisibleRows);
			}
		}

		/// <summary>
		/// Draws an image (White is transparent) and a text after it, on the highlight colour when
		/// selected; the text is cut to maxWidth.
		/// </summary>
		public void DrawBitmapAndText(Graphics gs, Image image, string text, int x, int y, bool selected, int span, Color transparentColor)
		{
			DrawBitmapAndText(gs, image, text, x, y, selected, span, transparentColor, ForeColor, ClientSize.Width - x);
		}

		public void DrawBitmapAndText(Graphics gs, Image image, string text, int x, int y, bool selected, int span, Color transparentColor, Color textColor, int maxWidth)
		{
			int textX = x + span;
			if (image != null)
			{
				ImageAttributes attributes = new ImageAttributes();
				attributes.SetColorKey(transparentColor, transparentColor);
				// The image is scaled down to the row height if taller, and centred vertically in
				// the row.
				int size = Math.Min(image.Height, itemHeight);
				gs.DrawImage(image, new Rectangle(textX, y + (itemHeight - size) / 2, size, size),
					0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
				textX += size + span;
			}
			// The text gets the width left after the image and spans. Max(1, ...) keeps the width
			// passed on positive.
			string shown = Utility.CutDownStringToFitWidth(text, gs, Font, Math.Max(1, maxWidth - (textX - x)));
			using (SolidBrush brush = new SolidBrush(selected ? highlightForeColor : textColor))
			{
				gs.DrawString(shown, Font, brush, textX, y + 1);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Rows stop at the scroll bar when it is shown.
			int width = ClientSize.Width - (scrollBar.Visible ? scrollBar.Width : 0);
			int top = TopIndex;
			// Draws from the top row until the client height is filled; a partly visible last row
			// is drawn too.
			for (int i = top; i < items.Count && (i - top) * itemHeight < ClientSize.Height; i++)
			{
				int y = (i - top) * itemHeight;
				bool selected = i == selectedIndex;
				using (SolidBrush brush = new SolidBrush(selected ? highlightBackColor : BackColor))
				{
					e.Graphics.FillRectangle(brush, 0, y, width, itemHeight);
				}
				if (DrawItem != null)
				{
					DrawItem(e.Graphics, items[i], i, 0, y, selected);
				}
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A tap below the last row leaves the selection as it was.
			int index = TopIndex + e.Y / itemHeight;
			if (index >= 0 && index < items.Count)
			{
				SelectedIndex = index;
			}
			base.OnMouseDown(e);
		}

		protected override void OnResize(EventArgs e)
		{
			// A new height changes VisibleRows, so the scroll range is set up again.
			UpdateItems();
			base.OnResize(e);
		}

		private void scrollBar_ValueChanged(object sender, EventArgs e)
		{
			Invalidate();
		}
	}
}
