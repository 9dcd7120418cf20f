using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace SolriLia.CommonLibrary {
	/// <summary>
	/// ToolBand groups a ToolPanel and a ToolTab together so that only
	/// one consumes vertical or horizontal space at any given time.
	/// </summary>
	public class ToolBand : Panel {
        /// <summary>
        /// Every hooked control is remembered so that Detach can unhook it.
        /// </summary>
        private List<Control> attachedList = new List<Control>();

		public ToolBand() {
		}

		public void ControlsMouseDown(object sender, MouseEventArgs e) {
			CloseDropDowns();
		}

		public void CloseDropDowns() {
			foreach (Control c in this.Controls) {
				if (c is ToolPanel) {
					((ToolPanel) c).CloseDropDown();
				}
			}
		}

		public void Attach(Control topControl) {
			// ToolPanels raise BeforeMouseDown instead of using MouseDown. Their child controls
			// are still hooked through the recursion below.
			if (topControl is ToolPanel) {
        ((ToolPanel) topControl).BeforeMouseDown += ControlsMouseDown;
			} else {
				topControl.MouseDown += ControlsMouseDown;
			}
			attachedList.Add(topControl);
			foreach (Control c in topControl.Controls) {
				Attach(c);
			}
		}

		public void Attach() {
			// Detaching first prevents double subscriptions when Attach is called again.
			Detach();
			Attach(this.TopLevelControl);
		}

		public void Detach() {
			foreach (Control c in this.attachedList) {
				if (c is ToolPanel) {
					((ToolPanel) c).BeforeMouseDown -= ControlsMouseDown;
				} else {
					c.MouseDown -= ControlsMouseDown;
				}
			}
			this.attachedList.Clear();
		}

		public void LayoutPanels() {
			float totalArea=0;
			foreach (Control c in this.Controls) {
				if (c is ToolPanel) {
					ToolPanel t = (ToolPanel) c;
					t.AssignSelfToElements();
					if( (this.Dock == DockStyle.Left) || (this.Dock == DockStyle.Right) ) {
						t.LayoutMethod = Orientation.Vertical;
					} else {
						t.LayoutMethod = Orientation.Horizontal;
					}
					totalArea += t.Area;
				} else if (c is IDropDownControl) {
					IDropDownControl dd = (IDropDownControl) c;
					totalArea += dd.Area;
				}
			}

			// set Location, Width, and Height of the panels
			int maxSizeOther=0;
			int pos=0;

			//split the available width/height according to the individually
			//reported areas of the ToolPanels and DropDownControls

			//height of all space controls
			int availableSpace;
			if( (this.Dock == DockStyle.Left) || (this.Dock == DockStyle.Right) ) {
				// One pixel is reserved for each child control.
				availableSpace = this.Height-this.Controls.Count;
			} else {
				availableSpace = this.Width-this.Controls.Count;
			}

			foreach (Control c in this.Controls) {
				if( c is ToolPanel ) {
					ToolPanel t = (ToolPanel) c;
					//set the dimensions of the panel
					if( (this.Dock == DockStyle.Left) || (this.Dock == DockStyle.Right) ) {
						//calculate size of the tool panel vertically
            t.Location = new Point(0, pos);
            // The share is rounded to the nearest pixel and is never below the minimum. For
            // example, 300 pixels with area 1 out of 3 gives (300+1.5)/3 = 100.
            t.Height = (int) Math.Max((availableSpace*t.Area+totalArea/2.0f)/totalArea, t.MinHeight);
						pos += t.Height;
						//calculate size of the tool panel horizontally
						//this dynamically adjusts the width of the band to 
						//fit the panels, this might be a bad idea
						maxSizeOther = Math.Max(maxSizeOther, t.ElementLayout());
					} else {
						//calculate size of the tool panel horizontally
            t.Location = new Point(pos, 0);
            t.Width = (int) Math.Max((availableSpace*t.Area+totalArea/2.0f)/totalArea, t.MinWidth);
						pos += t.Width;
						//calculate size of the tool panel vertically
						//this dynamically adjusts the height of the band to 
						//fit the panels, this might be a bad idea
						maxSizeOther = Math.Max(maxSizeOther, t.ElementLayout());
					}
				} else if( c is IDropDownControl ) {
					IDropDownControl t = (IDropDownControl) c;
					if( (this.Dock == DockStyle.Left) || (this.Dock == DockStyle.Right) ) {
						t.Control.Location = new Point(0,pos);
						Size s = t.GetOptimalSize(int.MaxValue, (int) ((availableSpace*t.Area+totalArea/2.0f)/totalArea));
						t.Control.Size = s;
						pos += s.Height;
						maxSizeOther = Math.Max(maxSizeOther, s.Width);
					} else {
						t.Control.Location = new Point(pos,0);
						Size s = t.GetOptimalSize((int) ((availableSpace*t.Area+totalArea/2.0f)/totalArea), int.MaxValue);
						t.Control.Size = s;
						pos += s.Width;
						maxSizeOther = Math.Max(maxSizeOther, s.Height);
					}
				}
			}

			if( (this.Dock == DockStyle.Left) || (this.Dock == DockStyle.Right) ) {
				// The band's thickness follows the thickest child.
				this.Width = maxSizeOther;
			} else {
				this.Height = maxSizeOther;
			}

			//set the maximum permissible width for elements in a ToolPanel
			//so that wrapping can occur at the correct places
			foreach (Control c in this.Controls) {
				if( (this.Dock == DockStyle.Left) || (this.Dock == DockStyle.Right) ) {
					c.Width = maxSizeOther;
				} else {
					c.Height = maxSizeOther;
				}
				c.Refresh();
			}
		}
	}
}
