/*
 * A dialog that asks for a width, a height and whether to stretch: the caller sets WidthEdit and
 * HeightEdit, shows it, then reads them and ResizeCheck. The OK menu item sets DialogResult.OK
 * only when both fields hold positive whole numbers; Cancel closes without checks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// Asks for the width and height of a picture (New, Change size), and whether the picture is
    /// stretched to the new size.
    /// </summary>
    public class SizeForm : Form
    {
        private Label widthLabel;
        private Label heightLabel;
        private TextBox widthTextBox;
        private TextBox heightTextBox;
        public CheckBox ResizeCheck;
        private MainMenu mainMenu1;
        private MenuItem okMenuItem;
        private MenuItem cancelMenuItem;

        public SizeForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// width in pixels; valid after OK
        /// </summary>
        public int WidthEdit
        {
            // Convert.ToInt32 throws on text that is not a number, so read this only after the
            // dialog returned OK.
            get { return Convert.ToInt32(widthTextBox.Text); }
            set { widthTextBox.Text = value.ToString(); }
        }

        /// <summary>
        /// height in pixels; valid after OK
        /// </summary>
        public int HeightEdit
        {
            get { return Convert.ToInt32(heightTextBox.Text); }
            set { heightTextBox.Text = value.ToString(); }
        }

        /// <summary>
        /// true if both values are positive whole numbers
        /// </summary>
        private bool SizeIsValid()
        {
            int width, height;
            // Text like "12a" or a number beyond int range fails parsing; "0" or "-5" parses but
            // fails the positive check.
            return int.TryParse(widthTextBox.Text, out width) && int.TryParse(heightTextBox.Text, out height)
                && width > 0 && height > 0;
        }

        /// <summary>
        /// The dialog closes only on a valid size.
        /// </summary>
        private void okMenuItem_Click(object sender, EventArgs e)
        {
            if (SizeIsValid())
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // DialogResult stays unset, so the dialog stays open for correction.
                MessageBox.Show("Width and height must be positive whole numbers");
            }
        }

        private void cancelMenuItem_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            this.widthLabel = new Label();
            this.heightLabel = new Label();
            this.widthTextBox = new TextBox();
            this.heightTextBox = new TextBox();
            this.ResizeCheck = new CheckBox();
            this.mainMenu1 = new MainMenu();
            this.okMenuItem = new MenuItem();
            this.cancelMenuItem = new MenuItem();
            this.SuspendLayout();
            // 
            // widthLabel
            // 
            this.widthLabel.Location = new Point(4, 8);
            this.widthLabel.Size = new Size(60, 20);
            this.widthLabel.Text = "Width";
            // 
            // widthTextBox
            // 
            this.widthTextBox.Location = new Point(70, 6);
            this.widthTextBox.Size = new Size(80, 21);
            this.widthTextBox.TabIndex = 0;
            // 
            // heightLabel
            // 
            this.heightLabel.Location = new Point(4, 36);
            this.heightLabel.Size = new Size(60, 20);
            this.heightLabel.Text = "Height";
            // 
            // heightTextBox
            // 
            this.heightTextBox.Location = new Point(70, 34);
            this.heightTextBox.Size = new Size(80, 21);
            this.heightTextBox.TabIndex = 1;
            // 
            // ResizeCheck
            // 
            this.ResizeCheck.Location = new Point(4, 62);
            this.ResizeCheck.Size = new Size(180, 20);
            this.ResizeCheck.TabIndex = 2;
            this.ResizeCheck.Text = "Stretch picture";
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.okMenuItem);
            this.mainMenu1.MenuItems.Add(this.cancelMenuItem);
            // 
            // okMenuItem
            // 
            this.okMenuItem.Text = "OK";
            this.okMenuItem.Click += new EventHandler(this.okMenuItem_Click);
            // 
            // cancelMenuItem
            // 
            this.cancelMenuItem.Text = "Cancel";
            this.cancelMenuItem.Click += new EventHandler(this.cancelMenuItem_Click);
            // 
            // SizeForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(240, 100);
            this.Controls.Add(this.widthLabel);
            this.Controls.Add(this.widthTextBox);
            this.Controls.Add(this.heightLabel);
            this.Controls.Add(this.heightTextBox);
            this.Controls.Add(this.ResizeCheck);
            this.Menu = this.mainMenu1;
            this.Name = "SizeForm";
            this.Text = "Picture size";
            this.ResumeLayout(false);
        }
    }
}
