/*
 * Submenu action that passes its arguments to SubMenuAction and records whether the drop-down
 * shows item images.
 */
namespace SolriLia.PocketPicture
{
    public class ToolCollection : SubMenuAction
    {
        public ToolCollection(string name, string imageName,
			bool showImagesInDropDown, ToolMenu[] menus,
			string hint, PaintTool defaultPaintTool)
			: base(name, imageName, menus, hint, defaultPaintTool)
        {
            ShowImagesInDropDown = showImagesInDropDown;
        }
    }
}
