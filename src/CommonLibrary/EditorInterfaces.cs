using System;
using System.Windows.Forms;

namespace SolriLia.CommonLibrary
{
    /// <summary>
    /// Creates the editor of one property in the PropertyEditors dialog and reads its value back.
    /// </summary>
    public interface IPropertyEditor
    {
        Control CreateEditor(
            PropertyEditors pe, string propertyName, string propertyLabel,
            Type propType, Object obj, Object value,
            Control parent, int top, out int height);

        object GetValueFromEditor(Control editor, string propertyName, object obj, out bool OK);

        /// <summary>
        /// true if the editor also serves types derived from the type it is registered for
        /// </summary>
        bool SupportsInherited();

        bool RequiresKeyboardInput();
    }

    /// <summary>
    /// A custom editor of a whole object, named by EditorAttribute.
    /// </summary>
    public interface IObjectEditor
    {
        void EditThisObject(object obj, PropertyEditors pe);
    }

    /// <summary>
    /// An edited object that checks its values after they were written.
    /// </summary>
    public interface IFinalizeAndValidate
    {
        /// <returns>true if the values are valid</returns>
        bool FinalizeAndValidate();
    }
}
