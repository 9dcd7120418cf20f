/*
 * Toolbar actions for the selection tool of the picture editor; each sets its group, label, icon
 * and hint in the constructor and does its work in DoAction. Several actions first check that the
 * form's current mode is the SelectionTool and that its state is past NoSelection and
 * HasFirstPoint, showing a message otherwise. They then either switch the tool's state or work on
 * its Selection bitmap, the zoomer's image and the clipboard. Crop and cut call Form.PushToUndo
 * after altering the image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SolriLia.PocketPicture
{
    public class SelectAllAction : Action
    {
        public SelectAllAction()
        {
            this.ParentName = "Selection2";
            this.Name = "All";
            ImageName = "SelectAll";
            Hint = "Select all";
        }

        /// <summary>
        /// Takes the tool from Form.SelectionTool instead of checking Form.Mode, so no mode check
        /// or message happens here.
        /// </summary>
        public override void DoAction()
        {
            SelectionTool tool = Form.SelectionTool;

            tool.SelectAll();

            base.DoAction();
        }
    }

    public class CopySelectionAction : Action
    {
        public CopySelectionAction()
        {
            this.ParentName = "Selection1";
            this.Name = "Replicate selection";
            ImageName = "CopySelectionAction";
            Hint = "Duplicate selection";
        }

        public override void DoAction()
        {
            if (Form.Mode is SelectionTool)
            {
                SelectionTool tool = (SelectionTool)Form.Mode;

                // NoSelection and HasFirstPoint mean no complete rectangle exists yet; returning
                // here also skips base.DoAction.
                if ((tool.State == SelectionTool.StateType.NoSelection)
                    || (tool.State == SelectionTool.StateType.HasFirstPoint))
                {
                    MessageBox.Show("At first you must select an area");
                    return;
                }

                // No pixels are copied in this method; the action only switches the tool's state.
                tool.State = SelectionTool.StateType.CopySelection;
            }
            else
            {
                MessageBox.Show("At first you must select an area");
            }

            base.DoAction();
        }
    }

    public class ResizeSelectionAction : Action
    {
        public ResizeSelectionAction()
        {
            this.ParentName = "Selection1";
            this.Name = "Resize selection";
            ImageName = "ResizeSelectionAction";
            Hint = "Resize selected part of image";
        }

        public override void DoAction()
        {
            if (Form.Mode is SelectionTool)
            {
                SelectionTool tool = (SelectionTool)Form.Mode;

                if ((tool.State == SelectionTool.StateType.NoSelection)
                    || (tool.State == SelectionTool.StateType.HasFirstPoint))
                {
                    MessageBox.Show("At first you must select an area");
                    return;
                }

                // Only the tool's state changes here; the image is left untouched by this method.
                tool.State = SelectionTool.StateType.ResizeSelection;
            }
            else
            {
                MessageBox.Show("At first you must select an area");
            }

            base.DoAction();
        }
    }

    public class CropSelectionAction : Action
    {
        public CropSelectionAction()
        {
            this.ParentName = "Selection1";
            this.Name = "Crop selection";
            ImageName = "CropSelectionAction";
            Hint = "Crop selection as whole image";
        }

        public override void DoAction()
        {
            if (Form.Mode is SelectionTool)
            {
                SelectionTool tool = (SelectionTool)Form.Mode;

                if ((tool.State == SelectionTool.StateType.NoSelection)
                    || (tool.State == SelectionTool.StateType.HasFirstPoint))
                {
                    MessageBox.Show("At first you must select an area");
                    return;
                }

                tool.State = SelectionTool.StateType.MoveSelection;

                // The clone is taken before Cancel, so the new image does not depend on the tool's
                // Selection once the selection is cancelled.
                Bitmap dest = (Bitmap)tool.Selection.Clone();

                tool.Cancel();

                // The old bitmap is disposed before it is replaced, and PushToUndo is called only
                // after the cropped bitmap is in place.
                Form.BitmapZoomer.Bitmap.Dispose();
                Form.BitmapZoomer.Bitmap = dest;

                Form.PushToUndo();
            }
            else
            {
                MessageBox.Show("At first you must select an area");
            }

            base.DoAction();
        }
    }

    public class CopyToClipboardAction : Action
    {
        public CopyToClipboardAction()
        {
            this.ParentName = "Selection1";
            this.Name = "Copy to clipboard";
			ImageName = "CopyAction";
            Hint = "Copy selection to clipboard";
        }

        public override void DoAction()
        {
            if (Form.Mode is SelectionTool)
            {
                SelectionTool tool = (SelectionTool)Form.Mode;

                // Without a finished selection, the whole image is selected for the copy and the
                // selection is cancelled again afterwards, so copying works even with nothing
                // selected.
                bool cancel = false;
                if ((tool.State == SelectionTool.StateType.NoSelection)
                    || (tool.State == SelectionTool.StateType.HasFirstPoint))
                {
                    tool.SelectAll();
                    cancel = true;
                }

                // Constructing a new Bitmap puts a separate copy on the clipboard rather than the
                // tool's own Selection object.
                Bitmap source = new Bitmap(tool.Selection);

                Clipboard.SetDataObject(source);

                if (cancel)
                {
                    tool.Cancel();
                }
            }
            else
            {
                MessageBox.Show("At first you must select an area");
            }

            base.DoAction();
        }
    }
    
    public class CutToClipboardAction : Action
    {
        public CutToClipboardAction()
        {
            this.ParentName = "Selection1";
            this.Name = "Cut to clipboard";
			ImageName = "CutAction";
            Hint = "Cut selection to clipboard";
        }

        public override void DoAction()
        {
            if (Form.Mode is SelectionTool)
            {
                SelectionTool tool = (SelectionTool)Form.Mode;

                if ((tool.State == SelectionTool.StateType.NoSelection)
                    || (tool.State == SelectionTool.StateType.HasFirstPoint))
                {
                    MessageBox.Show("At first you must select an area");
                    return;
                }

                Bitmap source = new Bitmap(tool.Selection);

                Clipboard.SetDataObject(source);

                // The clipboard copy is made first; only then is the selected area cleared on the
                // zoomer's bitmap and the view refreshed, before the undo push.
                Graphics g = Graphics.FromImage(Form.BitmapZoomer.Bitmap);
                tool.ClearSelection(g);
                g.Dispose();
                Form.BitmapZoomer.Refresh();

                Form.PushToUndo();

                tool.SelectTool();
            }
            else
            {
                MessageBox.Show("Select an area to cut");
            }

            base.DoAction();
        }
    }
    
    public class PasteFromClipboardAction : Action
    {
        public PasteFromClipboardAction()
        {
            this.ParentName = "Selection1";
            this.Name = "Paste from clipboard";
			ImageName = "PasteAction";
            Hint = "Paste image from clipboard as selection";
        }

        public override void DoAction()
        {
            SelectionTool tool = Form.SelectionTool;

            // GetDataObject can return null, and the clipboard may hold data that is not a bitmap;
            // both cases end here without changing the mode.
            IDataObject obj = Clipboard.GetDataObject();
            if (obj == null || obj.GetDataPresent(DataFormats.Bitmap) == false)
            {
                MessageBox.Show("No bitmap in clipboard");
                return;
            }

            Image image = (Image)obj.GetData(DataFormats.Bitmap);

            // The clipboard image is redrawn pixel for pixel into a new 32bpp RGB bitmap of the
            // same size, so the selection always gets a format without an alpha channel, whatever
            // the source format was.
            Bitmap bmp = new Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            Graphics g = Graphics.FromImage(bmp);
            g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
            g.Dispose();

            Form.SetMode(tool);

            tool.State = SelectionTool.StateType.CopySelection;
            // Converts the scroll offset from zoomed view units to image pixels; for example, if
            // ZoomFactor is twice ZoomFactorUnit, an XScroll of 301 gives 301 * unit / (2 * unit)
            // = 150, with integer division truncating.
            int x = (Form.BitmapZoomer.XScroll * BitmapZoomer.ZoomFactorUnit) / Form.BitmapZoomer.ZoomFactor;
            int y = (Form.BitmapZoomer.YScroll * BitmapZoomer.ZoomFactorUnit) / Form.BitmapZoomer.ZoomFactor;
            // SelectionRect and Selection are both set before CopyOrMoveSelection, which receives
            // the same x and y.
            Form.BitmapZoomer.SelectionRect = new Rectangle(x, y, bmp.Width, bmp.Height);
            tool.Selection = bmp;
            tool.CopyOrMoveSelection(x, y);

            // The source image is disposed only after it has been drawn into bmp; this action
            // never calls base.DoAction.
            image.Dispose();
        }
    }

    public class TransparentSelectionAction : Action
    {
        public TransparentSelectionAction()
        {
            this.ParentName = "Selection2";
            this.Name = "Transparent selection";
            ImageName = "TransparentSelection";
            Hint = "When selecting area make pixels with current color transparent";
        }

        public override void DoAction()
        {
            // Toggles the flag and mirrors it in the pushed state of this action's element, so the
            // button shows whether transparent selection is on; base.DoAction is not called.
            Form.CurrentColorIsTransparentColorForSelection = !Form.CurrentColorIsTransparentColorForSelection;
            Element.IsPushed = Form.CurrentColorIsTransparentColorForSelection;
            Element.Refresh();
        }
    }
}
