using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SolriLia.PocketPicture;

namespace PocketPicture.Tests
{
    /// <summary>
    /// Builds the main form as the program does, without the first-run question.
    /// </summary>
    public static class TestForm
    {
        public static PocketPictureForm Create()
        {
            using (RegistryKey software = Registry.CurrentUser.CreateSubKey("Software"))
            {
                software.DeleteSubKeyTree("PocketPicture", false);
            }
            Registry.SetValue(PocketPictureForm.RegKey, "educationModeWasSuggested", 1);
            PocketPictureForm form = new PocketPictureForm();
            form.Show();
            form.EducationalMode = false;
            return form;
        }

        /// <summary>
        /// A white picture of the given size, the pen black.
        /// </summary>
        public static PocketPictureForm CreateWithPicture(int width, int height)
        {
            PocketPictureForm form = Create();
            form.NewBitmap(width, height);
            form.PaletteSelectedColor = Color.Black;
            return form;
        }

        /// <summary>
        /// Answers the next size dialog as a user would: types the size, sets the stretch box and
        /// taps OK.
        /// </summary>
        public static void AnswerSizeForm(int width, int height, bool stretch)
        {
            EventHandler answer = null;
            answer = delegate
            {
                SizeForm dialog = Application.OpenForms.OfType<SizeForm>().FirstOrDefault();
                if (dialog == null || !dialog.Visible)
                {
                    return;
                }
                Application.Idle -= answer;
                dialog.WidthEdit = width;
                dialog.HeightEdit = height;
                dialog.ResizeCheck.Checked = stretch;
                dialog.Menu.MenuItems[0].PerformClick();
            };
            Application.Idle += answer;
        }
    }
}
