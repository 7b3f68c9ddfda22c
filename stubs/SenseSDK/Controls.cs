// Stand-in for the StedySoft.SenseSDK controls: header bar, button, translucent form, message box, SIP and the DrawingCE helpers.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Drawing;

namespace StedySoft.SenseSDK
{
    public enum SenseMessageBoxButtons
    {
        OK = 0,
        YesNo = 1
    }

    public class SenseHeaderControl : Control
    {
        public SenseHeaderControl()
        {
            Height = DrawingCE.Resolution.ScreenIsVGA ? 50 : 25;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.FromArgb(40, 40, 40));
            using (Font f = new Font("Tahoma", 11f, FontStyle.Bold))
            using (StringFormat sf = new StringFormat { LineAlignment = StringAlignment.Center })
                e.Graphics.DrawString(Text, f, Brushes.White, new Rectangle(8, 0, Width - 16, Height), sf);
        }
    }

    public class SenseButtonControl : Button
    {
        public SenseButtonControl()
        {
            Height = DrawingCE.Resolution.ScreenIsVGA ? 150 : 75;
        }
    }

    public class ITranslucentForm : Form
    {
        public delegate void OnRenderEventHandler(Graphics g);
        public delegate void OnMouseClickEventHandler(object sender);

        public event OnRenderEventHandler OnRender;
        public event OnMouseClickEventHandler OnSenseClick;

        public ITranslucentForm()
        {
            BackColor = Color.FromArgb(20, 20, 20);
            DoubleBuffered = true;
        }

        /// <summary>On the phone a maximized translucent form covers the whole screen.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (WindowState == FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Normal;
                Bounds = Screen.PrimaryScreen.Bounds;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (OnRender != null)
                OnRender(e.Graphics);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (OnSenseClick != null)
                OnSenseClick(this);
        }
    }

    /// <summary>The soft keyboard: a real keyboard types here, so there is nothing to open.</summary>
    public static class SIP
    {
        public static void Enable(IntPtr hwnd) { }
        public static void Disable() { }
    }
}

namespace StedySoft.SenseSDK.DrawingCE
{
    public static class Resolution
    {
        public static bool ScreenIsVGA { get { return Screen.PrimaryScreen.Bounds.Width >= 480; } }
        public static int ScreenHeight { get { return Screen.PrimaryScreen.Bounds.Height; } }
        public static int LRMargin { get { return ScreenIsVGA ? 16 : 8; } }
    }
}

namespace StedySoft.SenseSDK.DrawingCE.SenseAPIs
{
    /// <summary>The Sense message box: a modal dialog with the asked buttons.</summary>
    public static class SenseMessageBox
    {
        public static DialogResult Show(string text, string caption, SenseMessageBoxButtons buttons)
        {
            using (Form box = new Form())
            {
                box.Text = caption;
                box.Name = "SenseMessageBox";
                box.FormBorderStyle = FormBorderStyle.FixedDialog;
                box.StartPosition = FormStartPosition.CenterScreen;
                box.ControlBox = false;
                box.ClientSize = new Size(Screen.PrimaryScreen.Bounds.Width * 9 / 10, 200);
                Label label = new Label { Text = text, Dock = DockStyle.Fill, Padding = new Padding(10), Font = new Font("Tahoma", 10f) };
                FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 50, FlowDirection = FlowDirection.RightToLeft };
                if (buttons == SenseMessageBoxButtons.YesNo)
                {
                    bar.Controls.Add(new Button { Text = "No", DialogResult = DialogResult.No, Size = new Size(100, 40) });
                    bar.Controls.Add(new Button { Text = "Yes", DialogResult = DialogResult.Yes, Size = new Size(100, 40) });
                }
                else
                    bar.Controls.Add(new Button { Text = "OK", DialogResult = DialogResult.OK, Size = new Size(100, 40) });
                box.Controls.Add(label);
                box.Controls.Add(bar);
                return box.ShowDialog();
            }
        }
    }

    public static class SenseImage
    {
        public static IImage LoadIImageFromFile(string path)
        {
            IImage image;
            ImagingFactory.GetImaging().CreateImageFromFile(path, out image);
            return image;
        }

        public static Size GetIImageSize(IImage image)
        {
            Size size;
            image.GetPhysicalDimension(out size);
            return size;
        }

        public static void ReleaseIImage(IImage image)
        {
            BitmapImage bitmap = image as BitmapImage;
            if (bitmap != null)
                bitmap.Bitmap.Dispose();
        }
    }
}
