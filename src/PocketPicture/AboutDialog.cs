using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System;
using System.Reflection;

namespace SolriLia.PocketPicture
{
    public class AboutDialog : Form
    {
        private IContainer components;

		public TextBox TextBox;
		private MainMenu mainMenu1;
		private MenuItem menuItem1;
		private MenuItem menuItem2;

        public AboutDialog()
        {
            // This must run first because it creates TextBox, which the next statements fill,
            // replacing the placeholder text set there.
            this.InitializeComponent();
			// This throws if the assembly has no AssemblyCopyrightAttribute, because copyright would
			// be null.
			AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute) Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
			// Lines are joined with \r\n, the break that the multiline Windows text box shows as a
			// new line.
			TextBox.Text = Assembly.GetExecutingAssembly().GetName().Name + " " + 
				Assembly.GetExecutingAssembly().GetName().Version + 
				"\r\n" + "Check for new versions and suggest new features at http://www.pocketpicture.example/." + "\r\n"
				+ copyright.Copyright + "\r\n" +
				"This software is free, available under GNU Lesser General Public License, see license text at installation folder." + "\r\n"
				+ "Portions Copyright (c) 2006 Jane Sample, John Placeholder and other contributors." + "\r\n"
				+ "Portions Copyright (c) 2006 Microsoft Corporation. All Rights Reserved." + "\r\n"
				+ "Part of this software available under MIT License, see license text at installation folder." + "\r\n";
        }

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			if (TextBox.SelectionLength > 0)
			{
				Clipboard.SetDataObject(TextBox.SelectedText);
			}
			else
			{
				Clipboard.SetDataObject(TextBox.Text);
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

        /// <summary>
        /// Disposes the designer container only when called from Dispose() and when it exists, then
        /// lets Form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
			this.TextBox = new System.Windows.Forms.TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// TextBox
			// 
			this.TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TextBox.Location = new System.Drawing.Point(0, 0);
			this.TextBox.Multiline = true;
			this.TextBox.Name = "TextBox";
			this.TextBox.ReadOnly = true;
			this.TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.TextBox.Size = new System.Drawing.Size(240, 268);
			this.TextBox.TabIndex = 1;
			this.TextBox.Text = "textBox1";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Close";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Copy to clipboard";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// AboutDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.TextBox);
			this.Menu = this.mainMenu1;
			this.Name = "AboutDialog";
			this.Text = "About";
			this.ResumeLayout(false);

        }

    }
}
