/*
 * Two actions grouped under the AdvancedColor parent: one shows the colour palette and the other
 * opens the form's colour dialog. How the palette appears depends on form settings read on each
 * press. It is shown either as a drop-down, which is an HSV control or the element's own drop-down
 * menu, or as the form's PaletteControl, whose visibility is toggled and mirrored in the button's
 * pushed state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;

namespace SolriLia.PocketPicture
{
    public class ViewPaletteAction : Action
    {
        public ViewPaletteAction()
        {
            this.Name = "View palette";
            this.ImageName = "ViewPalette";
            this.ParentName = "AdvancedColor";
            this.Hint = "Show palette";
        }

        public override void CreateUI(PocketPictureForm form)
        {
            base.CreateUI(form);
            // The button starts pushed; in toggle mode, each press then sets the pushed state from
            // the control's visibility.
            this.SetPushed(true);
        }

        public override void DoAction()
        {
            if (Form.PaletteControlDropDown)
            {
                // This flag is set on every press because it depends on the current
                // PaletteControlDropDown setting.
                CloseDropDownOnClick = false;

                if (Form.PaletteAsHSV)
                {
                    Element.Panel.DisplayDropDownMenuForToolBand(this.Element, new HSVDropDownControl(Form, null), Form.ToolBand);
                }
                else
                {
                    Element.Panel.DisplayDropDownMenu(Element);
                }
            }
            else
            {
                CloseDropDownOnClick = true;
                Form.PaletteControl.Visible = !Form.PaletteControl.Visible;
                this.SetPushed(Form.PaletteControl.Visible);
            }

            base.DoAction();
        }
    }

    public class ColorDialogAction : Action
    {
        public ColorDialogAction()
        {
            this.Name = "Color dialog";
            this.ImageName = "ColorDialog";
            this.ParentName = "AdvancedColor";
            this.Hint = "Enter red-green-blue values for color";
        }

        public override void DoAction()
        {
            Form.ShowColorDialog();
            base.DoAction();
        }
    }

}
