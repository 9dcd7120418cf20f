// Stand-in for Windows Mobile's soft keyboard panel (Microsoft.WindowsCE.Forms.InputPanel), a
// device part that desktop machines do not have: the panel is never enabled, and its bounds are
// empty, so the editors that move out of its way keep their full size.
using System;
using System.Drawing;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : IDisposable
    {
        public bool Enabled
        {
            get { return false; }
            set { }
        }

        public Rectangle Bounds
        {
            get { return Rectangle.Empty; }
        }

        public event EventHandler EnabledChanged
        {
            add { }
            remove { }
        }

        public void Dispose()
        {
        }
    }
}
