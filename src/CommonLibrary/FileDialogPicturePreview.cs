using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolriLia.CommonLibrary
{
    public class FileDialogPicturePreview : PictureBox, IPreviewControl
    {
        private CompleteFileDialog dialog;
        public FileDialogPicturePreview()
        {
            this.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        public void DockToDialog(Panel panel, CompleteFileDialog dialog)
        {
            this.dialog = dialog;
            // insert into the panel
            panel.Controls.Add(this);
            // Fill makes the preview take the whole panel.
            this.Dock = DockStyle.Fill;
        }

        public void SelectedFileChanged()
        {
            // when the file changes, clean up any previous image and display new one (if possible)
            Image oldImage = this.Image;
            // Detach the image before disposing it, so the PictureBox never holds or paints a
            // disposed bitmap.
            this.Image = null;
            if (oldImage != null)
                oldImage.Dispose();
            // An empty or null FileName leaves the view cleared, and so does a file that the
            // Bitmap constructor cannot read.
            if (!string.IsNullOrEmpty(dialog.FileName))
            {
                try
                {
                    this.Image = new Bitmap(dialog.FileName);
                }
                catch (ArgumentException)
                {
                    this.Image = null;
                }
            }
            else
                this.Image = null;
        }

        public void UndockFromDialog()
        {
            // Parent must be set, so this is only valid after DockToDialog.
            this.Parent.Controls.Remove(this);
            this.dialog = null;
        }

        bool IPreviewControl.Visible
        {
            get
            {
                return this.Visible;
            }
            set
            {
                this.Visible = value;
            }
        }
    }
}
