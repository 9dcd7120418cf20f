using System.Collections.Generic;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// A named group of elements that is shown in one tool panel.
    /// </summary>
    public class ToolMenu
    {
        private string name;
        private ToolPanel panel;
        private List<ToolPanelElement> elements = new List<ToolPanelElement>();

        public ToolMenu(string name, ToolPanel panel)
        {
            this.name = name;
            this.panel = panel;
        }

        public string Name
        {
            get { return name; }
        }

        public List<ToolPanelElement> Elements
        {
            get { return elements; }
        }

        /// <summary>
        /// The panel shows the visible elements of this menu in place of what it showed.
        /// </summary>
        public void FillMenu()
        {
            panel.ChildElements.Clear();
            foreach (ToolPanelElement element in elements)
            {
                if (element.Visible)
                {
                    panel.ChildElements.Add(element);
                }
            }
            panel.AssignSelfToElements();
        }
    }
}
