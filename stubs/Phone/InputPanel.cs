// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the phone's soft keyboard (a real keyboard types here).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        private bool _enabled;

        public InputPanel(IContainer container)
        {
            if (container != null)
                container.Add(this);
            Microsoft.WindowsMobile.Device.Start();
            Microsoft.WindowsMobile.Device.Shell();
        }

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }

        public Rectangle VisibleDesktop
        {
            get
            {
                Rectangle r = Screen.PrimaryScreen.WorkingArea;
                if (_enabled)
                    r.Height -= r.Width >= 480 ? 160 : 80;
                return r;
            }
        }
    }
}
