using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
	/// <summary>
	/// Shows a bitmap at a given zoom factor inside a scroll box.
	/// </summary>
	public partial class BitmapZoomer : System.Windows.Forms.Control, IScrollableControl
	{
		/// <summary>
		/// The selection frame is three pixels wide; InvalidateBitmap widens its repaint by twice
		/// this (6) so the frame is redrawn.
		/// </summary>
		private const int SelectionRectThickness				= 3;
		private const int SelectionRectOffset					= SelectionRectThickness - 1;

		private List<Point> selectedPoints				= new List<Point>();
		private Rectangle selectionRect					= Rectangle.Empty;

		/// <summary>
		/// Zoom factors are percentages of this unit: 100 draws one screen pixel per bitmap pixel,
		/// 250 draws 2.5.
		/// </summary>
		public const int	ZoomFactorUnit						= 100;

		private Bitmap bitmap;
		private int zoomFactor;
		public Label debugLabel;

		private int showGridOnZoomGreaterThan;

		private int xScroll;
		private int yScroll;
		private int xMaxScroll;
		private int yMaxScroll;
		private int xSmallChange;
		private int ySmallChange;
		private int xLargeChange;
		private int yLargeChange;

		private bool mouseDownWasOnOurControl;

		/// <summary>
		/// Occurs when the scale of the bitmap changes.
		/// </summary>
		public event EventHandler ZoomFactorChanged;
		/// <summary>
		/// Occurs when the mouse button was pressed while the mouse is on the bitmap.
		/// </summary>
		public event BitmapMouseDownHandler BitmapMouseDown;
		/// <summary>
		/// Occurs when the mouse is moved after the mouse button has been pressed on the
		/// bitmap control.
		/// </summary>
		public event BitmapMouseDownHandler BitmapMouseMove;
		/// <summary>
		/// Occurs when the mouse button has been released after the mouse has been pressed
		/// on the bitmap control.
		/// </summary>
		public event BitmapMouseDownHandler BitmapMouseUp;

		private System.ComponentModel.IContainer components;

		public List<Point> SelectedPoints
		{
			get
			{
				return selectedPoints;
			}
		}

		public Rectangle SelectionRect
		{
			get
			{
				return selectionRect;
			}

			set
			{
				selectionRect = value;
			}
		}

		public Bitmap Bitmap
		{
			get
			{
				return bitmap;
			}

			set
			{
				bitmap = value;
				ChangeSize();
			}
		}

		public int ZoomFactor
		{
			get
			{
				return zoomFactor;
			}

			set
			{
				if(zoomFactor != value)
				{
					// The old view origin can only be mapped back to bitmap pixels when both zoom
					// factors are non-zero and a bitmap exists; otherwise the scroll offsets are
					// left as they are.
					if(zoomFactor != 0 && bitmap != null && value != 0)
					{
						// This calculation is based on the old center of view, not on the center of the bitmap.
						int xOrg = xScroll * ZoomFactorUnit / zoomFactor;
						int yOrg = yScroll * ZoomFactorUnit / zoomFactor;
						int newCenterX;
						// When the bitmap ends inside the view, the centre is taken midway through
						// the visible remainder rather than the view. Example: zoom 200, width
						// 240, xOrg 50 on a 100-wide bitmap gives 50 + 50/2 = 75, not 50 + 60.
						if(bitmap.Width - xOrg < Width * ZoomFactorUnit / zoomFactor)
						{
							newCenterX = xOrg + (bitmap.Width - xOrg) / 2;
						}
						else
						{
							newCenterX = xOrg + Width * ZoomFactorUnit / zoomFactor / 2;
						}
						int newCenterY;
						if(bitmap.Height - yOrg < Height * ZoomFactorUnit / zoomFactor)
						{
							newCenterY = yOrg + (bitmap.Height - yOrg) / 2;
						}
						else
						{
							newCenterY = yOrg + Height * ZoomFactorUnit / zoomFactor / 2;
						}
						SetZoom(value, newCenterX, newCenterY);
					}
					else
					{
						SetZoom(value, -1, -1);
					}
				}
			}
		}

		/// <summary>
		/// Gets/sets the zoom value at which to show the selection grid.
		/// </summary>
		public int ShowGridOnZoomGreaterThan
		{
			get
			{
				return showGridOnZoomGreaterThan;
			}

			set
			{
				showGridOnZoomGreaterThan = value;
				Refresh();
			}
		}

		// IScrollableControl properties

		public int XScroll
		{
			get
			{
				return xScroll;
			}

			set
			{
				xScroll = value;
				Invalidate();
			}
		}

		public int YScroll
		{
			get
			{
				return yScroll;
			}

			set
			{
				yScroll = value;
				Invalidate();
			}
		}

		public int XMaxScroll
		{
			get
			{
				return xMaxScroll;
			}

			set
			{
				xMaxScroll = value;
			}
		}

		public int YMaxScroll
		{
			get
			{
				return yMaxScroll;
			}

			set
			{
				yMaxScroll = value;
			}
		}

		public int XSmallChange
		{
			get
			{
				return xSmallChange;
			}

			set
			{
				xSmallChange = value;
			}
		}

		public int YSmallChange
		{
			get
			{
				return ySmallChange;
			}

			set
			{
				ySmallChange = value;
			}
		}

		public int XLargeChange
		{
			get
			{
				return xLargeChange;
			}

			set
			{
				xLargeChange = value;
			}
		}

		public int YLargeChange
		{
			get
			{
				return yLargeChange;
			}

			set
			{
				yLargeChange = value;
			}
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}
		
		public BitmapZoomer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// The scrollbars' parameters must be changed when the bitmap changes and when the zoom changes.
		/// </summary>
		private void ChangeSize()
		{
			if(bitmap != null)
			{
				// The +1 keeps the maximum past the last pixel. At zoom 150 a 33-pixel bitmap
				// scrolls to 33*150/100+1 = 50.
				xMaxScroll = this.bitmap.Width * zoomFactor / ZoomFactorUnit + 1;
				yMaxScroll = this.bitmap.Height * zoomFactor / ZoomFactorUnit + 1;
				// One small step scrolls about one bitmap pixel, but never less than one screen
				// pixel when zoomed out.
				xSmallChange = Math.Max(zoomFactor / ZoomFactorUnit, 1);
				ySmallChange = Math.Max(zoomFactor / ZoomFactorUnit, 1);
				xLargeChange = Width / 2;
				yLargeChange = Height / 2;

				((ScrollBox)(Parent)).UpdateScrollBars();
			}

			Refresh();
		}

		/// <summary>
		/// Sets a new zoom factor while zooming onto the specified center point, unless centerX equals -1,
		/// in which case no new x/y offsets are calculated and set.
		/// </summary>
		/// <param name="newZoomFactor">The new zoom factor like 100, 150, 200, 250...</param>
		/// <param name="centerX">The horizontal center point of the previous view.</param>
		/// <param name="centerY">The vertical center point of the previous view.</param>
		public void SetZoom(int newZoomFactor, int centerX, int centerY)
		{
			if(centerX != -1)
			{
				// The origin is clamped at zero so a centre near the left or top edge does not
				// produce a negative scroll.
				int xNew = Math.Max(0, centerX - this.Width * ZoomFactorUnit / newZoomFactor / 2);
				int yNew = Math.Max(0, centerY - this.Height * ZoomFactorUnit / newZoomFactor / 2);
				// Converts the origin from bitmap pixels back to screen pixels at the new zoom.
				// Example: xNew 40 at zoom 300 gives xScroll 120.
				xScroll = xNew * newZoomFactor / ZoomFactorUnit;
				yScroll = yNew * newZoomFactor / ZoomFactorUnit;
			}
			// The factor is stored before ChangeSize because the scroll ranges are computed from
			// it.
			zoomFactor = newZoomFactor;					
			ChangeSize();

			if(ZoomFactorChanged != null)
			{
				ZoomFactorChanged(this, EventArgs.Empty);
			}
		}

		public void AddSelectedPoint(int x, int y)
		{
			selectedPoints.Add(new Point(x, y));

			/* for speed: */
			Graphics gr = CreateGraphics();
			// Draws the new cross directly instead of invalidating, so only the new point is
			// painted.
			DrawSelectedPoint(x, y, gr, 0, xScroll, yScroll);
			gr.Dispose();
		}

		private Color GetContrastColor(Color c)
		{
			// Picks a primary the pixel is weak in, so the marker stands out; a pixel bright in
			// all three channels gets black.
			if(c.R < 128)
			{
				return Color.FromArgb(255, 0, 0);
			}
			else if(c.G < 128)
			{
				return Color.FromArgb(0, 255, 0);
			}
			else if(c.B < 128)
			{
				return Color.FromArgb(0, 0, 255);
			}
			else
			{
				return Color.FromArgb(0, 0, 0);
			}
		}

		private void DrawSelectedPoint(int x, int y, Graphics gr, int grid, int xoffset, int yoffset)
		{
			Color color = GetContrastColor(bitmap.GetPixel(x, y));
			Pen pn = new Pen(color, 2);

			int cross = 3;
			// Up to zoom 500 the cross has a fixed half-size of 3; above that it grows with the
			// cell, e.g. zoom 800 gives 800/100/2 = 4.
			if(this.zoomFactor > 500)
			{
				cross = this.zoomFactor / ZoomFactorUnit / 2;
			}

			// The two lines form an X centred in the cell of pixel (x, y), shifted by the scroll
			// offsets into control coordinates.
			gr.DrawLine(pn,
				(x * zoomFactor / ZoomFactorUnit) + (zoomFactor / ZoomFactorUnit / 2) - cross - xoffset ,
				(y * zoomFactor / ZoomFactorUnit) + (zoomFactor / ZoomFactorUnit / 2) - cross - yoffset,
				(x * zoomFactor / ZoomFactorUnit) + (zoomFactor / ZoomFactorUnit / 2) + cross - xoffset,
				(y * zoomFactor / ZoomFactorUnit) + (zoomFactor / ZoomFactorUnit / 2) + cross - yoffset);

			gr.DrawLine(pn,
				(x * zoomFactor / ZoomFactorUnit) + (zoomFactor / ZoomFactorUnit / 2) - cross - xoffset ,
				(y * zoomFactor / ZoomFactorUnit) + (zoomFactor / ZoomFactorUnit / 2) + cross - yoffset,
				(x * zoomFactor / ZoomFactorUnit) + (zoomFactor / ZoomFactorUnit / 2) + cross - xoffset,
				(y * zoomFactor / ZoomFactorUnit) + (zoomFactor / ZoomFactorUnit / 2) - cross - yoffset);
			pn.Dispose();
		}

		protected virtual void OnBitmapMouseDown(int x, int y)
		{
			if(BitmapMouseDown != null)
			{
				BitmapMouseDown(x, y);
			}
		}

		protected virtual void OnBitmapMouseMove(int x, int y)
		{
			if(BitmapMouseMove != null)
			{
				BitmapMouseMove(x, y);
			}
		}

		protected virtual void OnBitmapMouseUp(int x, int y)
		{
			if(BitmapMouseUp != null)
			{
				BitmapMouseUp(x, y);
			}
		}

		public void ForgetMouseDown()
		{
			mouseDownWasOnOurControl = false;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A repeated press while one is still held is handled as a move, not as the start of a
			// new drag.
			if(mouseDownWasOnOurControl) // A second press while already pressed is treated as a move
			{
				OnMouseMove(e);
			}
			else if(bitmap != null)
			{
				// Test if the pointer is actually on the bitmap. If it is not we look entirely uninterested
				// for mouse moves or ups.
				int x = (e.X + xScroll) * ZoomFactorUnit / zoomFactor;
				int y = (e.Y + yScroll) * ZoomFactorUnit / zoomFactor;
				if(x >= 0 && x < this.bitmap.Width && y >= 0 && y < this.bitmap.Height)
				{
					// Capturing keeps move and up events arriving even when the pointer leaves the
					// control during a drag.
					this.Capture = true;
					mouseDownWasOnOurControl = true;
					OnBitmapMouseDown(x, y);
				}
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(bitmap != null && mouseDownWasOnOurControl)
			{
				// Moves are only reported while the pointer is still on the bitmap.
				int x = (e.X + xScroll) * ZoomFactorUnit / zoomFactor;
				int y = (e.Y + yScroll) * ZoomFactorUnit / zoomFactor;
				if(x >= 0 && x < this.bitmap.Width && y >= 0 && y < this.bitmap.Height)
				{
					OnBitmapMouseMove(x, y);
				}
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if(mouseDownWasOnOurControl)
			{
				this.Capture = false;
				mouseDownWasOnOurControl = false;
				// Unlike moves, the release is always reported, even outside the bitmap, so
				// coordinates may be negative or past the edge.
				int x = (e.X + xScroll) * ZoomFactorUnit / zoomFactor;
				int y = (e.Y + yScroll) * ZoomFactorUnit / zoomFactor;
				OnBitmapMouseUp(x, y);
			}

			base.OnMouseUp(e);
		}

		/// <summary>
		/// Background erase is left out; DoPaint covers the area itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			//! We don't want the bitmap flicker in case the parent or the bitmap gets completely redrawn.
		}

		/// <summary>
		/// You must pass bitmap coordinates; the region is clipped to the bitmap.
		/// </summary>
		public void InvalidateBitmap(int x, int y, int w, int h)
		{
			InvalidateBitmap(x, y, w, h, false);
		}

		/// <summary>
		/// You must pass bitmap coordinates; the region is clipped to the bitmap.
		/// When updating the selection, the repainted area is widened to cover the selection frame.
		/// </summary>
		public void InvalidateBitmap(int x, int y, int w, int h, bool updateSelection)
		{
			// Painting happens at once through a new Graphics rather than queuing an invalidation.
			Graphics gr = CreateGraphics();

			if(x < 0)
			{
				x = 0;
			}
			if(y < 0)
			{
				y = 0;
			}			
			// Clipping uses the already clamped x, so a region starting left of zero keeps its
			// width from zero.
			if(x + w > this.bitmap.Width)
			{
				w = this.bitmap.Width - x;
			}
			if(y + h > this.bitmap.Height)
			{
				h = this.bitmap.Height - y;
			}
			int border = 0;
			if(updateSelection)
			{
				border = SelectionRectThickness * 2;
			}
			// Below 100 percent, scaled coordinates round down, so a one-pixel margin covers the
			// truncated edges.
			if(zoomFactor < ZoomFactorUnit)
			{
				border += 1;
			}
			DoPaint(gr, new Rectangle(
				x * zoomFactor / ZoomFactorUnit - xScroll - border,
				y * zoomFactor / ZoomFactorUnit - yScroll - border,
				w * zoomFactor / ZoomFactorUnit + 2 * border,
				h * zoomFactor / ZoomFactorUnit + 2 * border));

			gr.Dispose();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			DoPaint(pe.Graphics, pe.ClipRectangle);
			base.OnPaint(pe);
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
