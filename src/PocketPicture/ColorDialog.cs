using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// Asks for a colour as red, green and blue values, or as hue, saturation and value. OK
    /// closes it only when all three are whole numbers in their ranges.
    /// </summary>
    public class ColorDialog : Form
    {
        private Label[] labels;
        private TextBox[] textBoxes;
        private MainMenu mainMenu1;
        private MenuItem okMenuItem;
        private MenuItem cancelMenuItem;

        /// <summary>
        /// true if the values are hue, saturation and value
        /// </summary>
        private bool hsv;

        /// <summary>
        /// names and largest values of the three boxes
        /// </summary>
        private string[] names;
        private int[] maxima;

        private Color colorEdit;

        public ColorDialog(bool hsv)
        {
            this.hsv = hsv;
            if (hsv)
            {
                names = new string[] { "Hue", "Saturation", "Value" };
                maxima = new int[] { 359, 100, 100 };
            }
            else
            {
                names = new string[] { "Red", "Green", "Blue" };
                maxima = new int[] { 255, 255, 255 };
            }
            this.InitializeComponent();
        }

        /// <summary>
        /// the colour; setting it fills the boxes, and OK sets it from them
        /// </summary>
        public Color ColorEdit
        {
            get { return colorEdit; }
            set
            {
                colorEdit = value;
                int[] values = new int[3];
                if (hsv)
                {
                    HSVDropDownControl.HsvFromColor(value, out values[0], out values[1], out values[2]);
                }
                else
                {
                    values[0] = value.R;
                    values[1] = value.G;
                    values[2] = value.B;
                }
                for (int i = 0; i < 3; i++)
                {
                    textBoxes[i].Text = values[i].ToString();
                }
            }
        }

        /// <summary>
        /// Reads the colour from the boxes. Returns null if every value is a whole number in its
        /// range, otherwise the message that tells which one is not (color is then Empty).
        /// </summary>
        private string ReadColor(out Color color)
        {
            color = Color.Empty;
            int[] values = new int[3];
            for (int i = 0; i < 3; i++)
            {
                if (!int.TryParse(textBoxes[i].Text.Trim(), out values[i]) || values[i] < 0 || values[i] > maxima[i])
                {
                    return names[i] + " must be a whole number from 0 to " + maxima[i];
                }
            }
            if (hsv)
            {
                color = HSVDropDownControl.ColorFromHsv(values[0], values[1], values[2]);
            }
            else
            {
                color = Color.FromArgb(values[0], values[1], values[2]);
            }
            return null;
        }

        /// <summary>
        /// The dialog closes only on valid values; otherwise it tells what is wrong and stays.
        /// </summary>
        private void okMenuItem_Click(object sender, EventArgs e)
        {
            Color color;
            string error = ReadColor(out color);
            if (error == null)
            {
                colorEdit = color;
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(error);
            }
        }

        private void cancelMenuItem_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            this.labels = new Label[3];
            this.textBoxes = new TextBox[3];
            this.mainMenu1 = new MainMenu();
            this.okMenuItem = new MenuItem();
            this.cancelMenuItem = new MenuItem();
            this.SuspendLayout();
            // 
            // labels and textBoxes: one row for each value
            // 
            for (int i = 0; i < 3; i++)
            {
                this.labels[i] = new Label();
                this.labels[i].Location = new Point(4, 8 + 28 * i);
                this.labels[i].Size = new Size(130, 20);
                this.labels[i].Text = names[i] + " (0-" + maxima[i] + ")";
                this.textBoxes[i] = new TextBox();
                this.textBoxes[i].Location = new Point(140, 6 + 28 * i);
                this.textBoxes[i].Size = new Size(80, 21);
                this.textBoxes[i].TabIndex = i;
                this.Controls.Add(this.labels[i]);
                this.Controls.Add(this.textBoxes[i]);
            }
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
            // ColorDialog
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(240, 96);
            this.Menu = this.mainMenu1;
            this.Name = "ColorDialog";
            this.Text = "Color";
            this.ResumeLayout(false);
        }
    }
}
