// Stand-in for StedySoft.SenseSDK.SensePanelBase: the base of every row of a Sense list.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StedySoft.SenseSDK
{
    public class SensePanelBase : SenseListControl.ISenseListItem, IDisposable
    {
        private int _height;
        private bool _visible = true;
        private Rectangle _clientRectangle;
        private int _downY;
        internal SenseListControl _list;
        internal bool Pressed;

        public SensePanelBase()
        {
            _height = Screen.PrimaryScreen.Bounds.Width >= 480 ? 58 : 29;
            Width = Screen.PrimaryScreen.Bounds.Width;
            ButtonAnimation = true;
            ShowSeparator = true;
            Enabled = true;
        }

        public Rectangle ClientRectangle { get { return _clientRectangle; } }
        public int Index { get; set; }
        public object Tag { get; set; }
        public string Name { get; set; }
        public int Width { get; set; }
        public bool ButtonAnimation { get; set; }
        public bool ShowSeparator { get; set; }
        public virtual bool Enabled { get; set; }

        public int Height
        {
            get { return _height; }
            set { _height = value; Relayout(); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Relayout(); }
        }

        protected static bool IsVGA { get { return Screen.PrimaryScreen.Bounds.Width >= 480; } }

        protected void Relayout()
        {
            if (_list != null)
                _list.LayoutItems();
        }

        protected void Repaint()
        {
            if (_list != null)
                _list.Invalidate();
        }

        internal void SetClientRectangle(Rectangle r)
        {
            _clientRectangle = r;
            Place();
        }

        internal void AttachTo(SenseListControl list)
        {
            if (_list != null)
                Detached(_list);
            _list = list;
            if (list != null)
                Attached(list);
        }

        /// <summary>Puts the row's own controls on the list (textbox and combo rows).</summary>
        internal virtual void Attached(SenseListControl list) { }
        internal virtual void Detached(SenseListControl list) { }
        internal virtual void Place() { }

        /// <summary>Raised by a tap: the row did not move between mouse down and up.</summary>
        protected virtual void OnTap() { }

        public virtual void OnMouseDown(int x, int y, ref bool cancelScroll)
        {
            _downY = ClientRectangle.Y;
        }

        public virtual void OnMouseUp(int x, int y)
        {
            if (ClientRectangle.Y == _downY && Enabled)
                OnTap();
        }

        public virtual void OnRender(Graphics g)
        {
            Rectangle r = ClientRectangle;
            if (Pressed && ButtonAnimation)
                using (Brush b = new SolidBrush(Color.FromArgb(200, 225, 250)))
                    g.FillRectangle(b, r);
            if (ShowSeparator)
                using (Pen p = new Pen(Color.FromArgb(210, 210, 210)))
                    g.DrawLine(p, r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
        }

        protected static void DrawText(Graphics g, string text, float size, FontStyle style, Color color, Rectangle r)
        {
            if (string.IsNullOrEmpty(text))
                return;
            using (Font f = new Font("Tahoma", size, style))
            using (Brush b = new SolidBrush(color))
            using (StringFormat sf = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                g.DrawString(text, f, b, r, sf);
        }

        public virtual void Dispose()
        {
            if (_list != null)
                Detached(_list);
            _list = null;
        }
    }
}
