/*
 * Zoom submenu that shows item images and has the zoom-in tool as its default. The zoom-in and
 * zoom-out children update the button picture through the base class, while any other child
 * restores the menu's own image on both the action and its element.
 */
using System;
using System.Drawing;

namespace SolriLia.PocketPicture
{
    public class ZoomMenu : ToolCollection
    {
		public ZoomMenu(ToolMenu[] menus, ZoomInTool zoomInTool)
			: base("Zoom", "ZoomMenu", true, menus, "Zoom menu", zoomInTool)
        {
        }

        Point defaultPosition = new Point(0, 0);

        public override void UpdatePicture(Action childAction)
        {
            if (childAction is ZoomInTool || childAction is ZoomOutAction)
            {
                base.UpdatePicture(childAction);
				return;
            }

            ImageIndex = this.OwnImageIndex;
            if (Element != null)
            {
                Element.ImageIndex = this.OwnImageIndex;
                Element.Refresh();
            }
        }
    }
}
