// Stand-in for the StedySoft.SenseSDK list rows: item, more item, button, divider, checkbox, textbox and combo rows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Drawing;

namespace StedySoft.SenseSDK
{
    public enum ItemStatus
    {
        Off = 0,
        Unchecked = 0,
        On = 1,
        Checked = 1
    }

    public class SensePanelItem : SensePanelBase
    {
        public delegate void ClickEventHandler(object Sender);
        public event ClickEventHandler OnClick;

        private string _primaryText, _secondaryText;
        private Image _thumbnail;
        private IImage _iThumbnail;

        public string PrimaryText { get { return _primaryText; } set { _primaryText = value; Repaint(); } }
        public string SecondaryText { get { return _secondaryText; } set { _secondaryText = value; Repaint(); } }
        public Image Thumbnail { get { return _thumbnail; } set { _thumbnail = value; Repaint(); } }
        public IImage IThumbnail { get { return _iThumbnail; } set { _iThumbnail = value; Repaint(); } }

        protected override void OnTap()
        {
            if (OnClick != null)
                OnClick(this);
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            Rectangle r = ClientRectangle;
            int m = IsVGA ? 10 : 5;
            int x = r.Left + m;
            int side = r.Height - 2 * m;
            if (Thumbnail != null)
            {
                g.DrawImage(Thumbnail, new Rectangle(x, r.Top + m, side, side));
                x += side + m;
            }
            else if (IThumbnail != null)
            {
                g.DrawImageAlphaChannel(IThumbnail, new Rectangle(x, r.Top + m, side, side));
                x += side + m;
            }
            int right = r.Right - m - (this is SensePanelMoreItem ? 2 * m : 0);
            if (string.IsNullOrEmpty(SecondaryText))
                DrawText(g, PrimaryText, 10f, FontStyle.Bold, Color.Black, new Rectangle(x, r.Top, right - x, r.Height));
            else
            {
                DrawText(g, PrimaryText, 10f, FontStyle.Bold, Color.Black, new Rectangle(x, r.Top, right - x, r.Height / 2));
                DrawText(g, SecondaryText, 8f, FontStyle.Regular, Color.DimGray, new Rectangle(x, r.Top + r.Height / 2, right - x, r.Height / 2));
            }
            if (this is SensePanelMoreItem)
                DrawText(g, ">", 12f, FontStyle.Bold, Color.Gray, new Rectangle(right, r.Top, 2 * m, r.Height));
        }
    }

    public class SensePanelMoreItem : SensePanelItem
    {
        private readonly List<SenseListControl.ISenseListItem> _children = new List<SenseListControl.ISenseListItem>();

        public List<SenseListControl.ISenseListItem> Children { get { return _children; } }
    }

    public class SensePanelButtonItem : SensePanelBase
    {
        public delegate void ClickEventHandler(object Sender);
        public event ClickEventHandler OnClick;

        public string Text { get; set; }

        protected override void OnTap()
        {
            if (OnClick != null)
                OnClick(this);
        }

        public override void OnRender(Graphics g)
        {
            Rectangle r = ClientRectangle;
            Rectangle button = Rectangle.Inflate(r, -(IsVGA ? 16 : 8), -(IsVGA ? 6 : 3));
            using (Brush b = new SolidBrush(Pressed ? Color.FromArgb(200, 225, 250) : Color.FromArgb(235, 235, 235)))
                g.FillRectangle(b, button);
            g.DrawRectangle(Pens.Gray, button);
            using (Font f = new Font("Tahoma", 10f, FontStyle.Bold))
            using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                g.DrawString(Text ?? "", f, Brushes.Black, button, sf);
            if (ShowSeparator)
                g.DrawLine(Pens.LightGray, r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
        }
    }

    public class SensePanelDividerItem : SensePanelBase
    {
        public SensePanelDividerItem()
        {
            Height = IsVGA ? 36 : 18;
        }

        public string Text { get; set; }

        public override void OnRender(Graphics g)
        {
            Rectangle r = ClientRectangle;
            using (Brush b = new SolidBrush(Color.FromArgb(90, 90, 90)))
                g.FillRectangle(b, r);
            DrawText(g, Text, 9f, FontStyle.Bold, Color.White, new Rectangle(r.Left + (IsVGA ? 10 : 5), r.Top, r.Width - 20, r.Height));
        }
    }

    public class SensePanelCheckboxItem : SensePanelBase
    {
        public delegate void StatusEventHandler(object Sender, ItemStatus Status);
        public event StatusEventHandler OnStatusChanged;

        public string PrimaryText { get; set; }
        public string SecondaryText { get; set; }
        public ItemStatus Status { get; set; }
        public bool ProcessEntireButton { get; set; }

        protected override void OnTap()
        {
            Status = Status == ItemStatus.On ? ItemStatus.Off : ItemStatus.On;
            Repaint();
            if (OnStatusChanged != null)
                OnStatusChanged(this, Status);
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            Rectangle r = ClientRectangle;
            int m = IsVGA ? 10 : 5;
            int box = IsVGA ? 30 : 15;
            Rectangle glyph = new Rectangle(r.Right - m - box, r.Top + (r.Height - box) / 2, box, box);
            g.FillRectangle(Brushes.White, glyph);
            g.DrawRectangle(Enabled ? Pens.Black : Pens.Gray, glyph);
            if (Status == ItemStatus.On)
                using (Pen p = new Pen(Color.Green, 3))
                    g.DrawLines(p, new[] { new Point(glyph.Left + 4, glyph.Top + box / 2), new Point(glyph.Left + box / 2 - 2, glyph.Bottom - 5), new Point(glyph.Right - 4, glyph.Top + 4) });
            int w = glyph.Left - r.Left - 2 * m;
            if (string.IsNullOrEmpty(SecondaryText))
                DrawText(g, PrimaryText, 9f, FontStyle.Bold, Color.Black, new Rectangle(r.Left + m, r.Top, w, r.Height));
            else
            {
                DrawText(g, PrimaryText, 9f, FontStyle.Bold, Color.Black, new Rectangle(r.Left + m, r.Top, w, r.Height / 2));
                DrawText(g, SecondaryText, 8f, FontStyle.Regular, Color.DimGray, new Rectangle(r.Left + m, r.Top + r.Height / 2, w, r.Height / 2));
            }
        }
    }

    /// <summary>A row with a caption over one real control (TextBox or ComboBox) kept over the row's rectangle.</summary>
    public abstract class SensePanelControlItem : SensePanelBase
    {
        private bool _enabled = true;

        protected abstract Control Editor { get; }

        public string LabelText { get; set; }

        public override bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; if (Editor != null) Editor.Enabled = value; }
        }

        protected int LabelHeight { get { return string.IsNullOrEmpty(LabelText) ? 0 : (IsVGA ? 28 : 14); } }

        internal override void Attached(SenseListControl list)
        {
            list.Controls.Add(Editor);
            Place();
        }

        internal override void Detached(SenseListControl list)
        {
            list.Controls.Remove(Editor);
        }

        internal override void Place()
        {
            Rectangle r = ClientRectangle;
            int m = IsVGA ? 10 : 5;
            Editor.Visible = _list != null && Visible && r.Height > 0;
            Editor.Bounds = new Rectangle(r.Left + m, r.Top + LabelHeight + 2, r.Width - 2 * m, Math.Max(Editor is ComboBox ? 0 : 10, r.Height - LabelHeight - m));
        }

        protected void TookFocus(object sender, EventArgs e)
        {
            if (_list != null)
                _list._focused = this;
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            Rectangle r = ClientRectangle;
            if (LabelHeight > 0)
                DrawText(g, LabelText, 8f, FontStyle.Bold, Color.DimGray, new Rectangle(r.Left + (IsVGA ? 10 : 5), r.Top + 2, r.Width - 20, LabelHeight));
        }

        public override void Dispose()
        {
            base.Dispose();
            Editor.Dispose();
        }
    }

    public class SensePanelTextboxItem : SensePanelControlItem
    {
        private readonly TextBox _textBox = new TextBox();

        public SensePanelTextboxItem()
        {
            Height = IsVGA ? 80 : 40;
            _textBox.GotFocus += TookFocus;
        }

        protected override Control Editor { get { return _textBox; } }

        public string Text { get { return _textBox.Text; } set { _textBox.Text = value; } }
        public int TextLength { get { return _textBox.TextLength; } }
        public int SelectionStart { get { return _textBox.SelectionStart; } set { _textBox.SelectionStart = value; } }
        public char PasswordChar { get { return _textBox.PasswordChar; } set { _textBox.PasswordChar = value; } }
        public bool ReadOnly { get { return _textBox.ReadOnly; } set { _textBox.ReadOnly = value; } }
        public bool Multiline { get { return _textBox.Multiline; } set { _textBox.Multiline = value; Place(); } }
        public bool WordWrap { get { return _textBox.WordWrap; } set { _textBox.WordWrap = value; } }
        public ScrollBars ScrollBars { get { return _textBox.ScrollBars; } set { _textBox.ScrollBars = value; } }
        public bool AcceptsReturn { get { return _textBox.AcceptsReturn; } set { _textBox.AcceptsReturn = value; } }
        public bool AcceptsTab { get { return _textBox.AcceptsTab; } set { _textBox.AcceptsTab = value; } }
        public bool HideSelection { get { return _textBox.HideSelection; } set { _textBox.HideSelection = value; } }
        public int MaxLength { get { return _textBox.MaxLength; } set { _textBox.MaxLength = value; } }
        public HorizontalAlignment TextAlign { get { return _textBox.TextAlign; } set { _textBox.TextAlign = value; } }

        public event EventHandler TextChanged { add { _textBox.TextChanged += value; } remove { _textBox.TextChanged -= value; } }
        public event EventHandler GotFocus { add { _textBox.GotFocus += value; } remove { _textBox.GotFocus -= value; } }
        public event EventHandler LostFocus { add { _textBox.LostFocus += value; } remove { _textBox.LostFocus -= value; } }
    }

    public class SensePanelComboItem : SensePanelControlItem
    {
        public delegate void SelectedIndexChangedEventHandler(object Sender, int Index);
        public event SelectedIndexChangedEventHandler OnSelectedIndexChanged;

        public class Item
        {
            public string Text { get; set; }
            public object Tag { get; set; }
            public object Value { get; set; }
            public override string ToString() { return Text; }
        }

        public class ItemCollection : Collection<Item>
        {
            private readonly SensePanelComboItem _owner;
            internal ItemCollection(SensePanelComboItem owner) { _owner = owner; }
            protected override void InsertItem(int index, Item item) { base.InsertItem(index, item); _owner.Sync(); }
            protected override void RemoveItem(int index) { base.RemoveItem(index); _owner.Sync(); }
            protected override void ClearItems() { base.ClearItems(); _owner.Sync(); }
        }

        private readonly ComboBox _combo = new ComboBox();
        private readonly ItemCollection _items;
        private int _selectedIndex = -1;
        private bool _syncing;

        public SensePanelComboItem()
        {
            _items = new ItemCollection(this);
            _combo.DropDownStyle = ComboBoxStyle.DropDownList;
            Height = IsVGA ? 80 : 40;
            _combo.GotFocus += TookFocus;
            _combo.SelectedIndexChanged += delegate
            {
                if (_syncing)
                    return;
                _selectedIndex = _combo.SelectedIndex;
                if (OnSelectedIndexChanged != null)
                    OnSelectedIndexChanged(this, _selectedIndex);
            };
        }

        protected override Control Editor { get { return _combo; } }

        public ItemCollection Items { get { return _items; } }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value >= 0 && value < _items.Count ? value : -1; Sync(); }
        }

        public object SelectedValue
        {
            get { return _selectedIndex < 0 ? null : _items[_selectedIndex].Value; }
            set
            {
                int found = -1;
                for (int i = 0; i < _items.Count && found < 0; i++)
                    if (_items[i].Value != null && value != null && _items[i].Value.ToString() == value.ToString())
                        found = i;
                SelectedIndex = found;
            }
        }

        public string SelectedText
        {
            get { return _selectedIndex < 0 ? null : _items[_selectedIndex].Text; }
            set
            {
                int found = -1;
                for (int i = 0; i < _items.Count && found < 0; i++)
                    if (_items[i].Text == value)
                        found = i;
                SelectedIndex = found;
            }
        }

        /// <summary>Shows the items and the selection made from code; only the user's choice raises OnSelectedIndexChanged.</summary>
        internal void Sync()
        {
            _syncing = true;
            _combo.Items.Clear();
            foreach (Item item in _items)
                _combo.Items.Add(item);
            if (_selectedIndex >= _items.Count)
                _selectedIndex = -1;
            _combo.SelectedIndex = _selectedIndex;
            _syncing = false;
        }
    }
}
