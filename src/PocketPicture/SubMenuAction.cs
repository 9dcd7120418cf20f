using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// A main tool bar action that shows its menus and selects its default paint tool.
    /// </summary>
    public class SubMenuAction : Action
    {
        private ToolMenu[] menus;
        private PaintTool defaultPaintTool;

        public SubMenuAction(string name, string imageName, ToolMenu[] menus,
            string hint, PaintTool defaultPaintTool)
        {
            Name = name;
            ImageName = imageName;
            Hint = hint;
            this.menus = menus;
            this.defaultPaintTool = defaultPaintTool;
            CreateChildMenu = true;
        }

        public ToolMenu[] Menus
        {
            get { return menus; }
        }

        /// <summary>
        /// tool selected when this action is done; the last tool chosen from its menus
        /// </summary>
        public PaintTool DefaultPaintTool
        {
            get { return defaultPaintTool; }
            set { defaultPaintTool = value; }
        }

        public override void DoAction()
        {
            ShowMenusOf(this, menus);
            if (defaultPaintTool != null)
            {
                defaultPaintTool.DoAction();
            }
            base.DoAction();
        }

        /// <summary>
        /// Makes a main tool bar action the active main menu item and shows its menus: in the tool
        /// panels, or in full-screen mode, where the floating tool bar has no tool panels, as the
        /// drop-down of the action's element.
        /// </summary>
        public static void ShowMenusOf(Action action, ToolMenu[] menus)
        {
            action.Form.SetActiveMainMenuItem(action);
            if (action.Form.FullScreenMode)
            {
                action.Element.ChildElements.Clear();
                foreach (ToolMenu menu in menus)
                {
                    foreach (ToolPanelElement element in menu.Elements)
                    {
                        if (element.Visible) action.Element.ChildElements.Add(element);
                    }
                }
                action.Element.Panel.DisplayDropDownMenu(action.Element);
            }
            else
            {
                action.Form.ShowMenus(menus);
            }
        }

        /// <summary>
        /// The element shows the icon of the child that was done last.
        /// </summary>
        public override void UpdatePicture(Action childAction)
        {
            ImageIndex = childAction.ImageIndex;
            if (Element != null)
            {
                Element.ImageIndex = childAction.ImageIndex;
                Element.Refresh();
            }
        }
    }
}
