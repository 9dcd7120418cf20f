using System.Collections.Generic;
using System.Drawing;
using SolriLia.CommonLibrary;

namespace SolriLia.PocketPicture
{
    /// <summary>
    /// The most recently used colours in the tool band, the current one first and pushed. Its
    /// cells are ColorElements, handed to the panel's ClickElement when tapped.
    /// </summary>
    public class SmallPaletteControl : ToolPanel
    {
        /// <summary>
        /// Colours of the cells that no colour has been chosen for yet; after them come the
        /// palette's colours.
        /// </summary>
        private static readonly Color[] startColors = new Color[] {
            Color.Black, Color.White, Color.Red, Color.Lime, Color.Blue, Color.Yellow,
            Color.Cyan, Color.Magenta, Color.Gray, Color.Silver, Color.Maroon, Color.Green,
            Color.Navy, Color.Olive, Color.Teal, Color.Purple };

        private int colorNumber;

        /// <summary>
        /// Sets how many cells there are. New cells get colours not shown yet; when there are
        /// fewer, the oldest colours are dropped.
        /// </summary>
        public void SetColorNumber(int n)
        {
            colorNumber = n;
            while (ChildElements.Count > colorNumber)
            {
                ChildElements.RemoveAt(ChildElements.Count - 1);
            }
            while (ChildElements.Count < colorNumber)
            {
                ChildElements.Add(new ColorElement(NextStartColor()));
            }
            UpdateCells();
        }

        /// <summary>
        /// Puts the colour in the first cell and shows it pushed: a cell that already holds it
        /// moves there, otherwise the colour comes in and the oldest colour is dropped.
        /// </summary>
        public void ColorChanged(Color c)
        {
            ColorElement first = null;
            for (int i = 0; i < ChildElements.Count; i++)
            {
                ColorElement element = (ColorElement)ChildElements[i];
                if (element.Color.ToArgb() == c.ToArgb())
                {
                    // Only one cell keeps the colour (a cell edited in HSV mode may repeat
                    // another one).
                    ChildElements.RemoveAt(i);
                    i--;
                    if (first == null)
                    {
                        first = element;
                    }
                }
            }
            if (first == null)
            {
                first = new ColorElement(c);
            }
            ChildElements.Insert(0, first);
            while (ChildElements.Count > colorNumber)
            {
                ChildElements.RemoveAt(ChildElements.Count - 1);
            }
            while (ChildElements.Count < colorNumber)
            {
                ChildElements.Add(new ColorElement(NextStartColor()));
            }
            foreach (ToolPanelElement element in ChildElements)
            {
                element.IsPushed = element == first;
            }
            UpdateCells();
        }

        /// <summary>
        /// First of the start colours, then of the palette's colours, that no cell shows.
        /// </summary>
        private Color NextStartColor()
        {
            List<Color> candidates = new List<Color>(startColors);
            candidates.AddRange(PaletteControl.CreateColors(PaletteColorNumber.Colors125));
            foreach (Color candidate in candidates)
            {
                bool shown = false;
                foreach (ColorElement element in ChildElements)
                {
                    if (element.Color.ToArgb() == candidate.ToArgb())
                    {
                        shown = true;
                        break;
                    }
                }
                if (!shown)
                {
                    return candidate;
                }
            }
            return Color.White;
        }

        /// <summary>
        /// Lays the cells out again and repaints them.
        /// </summary>
        private void UpdateCells()
        {
            AssignSelfToElements();
            ElementLayout();
            Invalidate();
        }
    }
}
