namespace SolriLia.CommonLibrary
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;


	public class ToolPanel : Control, IDropDownControl
	{
		private struct LayoutInfo
		{
			public int MaxHeight;
			public int MaxWidth;
			public int SummaryWidth;
			public int SummaryHeight;
			public int Area;
		};

		private List<ToolPanelElement> childElements=new List<ToolPanelElement>();

		private Orientation layoutMethod;
		private TextPositionEnum textPosition;
		private ShowTextEnum showText;
		private int imageSize;
		private ImageList imageList;
		private int spanSize;

		private ToolDropDownForm dropDownForm;
		private ToolPanelElement dropDownElement=null;

		private Color selectionColor;
		private Color selectionTextColor;
		private Color elementBackColor;

		private ShowAsTabs showAsTabs;

		private int maxElementsInLine;
		private int lineNum;

		private bool showGrid=false;

		public event ClickElement ClickElement;
		public event MouseEventHandler BeforeMouseDown;

		private bool parentFormEventHandled=false;
		private int closeGetTickCount = 0;

		private float fixedArea=-1;

		#region Public properties

		public Orientation LayoutMethod
		{
			get
			{
				return layoutMethod;
			}
			set
			{
				layoutMethod=value;
			}
		}

		public TextPositionEnum TextPosition 
		{
			get
			{
				return textPosition;
			}
			set
			{
				textPosition=value;
			}
		}

		public ShowTextEnum ShowText
		{
			get
			{
				return showText;
			}
			set
			{
				showText=value;
			}
		}

		public int ImageSize
		{
			get
			{
				return imageSize;
			}
			set
			{
				imageSize=value;
			}
		}

		public ImageList ImageList
		{
			get
			{
				return imageList;
			}
			set
			{
				imageList=value;
			}
		}

		public int SpanSize
		{
			get
			{
				return spanSize;
			}
			set
			{
				spanSize=value;
			}
		}

		public List<ToolPanelElement> ChildElements
		{
			get
			{
				return childElements;
			}
		}

		public ToolPanelElement DropDownElement
		{
			get 
			{
				return dropDownElement;
			}
		}

		public Color SelectionColor 
		{
			get 
			{
				return selectionColor;
			}
			set
			{
				selectionColor=value;
			}
		}

		public Color SelectionTextColor
		{
			get 
			{
				return selectionTextColor;
			}
			set
			{
				selectionTextColor=value;
			}
		}

		public bool ShowGrid
		{
			get
			{
				return showGrid;
			}
			set
			{
				showGrid=value;
			}
		}

		#endregion

		#region IDropDownControl implementation
		public Control Control
		{
			get
			{
				return this;
			}
		}

		public bool DisposeWithForm
		{
			get 
			{
				return true;
			}
		}

		public float FixedArea
		{
			set 
			{
				fixedArea=value;
			}

			get
			{
				return fixedArea;
			}
		}

		public Color ElementBackColor 
		{
			get
			{
				return elementBackColor;
			}
			set
			{
				elementBackColor=value;
			}
		}

		#endregion

		public ShowAsTabs ShowAsTabs
		{
			get	
			{
				return showAsTabs;
			}
			set
			{
				showAsTabs=value;
			}
		}

		public ToolPanel()
		{
			this.BackColor=SystemColors.ScrollBar;
			this.ForeColor=SystemColors.ControlText;
			this.SelectionColor=Color.SkyBlue;
			this.SelectionTextColor=SystemColors.ControlText;
		}

		protected override void Dispose( bool disposing )
		{
            childElements.Clear();
			base.Dispose(disposing);
		}

		//
		// Call when compose Panel/FloatForm is ready to display. All elements must be loaded.
		//	
		public void Initialize()
		{													    
			ElementLayout();
		}

		public void ReleaseResources()
		{
			// setting panel to null to prevent unnecessary MouseMove 
			// handles calls in MouseEventManager	
			foreach(ToolPanelElement tpe in this.ChildElements) 
			{
				tpe.Panel=null;
			}
		}

		//
		// Close currently shown dropdown form and its childs
		//
		public void CloseDropDown()
		{
			// Nested pop-ups are closed first, innermost first, before this one is disposed. Their
			// elements are also detached from their panel.
			if(this.dropDownForm!=null)		// if Drop down is displayed
			{
				if(this.dropDownForm.Panel!=null)
				{
					this.dropDownForm.Panel.ReleaseResources();

					this.dropDownForm.Panel.CloseDropDown();
				}

				if(this.dropDownForm!=null)
				{
					this.dropDownForm.CloseAndDisposeMe();
				}

				if(this.dropDownForm!=null)
				{
					this.dropDownForm=null;
					this.dropDownElement=null;
				}

				Refresh();
				
				// The close time is recorded in ticks for code outside this class.
				this.closeGetTickCount = Environment.TickCount;
				
				if (TopLevelControl is FloatingForm)
				{
					((FloatingForm) TopLevelControl).TopMost = true;
				}
			}
		}

		public void Detach()
		{
			if (TopLevelControl is System.Windows.Forms.Form)
			{
				((System.Windows.Forms.Form) TopLevelControl).Activated -= new EventHandler(this.ToolPanel_Activated);
			}

			if (TopLevelControl is FloatingForm)
			{
				((FloatingForm) TopLevelControl).MyParentForm.Activated -=	new EventHandler(this.ToolPanel_Activated);
			}
		}



		private void ToolPanel_Activated(object sender, EventArgs e)
		{
		}

		public void AssignSelfToElements()
		{
			foreach(ToolPanelElement tpe in this.childElements)
			{
				tpe.Panel=this;
			}
		}

		public void AddElements(List<ToolPanelElement> elements)
		{
			childElements.AddRange(elements);
			AssignSelfToElements();
		}

		private LayoutInfo GetLayoutStatistics()
		{
			LayoutInfo li = new LayoutInfo();

			li.MaxHeight=0;
			li.MaxWidth=0;
			li.SummaryHeight=0;
			li.SummaryWidth=0;

			foreach(ToolPanelElement tpe in childElements)
			{
				Size size=tpe.Size;

				li.MaxHeight=Math.Max(li.MaxHeight, size.Height+this.spanSize);
				li.MaxWidth=Math.Max(li.MaxWidth, size.Width+this.spanSize);
				li.SummaryHeight+=size.Height+this.spanSize;
				li.SummaryWidth+=size.Width+this.spanSize;
				li.Area+=(size.Width+this.spanSize)*(size.Height+this.spanSize);
			}
			return li;
		}

		public float Area
		{
			get
			{
				if(fixedArea!=-1)
				{
					return fixedArea;
				}
				else
				{
					return GetLayoutStatistics().Area;
				}
			}
		}

		public int MinHeight
		{
			get
			{
				if(fixedArea!=-1)
				{
					return imageSize;
				}
				else
				{
					return GetLayoutStatistics().MaxHeight + 2 * spanSize;
				}
			}
		}

		public int MinWidth
		{
			get
			{
					if(fixedArea!=-1)
					{
						return imageSize;
					}
					else
					{
						return GetLayoutStatistics().MaxWidth + 2 * spanSize;
					}
			}
		}

		public Size GetOptimalSize(int maxWidth, int maxHeight)
		{
			LayoutInfo li = GetLayoutStatistics();

			maxWidth -= spanSize;
			maxHeight -= spanSize;

			int aw; // available width
			int ah; // available height
			
			if (layoutMethod == Orientation.Horizontal)
			{
				// Preferred column count is sqrt(5 * MaxHeight * Count / MaxWidth), using integer
				// division before the root. Example: 10 elements of 30x30 give sqrt(50)=7 columns
				// and ceil(10/7)=2 rows. Divides by zero when the list is empty, because MaxWidth
				// is 0.
				aw = (int) Math.Sqrt(5 * li.MaxHeight * childElements.Count / li.MaxWidth);
				if (aw > childElements.Count) aw = childElements.Count;
				ah = (int) Math.Ceiling((double) childElements.Count / (double) aw);

				// Overflow up to half a span is tolerated. Past that, the column count is refitted
				// to the given width and the height follows from it.
				if (aw * li.MaxWidth - maxWidth > spanSize / 2)
				{
					// At least one column is kept, even where maxWidth is smaller than one element,
					// so that the row count below never divides by zero.
					aw = (int) Math.Floor((double) maxWidth / (double) li.MaxWidth);
					if (aw == 0) aw = 1;
					ah = (int) Math.Ceiling((double) childElements.Count / (double) aw);
					return new Size(maxWidth, ah * li.MaxHeight);
				}
				else
				{
					if (ah * li.MaxHeight - maxHeight > spanSize / 2)
					{
						ah = (int) Math.Floor((double) maxHeight / (double) li.MaxHeight);
						// At least one row is kept so that the following column count never
						// divides by zero.
						if (ah == 0) ah = 1;
						aw = (int) Math.Ceiling((double) childElements.Count / (double) ah);
						return new Size(aw * li.MaxWidth + spanSize, maxHeight + spanSize);
					}
					else
					{
						// Only when the preferred grid fits does the panel resize itself and lay
						// its elements out. The other branches only report a size and leave Width
						// and Height unchanged.
						this.Width = aw * li.MaxWidth + spanSize;
						this.Height = ElementLayout() + spanSize;
						return new Size(Width, Height);
					}
				}
			}
			else
			{
				// Mirror of the horizontal case with the axes swapped. Rows come from sqrt(5 *
				// MaxWidth * Count / MaxHeight).
				ah = (int) Math.Sqrt(5 * li.MaxWidth * childElements.Count / li.MaxHeight);
				if (ah > childElements.Count) ah = childElements.Count;
				aw = (int) Math.Ceiling((double) childElements.Count / (double) ah);

				if (ah * li.MaxHeight - maxHeight > spanSize / 2)
				{
					ah = (int) Math.Floor((double) maxHeight / (double) li.MaxHeight);
					if (ah == 0) ah = 1;
					aw = (int) Math.Ceiling((double) childElements.Count / (double) ah);
					return new Size(aw * li.MaxWidth + spanSize, maxHeight + spanSize);
				}
				else
				{
					if (aw * li.MaxWidth - maxWidth > spanSize / 2)
					{
						aw = (int) Math.Floor((double) maxWidth / (double) li.MaxWidth);
						if (aw == 0) aw = 1;
						ah = (int) Math.Ceiling((double) childElements.Count / (double) aw);
						MessageBox.Show("Cannot fit in width. Set Col count "+ah.ToString()+ " row count"+aw.ToString());
						return new Size(maxWidth, ah * li.MaxHeight);
					}
					else
					{
						this.Height = ah * li.MaxHeight + spanSize;
						this.Width = ElementLayout() + spanSize;
						return new Size(Width, Height);
					}
				}
			}
		}

		public void RecomputeElementSize()
		{
		    foreach(ToolPanelElement tpe in this.childElements)
			{
				tpe.ComputeSize();
			}
		}

		/// <summary>
		/// Places elements left to right (or top to bottom) and wraps to a new line when the next
		/// element would reach the far edge. It returns the extent used across lines, plus a half
		/// span and one pixel. Width (or Height) must already be set, because wrapping depends on
		/// it.
		/// </summary>
		public int ElementLayout()
		{
			// if different parts of the program references the Size property of an Element
			// it doesnt mean that it was recomputed
			RecomputeElementSize();

			List<ToolPanelElement> l = new List<ToolPanelElement>();
			maxElementsInLine=0;

			if (layoutMethod == Orientation.Horizontal)
			{
				int ah1=0;
				int aw1=0;
				int pos=spanSize/2;
				int begin=spanSize/2;
				int lineHeight=0; // height of a line

				// for real size calculation
				int realWidth=0;

				foreach(ToolPanelElement tpe in this.childElements)
				{
					Size size=tpe.Size;

					// The begin > spanSize/2 test stops an element wider than the panel from
					// producing an empty line. Such an element is placed alone on its own line
					// instead.
					if (size.Width + begin >= this.Width-spanSize/2 && begin > spanSize / 2)
					{
						this.maxElementsInLine=Math.Max(this.maxElementsInLine, aw1);
					    realWidth=Math.Max(realWidth, begin-spanSize/2);

						foreach(ToolPanelElement elem in l)
						{
							// Every element in the finished line gets the tallest height in that
							// line, so that hit areas and selection fill line up.
							elem.Size=new Size(elem.Size.Width, lineHeight);
						}
						l.Clear();
						ah1 += 1;
						pos += lineHeight + spanSize;
						begin = spanSize / 2;
						aw1 = 0;
						lineHeight=0;
					}

					tpe.Location = new Point (begin, pos);
					begin += size.Width + this.spanSize;
					aw1 += 1;
					lineHeight=Math.Max(lineHeight, size.Height);
					l.Add(tpe);
				}

				// The last line never meets a wrap test, so it is stretched here.
				foreach(ToolPanelElement elem in l)
				{
					elem.Size=new Size(elem.Size.Width, lineHeight);
				}

				maxElementsInLine=Math.Max(maxElementsInLine, aw1);
				this.lineNum=ah1+1;
				realWidth=Math.Max(realWidth, begin-spanSize/2);

				// Center elements horizontally
				int delta=(this.Width-realWidth)/2;
				if(delta>0)
					foreach(ToolPanelElement tpe in this.childElements)
					{
						tpe.Location = new Point (tpe.Location.X+delta, tpe.Location.Y);
					}

				// pos is the top of the last line, so adding lineHeight gives the total height
				// used.
				return pos + lineHeight + spanSize/2+1;
			}
			else // vertical placement
			{
				int aw1=0;
				int ah1=0;
				int pos=spanSize/2;
				int begin=spanSize/2;
				int lineWidth=0; // width of a line

				// for real size calculation
				int realHeight=0;

				foreach(ToolPanelElement tpe in this.childElements)
				{
					Size size=tpe.Size;

					if (size.Height + begin >= this.Height-spanSize/2 && begin>spanSize/2)
					{
						this.maxElementsInLine=Math.Max(this.maxElementsInLine, ah1);
						realHeight=Math.Max(realHeight, begin-spanSize/2);

						foreach(ToolPanelElement elem in l)
						{
							elem.Size=new Size(lineWidth, elem.Size.Height);
						}

						l.Clear();
						aw1 += 1;
						pos += lineWidth + spanSize;
						begin = spanSize / 2;
						ah1 = 0;
						lineWidth=0;
					}

					tpe.Location = new Point (pos, begin);
					begin += size.Height + this.spanSize;
					ah1 += 1;
					lineWidth=Math.Max(lineWidth, size.Width);
					l.Add(tpe);
				}

				foreach(ToolPanelElement elem in l)
				{
					elem.Size=new Size(lineWidth, elem.Size.Height);
				}

				this.maxElementsInLine=Math.Max(this.maxElementsInLine, ah1);
				this.lineNum=aw1+1;
				realHeight=Math.Max(realHeight, begin-spanSize/2);

				// Center vertically
				int delta=(this.Height-realHeight)/2;
				if(delta>0)
					foreach(ToolPanelElement tpe in this.childElements)
					{
						tpe.Location = new Point (tpe.Location.X, tpe.Location.Y+delta);
					}

				return pos + lineWidth + spanSize / 2 + 1;
			}
		}

		/// <summary>
		/// Only acts when the grid is completely full (maxElementsInLine * lineNum equals Count).
		/// It rotates elements from the end to the front so that the given element moves into the
		/// last slot of its line. Example: with 4 per line, index 5 sits in column 1, so 2 elements
		/// are rotated to the front.
		/// </summary>
		public void ShiftElementToLastLine(ToolPanelElement element)
		{
			if (this.lineNum != 0 && this.maxElementsInLine*this.lineNum  == this.ChildElements.Count)
			{
				int elementIndex=ChildElements.IndexOf(element);
				int elementColumn=elementIndex % this.maxElementsInLine;
				if (this.maxElementsInLine - 1 != elementColumn)
				{
					int spacesLeft=this.maxElementsInLine - 1 - elementColumn;
					for(int i=0; i<spacesLeft;i++)
					{
						ToolPanelElement lastElement = this.ChildElements[this.ChildElements.Count-1];
						this.ChildElements.RemoveAt(this.ChildElements.Count-1);
						this.ChildElements.Insert(0, lastElement);
					}

					this.ElementLayout();
					this.Refresh();
				}
			}
		}

		protected virtual void OnBeforeMouseDown(MouseEventArgs e)
		{
			if( this.BeforeMouseDown != null )	
			{
				this.BeforeMouseDown(this,e);			
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The current drop-down element is captured before BeforeMouseDown runs, because
			// handlers may close the drop-down and clear the field. Tapping the element whose
			// drop-down is open then does nothing instead of reopening it.
			ToolPanelElement clickedElement=this.dropDownElement;		// store current Drop Down

			this.OnBeforeMouseDown(e);

			foreach(ToolPanelElement tpe in this.childElements)
			{
				if ( tpe.Bounds.Contains(e.X, e.Y) )
				{
					if (clickedElement != tpe)
					{
						// Coordinates are passed relative to the element. A false return keeps the
						// parent drop-down open.
						bool drop = tpe.OnClick(e.X - tpe.Location.X, e.Y - tpe.Location.Y);
						
						// Don't close the drawer if the onclick function requested so
						if( !drop )
						{
							break;
						}
						
						OnCloseParentDropDown();
					}
					break;
				}
			}

			base.OnMouseDown (e);
		}

		/// <summary>
		/// Paints into an off-screen bitmap covering only the clipped rectangle and then blits it
		/// in one step. Together with the empty OnPaintBackground, this avoids flicker. Element
		/// positions are shifted by the rectangle's origin.
		/// </summary>
		protected void PaintOnRectangle(Graphics controlGraphics, Rectangle rect)
		{
			rect.Intersect(this.ClientRectangle);

			// An empty intersection is skipped, since a Bitmap cannot have a zero or negative
			// size.
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}																		 

			Bitmap bitmap = new Bitmap(rect.Width, rect.Height, 
				System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			Graphics g = Graphics.FromImage(bitmap);

			int left=rect.Left;
			int top=rect.Top;

			using (SolidBrush brush = new SolidBrush(this.BackColor))
			{
				g.FillRectangle(brush, 0, 0, rect.Width, rect.Height);
			}

			foreach(ToolPanelElement te in this.childElements)
			{
				if (te.MaxBounds.IntersectsWith(rect))
				{
					te.Paint(g, te.Location.X-left, te.Location.Y-top);
				}
			}

			controlGraphics.DrawImage(bitmap, 
				rect, 
				new Rectangle(0,0,rect.Width,rect.Height),
				System.Drawing.GraphicsUnit.Pixel);

			try
			{
				g.Dispose();
				bitmap.Dispose();
			}
			catch
			{
				throw;
			}
		}

		public void UpdateRectangle(Rectangle rect)
		{			
			Graphics g = this.CreateGraphics();
			this.PaintOnRectangle(g, rect);
			g.Dispose();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			// Activation handlers are attached on first paint, because TopLevelControl is only
			// known once the control is parented. Detach removes the same handlers.
			if (!this.parentFormEventHandled)
			{
				if (TopLevelControl is System.Windows.Forms.Form)
				{
					((System.Windows.Forms.Form) TopLevelControl).Activated += new EventHandler(this.ToolPanel_Activated);
				}

				if (TopLevelControl is FloatingForm)
				{
					((FloatingForm) TopLevelControl).MyParentForm.Activated += new EventHandler(this.ToolPanel_Activated);
				}

				this.parentFormEventHandled = true;
			}

			this.PaintOnRectangle(pe.Graphics,pe.ClipRectangle);

			base.OnPaint (pe);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// to minimize flickering
		}

		// determines display orientation of a dropdown element according to ToolBand Layout orientation
		public void DisplayDropDownMenuForToolBand(ToolPanelElement element, IDropDownControl dropDownControl, ToolBand toolBand)
		{
			// A pop-up still shown by this panel is closed first, or it would stay on the form.
			CloseDropDown();
			ToolPanel parentPanel=this;
			int left=0;
			int width=0;
			int top=0;
			int height=0;

			Point pt = parentPanel.PointToScreen(element.Location);
			Rectangle rect=Screen.PrimaryScreen.WorkingArea;
			// Screen coordinates are made relative to the working area, because the placement math
			// below treats 0 as the working area's edge.
			pt.Offset(-rect.Left, -Screen.PrimaryScreen.WorkingArea.Top);	// take into the account taskbar height and width;
			// The half span around the element is included, so that the pop-up lines up with the
			// element's full cell.
			pt.Offset(-parentPanel.SpanSize/2, -parentPanel.SpanSize/2 );
			Size size = element.Size;
			size.Width+=parentPanel.SpanSize;
			size.Height+=parentPanel.SpanSize;

			int ScreenWidth=Screen.PrimaryScreen.WorkingArea.Width;
			int ScreenHeight=Screen.PrimaryScreen.WorkingArea.Height;

			if(toolBand.Dock==DockStyle.Left)
			{
				left=toolBand.Width;
				width=ScreenWidth - left;

				Size optimalSize=dropDownControl.GetOptimalSize(width, ScreenHeight);

				// Centres the pop-up on the element along the bar, then clamps it into the screen.
				// When the pop-up is taller than the screen, it is pinned to the bottom and top
				// goes negative.
				top = pt.Y + size.Height / 2 - optimalSize.Height / 2;
				if (top < 0)
				{
					top = 0;
				}
				else if (top + optimalSize.Height > ScreenHeight)
				{
					top = ScreenHeight- optimalSize.Height;
				}

				width=optimalSize.Width;
				height=optimalSize.Height;
			}
			else if(toolBand.Dock==DockStyle.Right)
			{
				left=0;
				width=ScreenWidth- toolBand.Width;
				Size optimalSize=dropDownControl.GetOptimalSize(width, ScreenHeight);

				top = pt.Y + size.Height / 2 - optimalSize.Height / 2;
				if (top < 0)
				{
					top = 0;
				}
				else if (top + optimalSize.Height > ScreenHeight)
				{
					top = ScreenHeight - optimalSize.Height;
				}
													 							 
				// With the band docked right, the pop-up is right-aligned against the band.
				left=width-optimalSize.Width;  
				if (left < 0) left = 0;

				width=optimalSize.Width;
				height=optimalSize.Height;
			}
			else if(toolBand.Dock==DockStyle.Top)
			{
				top=toolBand.Height;
				height=ScreenHeight - top;
				Size optimalSize=dropDownControl.GetOptimalSize(ScreenWidth, height );

				left = pt.X + size.Width / 2 - optimalSize.Width / 2;
				if (left < 0)
				{
					left = 0;
				}
				else if (left + optimalSize.Width > ScreenWidth)
				{
					left = ScreenWidth - optimalSize.Width;
				}

				width=optimalSize.Width;
				height=optimalSize.Height;
			}
			else if(toolBand.Dock==DockStyle.Bottom)
			{
				top=0;
				height=ScreenHeight - toolBand.Height;
				Size optimalSize=dropDownControl.GetOptimalSize(ScreenWidth, height );
												
				left = pt.X + size.Width / 2 - optimalSize.Width / 2;
				if (left < 0)
				{
					left = 0;
				}
				else if (left + optimalSize.Width > ScreenWidth)
				{
					left = ScreenWidth - optimalSize.Width;
				}

				// With the band docked bottom, the pop-up sits directly above the band.
				top=height - optimalSize.Height;
				if (top < 0) top = 0;
   
				width=optimalSize.Width;
				height=optimalSize.Height;
			}

			DisplayDropDownMenuAt(element, dropDownControl, left, top, width, height);
		}	
  
		public void DisplayDropDownMenu(ToolPanelElement element)
		{
			CloseDropDown();
			ToolPanel parentPanel=this;
			int left;
			int width=0;
			int top=0;
			int height=0;

			IDropDownControl dropDownControl;

			if (element.DropDownControl != null)
			{
				dropDownControl = element.DropDownControl;
			} 
			else // Create dropdown Panel
			{
				ToolPanel dropDownPanel = new ToolPanel();
				dropDownPanel.LayoutMethod=element.DropDownOrientation;
				dropDownPanel.ShowText=element.DropDownShowText;
				dropDownPanel.TextPosition=element.DropDownTextPosition;

				dropDownPanel.BackColor = SystemColors.Window;
				dropDownPanel.ElementBackColor = SystemColors.Window;
				dropDownPanel.ForeColor = parentPanel.ForeColor;
				dropDownPanel.SelectionColor = Color.SkyBlue;
				dropDownPanel.SelectionTextColor = SystemColors.ControlText;
				dropDownPanel.Font = parentPanel.Font;

				dropDownPanel.ImageSize = parentPanel.ImageSize;
				dropDownPanel.ImageList = parentPanel.ImageList;
				dropDownPanel.AddElements( element.ChildElements);
				dropDownPanel.SpanSize=parentPanel.SpanSize;
				dropDownPanel.ClickElement+=parentPanel.ClickElement;
				dropDownControl=dropDownPanel;
			}

			Point pt = parentPanel.PointToScreen(element.Location);
			Rectangle rect=Screen.PrimaryScreen.WorkingArea;
			pt.Offset(-rect.Left, -Screen.PrimaryScreen.WorkingArea.Top);	// take into the account taskbar height and width;
			pt.Offset(-parentPanel.SpanSize/2, -parentPanel.SpanSize/2 );
			Size size = element.Size;
			size.Width+=parentPanel.SpanSize;
			size.Height+=parentPanel.SpanSize;

			if (parentPanel.LayoutMethod == Orientation.Vertical)
			{
				// make dropDownControl to appear from left to the right
				if (pt.X > Screen.PrimaryScreen.WorkingArea.Width - pt.X - size.Width)
				{
					left = 0;
					width = pt.X;
				}
				else // or from right to left
				{
					left = pt.X + size.Width;
					width = Screen.PrimaryScreen.WorkingArea.Width - pt.X - size.Width;
				}

				Size optimalSize = dropDownControl.GetOptimalSize(width,
					Screen.PrimaryScreen.WorkingArea.Height);

				top = pt.Y + size.Height / 2 - optimalSize.Height / 2;
				if (top < 0)
				{
					top = 0;
				}
				else if (top + optimalSize.Height > Screen.PrimaryScreen.WorkingArea.Height)
				{
					top = Screen.PrimaryScreen.WorkingArea.Height - optimalSize.Height;
				}

				// left == 0 also occurs when the right side was chosen with an element at the far
				// left edge. That case is then re-aligned the same way.
				if (left == 0)
				{
					left = width - optimalSize.Width;
					if (left < 0)
					{
						left = 0;
					}
				}
				
				width = optimalSize.Width;
				height = optimalSize.Height;
			}
			else
			{
				// make dropDownControl to appear from top to bottom
				if (pt.Y > Screen.PrimaryScreen.WorkingArea.Height - pt.Y - size.Height)
				{
					top = 0;
					height = pt.Y;
				}
				else // or from bottom to top
				{
					top = pt.Y + size.Height;
					height = Screen.PrimaryScreen.WorkingArea.Height - pt.Y - size.Height;
				}

				Size optimalSize = dropDownControl.GetOptimalSize(
					Screen.PrimaryScreen.WorkingArea.Width, height);

				left = pt.X + size.Width / 2 - optimalSize.Width / 2;
				if (left < 0)
				{
					left = 0;
				}
				else if (left + optimalSize.Width > Screen.PrimaryScreen.WorkingArea.Width)
				{
					left = Screen.PrimaryScreen.WorkingArea.Width - optimalSize.Width;
				}

				if (top == 0)
				{
					top = height - optimalSize.Height;
					if (top < 0)
					{
						top = 0;
					}
				}
				
				width = optimalSize.Width;
				height = optimalSize.Height;
			}

			// Recorded only here, not in the ToolBand variant, so a repeat tap is suppressed only
			// for drop-downs opened through this method.
			this.dropDownElement = element;
			DisplayDropDownMenuAt(element, dropDownControl, left, top, 
				width, height);
		}

		public void DisplayDropDownMenuAt(ToolPanelElement element, IDropDownControl dropDownControl, int left, int top, int width, int height)
		{

			// A topmost floating form would cover the pop-up. CloseDropDown restores TopMost
			// afterwards.
			if (TopLevelControl is FloatingForm)
			{
				((FloatingForm) TopLevelControl).TopMost = false;
				// Not being topmost does not lower it on every desktop, so the form showing the
				// pop-up is brought above it.
				((FloatingForm) TopLevelControl).MyParentForm.Activate();
			}

			ToolDropDownForm panel = new ToolDropDownForm(dropDownControl);
			(panel.Panel).Control.Size=new Size(width, height);
			// When a tap in the pop-up closes it, the event bubbles up through this panel, so
			// nested pop-ups close as a chain.
			panel.Panel.CloseParentDropDown+=new EventHandler(this.CloseParentDropDownHandler);

			panel.Panel.Initialize();
			this.dropDownForm = panel;
			panel.Location = new Point(left, top);
			panel.Size = new Size(width, height);
			// A floating form is too small for the pop-up, which goes to the form beneath it.
			panel.Parent = TopLevelControl is FloatingForm ? ((FloatingForm) TopLevelControl).MyParentForm : TopLevelControl;
			
			panel.BringToFront();

			element.Refresh();
		}

		public virtual bool OnClickElement(ToolPanelElement elem, int x, int y)
		{
			if (ClickElement != null) 
			{
				return ClickElement(elem, x, y);
			}

			return false;
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
	
			// Image and span sizes are scaled only on screens at most 480 pixels tall. On larger
			// screens they keep their unscaled values.
			if(Screen.PrimaryScreen.Bounds.Height<=480)
			{
				imageSize= (int) (imageSize*factor.Width);
				spanSize = (int) (spanSize*factor.Width);
			}

  			base.ScaleControl (factor, specified);
		}

		private void CloseParentDropDownHandler(object sender,EventArgs args)
		{
			CloseDropDown();
			OnCloseParentDropDown();
		}

		// call this method to close the menu
		public void OnCloseParentDropDown()
		{ 
			// DropDown and toolbar are in the different components, so close ToolPanel DropDown
			// when dropdown signals about its deformation.
			try
			{
				if(this.CloseParentDropDown!=null)
					this.CloseParentDropDown(this,new EventArgs());
			}

			catch (System.ObjectDisposedException)
			{}
		}

		public event EventHandler CloseParentDropDown;
	}

	//
	// Stand-alone DropDown Form
	//
	public class ToolDropDownForm : Panel
	{
		#region public variable
		public IDropDownControl Panel;
		public ToolPanel ParentPanel;
		#endregion

		#region private variable

		private bool disposed;
		#endregion private variable

		public ToolDropDownForm(IDropDownControl control)
		{
			this.Panel = control;
			control.Control.Location = new Point(0,0);
			this.Controls.Add(control.Control);
		}

		/// <summary>
		/// Removes the hosted control before disposing, so that the control is not disposed
		/// together with this panel. The disposed flag guards against disposing twice.
		/// </summary>
		public void CloseAndDisposeMe()
		{
			this.Hide();

			this.Controls.Remove(this.Panel.Control);
			this.Parent.Controls.Remove(this);

			if (!this.disposed)
			{
				base.Dispose();
			}
		}

		protected override void Dispose( bool disposing )
		{
			if (this.disposed)
			{
					return;
			}
			base.Dispose (disposing);
			this.disposed = true;
		}
	}
}
