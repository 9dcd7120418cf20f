/*
 * Hosts a given control in a borderless, always-on-top form with a 16-pixel strip docked at the
 * top, and lets the user drag the form by that strip. The constructor sizes the form to the
 * control plus the strip and docks the control to fill the rest. Mouse down on the strip records
 * the grab point and captures the mouse, mouse move places the form so that point stays under the
 * cursor, and mouse up ends the drag.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SolriLia.CommonLibrary {
  /// <summary>
  /// Summary description for FloatingForm.
  /// </summary>
  public class FloatingForm : System.Windows.Forms.Form {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panel1;  // panel that serves as handle for moving the form
    private bool move;                          // indicates whether we are currently moving the form                                            
    private Point  offset;                      // mouse position at beginning of drag


    private Form parentForm;                    // the form that logically operates this controls
    private Control mainControl;                // The screen-filling control.

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /**************************************************************************************\
    * GENERATED                                 GENERATED                                  *
    \**************************************************************************************/
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.panel1 = new System.Windows.Forms.Panel();
      this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 16);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
            // 
            // FloatingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "FloatingForm";
            this.Text = "FloatingForm";
            this.ResumeLayout(false);

    }
    #endregion

    
    public Control MainControl {
      get {
        return this.mainControl;
      }
      set {
        this.mainControl = value;
      }
    }

    public Form MyParentForm {
      get {
        return this.parentForm;
      }
      set {
        this.parentForm = value;
      }
    }

    public FloatingForm( Control mainControl, Form parentForm ) {
      InitializeComponent();
      this.parentForm = parentForm;

      this.TopMost = true;
      // The strip's height is added so the filling control keeps its own size: a 240x278 control
      // with the 16-pixel strip gives a 240x294 client area.
      this.ClientSize = new Size( mainControl.Width, mainControl.Height + this.panel1.Height );

      mainControl.Dock = DockStyle.Fill;
      this.Controls.Add( mainControl );
      // Bringing the control to the front makes it dock after the strip, so it fills only the
      // space below the strip instead of lying under it.
      mainControl.BringToFront();
      this.mainControl = mainControl;
    }

    private void panel1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
      offset = new Point( e.X, e.Y );
      this.move = true;
      // Capture keeps move events coming to the strip when a fast drag leaves its bounds.
      this.panel1.Capture = true;
    }

    private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
      if( this.move ) {
        Point pt = panel1.PointToScreen( new Point( e.X, e.Y ) );
        // If the strip was grabbed at (30,5) and the cursor is at screen (200,100), the form moves
        // to (170,95).
        Location = new Point( pt.X - offset.X, pt.Y - this.offset.Y );
      }
    }

    private void panel1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
      this.move  = false;
      this.panel1.Capture = false;
    }

  }

    }
