/*
 * Hosts one IScrollableControl beside a horizontal and a vertical scrollbar and keeps the two in
 * step. UpdateScrollBars compares the control's XMaxScroll and YMaxScroll with the box size, then
 * calls the Show or Hide method for each axis. Those methods resize the hosted control, set the
 * bar's range and step sizes, and clamp the control's XScroll or YScroll. Moving a bar raises
 * ValueChanged, and the handlers copy the bar value into the control. Setting Position writes the
 * bars, so it reaches the control by that same path. Assigning ScrollableControl and resizing the
 * box both trigger UpdateScrollBars.
 */
using System;
using System.Windows.Forms;

namespace SolriLia.CommonLibrary
{
	/// <summary>
	/// Box that shows a scrollable control together with horizontal and vertical scrollbars.
	/// </summary>
	public class ScrollBox : UserControl
	{
		private bool centerControlIfSmall;
		/// <summary>
		/// Shared by every method below. Only the property setter changes it, and only the getters
		/// and handlers accept it being null.
		/// </summary>
		private IScrollableControl scrollableControl;

		/// <summary>
		/// Whether to center the control inside if it is smaller than the scrollbox in x or y direction.
		/// </summary>
		public bool CenterControlIfSmall 
		{
			get 
			{
				return centerControlIfSmall;
			}
			set 
			{
				centerControlIfSmall = value;
			}
		}

		/// <summary>
		/// The control to be scrolled inside the box.
		/// </summary>
		public IScrollableControl ScrollableControl
		{
			get 
			{
				return scrollableControl;
			}
			set 
			{
				// The previous control is unparented so that it leaves the box. The new one starts
				// at the top-left corner before the bars are computed.
				if (scrollableControl != value) 
				{
					if (scrollableControl != null) 
					{
						scrollableControl.Control.Parent = null;
					}
					scrollableControl = value;
					if (scrollableControl != null) 
					{
						scrollableControl.Control.Parent = this;
						scrollableControl.Control.Top = 0;
						scrollableControl.Control.Left = 0;
						// Called only when a control is set, because UpdateScrollBars dereferences
						// scrollableControl without a check.
						UpdateScrollBars();
					}
				}
			}
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		// --------------------------------------------------------------------------------
		public ScrollBox()
		{
			InitializeComponent();
			centerControlIfSmall = true;
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// On resize, also update scrollbars.
		/// </summary>
		/// <param name="e"></param>
		// --------------------------------------------------------------------------------
		protected override void OnResize(EventArgs e)
		{
			// Resizing can happen before any control is assigned, for example during designer
			// layout. UpdateScrollBars would then throw.
			if (scrollableControl != null) 
			{
				UpdateScrollBars();
			}
			base.OnResize(e);
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Hide the horizontal scrollbar and make the control fit in horizontal direction.
		/// </summary>
		// --------------------------------------------------------------------------------
		private void HideHScrollBar()
		{
			hScrollBar1.Visible = false;
			// With Maximum = XLargeChange-1, the highest reachable value, Maximum-LargeChange+1,
			// is 0. A hidden bar can therefore only sit at the start.
			hScrollBar1.Maximum = scrollableControl.XLargeChange-1;
			hScrollBar1.SmallChange = scrollableControl.XSmallChange;
			hScrollBar1.LargeChange = scrollableControl.XLargeChange;
			scrollableControl.Control.Height = this.Height;

			if (centerControlIfSmall) 
			{
				// The negative offset is half the free space. For example, Width 200, bar width 13
				// and XMaxScroll 87 give -(200-13-87)/2 = -50.
				scrollableControl.XScroll = -(this.Width-vScrollBar1.Width-scrollableControl.XMaxScroll)/2;
			} 
			else 
			{
				scrollableControl.XScroll = 0;
			}
			vScrollBar1.Height = this.Height;
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Hide the vertical scrollbar and make the control fit in horizontal direction.
		/// </summary>
		// --------------------------------------------------------------------------------
		private void HideVScrollBar()
		{
			vScrollBar1.Visible = false;
			vScrollBar1.Maximum = scrollableControl.YLargeChange-1;
			vScrollBar1.SmallChange = scrollableControl.YSmallChange;
			vScrollBar1.LargeChange = scrollableControl.YLargeChange;
			scrollableControl.Control.Width = this.Width;

			if (centerControlIfSmall) 
			{
				scrollableControl.YScroll = -(this.Height-hScrollBar1.Height-scrollableControl.YMaxScroll)/2;
			}
			else
			{
				scrollableControl.YScroll = 0;
			}
			hScrollBar1.Width = this.Width;
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Show the horizontal scrollbar.
		/// </summary>
		// --------------------------------------------------------------------------------
		private void ShowHScrollBar()
		{
			hScrollBar1.Visible = true;
			scrollableControl.Control.Height = this.Height - hScrollBar1.Height;
			hScrollBar1.Minimum = 0;
			// The reachable top value is Maximum-LargeChange+1. For example, XMaxScroll 500, Width
			// 200, bar width 13 and LargeChange 20 give Maximum 338, so the bar can reach 319.
			hScrollBar1.Maximum = scrollableControl.XMaxScroll-this.Width+vScrollBar1.Width+scrollableControl.XLargeChange+5;
			hScrollBar1.SmallChange = scrollableControl.XSmallChange;
			hScrollBar1.LargeChange = scrollableControl.XLargeChange;
			// XScroll is clamped before it becomes the bar's Value, because a Value outside
			// Minimum..Maximum throws. With the numbers above, any XScroll over 313 becomes 312.
			if (scrollableControl.XScroll > scrollableControl.XMaxScroll - this.Width+vScrollBar1.Width)
			{
				scrollableControl.XScroll = 
					scrollableControl.XMaxScroll - this.Width+vScrollBar1.Width-1;
			}
			else if (scrollableControl.XScroll < 0)
			{
				scrollableControl.XScroll = 0;
			}
			// This raises ValueChanged. The handler finds XScroll already equal and does not write
			// it again.
			hScrollBar1.Value = scrollableControl.XScroll;

			// Shortens the vertical bar so it ends above the visible horizontal bar.
			vScrollBar1.Height = this.Height - hScrollBar1.Height;
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Show the vertical scrollbar.
		/// </summary>
		// --------------------------------------------------------------------------------
		private void ShowVScrollBar()
		{
			vScrollBar1.Visible = true;
			scrollableControl.Control.Width = this.Width - vScrollBar1.Width;
			vScrollBar1.Minimum = 0;
			vScrollBar1.Maximum = scrollableControl.YMaxScroll-this.Height+hScrollBar1.Height+scrollableControl.YLargeChange+5;
			vScrollBar1.SmallChange = scrollableControl.YSmallChange;
			vScrollBar1.LargeChange = scrollableControl.YLargeChange;
			if (scrollableControl.YScroll > scrollableControl.YMaxScroll - this.Height+hScrollBar1.Height)
			{
				scrollableControl.YScroll = 
					scrollableControl.YMaxScroll - this.Height+hScrollBar1.Height-1;
			}
			else if (scrollableControl.YScroll < 0)
			{
				scrollableControl.YScroll = 0;
			}
			vScrollBar1.Value = scrollableControl.YScroll;

			hScrollBar1.Width = this.Width - vScrollBar1.Width;
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Update the scrollbars for the currently displayed control.
		/// </summary>
		// --------------------------------------------------------------------------------
		public void UpdateScrollBars()
		{
			// The bars are moved to the bottom and right edges for the current size before the
			// visibility checks run.
			hScrollBar1.Location = new System.Drawing.Point(0,this.Height-hScrollBar1.Height);
			vScrollBar1.Location = new System.Drawing.Point(this.Width-vScrollBar1.Width,0);

			// The checks run in order: everything fits, then width fits next to a vertical bar,
			// then height fits above a horizontal bar, otherwise both bars show. For a 200x150 box
			// with 13-pixel bars, XMaxScroll 180 and YMaxScroll 300 fail the first test but pass
			// the second (180 < 187). Only the vertical bar shows.
			if (scrollableControl.XMaxScroll < this.Width &&
				scrollableControl.YMaxScroll < this.Height) 
			{
				HideHScrollBar();
				HideVScrollBar();
					return;
			}

			// This branch is reached only when the content is taller than the box, so the vertical
			// bar is needed.
			if (scrollableControl.XMaxScroll < this.Width
				- vScrollBar1.Width) 
			{
				HideHScrollBar();
				ShowVScrollBar();
					return;
			}

			if (scrollableControl.YMaxScroll < this.Height
				- hScrollBar1.Height) 
			{
				ShowHScrollBar();
				HideVScrollBar();
					return;
			}

			ShowHScrollBar();
			ShowVScrollBar();
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Set the vertical position of the displayed control.
		/// </summary>
		// --------------------------------------------------------------------------------
		private void vScrollBar1_ValueChanged(object sender, EventArgs e)
		{
			if (scrollableControl != null) 
			{
				// The check skips the write when the value already matches, for example when
				// ShowVScrollBar has just set Value from YScroll.
				if (scrollableControl.YScroll != vScrollBar1.Value) 
				{
					scrollableControl.YScroll = vScrollBar1.Value;
				}
			}
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Set the horizontal position of the displayed control.
		/// </summary>
		// --------------------------------------------------------------------------------
		private void hScrollBar1_ValueChanged(object sender, EventArgs e)
		{
			if (scrollableControl != null) 
			{
				if (scrollableControl.XScroll != hScrollBar1.Value) 
				{
					scrollableControl.XScroll = hScrollBar1.Value;
				}
			}
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Position of the underlying control
		/// </summary>
		// --------------------------------------------------------------------------------
		public System.Drawing.Point Position 
		{
			get 
			{
				if (scrollableControl != null) 
				{
					// This reads the control's offsets rather than the bars. After centering it
					// can return a negative coordinate.
					return new System.Drawing.Point(scrollableControl.XScroll,scrollableControl.YScroll);
				} 
				else 
				{
					return new System.Drawing.Point(0,0);
				}
			}
			set 
			{
				// Each axis is clamped to 0..Maximum-LargeChange+1, the range the bar can reach.
				// Assigning Value then moves the control through the ValueChanged handlers.
				if (value.X < 0) 
				{
					hScrollBar1.Value = 0;
				}
				else if (value.X > hScrollBar1.Maximum - hScrollBar1.LargeChange+1)
				{
					hScrollBar1.Value = hScrollBar1.Maximum - hScrollBar1.LargeChange+1;
				} 
				else 
				{
					hScrollBar1.Value = value.X;
				}

				if (value.Y < 0) 
				{
					vScrollBar1.Value = 0;
				}
				else if (value.Y > vScrollBar1.Maximum - vScrollBar1.LargeChange+1)
				{
					vScrollBar1.Value = vScrollBar1.Maximum - vScrollBar1.LargeChange+1;
				}
				else 
				{
					vScrollBar1.Value = value.Y;
				}
			}

		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Created in InitializeComponent and wired to the ValueChanged handlers there.
		/// </summary>
		private System.Windows.Forms.HScrollBar hScrollBar1;
		private System.Windows.Forms.VScrollBar vScrollBar1;


		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.SuspendLayout();
			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.hScrollBar1.Location = new System.Drawing.Point(0, 161);
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new System.Drawing.Size(146, 13);
			this.hScrollBar1.TabIndex = 0;
			this.hScrollBar1.ValueChanged += new System.EventHandler(this.hScrollBar1_ValueChanged);
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.vScrollBar1.Location = new System.Drawing.Point(146, 0);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(13, 161);
			this.vScrollBar1.TabIndex = 1;
			this.vScrollBar1.ValueChanged += new System.EventHandler(this.vScrollBar1_ValueChanged);
			// 
			// ScrollBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.vScrollBar1);
			this.Controls.Add(this.hScrollBar1);
			this.Name = "ScrollBox";
			this.Size = new System.Drawing.Size(159, 174);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
