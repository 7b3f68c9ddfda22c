/*
 * Draws one list row on a panel: up to two thumbnail images and six text strings, arranged as a
 * primary, secondary and footer row, each with a second column. It also turns a tap into either a
 * click or a moved notification. Rendering runs through OnRender into Draw_HTCContactsStyle4,
 * which places the thumbnails from the item's client rectangle, the screen width and a
 * VGA-dependent margin. It then copies the text rectangles out of the PropertyTable object and
 * draws each non-empty string at its rectangle, shifted down by the item's top. Assigning
 * PropertyTable also sets the item's Height, so the table should be assigned before any text is
 * rendered. OnMouseDown records the item's Y, and OnMouseUp compares against it to choose which
 * event to raise.
 */
namespace SensePanelItemEx
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using StedySoft.SenseSDK;
    using StedySoft.SenseSDK.DrawingCE;
    using StedySoft.SenseSDK.DrawingCE.SenseAPIs;
    using Microsoft.Drawing;
    using DrawingCEEx.SenseAPIsEx;
    using static DrawingCEEx.SenseAPIsEx.SenseControlsManager;

    /// <summary>
    /// A panel item that keeps its content, fonts, colours and alignments in plain fields behind
    /// properties. It lays everything out again on every render, so changing a property takes
    /// effect at the next paint and there is no separate layout step to call.
    /// </summary>
    public class HTCContactsStyle4 : SensePanelBase, IDisposable
    {
        #region Events 

        public delegate void OnClickEventHandler(object sender);

        public event OnClickEventHandler OnClick;

        public delegate void OnClickiThumbnailLeftEventHandler(object sender);

        public event OnClickiThumbnailLeftEventHandler OnClickiThumbnailLeft;

        public delegate void OnClickiThumbnailRightEventHandler(object sender);

        public event OnClickiThumbnailRightEventHandler OnClickiThumbnailRight;

        public delegate void OnClickPrimaryTextEventHandler(object sender);

        public event OnClickPrimaryTextEventHandler OnClickPrimaryText;

        public delegate void OnClickSecondaryTextEventHandler(object sender);

        public event OnClickSecondaryTextEventHandler OnClickSecondaryText;

        public delegate void OnClickFooterTextEventHandler(object sender);

        public event OnClickFooterTextEventHandler OnClickFooterText;

        /// <summary>
        /// Receives the sender and the item's ClientRectangle.Y as read at mouse-up, which is the
        /// position it has moved to.
        /// </summary>
        public delegate void OnControlMovedEventHandler(object sender, int Y);

        public event OnControlMovedEventHandler OnControlMoved;

        #endregion

        #region Globals

        private bool _primaryTextDotted = false;

        private bool _disposed = false;

        private string _name = null;

        private Color _backColor = Color.Empty;

        private string _primaryText = null;
        /// <summary>
        /// Each text rectangle is replaced from the PropertyTable on every draw. Left is used as an
        /// absolute X, while Top is an offset added to ClientRectangle.Top, so table values are
        /// relative to the item's top edge.
        /// </summary>
        private Rectangle _primaryTextRectangle = Rectangle.Empty;
        private string _primaryTextFontName = "Tahoma";
        private float _primaryTextFontSize = 9f;
        private FontStyle _primaryTextFontStyle = FontStyle.Regular;
        private Color _primaryTextForeColor = Color.Black;
        private Color _primaryTextBackColor = Color.Gray;
        private StringAlignment _primaryTextAlignment = StringAlignment.Near;

        private string _primaryColumn2Text = null;
        private Rectangle _primaryColumn2TextRectangle = Rectangle.Empty;
        private string _primaryColumn2TextFontName = "Tahoma";
        private float _primaryColumn2TextFontSize = 9f;
        private FontStyle _primaryColumn2TextFontStyle = FontStyle.Regular;
        private Color _primaryColumn2TextForeColor = Color.Black;
        private Color _primaryColumn2TextBackColor = Color.Gray;
        private StringAlignment _primaryColumn2TextAlignment = StringAlignment.Near;

        private string _secondaryText = null;
        private Rectangle _secondaryTextRectangle = Rectangle.Empty;
        private string _secondaryTextFontName = "Tahoma";
        private float _secondaryTextFontSize = 7f;
        private FontStyle _secondaryTextFontStyle = FontStyle.Regular;
        private Color _secondaryTextForeColor = Color.Black;
        private Color _secondaryTextBackColor = Color.Gray;
        private StringAlignment _secondaryTextAlignment = StringAlignment.Near;

        private string _secondaryColumn2Text = null;
        private Rectangle _secondaryColumn2TextRectangle = Rectangle.Empty;
        private string _secondaryColumn2TextFontName = "Tahoma";
        private float _secondaryColumn2TextFontSize = 7f;
        private FontStyle _secondaryColumn2TextFontStyle = FontStyle.Regular;
        private Color _secondaryColumn2TextForeColor = Color.Black;
        private Color _secondaryColumn2TextBackColor = Color.Gray;
        private StringAlignment _secondaryColumn2TextAlignment = StringAlignment.Near;

        private string _footerText = null;
        private Rectangle _footerTextRectangle = Rectangle.Empty;
        private string _footerTextFontName = "Tahoma";
        private float _footerTextFontSize = 7f;
        private FontStyle _footerTextFontStyle = FontStyle.Regular;
        private Color _footerTextForeColor = Color.Black;
        private Color _footerTextBackColor = Color.Gray;
        private StringAlignment _footerTextAlignment = StringAlignment.Near;

        private string _footerColumn2Text = null;
        private Rectangle _footerColumn2TextRectangle = Rectangle.Empty;
        private string _footerColumn2TextFontName = "Tahoma";
        private float _footerColumn2TextFontSize = 7f;
        private FontStyle _footerColumn2TextFontStyle = FontStyle.Regular;
        private Color _footerColumn2TextForeColor = Color.Black;
        private Color _footerColumn2TextBackColor = Color.Gray;
        private StringAlignment _footerColumn2TextAlignment = StringAlignment.Near;

        /// <summary>
        /// The layout source for all six text rectangles and for the item's height; it is read both
        /// by Draw_HTCContactsStyle4 and by the PropertyTable setter.
        /// </summary>
        private PropertyTableValues _propertyTableValues;

        /// <summary>
        /// A null image means no thumbnail is drawn on that side, and no space is reserved for it.
        /// </summary>
        private IImage _iThumbnailLeft = null;
        private IImage _iThumbnailRight = null;
        /// <summary>
        /// These are rebuilt on every draw from the image size and the current client rectangle, so
        /// any value assigned to them between paints is overwritten.
        /// </summary>
        private Rectangle _iThumbnailLeftRectangle = Rectangle.Empty;
        private Rectangle _iThumbnailRightRectangle = Rectangle.Empty;

        /// <summary>
        /// Holds ClientRectangle.Y as captured by OnMouseDown; OnMouseUp reads it to decide whether
        /// the press was a tap or part of a scroll that moved this item.
        /// </summary>
        private int _myCurrentPosition = 0;

        private SenseLogsHandler.LogLevel _logLevel;

        private double _iThumbnailLeftMarginLR = 0;
        private double _iThumbnailLeftMarginTB = 0;
        private double _iThumbnailRightMarginLR = 0;
        private double _iThumbnailRightMarginTB = 0;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Creates and instance of the SensePanelItem class.
        /// </summary>
        public HTCContactsStyle4()
        {
            try
            {
            }
            catch (Exception e)
            {
                // Wraps any failure in a plain Exception carrying only the message, so callers see
                // Exception rather than the original type; the other methods with this pattern
                // behave the same way.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Creates and instance of the SensePanelItem class.
        /// </summary>
        /// <param name="Name">The name of the class instance.</param>
        public HTCContactsStyle4(string Name)
        {
            try
            {
                // The given name is only stored here; nothing in this class reads it back.
                this._name = Name;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Marks this instance disposed first, then suppresses finalization, and only then lets
        /// SensePanelBase release its own state.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                _dispose(true);
                GC.SuppressFinalize(this);
                base.Dispose();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        // The bulk of the clean-up code is implemented in Dispose(bool)
        private void _dispose(bool disposing)
        {
            try
            {
                // Sets the flag whether disposing is true or false; the argument is not inspected.
                this._disposed = true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        #endregion

        #region Initializations

        /// <summary>
        /// Reads Resolution.ScreenIsVGA on every call. Draw_HTCContactsStyle4 calls this repeatedly
        /// to choose a margin of 10 pixels on VGA screens or 5 pixels otherwise.
        /// </summary>
        private bool _isVGA()
        {
            try
            {
                return Resolution.ScreenIsVGA;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        #endregion

        #region Mouse Clicks

        public override void OnMouseDown(int x, int y, ref bool cancelScroll)
        {
            base.OnMouseDown(x, y, ref cancelScroll);
            // Captured after the base handler runs, so the saved Y reflects any repositioning done
            // on press. It is compared on mouse-up.
            _myCurrentPosition = this.ClientRectangle.Y; // Save this.ClientRectangle.Y just in case our position has changed; i.e. we've moved
        }

        public override void OnMouseUp(int x, int y)
        {
            base.OnMouseUp(x, y);
            // For example, if the item is pressed at Y 200 and the list scrolls so that it sits at
            // Y 140 on release, OnControlMoved is raised with 140. If it is still at 200, OnClick
            // is raised instead; exactly one of the two fires, and only when it has a subscriber.
            if (this.ClientRectangle.Y != _myCurrentPosition) // If our positions don't match, we've been moved as a result of a positioning Click or Flick
            {
                if (OnControlMoved != null)
                {
                    OnControlMoved(this, this.ClientRectangle.Y); // Notify user that we've been moved
                }
            }
            else // Else, if our positions match we've been clicked
            {
                if (OnClick != null)
                {
                    OnClick(this);
                }
            }
        }

        #endregion

        #region Renders and Paints

        /// <summary>
        /// The painter for this sense panel control.
        /// </summary>
        /// <param name="g">The <see cref="T:System.Drawing.Graphics" /> used to paint the on-screen representation of this Control.</param>
        public void Draw_HTCContactsStyle4(Graphics g)
        {
            #region Paint iThumbnails

            // The left thumbnail is anchored to the item's own left and top edges plus the margin.
            // On VGA with the item at Left 0 and Top 120, a 64×64 image is drawn at (10, 130) and
            // sized 64×64.
            if (_iThumbnailLeft != null)
            {
                // The image is drawn at its native size as reported by SenseImage.GetIImageSize;
                // there is no scaling to fit the row height.
                _iThumbnailLeftRectangle = new Rectangle(this.ClientRectangle.Left + (_isVGA() == true ? 10 : 5),
                                                         this.ClientRectangle.Top + (_isVGA() == true ? 10 : 5),
                                                         SenseImage.GetIImageSize(_iThumbnailLeft).Width,
                                                         SenseImage.GetIImageSize(_iThumbnailLeft).Height);

                _iThumbnailLeftMarginTB = (_isVGA() == true ? 10 : 5);
                _iThumbnailLeftMarginLR = (_isVGA() == true ? 10 : 5);

                IImage _iImage = _iThumbnailLeft;

                // Drawn through the alpha-channel path, so transparent pixels in the image let the
                // row background show through.
                GraphicsExtension.DrawImageAlphaChannel(g, _iImage,
                    new Rectangle(Convert.ToInt32(_iThumbnailLeftRectangle.Left),
                        Convert.ToInt32(_iThumbnailLeftRectangle.Top), _iThumbnailLeftRectangle.Width,
                        _iThumbnailLeftRectangle.Height));
            }

            // The right thumbnail is anchored to the screen's right edge rather than the item's.
            // With a 480-pixel-wide screen, a 64-pixel image and a VGA margin of 10, X = 480 − (64
            // + 10) = 406, and Y is ClientRectangle.Top + 10.
            if (_iThumbnailRight != null)
            {
                _iThumbnailRightRectangle = new Rectangle(
                  Screen.PrimaryScreen.Bounds.Width - (SenseImage.GetIImageSize(_iThumbnailRight).Width +
                                                       (_isVGA() == true ? 10 : 5)),
                  this.ClientRectangle.Top + (_isVGA() == true ? 10 : 5),
                  SenseImage.GetIImageSize(_iThumbnailRight).Width,
                  SenseImage.GetIImageSize(_iThumbnailRight).Height);

                _iThumbnailRightMarginTB = (_isVGA() == true ? 10 : 5);
                _iThumbnailRightMarginLR = (_isVGA() == true ? 10 : 5);

                IImage _iImage = _iThumbnailRight;

                GraphicsExtension.DrawImageAlphaChannel(g, _iImage,
                    new Rectangle(Convert.ToInt32(_iThumbnailRightRectangle.Left),
                        Convert.ToInt32(_iThumbnailRightRectangle.Top), _iThumbnailRightRectangle.Width,
                        _iThumbnailRightRectangle.Height));
            }

            #endregion

            #region PropertyTableValues

            // Tests only the three main texts for null. If all three are null, nothing further is
            // drawn, including any column-2 text. An empty string is not null, so it passes this
            // check and is skipped later by the per-string checks.
            if (_primaryText == null & _secondaryText == null & _footerText == null)
                return; // No text at all; i.e. header only

            // The four thumbnail combinations below are exhaustive and mutually exclusive. Each
            // copies the same rectangles from the PropertyTable, so text placement comes entirely
            // from the table regardless of which thumbnails are present.
            if (_iThumbnailLeft == null & _iThumbnailRight == null)
            // Both of the iThumbnails cannot be seen; i.e. no iThumbnails at all
            {
                // The comparison is against string.Empty only, so a null text still copies its
                // rectangle. A rectangle keeps its previous value only when its text is exactly
                // the empty string.
                if (_primaryColumn2Text != string.Empty)
                    _primaryColumn2TextRectangle = _propertyTableValues._primaryColumn2TextRectangle;
                if (_primaryText != string.Empty) _primaryTextRectangle = _propertyTableValues._primaryTextRectangle;
                if (_secondaryColumn2Text != string.Empty)
                    _secondaryColumn2TextRectangle = _propertyTableValues._secondaryColumn2TextRectangle;
                if (_secondaryText != string.Empty)
                    _secondaryTextRectangle = _propertyTableValues._secondaryTextRectangle;
                if (_footerColumn2Text != string.Empty)
                    _footerColumn2TextRectangle = _propertyTableValues._footerColumn2TextRectangle;
                if (_footerText != string.Empty) _footerTextRectangle = _propertyTableValues._footerTextRectangle;
            }

            if (_iThumbnailLeft != null & _iThumbnailRight != null) // Both of the iThumbnails are visible
            {
                if (_primaryColumn2Text != string.Empty)
                    _primaryColumn2TextRectangle = _propertyTableValues._primaryColumn2TextRectangle;
                if (_primaryText != string.Empty) _primaryTextRectangle = _propertyTableValues._primaryTextRectangle;
                if (_secondaryColumn2Text != string.Empty)
                    _secondaryColumn2TextRectangle = _propertyTableValues._secondaryColumn2TextRectangle;
                if (_secondaryText != string.Empty)
                    _secondaryTextRectangle = _propertyTableValues._secondaryTextRectangle;
                if (_footerColumn2Text != string.Empty)
                    _footerColumn2TextRectangle = _propertyTableValues._footerColumn2TextRectangle;
                if (_footerText != string.Empty) _footerTextRectangle = _propertyTableValues._footerTextRectangle;
            }

            if (_iThumbnailLeft != null & _iThumbnailRight == null)
            // The left iThumbnail is visible and the right iThumbnail is not visible
            {
                if (_primaryColumn2Text != string.Empty)
                    _primaryColumn2TextRectangle = _propertyTableValues._primaryColumn2TextRectangle;
                if (_primaryText != string.Empty) _primaryTextRectangle = _propertyTableValues._primaryTextRectangle;
                if (_secondaryColumn2Text != string.Empty)
                    _secondaryColumn2TextRectangle = _propertyTableValues._secondaryColumn2TextRectangle;
                if (_secondaryText != string.Empty)
                    _secondaryTextRectangle = _propertyTableValues._secondaryTextRectangle;
                if (_footerColumn2Text != string.Empty)
                    _footerColumn2TextRectangle = _propertyTableValues._footerColumn2TextRectangle;
                if (_footerText != string.Empty) _footerTextRectangle = _propertyTableValues._footerTextRectangle;
            }
            if (_iThumbnailLeft == null & _iThumbnailRight != null)
            // The left thumbnail is not visible and the right iThumbnail is visible
            {
                if (_primaryColumn2Text != string.Empty)
                    _primaryColumn2TextRectangle = _propertyTableValues._primaryColumn2TextRectangle;
                if (_primaryText != string.Empty) _primaryTextRectangle = _propertyTableValues._primaryTextRectangle;
                if (_secondaryColumn2Text != string.Empty)
                    _secondaryColumn2TextRectangle = _propertyTableValues._secondaryColumn2TextRectangle;
                if (_secondaryText != string.Empty)
                    _secondaryTextRectangle = _propertyTableValues._secondaryTextRectangle;
                if (_footerColumn2Text != string.Empty)
                    _footerColumn2TextRectangle = _propertyTableValues._footerColumn2TextRectangle;
                if (_footerText != string.Empty) _footerTextRectangle = _propertyTableValues._footerTextRectangle;
            }

            #endregion

            #region Paint Strings

            // Strings are drawn column 2 first, then the main text, row by row. Where rectangles
            // overlap, a later string paints over an earlier one.
            if (!string.IsNullOrEmpty(_primaryColumn2Text))
            {
                using (
                  Font _fontx = new Font(_primaryColumn2TextFontName, _primaryColumn2TextFontSize,
                                                       _primaryColumn2TextFontStyle))
                {
                    string _stringx = _primaryColumn2Text;

                    // The vertical position combines the item's top with the table offset. With
                    // the item at Top 120 and a table Top of 8, the text is drawn at Y 128, while
                    // X is taken unchanged from the table.
                    Rectangle _rectanglex = new Rectangle(_primaryColumn2TextRectangle.Left,
                                                          this.ClientRectangle.Top +
                                                          _primaryColumn2TextRectangle.Top,
                                                          _primaryColumn2TextRectangle.Width,
                                                          _primaryColumn2TextRectangle.Height);

                    // The font, brush and StringFormat are created for this one call and released
                    // by the using blocks on every draw. Only the horizontal Alignment is set on
                    // the format.
                    using (Brush _brushx = new SolidBrush(_primaryColumn2TextForeColor))
                    {
                        using (StringFormat _stringFormatx = new StringFormat())
                        {
                            _stringFormatx.Alignment = _primaryColumn2TextAlignment;
                            g.DrawString(_stringx, _fontx, _brushx, _rectanglex, _stringFormatx);
                        }
                    }
                }
            }

            // Same path as the column-2 text, using the primary font, colour and alignment; it is
            // skipped when the text is null or empty.
            if (!string.IsNullOrEmpty(_primaryText))
            {
                using (
                  Font _fontx = new Font(_primaryTextFontName, _primaryTextFontSize,
                                                       _primaryTextFontStyle))
                {
                    string _stringx = _primaryText;

                    Rectangle _rectanglex = new Rectangle(_primaryTextRectangle.Left,
                                                          this.ClientRectangle.Top + _primaryTextRectangle.Top,
                                                          _primaryTextRectangle.Width,
                                                          _primaryTextRectangle.Height);

                    using (Brush _brushx = new SolidBrush(_primaryTextForeColor))
                    {
                        using (StringFormat _stringFormatx = new StringFormat())
                        {
                            _stringFormatx.Alignment = _primaryTextAlignment;
                            g.DrawString(_stringx, _fontx, _brushx, _rectanglex, _stringFormatx);
                        }
                    }
                }
            }

            // The secondary row follows the same pattern, with its own rectangle offset from the
            // item's top.
            if (!string.IsNullOrEmpty(_secondaryColumn2Text))
            {
                using (
                  Font _fontx = new Font(_secondaryColumn2TextFontName, _secondaryColumn2TextFontSize,
                                                       _secondaryColumn2TextFontStyle))
                {
                    string _stringx = _secondaryColumn2Text;

                    Rectangle _rectanglex = new Rectangle(_secondaryColumn2TextRectangle.Left,
                                                          this.ClientRectangle.Top +
                                                          _secondaryColumn2TextRectangle.Top,
                                                          _secondaryColumn2TextRectangle.Width,
                                                          _secondaryColumn2TextRectangle.Height);

                    using (Brush _brushx = new SolidBrush(_secondaryColumn2TextForeColor))
                    {
                        using (StringFormat _stringFormatx = new StringFormat())
                        {
                            _stringFormatx.Alignment = _secondaryColumn2TextAlignment;
                            g.DrawString(_stringx, _fontx, _brushx, _rectanglex, _stringFormatx);
                        }
                    }
                }
            }

            // Drawn after the secondary column 2, so it paints over it wherever the two rectangles
            // overlap.
            if (!string.IsNullOrEmpty(_secondaryText))
            {
                using (
                  Font _fontx = new Font(_secondaryTextFontName, _secondaryTextFontSize,
                                                       _secondaryTextFontStyle))
                {
                    string _stringx = _secondaryText;

                    Rectangle _rectanglex = new Rectangle(_secondaryTextRectangle.Left,
                                                          this.ClientRectangle.Top + _secondaryTextRectangle.Top,
                                                          _secondaryTextRectangle.Width,
                                                          _secondaryTextRectangle.Height);

                    using (Brush _brushx = new SolidBrush(_secondaryTextForeColor))
                    {
                        using (StringFormat _stringFormatx = new StringFormat())
                        {
                            _stringFormatx.Alignment = _secondaryTextAlignment;
                            g.DrawString(_stringx, _fontx, _brushx, _rectanglex, _stringFormatx);
                        }
                    }
                }
            }

            // The footer row follows the same pattern; its font size defaults to 7, like the
            // secondary row.
            if (!string.IsNullOrEmpty(_footerColumn2Text))
            {
                using (
                  Font _fontx = new Font(_footerColumn2TextFontName, _footerColumn2TextFontSize,
                                                       _footerColumn2TextFontStyle))
                {
                    string _stringx = _footerColumn2Text;

                    Rectangle _rectanglex = new Rectangle(_footerColumn2TextRectangle.Left,
                                                          this.ClientRectangle.Top +
                                                          _footerColumn2TextRectangle.Top,
                                                          _footerColumn2TextRectangle.Width,
                                                          _footerColumn2TextRectangle.Height);

                    using (Brush _brushx = new SolidBrush(_footerColumn2TextForeColor))
                    {
                        using (StringFormat _stringFormatx = new StringFormat())
                        {
                            _stringFormatx.Alignment = _footerColumn2TextAlignment;
                            g.DrawString(_stringx, _fontx, _brushx, _rectanglex, _stringFormatx);
                        }
                    }
                }
            }

            // Last string drawn, so it sits on top of everything else painted in this item.
            if (!string.IsNullOrEmpty(_footerText))
            {
                using (
                  Font _fontx = new Font(_footerTextFontName, _footerTextFontSize,
                                                       _footerTextFontStyle))
                {
                    string _stringx = _footerText;

                    Rectangle _rectanglex = new Rectangle(_footerTextRectangle.Left,
                                                          this.ClientRectangle.Top + _footerTextRectangle.Top,
                                                          _footerTextRectangle.Width,
                                                          _footerTextRectangle.Height);

                    using (Brush _brushx = new SolidBrush(_footerTextForeColor))
                    {
                        using (StringFormat _stringFormatx = new StringFormat())
                        {
                            _stringFormatx.Alignment = _footerTextAlignment;
                            g.DrawString(_stringx, _fontx, _brushx, _rectanglex, _stringFormatx);
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Base rendering runs first, so this item's images and text are drawn over whatever the
        /// base class paints. Any exception from either call is discarded silently, which can leave
        /// the row partly drawn with no error surfaced.
        /// </summary>
        public override void OnRender(Graphics g)
        {
            try
            {
                base.OnRender(g);
                Draw_HTCContactsStyle4(g); // Render HTCContactsStyle4
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region "Strings-Section: Primary Text"

        /// <summary>
        /// Null and empty behave differently: if primary, secondary and footer are all null,
        /// drawing stops before any text is painted, whereas an empty string only skips this one
        /// string.
        /// </summary>
        public string PrimaryText
        {
            get { return _primaryText; }
            set { _primaryText = value; }
        }

        public bool PrimaryTextDotted
        {
            get { return _primaryTextDotted; }
            set { _primaryTextDotted = value; }
        }

        /// <summary>
        /// Passed straight to the Font constructor on each draw, so a name the platform cannot
        /// resolve fails at render time, where OnRender swallows the error.
        /// </summary>
        public string PrimaryTextFontName
        {
            get { return _primaryTextFontName; }
            set { _primaryTextFontName = value; }
        }

        /// <summary>
        /// Used as the em size for Font(string, float, FontStyle), which measures in points. It
        /// defaults to 9 for the primary row and 7 for the other rows.
        /// </summary>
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

        /// <summary>
        /// Applied as StringFormat.Alignment, so it positions the text horizontally within its
        /// rectangle; Near is the default for every string.
        /// </summary>
        public StringAlignment PrimaryTextAlignment
        {
            get { return _primaryTextAlignment; }
            set { _primaryTextAlignment = value; }
        }

        #endregion

        #region "Strings-Section: Primary Text Column 2"

        public string PrimaryColumn2Text
        {
            get { return _primaryColumn2Text; }
            set { _primaryColumn2Text = value; }
        }

        public string PrimaryColumn2TextFontName
        {
            get { return _primaryColumn2TextFontName; }
            set { _primaryColumn2TextFontName = value; }
        }

        public float PrimaryColumn2TextFontSize
        {
            get { return _primaryColumn2TextFontSize; }
            set { _primaryColumn2TextFontSize = value; }
        }

        public FontStyle PrimaryColumn2TextFontStyle
        {
            get { return _primaryColumn2TextFontStyle; }
            set { _primaryColumn2TextFontStyle = value; }
        }

        public Color PrimaryColumn2TextForeColor
        {
            get { return _primaryColumn2TextForeColor; }
            set { _primaryColumn2TextForeColor = value; }
        }

        public Color PrimaryColumn2TextBackColor
        {
            get { return _primaryColumn2TextBackColor; }
            set { _primaryColumn2TextBackColor = value; }
        }

        public StringAlignment PrimaryColumn2TextAlignment
        {
            get { return _primaryColumn2TextAlignment; }
            set { _primaryColumn2TextAlignment = value; }
        }

        /// <summary>
        /// Writes directly into the stored rectangle. Because Draw_HTCContactsStyle4 replaces the
        /// whole rectangle from the PropertyTable whenever this column's text is not exactly the
        /// empty string, the written width lasts only until the next draw in that case.
        /// </summary>
        public int PrimaryColumn2TextWidth
        {
            get { return _primaryColumn2TextRectangle.Width; }
            set
            {
                _primaryColumn2TextRectangle.Width = value;
            }
        }

        #endregion

        #region "Strings-Section: Secondary Text"

        /// <summary>
        /// Drawn only when it is non-empty and at least one of the primary, secondary or footer
        /// texts is non-null.
        /// </summary>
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

        #endregion

        #region "Strings-Section: Secondary Text Column 2"

        public string SecondaryColumn2Text
        {
            get { return _secondaryColumn2Text; }
            set { _secondaryColumn2Text = value; }
        }

        public string SecondaryColumn2TextFontName
        {
            get { return _secondaryColumn2TextFontName; }
            set { _secondaryColumn2TextFontName = value; }
        }

        public float SecondaryColumn2TextFontSize
        {
            get { return _secondaryColumn2TextFontSize; }
            set { _secondaryColumn2TextFontSize = value; }
        }

        public FontStyle SecondaryColumn2TextFontStyle
        {
            get { return _secondaryColumn2TextFontStyle; }
            set { _secondaryColumn2TextFontStyle = value; }
        }

        public Color SecondaryColumn2TextForeColor
        {
            get { return _secondaryColumn2TextForeColor; }
            set { _secondaryColumn2TextForeColor = value; }
        }

        public Color SecondaryColumn2TextBackColor
        {
            get { return _secondaryColumn2TextBackColor; }
            set { _secondaryColumn2TextBackColor = value; }
        }

        public StringAlignment SecondaryColumn2TextAlignment
        {
            get { return _secondaryColumn2TextAlignment; }
            set { _secondaryColumn2TextAlignment = value; }
        }

        /// <summary>
        /// Behaves like PrimaryColumn2TextWidth: the value is replaced by the table's rectangle at
        /// the next draw unless the column text is the empty string.
        /// </summary>
        public int SecondaryColumn2TextWidth
        {
            get { return _secondaryColumn2TextRectangle.Width; }
            set
            {
                _secondaryColumn2TextRectangle.Width = value;
            }
        }

        #endregion

        #region "Strings-Section: Footer Text"

        /// <summary>
        /// Its null check also counts toward the all-null test that suppresses every string in the
        /// row.
        /// </summary>
        public string FooterText
        {
            get { return _footerText; }
            set { _footerText = value; }
        }

        public string FooterTextFontName
        {
            get { return _footerTextFontName; }
            set { _footerTextFontName = value; }
        }

        public float FooterTextFontSize
        {
            get { return _footerTextFontSize; }
            set { _footerTextFontSize = value; }
        }

        public FontStyle FooterTextFontStyle
        {
            get { return _footerTextFontStyle; }
            set { _footerTextFontStyle = value; }
        }

        public Color FooterTextForeColor
        {
            get { return _footerTextForeColor; }
            set { _footerTextForeColor = value; }
        }

        public Color FooterTextBackColor
        {
            get { return _footerTextBackColor; }
            set { _footerTextBackColor = value; }
        }

        public StringAlignment FooterTextAlignment
        {
            get { return _footerTextAlignment; }
            set { _footerTextAlignment = value; }
        }

        #endregion

        #region "Strings-Section: Footer Text Column 2"

        public string FooterColumn2Text
        {
            get { return _footerColumn2Text; }
            set { _footerColumn2Text = value; }
        }

        public string FooterColumn2TextFontName
        {
            get { return _footerColumn2TextFontName; }
            set { _footerColumn2TextFontName = value; }
        }

        public float FooterColumn2TextFontSize
        {
            get { return _footerColumn2TextFontSize; }
            set { _footerColumn2TextFontSize = value; }
        }

        public FontStyle FooterColumn2TextFontStyle
        {
            get { return _footerColumn2TextFontStyle; }
            set { _footerColumn2TextFontStyle = value; }
        }

        public Color FooterColumn2TextForeColor
        {
            get { return _footerColumn2TextForeColor; }
            set { _footerColumn2TextForeColor = value; }
        }

        public Color FooterColumn2TextBackColor
        {
            get { return _footerColumn2TextBackColor; }
            set { _footerColumn2TextBackColor = value; }
        }

        public StringAlignment FooterColumn2TextAlignment
        {
            get { return _footerColumn2TextAlignment; }
            set { _footerColumn2TextAlignment = value; }
        }

        /// <summary>
        /// Same rule as the other column-width setters; the table rectangle takes precedence at
        /// draw time.
        /// </summary>
        public int FooterColumn2TextWidth
        {
            get { return _footerColumn2TextRectangle.Width; }
            set
            {
                _footerColumn2TextRectangle.Width = value;
            }
        }

        #endregion

        #region "Images-Section: Left and Right"

        /// <summary>
        /// Setting either image only stores it; the position and size are worked out at the next
        /// render from the image's own dimensions.
        /// </summary>
        public IImage iThumbnailLeft
        {
            get { return _iThumbnailLeft; }
            set { _iThumbnailLeft = value; }
        }

        public IImage iThumbnailRight
        {
            get { return _iThumbnailRight; }
            set { _iThumbnailRight = value; }
        }

        #endregion

        #region "Values-Tables: Container For Class PropertyTableValues

        /// <summary>
        /// Assigning a table resizes the item to the table's _size.Height before storing it, so the
        /// row height always follows the layout that supplies the text rectangles.
        /// </summary>
        public PropertyTableValues PropertyTable
        {
            get { return _propertyTableValues; }
            set
            {
                this.Height = value._size.Height;

                _propertyTableValues = value;
            }
        }

        #endregion

        #region "Statuses: LogLevel"

        /// <summary>
        /// Stored and returned only; nothing in this class reads it.
        /// </summary>
        public SenseLogsHandler.LogLevel LogLevel
        {
            get { return _logLevel; }
            set { _logLevel = value; }
        }

        #endregion
    }
}
