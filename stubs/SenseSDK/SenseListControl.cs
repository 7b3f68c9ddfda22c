// Stand-in for StedySoft.SenseSDK.SenseListControl: the scrolling "Sense" list of the phone's UI, over WinForms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace StedySoft.SenseSDK
{
    public class SenseListControl : Control
    {
        public interface ISenseListItem
        {
            Rectangle ClientRectangle { get; }
            bool Visible { get; set; }
            int Index { get; set; }
            int Height { get; set; }
        }

        public delegate void BeforeShowItemChildrenHandler(ISenseListItem Sender, ref bool Cancel);
        public delegate void ShowItemChildrenHandler(ISenseListItem Sender);
        public delegate void HideItemChildrenHandler(ISenseListItem Sender);

        public event BeforeShowItemChildrenHandler OnBeforeShowItemChildren;
        public event ShowItemChildrenHandler OnShowItemChildren;
        public event HideItemChildrenHandler OnHideItemChildren;

        private List<ISenseListItem> _items = new List<ISenseListItem>();
        private readonly Stack<KeyValuePair<SensePanelMoreItem, List<ISenseListItem>>> _parents = new Stack<KeyValuePair<SensePanelMoreItem, List<ISenseListItem>>>();
        private int _scroll;
        private SensePanelBase _downItem;
        private int _downY, _lastY;
        private bool _dragged;
        internal SensePanelBase _focused;

        public SenseListControl()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            Microsoft.WindowsMobile.Device.Shell();
        }

        public int Count { get { return _items.Count; } }

        public ISenseListItem this[int index] { get { return index >= 0 && index < _items.Count ? _items[index] : null; } }

        public ISenseListItem FocusedItem { get { return _focused; } }

        public void AddItem(ISenseListItem item)
        {
            item.Index = _items.Count;
            _items.Add(item);
            Attach(item);
            LayoutItems();
        }

        public void RemoveItem(ISenseListItem item)
        {
            if (_items.Remove(item))
            {
                Detach(item);
                LayoutItems();
            }
        }

        public void RemoveItem(int index)
        {
            if (index >= 0 && index < _items.Count)
                RemoveItem(_items[index]);
        }

        public void Clear()
        {
            foreach (ISenseListItem item in _items)
                Detach(item);
            _items = new List<ISenseListItem>();
            _parents.Clear();
            _scroll = 0;
            LayoutItems();
        }

        public void ScrollList(int pixels)
        {
            _scroll = Math.Max(0, Math.Min(_scroll - pixels, TotalHeight()));
            LayoutItems();
        }

        public void ScrollIntoView(ISenseListItem item)
        {
            if (item == null || !_items.Contains(item))
                return;
            Rectangle r = item.ClientRectangle;
            if (r.Top < 0)
                _scroll += r.Top;
            else if (r.Bottom > Height)
                _scroll += Math.Min(r.Top, r.Bottom - Height);
            LayoutItems();
        }

        public void ShowParent()
        {
            if (_parents.Count == 0)
                return;
            foreach (ISenseListItem item in _items)
                Detach(item);
            KeyValuePair<SensePanelMoreItem, List<ISenseListItem>> level = _parents.Pop();
            _items = level.Value;
            foreach (ISenseListItem item in _items)
                Attach(item);
            _scroll = 0;
            LayoutItems();
            if (OnHideItemChildren != null)
                OnHideItemChildren(level.Key);
        }

        private void ShowChildren(SensePanelMoreItem more)
        {
            bool cancel = false;
            if (OnBeforeShowItemChildren != null)
                OnBeforeShowItemChildren(more, ref cancel);
            if (cancel)
                return;
            foreach (ISenseListItem item in _items)
                Detach(item);
            _parents.Push(new KeyValuePair<SensePanelMoreItem, List<ISenseListItem>>(more, _items));
            _items = new List<ISenseListItem>();
            foreach (ISenseListItem child in more.Children)
            {
                child.Index = _items.Count;
                _items.Add(child);
                Attach(child);
            }
            _scroll = 0;
            LayoutItems();
            if (OnShowItemChildren != null)
                OnShowItemChildren(more);
        }

        private void Attach(ISenseListItem item)
        {
            SensePanelBase b = item as SensePanelBase;
            if (b != null)
                b.AttachTo(this);
        }

        private void Detach(ISenseListItem item)
        {
            SensePanelBase b = item as SensePanelBase;
            if (b != null)
                b.AttachTo(null);
            if (_focused == item)
                _focused = null;
        }

        private int TotalHeight()
        {
            int h = 0;
            foreach (ISenseListItem item in _items)
                if (item.Visible)
                    h += item.Height;
            return h;
        }

        internal void LayoutItems()
        {
            _scroll = Math.Max(0, Math.Min(_scroll, TotalHeight()));
            int y = -_scroll;
            foreach (ISenseListItem item in _items)
            {
                SensePanelBase b = item as SensePanelBase;
                if (b == null)
                    continue;
                int h = item.Visible ? item.Height : 0;
                b.SetClientRectangle(new Rectangle(0, y, ClientSize.Width, h));
                y += h;
            }
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutItems();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            foreach (ISenseListItem item in _items.ToArray())
            {
                SensePanelBase b = item as SensePanelBase;
                if (b != null && item.Visible && b.ClientRectangle.Bottom > 0 && b.ClientRectangle.Top < Height)
                    b.OnRender(e.Graphics);
            }
        }

        private SensePanelBase ItemAt(int y)
        {
            foreach (ISenseListItem item in _items)
            {
                SensePanelBase b = item as SensePanelBase;
                if (b != null && item.Visible && b.ClientRectangle.Height > 0 && y >= b.ClientRectangle.Top && y < b.ClientRectangle.Bottom)
                    return b;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            _downY = _lastY = e.Y;
            _dragged = false;
            _downItem = ItemAt(e.Y);
            if (_downItem != null)
            {
                bool cancelScroll = false;
                _downItem.Pressed = true;
                _downItem.OnMouseDown(e.X, e.Y, ref cancelScroll);
                Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left)
                return;
            if (!_dragged && Math.Abs(e.Y - _downY) > 8)
                _dragged = true;
            if (_dragged)
            {
                int before = _scroll;
                _scroll = Math.Max(0, Math.Min(_scroll + _lastY - e.Y, Math.Max(0, TotalHeight() - Height)));
                _lastY = e.Y;
                if (before != _scroll)
                    LayoutItems();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            SensePanelBase item = _downItem;
            _downItem = null;
            if (item == null)
                return;
            item.Pressed = false;
            Invalidate();
            item.OnMouseUp(e.X, e.Y);
            SensePanelMoreItem more = item as SensePanelMoreItem;
            if (more != null && !_dragged && _items.Contains(more))
                ShowChildren(more);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            _scroll = Math.Max(0, Math.Min(_scroll - e.Delta / 2, Math.Max(0, TotalHeight() - Height)));
            LayoutItems();
        }
    }
}
