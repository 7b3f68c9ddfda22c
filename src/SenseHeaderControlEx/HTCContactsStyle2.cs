/*
 * Draws a list-style header row: a background image from embedded resources, an optional thumbnail
 * on each side, and a primary and secondary text line between them. Its hit-test rectangles are
 * recomputed on every paint. The mouse-up handler compares the release point against those
 * rectangles to raise one general click event plus one event per region. Layout and hit-testing
 * therefore share state: a region can only be clicked after a paint has stored its rectangle.
 * Sizes switch between two fixed pixel sets depending on whether the screen reports VGA
 * resolution.
 */
using System;
using System.Collections.Generic;

using Microsoft.Win32;

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;


#region Definitions
using StedySoft.SenseSDK;
using StedySoft.SenseSDK.DrawingCE;
using StedySoft.SenseSDK.DrawingCE.SenseAPIs;
#endregion
#region Namespaces
using DrawingCEEx.SenseAPIsEx;
#endregion
#region CustomClasses
#endregion
#region FactoryBasedImaging
using Microsoft.Drawing;
using System.IO;
#endregion

namespace SenseHeaderControlEx
{
    #region SenseHeaderControlExClass
    /// <summary>
    /// A user control for one header row; all content is supplied through the properties at the end
    /// and drawn in Paint.
    /// </summary>
    public class HTCContactsStyle2 : System.Windows.Forms.UserControl
    {
        #region Events
        public delegate void OnClickEventHandler(Object sender);
        /// <summary>
        /// Each event keeps its handlers in a private delegate field that the add and remove
        /// accessors combine into; the mouse-up handler invokes these fields directly after a null
        /// check.
        /// </summary>
        private OnClickEventHandler OnClickEvent;
        public event OnClickEventHandler OnClick
        {
            add { OnClickEvent = (OnClickEventHandler)Delegate.Combine(OnClickEvent, value); }
            remove { OnClickEvent = (OnClickEventHandler)Delegate.Remove(OnClickEvent, value); }
        }

        /// <summary>
        /// The four region events below follow the same pattern and are raised only when the
        /// release point lies inside that region's last drawn rectangle.
        /// </summary>
        public delegate void OnClickiThumbnailLeftEventHandler(Object sender);
        private OnClickiThumbnailLeftEventHandler OnClickiThumbnailLeftEvent;
        public event OnClickiThumbnailLeftEventHandler OnClickiThumbnailLeft
        {
            add { OnClickiThumbnailLeftEvent = (OnClickiThumbnailLeftEventHandler)Delegate.Combine(OnClickiThumbnailLeftEvent, value); }
            remove { OnClickiThumbnailLeftEvent = (OnClickiThumbnailLeftEventHandler)Delegate.Remove(OnClickiThumbnailLeftEvent, value); }
        }

        public delegate void OnClickiThumbnailRightEventHandler(Object sender);
        private OnClickiThumbnailRightEventHandler OnClickiThumbnailRightEvent;
        public event OnClickiThumbnailRightEventHandler OnClickiThumbnailRight
        {
            add { OnClickiThumbnailRightEvent = (OnClickiThumbnailRightEventHandler)Delegate.Combine(OnClickiThumbnailRightEvent, value); }
            remove { OnClickiThumbnailRightEvent = (OnClickiThumbnailRightEventHandler)Delegate.Remove(OnClickiThumbnailRightEvent, value); }
        }

        public delegate void OnClickPrimaryTextEventHandler(Object sender);
        private OnClickPrimaryTextEventHandler OnClickPrimaryTextEvent;
        public event OnClickPrimaryTextEventHandler OnClickPrimaryText
        {
            add { OnClickPrimaryTextEvent = (OnClickPrimaryTextEventHandler)Delegate.Combine(OnClickPrimaryTextEvent, value); }
            remove { OnClickPrimaryTextEvent = (OnClickPrimaryTextEventHandler)Delegate.Remove(OnClickPrimaryTextEvent, value); }
        }

        public delegate void OnClickSecondaryTextEventHandler(Object sender);
        private OnClickSecondaryTextEventHandler OnClickSecondaryTextEvent;
        public event OnClickSecondaryTextEventHandler OnClickSecondaryText
        {
            add { OnClickSecondaryTextEvent = (OnClickSecondaryTextEventHandler)Delegate.Combine(OnClickSecondaryTextEvent, value); }
            remove { OnClickSecondaryTextEvent = (OnClickSecondaryTextEventHandler)Delegate.Remove(OnClickSecondaryTextEvent, value); }
        }
        #endregion
        #region Properties
        private string _name = null;
        private Color _backColor = Color.Empty;

        private string _primaryText = null;
        private Rectangle _primaryTextRectangle = Rectangle.Empty;
        private string _primaryTextFontName = "Tahoma";
        private float _primaryTextFontSize = 9f;
        private FontStyle _primaryTextFontStyle = FontStyle.Regular;
        private Color _primaryTextForeColor = Color.Black;
        private Color _primaryTextBackColor = Color.Gray;
        private StringAlignment _primaryTextAlignment = StringAlignment.Near;

        private string _secondaryText = null;
        private Rectangle _secondaryTextRectangle = Rectangle.Empty;
        private string _secondaryTextFontName = "Tahoma";
        private float _secondaryTextFontSize = 7f;
        private FontStyle _secondaryTextFontStyle = FontStyle.Regular;
        private Color _secondaryTextForeColor = Color.Black;
        private Color _secondaryTextBackColor = Color.Gray;
        private StringAlignment _secondaryTextAlignment = StringAlignment.Near;

        /// <summary>
        /// Thumbnails are optional; when null, no thumbnail is drawn and a small fixed gap replaces
        /// its width in the text layout.
        /// </summary>
        private Microsoft.Drawing.IImage _iThumbnailLeft = null;
        private Microsoft.Drawing.IImage _iThumbnailRight = null;

        /// <summary>
        /// Hit-test rectangles in client coordinates, written by Draw_HTCContactsStyle2 and read by
        /// the mouse-up handler; they stay Empty until a paint has run, so region clicks cannot
        /// match before then.
        /// </summary>
        private Rectangle _iThumbnailLeftRectangle = Rectangle.Empty;
        private Rectangle _iThumbnailRightRectangle = Rectangle.Empty;

        private double _iThumbnailLeftMarginLR = 0;
        private double _iThumbnailLeftMarginTB = 0;

        private double _iThumbnailRightMarginLR = 0;
        private double _iThumbnailRightMarginTB = 0;
        #endregion
        #region Fields
        /// <summary>
        /// Initialised while the instance is being created, before the constructor body runs, so
        /// the resource load and the VGA query already happen at that point.
        /// </summary>
        Microsoft.Drawing.IImage path_header_background = _getBackgroundIImageFromResource("SenseHeaderControlEx.HTCContactsStyle2");
        #endregion

        ///// <summary>
        ///// Required designer variable.
        ///// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Hooks the control's own Paint and MouseUp events to the drawing and hit-test handlers;
        /// no layout happens until the first paint.
        /// </summary>
        public HTCContactsStyle2()
        {
            InitializeComponent();
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.HTCContactsStyle2_Paint);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.HTCContactsStyle1_MouseUp);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HTCContactsStyle2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "HTCContactsStyle2";
            this.Size = new System.Drawing.Size(150, 50);
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Callers receive a System.Exception carrying only the message, not the original exception
        /// type.
        /// </summary>
        private static bool _isVGA()
        {
            try
            {
                return Resolution.ScreenIsVGA;
            }
            catch (Exception e) { throw new Exception(e.Message); }
        }
        #region Mine
        /// <summary>
        /// Loads a PNG from the executing assembly's manifest resources and decodes it into an
        /// IImage through the imaging factory.
        /// </summary>
        public static Microsoft.Drawing.IImage _getBackgroundIImageFromResource(string resource)
        {
            // Picks the image variant for the current screen resolution, so each resource needs
            // both a VGA and a QVGA version.
            string suffix = _isVGA() ? ".VGA" : ".QVGA";
            Microsoft.Drawing.IImage img;
            // The full resource name is the fixed prefix, the given name, the resolution suffix
            // and ".png".
            using (Stream s = Assembly.GetExecutingAssembly().
                    GetManifestResourceStream("TelsaRa.Resources.Embedded." + resource + suffix + ".png"))
            {
                // The whole stream is read into one byte array and handed to the factory together
                // with its length.
                ImagingFactory.GetImaging().CreateImageFromBuffer(
                    new BinaryReader(s).ReadBytes((int)s.Length),
                    (uint)s.Length,
                    BufferDisposalFlag.None,
                    out img);
            }
            return img;
        }

        #region OnMouseUp
        /// <summary>
        /// The general OnClick fires first for any release inside the control's height, then each
        /// region event whose rectangle contains the point; if rectangles overlap, several region
        /// events can fire for one release.
        /// </summary>
        private void HTCContactsStyle1_MouseUp(object sender, MouseEventArgs e)
        {
            #region OnMouseUp Arithmatic
            // Releases below the control's bottom edge are ignored entirely.
            if (e.Y > this.ClientRectangle.Height)
            {
            }
            else
            {
                if (OnClickEvent != null)
                    OnClickEvent(this);
                if (OnClickiThumbnailLeftEvent != null && _iThumbnailLeftRectangle.Contains(e.X, e.Y))
                    OnClickiThumbnailLeftEvent(this);
                if (OnClickiThumbnailRightEvent != null && _iThumbnailRightRectangle.Contains(e.X, e.Y))
                    OnClickiThumbnailRightEvent(this);
                if (OnClickPrimaryTextEvent != null && _primaryTextRectangle.Contains(e.X, e.Y))
                    OnClickPrimaryTextEvent(this);
                if (OnClickSecondaryTextEvent != null && _secondaryTextRectangle.Contains(e.X, e.Y))
                    OnClickSecondaryTextEvent(this);
            }
            #endregion
        }
        #endregion

        #region HTCContactsStyle2_DrawFormat
        /// <summary>
        /// Computes the text and thumbnail rectangles, stores them in the fields used for
        /// hit-testing, then draws thumbnails and clipped text; it relies on the background having
        /// already been painted by the caller.
        /// </summary>
        public void Draw_HTCContactsStyle2(PaintEventArgs e)
        {
            #region Setup Designer
            // Gap between the left thumbnail and the text column.
            int thumbnailLeftMarginLR_P = _isVGA() ? 20 : 10;

            // Example on QVGA with a 40-pixel-wide left thumbnail: textLeft is 40 + 10 = 50;
            // without a thumbnail it is 5.
            int textLeft = _iThumbnailLeft != null ?
                SenseImage.GetIImageSize(_iThumbnailLeft).Width + thumbnailLeftMarginLR_P :
                _isVGA() ? 10 : 5;

            int thumbnailRightMargin = _isVGA() ? 20 : 10;

            // Horizontal space reserved at the right, either the right thumbnail plus its margin
            // or a fixed 5 or 10 pixels.
            int thumbnailRightSpace =
                _iThumbnailRight != null ?
                    SenseImage.GetIImageSize(_iThumbnailRight).Width + thumbnailRightMargin :
                        _isVGA() ? 10 : 5;


            int primaryTextTop = _isVGA() ? 10 : 5;

            // Widths come from the primary screen width, not the control's width; on a 240-pixel
            // screen with textLeft 50 and right space 5 the text is 185 pixels wide.
            int primaryTextWidth = Screen.PrimaryScreen.Bounds.Width -
                (textLeft + thumbnailRightSpace);


            // Height is measured with the font size rounded to an integer by Convert.ToInt32,
            // while drawing later uses the float size.
            int primaryTextHeight = DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                _primaryText,
                _primaryTextFontName,
                Convert.ToInt32(_primaryTextFontSize),
                _primaryTextFontStyle,
                new Size(primaryTextWidth, 0));

            // The gap is added to the primary height alone, not to its bottom edge; on QVGA with a
            // primary height of 14 the secondary text starts at 22, three pixels below the primary
            // bottom of 5 + 14 = 19.
            int secondaryTextTop = primaryTextHeight + (_isVGA() ? 15 : 8);

            int secondaryTextWidth = Screen.PrimaryScreen.Bounds.Width -
                (textLeft + thumbnailRightSpace);

            int secondaryTextHeight = DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                _secondaryText,
                _secondaryTextFontName,
                Convert.ToInt32(_secondaryTextFontSize),
                _secondaryTextFontStyle,
                new Size(secondaryTextWidth, 0));


            // These two rectangles are both the drawing bounds and the click regions for the text
            // events.
            _primaryTextRectangle = new Rectangle(
                textLeft,
                primaryTextTop,
                primaryTextWidth,
                primaryTextHeight);

            _secondaryTextRectangle = new Rectangle(
                textLeft,
                secondaryTextTop,
                secondaryTextWidth,
                secondaryTextHeight);
            #endregion

            #region Render iThumbnailLeft
            // Only a non-null thumbnail updates its hit-test rectangle.
            if (_iThumbnailLeft != null)
            {
                // Placed 5 or 10 pixels from the left edge and centred vertically; a 40-pixel-high
                // image in a 50-pixel control gets top (50 - 40) / 2 = 5.
                _iThumbnailLeftRectangle = new Rectangle(
                    base.ClientRectangle.Left + (_isVGA() ? 10 : 5),
                    (base.ClientRectangle.Height - SenseImage.GetIImageSize(_iThumbnailLeft).Height) / 2,
                    SenseImage.GetIImageSize(_iThumbnailLeft).Width,
                    SenseImage.GetIImageSize(_iThumbnailLeft).Height);

                e.Graphics.DrawImageAlphaChannel(
                    _iThumbnailLeft,
                    new Rectangle(
                        _iThumbnailLeftRectangle.Left,
                        _iThumbnailLeftRectangle.Top,
                        _iThumbnailLeftRectangle.Width,
                        _iThumbnailLeftRectangle.Height));
            }
            #endregion
            #region Render iThumnailRight
            if (_iThumbnailRight != null)
            {
                // Right-aligned against the screen width minus a 5 or 10 pixel margin; on a
                // 240-pixel QVGA screen a 32-pixel image starts at 240 - 37 = 203.
                _iThumbnailRightRectangle = new Rectangle(
                    Screen.PrimaryScreen.Bounds.Width - (SenseImage.GetIImageSize(_iThumbnailRight).Width + (_isVGA() ? 10 : 5)),
                    (base.ClientRectangle.Height - SenseImage.GetIImageSize(_iThumbnailRight).Height) / 2,
                    SenseImage.GetIImageSize(_iThumbnailRight).Width,
                    SenseImage.GetIImageSize(_iThumbnailRight).Height);

                e.Graphics.DrawImageAlphaChannel(
                    _iThumbnailRight,
                    new Rectangle(
                        _iThumbnailRightRectangle.Left,
                        _iThumbnailRightRectangle.Top,
                        _iThumbnailRightRectangle.Width,
                        _iThumbnailRightRectangle.Height));
            }
            #endregion
            #region ClipStrings
            #region primaryText
            // Asks how many characters of the text fit the measured rectangle; the result decides
            // whether the text is cut.
            int primaryTextCalculateCharsCanFit = DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateCharactersCanFit(
                _primaryText,
                _primaryTextFontName,
                Convert.ToInt32(_primaryTextFontSize),
                _primaryTextFontStyle,
                new Size(
                    _primaryTextRectangle.Width,
                    _primaryTextRectangle.Height), e.Graphics);
            if (!System.String.IsNullOrEmpty(_primaryText))
            {
                using (Font ptFont = new Font(_primaryTextFontName, _primaryTextFontSize, _primaryTextFontStyle))
                {
                    // Text longer than the fitting count is cut to that many characters and "..."
                    // is appended, e.g. 30 characters with 20 fitting are drawn as the first 20
                    // plus the three dots.
                    string drawString = (_primaryText.Length > primaryTextCalculateCharsCanFit) ?
                        _primaryText.Substring(0, primaryTextCalculateCharsCanFit) + "..." :
                        _primaryText;
                    // Offsets the stored rectangle by the client top; the hit-test rectangle
                    // itself is not offset.
                    Rectangle drawRectangle = new Rectangle(
                        _primaryTextRectangle.Left,
                        base.ClientRectangle.Top + _primaryTextRectangle.Top,
                        _primaryTextRectangle.Width,
                        _primaryTextRectangle.Height);
                    using (Brush brush = new SolidBrush(_primaryTextForeColor))
                    {
                        using (StringFormat drawFormat = new StringFormat())
                        {
                            drawFormat.Alignment = _primaryTextAlignment;
                            e.Graphics.DrawString(
                                drawString,
                                ptFont,
                                brush,
                                drawRectangle,
                                drawFormat);
                        }
                    }
                }
            }
            #endregion
            #region secondaryText
            // The secondary line repeats the primary steps with its own font, colour and alignment
            // settings.
            int secondaryTextCalculateCharsCanFit = DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateCharactersCanFit(
                _secondaryText,
                _secondaryTextFontName,
                Convert.ToInt32(_secondaryTextFontSize),
                _secondaryTextFontStyle,
                new Size(
                    _secondaryTextRectangle.Width,
                    _secondaryTextRectangle.Height), e.Graphics);
            if (!System.String.IsNullOrEmpty(_secondaryText))
            {
                using (Font ptFont = new Font(_secondaryTextFontName, _secondaryTextFontSize, _secondaryTextFontStyle))
                {
                    string drawString = (_secondaryText.Length > secondaryTextCalculateCharsCanFit) ?
                        _secondaryText.Substring(0, secondaryTextCalculateCharsCanFit) + "..." :
                        _secondaryText;
                    Rectangle drawRectangle = new Rectangle(
                        _secondaryTextRectangle.Left,
                        base.ClientRectangle.Top + _secondaryTextRectangle.Top,
                        _secondaryTextRectangle.Width,
                        _secondaryTextRectangle.Height);
                    using (Brush brush = new SolidBrush(_secondaryTextForeColor))
                    {
                        using (StringFormat drawFormat = new StringFormat())
                        {
                            drawFormat.Alignment = _secondaryTextAlignment;
                            e.Graphics.DrawString(
                                drawString,
                                ptFont,
                                brush,
                                drawRectangle,
                                drawFormat);
                        }
                    }
                }
            }
            #endregion
            #endregion
        }
        #endregion
        #region OnPaint
        /// <summary>
        /// Draws the background first and the content over it, so the order of these two calls
        /// decides what is visible.
        /// </summary>
        private void HTCContactsStyle2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            #region OnPaint Arithmatic
            try
            {
                // The background is decoded from the resource again on every paint and stretched
                // to the whole client area.
                IImage image = _getBackgroundIImageFromResource("SenseHeaderControlEx.HTCContactsStyle2");
                e.Graphics.DrawImageAlphaChannel(
                    image,
                    new Rectangle(
                        base.ClientRectangle.Left,
                        base.ClientRectangle.Top,
                        base.ClientRectangle.Width,
                        base.ClientRectangle.Height));
                Draw_HTCContactsStyle2(e);
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
            #endregion
        }
        #endregion

        #region Properties
        /// <summary>
        /// Text is hidden from the editor, always reads as empty and ignores assignments; content
        /// goes through PrimaryText and SecondaryText instead.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string Text
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// The setters here only store values; nothing in this class invalidates the control, so
        /// changes appear at the next paint.
        /// </summary>
        public string PrimaryText
        {
            get { return _primaryText; }
            set { _primaryText = value; }
        }

        public string PrimaryTextFontName
        {
            get { return _primaryTextFontName; }
            set { _primaryTextFontName = value; }
        }

        public float PrimaryTextFontSize
        {
            get { return _primaryTextFontSize; }
            set { _primaryTextFontSize = value; }
        }

        public FontStyle PrimaryTextFontStyle
        {
            get { return _primaryTextFontStyle; }
            set { _primaryTextFontStyle = value; }
        }

        public Color PrimaryTextForeColor
        {
            get { return _primaryTextForeColor; }
            set { _primaryTextForeColor = value; }
        }

        public Color PrimaryTextBackColor
        {
            get { return _primaryTextBackColor; }
            set { _primaryTextBackColor = value; }
        }

        public StringAlignment PrimaryTextAlignment
        {
            get { return _primaryTextAlignment; }
            set { _primaryTextAlignment = value; }
        }

        public string SecondaryText
        {
            get { return _secondaryText; }
            set { _secondaryText = value; }
        }

        public string SecondaryTextFontName
        {
            get { return _secondaryTextFontName; }
            set { _secondaryTextFontName = value; }
        }

        public float SecondaryTextFontSize
        {
            get { return _secondaryTextFontSize; }
            set { _secondaryTextFontSize = value; }
        }

        public FontStyle SecondaryTextFontStyle
        {
            get { return _secondaryTextFontStyle; }
            set { _secondaryTextFontStyle = value; }
        }

        public Color SecondaryTextForeColor
        {
            get { return _secondaryTextForeColor; }
            set { _secondaryTextForeColor = value; }
        }

        public Color SecondaryTextBackColor
        {
            get { return _secondaryTextBackColor; }
            set { _secondaryTextBackColor = value; }
        }

        public StringAlignment SecondaryTextAlignment
        {
            get { return _secondaryTextAlignment; }
            set { _secondaryTextAlignment = value; }
        }

        /// <summary>
        /// Setting a thumbnail changes the text column's left edge or right space at the next
        /// layout pass in Draw_HTCContactsStyle2.
        /// </summary>
        public Microsoft.Drawing.IImage iThumbnailLeft
        {
            get { return _iThumbnailLeft; }
            set { _iThumbnailLeft = value; }
        }

        public Microsoft.Drawing.IImage iThumbnailRight
        {
            get { return _iThumbnailRight; }
            set { _iThumbnailRight = value; }
        }
        #endregion
        #endregion
    }
    #endregion
}
