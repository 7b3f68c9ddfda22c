/*
 * Draws a single image inside a panel item, positioning it horizontally according to an alignment
 * setting. The caller supplies both the image and its size, and OnRender uses only that stored
 * size, never measuring the image itself. Rendering first lets the base panel draw, then computes
 * the image rectangle and draws the image with its alpha channel.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using StedySoft.SenseSDK.DrawingCE;
using StedySoft.SenseSDK;
using Microsoft.Drawing;


namespace SensePanelPictureBox
{
    public class Style1 : SensePanelBase, IDisposable
    {
        /// <summary>
        /// Set by _dispose; nothing in this class reads it.
        /// </summary>
        private bool _disposed = false;
        private string _name = null;
        private IImage _iimage = null;
        /// <summary>
        /// Used as the drawn width and height, so it must be set to match Image or the image is
        /// scaled into a different box.
        /// </summary>
        private Size _iimageSize = Size.Empty;
        private StringAlignment _iimageAlignment = StringAlignment.Center;
        private StringAlignment _iimageLineAlignment = StringAlignment.Center;
        private Rectangle _iimageRectangle = Rectangle.Empty;
        // ----------
        public Style1()
        {
            try { }
            catch (Exception e) { throw new Exception(e.Message); }
        }

        public Style1(string Name)
        {
            try
            {
                _name = Name;
            }
            catch (Exception e) { throw new Exception(e.Message); }
        }

        /// <summary>
        /// Marks the instance disposed, suppresses finalisation and then disposes the base panel,
        /// in that order.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                _dispose(true);
                GC.SuppressFinalize(this);
                base.Dispose();
            }
            catch (Exception e) { throw new Exception(e.Message); }
        }

        private void _dispose(bool disposing)
        {
            try
            {
                _disposed = true;
            }
            catch (Exception e) { throw new Exception(e.Message); }
        }

        private bool _isVGA()
        {
            try
            {
                return Resolution.ScreenIsVGA;
            }
            catch (Exception e) { throw new Exception(e.Message); }
        }

        /// <summary>
        /// The vertical position is always the client top; only the horizontal position depends on
        /// ImageAlignment.
        /// </summary>
        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            int w = _iimageSize.Width;
            int h = _iimageSize.Height;
            switch (_iimageAlignment)
            {
                case StringAlignment.Near:
                    _iimageRectangle = new Rectangle(
                        Convert.ToInt32(this.ClientRectangle.Left),
                        Convert.ToInt32(this.ClientRectangle.Top),
                        w,
                        h);
                    break;
                case StringAlignment.Center:
                    // Centres against the screen width rather than the panel width; a 100-pixel
                    // image on a 240-pixel screen starts at (240 - 100) / 2 = 70.
                    _iimageRectangle = new Rectangle(
                        Convert.ToInt32((Screen.PrimaryScreen.Bounds.Width - _iimageSize.Width) / 2),
                        Convert.ToInt32(this.ClientRectangle.Top),
                        w,
                        h);
                    break;
                case StringAlignment.Far:
                    // Places the image flush with the screen's right edge, with no margin.
                    _iimageRectangle = new Rectangle(
                        Screen.PrimaryScreen.Bounds.Width - _iimageSize.Width,
                        Convert.ToInt32(this.ClientRectangle.Top),
                        w,
                        h);
                    break;
            }
            // Whatever Image holds is drawn into the computed rectangle.
            IImage image = _iimage;
            g.DrawImageAlphaChannel(
                image,
                new Rectangle(
                    _iimageRectangle.Left,
                    _iimageRectangle.Top,
                    _iimageRectangle.Width,
                    _iimageRectangle.Height));
        }

        #region Properties
        public IImage Image
        {
            get { return _iimage; }
            set { _iimage = value; }
        }

        public Size ImageSize
        {
            get { return _iimageSize; }
            set { _iimageSize = value; }
        }

        public StringAlignment ImageAlignment
        {
            get { return _iimageAlignment; }
            set { _iimageAlignment = value; }
        }

        public StringAlignment ImageLineAlignment
        {
            get { return _iimageLineAlignment; }
            set { _iimageLineAlignment = value; }
        }
        #endregion
    }
}
