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
        /// Answers the next modal dialog when it is shown: answer fills it in and closes it.
        /// </summary>
        public static void AnswerDialog(Action<Form> answer)
        {
            EventHandler idle = null;
            idle = delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                {
                    return;
                }
                Application.Idle -= idle;
                answer(dialog);
            };
            Application.Idle += idle;
        }

        /// <summary>
        /// Answers the next size dialog as a user would: types the size, sets the stretch box and
        /// taps OK.
        /// </summary>
        public static void AnswerSizeForm(int width, int height, bool stretch)
        {
            AnswerDialog(dialog =>
            {
                SizeForm size = (SizeForm)dialog;
                size.WidthEdit = width;
                size.HeightEdit = height;
                size.ResizeCheck.Checked = stretch;
                size.Menu.MenuItems[0].PerformClick();
            });
        }
    }
}
