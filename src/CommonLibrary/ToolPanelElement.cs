using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SolriLia.CommonLibrary
{
	/// <summary>
	/// When the text of an element is shown.
	/// </summary>
	public enum ShowTextEnum
	{
		ShowTextIfNoImage,
		AlwaysShowText
	}

	/// <summary>
	/// Where the text of an element stands beside its image.
	/// </summary>
	public enum TextPositionEnum
	{
		TextAfterImage,
		TextBelowImage
	}

	/// <summary>
	/// Side on which a tool panel shows its tabs.
	/// </summary>
	public enum ShowAsTabs
	{
		Left,
		Top
	}

	/// <summary>
	/// Called when an element of a ToolPanel is clicked; x and y are relative to the element.
	/// Returns true if the drop-down showing the element should close.
	/// </summary>
	public delegate bool ClickElement(ToolPanelElement elem, int x, int y);

	/// <summary>
	/// One button of a ToolPanel: an image and/or text, pushed or not, possibly with children
	/// that are shown in a drop-down.
	/// </summary>
	public class ToolPanelElement
	{
		private Point location;
		private Size size;
		private ToolPanel panel;
		private string text = "";
		private object tag;
		private int imageIndex = -1;
		private bool isPushed;
		private bool visible = true;
		private List<ToolPanelElement> childElements = new List<ToolPanelElement>();
		private IDropDownControl dropDownControl;
		private Orientation dropDownOrientation = Orientation.Vertical;
		private ShowTextEnum dropDownShowText = ShowTextEnum.AlwaysShowText;
		private TextPositionEnum dropDownTextPosition = TextPositionEnum.TextAfterImage;
		private bool drawDropDownArrowIfHasChildren = true;

		#region Public properties

		public Point Location
		{
			get { return location; }
			set { location = value; }
		}

		public Size Size
		{
			get { return size; }
			set { size = value; }
		}

		public Rectangle Bounds
		{
			get { return new Rectangle(location, size); }
		}

		/// <summary>
		/// the area the element paints: its bounds with the half span around them
		/// </summary>
		public Rectangle MaxBounds
		{
			get
			{
				Rectangle r = Bounds;
				if (panel != null)
				{
					r.Inflate(panel.SpanSize / 2, panel.SpanSize / 2);
				}
				return r;
			}
		}

		/// <summary>
		/// the panel showing the element; setting one sizes the element for that panel
		/// </summary>
		public ToolPanel Panel
		{
			get { return panel; }
			set
			{
				panel = value;
				if (panel != null)
				{
					ComputeSize();
				}
			}
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		/// <summary>
		/// index of the image in Panel.ImageList, -1 for none
		/// </summary>
		public int ImageIndex
		{
			get { return imageIndex; }
			set { imageIndex = value; }
		}

		public bool IsPushed
		{
			get { return isPushed; }
			set { isPushed = value; }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		public List<ToolPanelElement> ChildElements
		{
			get { return childElements; }
		}

		/// <summary>
		/// control shown in the drop-down of this element; null shows the child elements
		/// </summary>
		public IDropDownControl DropDownControl
		{
			get { return dropDownControl; }
			set { dropDownControl = value; }
		}

		public Orientation DropDownOrientation
		{
			get { return dropDownOrientation; }
			set { dropDownOrientation = value; }
		}

		public ShowTextEnum DropDownShowText
		{
			get { return dropDownShowText; }
			set { dropDownShowText = value; }
		}

		public TextPositionEnum DropDownTextPosition
		{
			get { return dropDownTextPosition; }
			set { dropDownTextPosition = value; }
		}

		public bool DrawDropDownArrowIfHasChildren
		{
			get { return drawDropDownArrowIfHasChildren; }
			set { drawDropDownArrowIfHasChildren = value; }
		}

		#endregion

		private bool HasImage
		{
			get { return panel != null && panel.ImageList != null && imageIndex >= 0 && imageIndex < panel.ImageList.Images.Count; }
		}

		private bool ShowsText
		{
			get { return panel != null && text != null && text != "" && (panel.ShowText == ShowTextEnum.AlwaysShowText || !HasImage); }
		}

		private bool HasDropDown
		{
			get { return drawDropDownArrowIfHasChildren && (childElements.Count > 0 || dropDownControl != null); }
		}

		/// <summary>
		/// Computes and stores the size from the panel's image size and the text, placed after or
		/// below the image as the panel says; text without an image takes the image's place.
		/// </summary>
		public virtual Size ComputeSize()
		{
			int imageSize = panel != null && (HasImage || !ShowsText) ? panel.ImageSize : 0;
			int width = imageSize;
			int height = imageSize;
			if (ShowsText)
			{
				Size textSize = MeasureText();
				if (panel.TextPosition == TextPositionEnum.TextBelowImage)
				{
					width = Math.Max(width, textSize.Width);
					height += textSize.Height;
				}
				else
				{
					width += textSize.Width + 2;
					height = Math.Max(height, textSize.Height);
				}
			}
			size = new Size(width, height);
			return size;
		}

		private Size MeasureText()
		{
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				SizeF s = g.MeasureString(text, panel.Font);
				return new Size((int)Math.Ceiling(s.Width), (int)Math.Ceiling(s.Height));
			}
		}

		/// <summary>
		/// Paints the element with its top-left corner at x, y; an element without a panel has
		/// nothing to paint with.
		/// </summary>
		public virtual void Paint(Graphics g, int x, int y)
		{
			if (panel == null)
			{
				return;
			}
			Color back = isPushed ? panel.SelectionColor : panel.ElementBackColor;
			Color fore = isPushed ? panel.SelectionTextColor : panel.ForeColor;
			using (SolidBrush backBrush = new SolidBrush(back))
			{
				g.FillRectangle(backBrush, x, y, size.Width, size.Height);
			}

			int textX = x;
			int textY = y;
			if (HasImage)
			{
				g.DrawImage(panel.ImageList.Images[imageIndex], new Rectangle(x, y, panel.ImageSize, panel.ImageSize));
				if (panel.TextPosition == TextPositionEnum.TextBelowImage)
				{
					textY += panel.ImageSize;
				}
				else
				{
					textX += panel.ImageSize + 2;
				}
			}
			if (ShowsText)
			{
				using (SolidBrush textBrush = new SolidBrush(fore))
				{
					g.DrawString(text, panel.Font, textBrush, textX, textY);
				}
			}

			if (panel.ShowGrid)
			{
				using (Pen pen = new Pen(fore))
				{
					g.DrawRectangle(pen, x, y, size.Width - 1, size.Height - 1);
				}
			}

			if (HasDropDown)
			{
				// a small triangle in the bottom right corner tells that the element drops down
				int a = Math.Max(4, panel.ImageSize / 5);
				Point[] arrow = new Point[] {
					new Point(x + size.Width - 1, y + size.Height - a - 1),
					new Point(x + size.Width - 1, y + size.Height - 1),
					new Point(x + size.Width - a - 1, y + size.Height - 1) };
				using (SolidBrush arrowBrush = new SolidBrush(fore))
				{
					g.FillPolygon(arrowBrush, arrow);
				}
			}
		}

		/// <summary>
		/// Hands the click on to the panel; returns true if the drop-down should close.
		/// </summary>
		public virtual bool OnClick(int x, int y)
		{
			if (panel == null)
			{
				return false;
			}
			return panel.OnClickElement(this, x, y);
		}

		/// <summary>
		/// Repaints the element in its panel.
		/// </summary>
		public void Refresh()
		{
			if (panel != null && panel.IsHandleCreated)
			{
				panel.UpdateRectangle(MaxBounds);
			}
		}
	}
}
