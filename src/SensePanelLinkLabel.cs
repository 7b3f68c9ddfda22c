/*
 * Draws a list row with an optional thumbnail image at each side and one or two lines of text, and
 * turns taps on it into events or a process launch. OnRender fills the background, then calls
 * Draw_HTCContactsStyle1. That method measures the thumbnails, picks one of four layouts by which
 * thumbnails are set, cuts each text to what fits and draws it. The same pass stores thumbnail
 * positions and sizes in fields that OnMouseUp reads for hit testing, so thumbnail taps can only
 * match after at least one render. OnMouseDown records the panel's vertical position so that
 * OnMouseUp can tell a moved panel from a tap.
 */
using System;
using StedySoft.SenseSDK;
using DrawingCE = StedySoft.SenseSDK.DrawingCE;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;

using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsCE.Forms;
using int16 = System.Int16;
using int32 = System.Int32;
using int64 = System.Int64;

namespace BriteLin
{
    /// <summary>
    /// Event data holding a single boolean. Its setter is internal, so outside this assembly the
    /// value can only be read after construction.
    /// </summary>
    public class PropertyChangeEventArgs : EventArgs
    {
        bool _value;
        public bool Value
        {
            get { return _value; }
            internal set { _value = value; }
        }

        public PropertyChangeEventArgs(bool   Value)
        {
            this.Value = Value;
        }
    }

    /// <summary>
    /// A Sense panel row whose layout state lives in private fields and is recomputed on every
    /// render. The public properties only store values and trigger no redraw of their own, so
    /// changes appear at the next OnRender.
    /// </summary>
    public class SensePanelLinkLabel : SensePanelBase, IDisposable
    {

        public delegate void OnClickEventHandler(object sender);
        /// <summary>
        /// Backing delegate for OnClick. OnMouseUp invokes it directly after a null check.
        /// </summary>
        private OnClickEventHandler _OnClickEvent;
        /// <summary>
        /// The custom accessors lock on the panel instance while adding or removing a handler, so
        /// concurrent subscriptions cannot lose one another's changes. Raising the event in
        /// OnMouseUp takes no lock.
        /// </summary>
        public event OnClickEventHandler OnClick
        {  
            add
            {
                lock (this)
                {
                    _OnClickEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _OnClickEvent -= value;
                }
            }
        }

        public delegate void OnClickiThumbnailLeftEventHandler(object sender);
        private OnClickiThumbnailLeftEventHandler _OnClickiThumbnailLeftEvent;
        /// <summary>
        /// Raised from OnMouseUp when the tap's horizontal position falls strictly inside the left
        /// thumbnail's last drawn span. OnClick has always fired first for the same tap.
        /// </summary>
        public event OnClickiThumbnailLeftEventHandler OnClickiThumbnailLeft
        {  
            add
            {
                lock (this)
                {
                    _OnClickiThumbnailLeftEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _OnClickiThumbnailLeftEvent -= value;
                }
            }
        }

        public delegate void OnClickiThumbnailRightEventHandler(object sender);
        private OnClickiThumbnailRightEventHandler _OnClickiThumbnailRightEvent;
        /// <summary>
        /// Raised from OnMouseUp when the tap's horizontal position falls strictly inside the right
        /// thumbnail's last drawn span, after OnClick and after any left thumbnail event for that
        /// tap.
        /// </summary>
        public event OnClickiThumbnailRightEventHandler OnClickiThumbnailRight
        {  
            add
            {
                lock (this)
                {
                    _OnClickiThumbnailRightEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _OnClickiThumbnailRightEvent -= value;
                }
            }
        }     

        /// <summary>
        /// The Y argument is the panel's ClientRectangle.Y at mouse-up, that is, its position after
        /// the move.
        /// </summary>
        public delegate void OnControlMovedEventHandler(object sender, int Y);
        private OnControlMovedEventHandler _OnControlMovedEvent;
        /// <summary>
        /// Raised instead of every click, thumbnail and launch action when the panel's vertical
        /// position changed between mouse-down and mouse-up. OnMouseUp returns right after raising
        /// it.
        /// </summary>
        public event OnControlMovedEventHandler OnControlMoved
        {  
            add
            {
                lock (this)
                {
                    _OnControlMovedEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _OnControlMovedEvent -= value;
                }
            }
        } 
        
        bool _disposed = false;

        string _name = null;
        /// <summary>
        /// Fill colour for the whole client rectangle in DrawContent. It starts as Color.Empty
        /// until BackColor is set.
        /// </summary>
        Color _backColor = Color.Empty;
        /// <summary>
        /// First text line. When it is null or empty nothing is drawn for it. When both it and the
        /// URL text are null, Draw_HTCContactsStyle1 stops after drawing the thumbnails.
        /// </summary>
        string _primaryText = null;
        string _primaryTextFontName = "Tahoma";
        /// <summary>
        /// Drawing uses this float as is, but every measurement call passes it through
        /// Convert.ToInt32. That conversion rounds halves to even, so 9.5 measures as 10 and 8.5
        /// measures as 8.
        /// </summary>
        float  _primaryTextFontSize = 9;
        FontStyle _primaryTextFontStyle = FontStyle.Regular;
        Color _primaryTextForeColor = Color.Black;
        Color _primaryTextBackColor = Color.Gray;
        StringAlignment _primaryTextAlignment = StringAlignment.Near;

        /// <summary>
        /// Second text line. It is also the FileName of the process that OnMouseUp starts. Any
        /// non-null value, even an empty one, switches layout to two half-height rows.
        /// </summary>
        string _urlTextText = null;
        string _urlTextTextFontName = "Tahoma";
        /// <summary>
        /// The second line defaults to a smaller size (7) than the primary line (9). Measurement
        /// rounds it the same way as the primary font size.
        /// </summary>
        float  _urlTextTextFontSize = 7;
        FontStyle _urlTextTextFontStyle = FontStyle.Regular;
        Color _urlTextTextForeColor = Color.Black;
        Color _urlTextTextBackColor = Color.Gray;
        StringAlignment _urlTextTextAlignment = StringAlignment.Near;

        /// <summary>
        /// Display copies of the two texts, rebuilt on each render. These, not the raw strings, are
        /// what DrawString receives, possibly cut short with "..." appended.
        /// </summary>
        string _primaryTextModified = null;
        string _urlTextTextModified = null;

        /// <summary>
        /// Number of characters that fit each layout box. The initial 24 is overwritten on each
        /// render before it is read.
        /// </summary>
        int _primaryTextCharsCount = 24;
        int _urlTextTextCharsCount = 24;

        /// <summary>
        /// Images drawn with alpha blending at the row's ends. Whether each one is null selects the
        /// layout branch in Draw_HTCContactsStyle1.
        /// </summary>
        Microsoft.Drawing.IImage _iThumbnailLeft = null;
        Microsoft.Drawing.IImage _iThumbnailRight = null;

        /// <summary>
        /// Element positions written during layout. Y values include ClientRectangle.Top; X values
        /// are not offset by ClientRectangle.Left. The thumbnail X values are also OnMouseUp's
        /// hit-test bounds and stay 0 until the first render.
        /// </summary>
        double _iThumbnailLeftLocationX = 0;
        double _iThumbnailLeftLocationY = 0;
        double _iThumbnailRightLocationX = 0;
        double _iThumbnailRightLocationY = 0;
        double _primaryTextLocationX = 0;
        double _primaryTextLocationY = 0;
        double _urlTextTextLocationX = 0;
        double _urlTextTextLocationY = 0;

        /// <summary>
        /// ClientRectangle.Y saved at mouse-down and compared at mouse-up to detect that the panel
        /// moved during the gesture.
        /// </summary>
        int _myCurrentPosition = 0;

        /// <summary>
        /// Thumbnail sizes come from SenseImage.GetIImageSize on each render and stay Size.Empty
        /// before that. Text sizes are the layout boxes, used both for measuring and as the
        /// DrawString rectangle.
        /// </summary>
        Size _iThumbnailLeftSize = Size.Empty;
        Size _iThumbnailRightSize = Size.Empty;
        Size _primaryTextSize = Size.Empty;
        Size _urlTextTextSize = Size.Empty;

        /// <summary>
        /// Thumbnail insets computed with the positions. For H=60 and a 48-pixel image, both left
        /// values are 6. The right top/bottom value is 6 and its side value is 3.0.
        /// </summary>
        double  _iThumbnailLeftMarginLR = 0;
        double  _iThumbnailLeftMarginTB = 0;
        double  _iThumbnailRightMarginLR = 0;
        double  _iThumbnailRightMarginTB = 0;

        /// <summary>
        /// Leaves every field at its initializer. An exception would be rethrown as a plain
        /// Exception carrying only the original message.
        /// </summary>
        public SensePanelLinkLabel()
        {
            try
            {
                
            }
            catch (Exception ex)
            {
                // Wrapping in a new Exception keeps the message but not the original exception
                // type or stack trace. The same pattern appears in each try block of this class.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Stores the given name in _name. Nothing else shown here reads that field.
        /// </summary>
        public SensePanelLinkLabel(string Name)
        {
            try
            {
                this._name = Name;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Steps run in a fixed order: set the disposed flag, suppress finalization, then let
        /// SensePanelBase dispose its own state. Any failure is rethrown as a plain Exception with
        /// the same message.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                this._dispose(true);
                GC.SuppressFinalize(this);
                base.Dispose();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Only sets _disposed. The disposing argument is not consulted.
        /// </summary>
        private void _dispose(bool disposing)
        {
            try
            {
                this._disposed = true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #region PRIVATE FUNCTIONS


        /// <summary>
        /// Reads the Sense SDK's ScreenIsVGA flag on every call. Layout uses it, alongside
        /// ClassGlobalClass.IsVga(), to choose 10-pixel insets on VGA screens and 5 otherwise.
        /// </summary>
        private bool _isVGA()
        {
            try
            {
                return StedySoft.SenseSDK.DrawingCE.Resolution.ScreenIsVGA;
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// The base handler runs first. Then the panel's current vertical position is saved for the
        /// comparison in OnMouseUp.
        /// </summary>
        public override void OnMouseDown(int x, int y, ref bool cancelScroll)
        {
            base.OnMouseDown(x, y, ref cancelScroll);
            // If the list scrolls this row between press and release, its ClientRectangle.Y at
            // release differs from this value. OnMouseUp then treats the gesture as a move rather
            // than a tap.
            this._myCurrentPosition = this.ClientRectangle.Y;
        }

        /// <summary>
        /// Handles release in a fixed order. A moved panel raises only OnControlMoved. Otherwise
        /// OnClick fires, then the left and right thumbnail hit tests run, then the URL text is
        /// launched if it is non-null. Several of these can happen on one tap.
        /// </summary>
        public override void OnMouseUp(int x, int y)
        {
            base.OnMouseUp(x, y);
            
            // Any vertical change, even one pixel, counts as a move. For example, pressed at Y=120
            // and released at Y=118 raises OnControlMoved with 118, and no click is reported.
            if (this.ClientRectangle.Y != this._myCurrentPosition)
            {
                if (this._OnControlMovedEvent != null)
                {
                    this._OnControlMovedEvent(this, this.ClientRectangle.Y);
                }

                return;
            }

            // OnClick fires for every release that was not a move, wherever on the row it landed,
            // including taps on a thumbnail.
            if (this._OnClickEvent != null)
            {
                this._OnClickEvent(this);
            }            

            // The hit test reads Control.MousePosition instead of the x and y parameters and
            // subtracts the panel's ClientRectangle origin. Only the horizontal offset m_X is used
            // below.
            Point m_p = Control.MousePosition;
            int m_X = m_p.X - this.ClientRectangle.X;
            int m_Y = m_p.Y - this.ClientRectangle.Y;

            // Bounds are the left thumbnail's X and width from the last render, with both edges
            // excluded. With X=6 and width 48, m_X must be 7 through 53. Before any render the
            // span is 0 to 0 and nothing matches.
            if (this._iThumbnailLeft != null)
            {
                if ((m_X > Convert.ToInt32(this._iThumbnailLeftLocationX)) && (m_X < Convert.ToInt32(this._iThumbnailLeftLocationX) + this._iThumbnailLeftSize.Width))
                {
                    if (this._OnClickiThumbnailLeftEvent != null)
                    {
                        this._OnClickiThumbnailLeftEvent(this);
                    }
                }
            }

            // Same strict test against the right thumbnail. With X=426 and width 48, m_X must be
            // 427 through 473. The vertical position of the tap is not checked.
            if (this._iThumbnailRight != null)
            {
                if ((m_X > Convert.ToInt32(this._iThumbnailRightLocationX)) && (m_X < Convert.ToInt32(this._iThumbnailRightLocationX) + this._iThumbnailRightSize.Width))
                {
                    if (this._OnClickiThumbnailRightEvent != null)
                    {
                        this._OnClickiThumbnailRightEvent(this);
                    }
                }
            }
            // Any non-null URL text is used as the process FileName and started on the same tap,
            // after the click and thumbnail events. Disposing the Process object right after Start
            // releases only this object, not the started program.
            if (this._urlTextText != null)
            {
                System.Diagnostics.Process p = new Process();
                p.StartInfo.FileName=_urlTextText;
                p.Start();
                p.Dispose();
            }
        }

        /// <summary>
        /// Fills the full client rectangle with BackColor. OnRender calls this before the
        /// thumbnails and text so they are painted on top of it.
        /// </summary>
        public void DrawContent(Graphics g)
        {
            Rectangle __Rectangle = new Rectangle(
                                                    this.ClientRectangle.Left,
                                                    this.ClientRectangle.Top,
                                                    this.ClientRectangle.Width,
                                                    this.ClientRectangle.Height
                                                 );

            this.DrawBackColor(this._backColor, __Rectangle, g);
        }

        /// <summary>
        /// A new brush is created and disposed on each call. Only the given rectangle is painted.
        /// </summary>
        public void DrawBackColor(Color __BackColor, Rectangle __Rectangle, Graphics g)
        {
            using (SolidBrush p_bg_brush = new SolidBrush(__BackColor))
                g.FillRectangle(p_bg_brush, __Rectangle);
        }

        /// <summary>
        /// Performs layout and painting together. It draws each thumbnail and stores its size and
        /// position, then returns early if both texts are null. Otherwise it sizes and places the
        /// texts in one of four branches chosen by which thumbnails exist, truncates each text to
        /// fit its box, and draws it.
        /// </summary>
        public void Draw_HTCContactsStyle1(Graphics g)
        {          
            //iThumbnailLeft
            if (this._iThumbnailLeft!=null)
            {
                //Set its size
                this._iThumbnailLeftSize = DrawingCE.SenseAPIs.SenseImage.GetIImageSize(this._iThumbnailLeft);

                // Height and image height are ints, so this is integer division, and the same
                // vertical gap is used as the left inset. For H=60 and a 48-pixel image, X=6 and
                // Y=Top+6. For H=61, (61-48)/2 is still 6.
                this._iThumbnailLeftLocationX = ((this.ClientRectangle.Height - this._iThumbnailLeftSize.Height) / 2);
                this._iThumbnailLeftLocationY = this.ClientRectangle.Top + ((this.ClientRectangle.Height - this._iThumbnailLeftSize.Height) / 2);
                // Both left margins equal that vertical gap; in the H=60 example, 6 each.
                this._iThumbnailLeftMarginTB = ((this.ClientRectangle.Height - this._iThumbnailLeftSize.Height) / 2);
                this._iThumbnailLeftMarginLR = ((this.ClientRectangle.Height - this._iThumbnailLeftSize.Height) / 2);

                Microsoft.Drawing.IImage m_IImage = this._iThumbnailLeft;

                Microsoft.Drawing.GraphicsExtension.DrawImageAlphaChannel(
                                                                          g, 
                                                                          m_IImage, 
                                                                          new Rectangle(
                                                                                         Convert.ToInt32(this._iThumbnailLeftLocationX),
                                                                                         Convert.ToInt32(this._iThumbnailLeftLocationY), 
                                                                                         this._iThumbnailLeftSize.Width, 
                                                                                         this._iThumbnailLeftSize.Height
                                                                                       )
                                                                         );
            }

            if (this._iThumbnailRight != null)
            {
                //Set its size
                this._iThumbnailRightSize = DrawingCE.SenseAPIs.SenseImage.GetIImageSize(this._iThumbnailRight);

                // The image's right edge is placed one vertical gap from the primary screen's
                // right edge, not the panel's. For screen width 480, image width 48 and H=60:
                // 480-(48+6)=426.
                this._iThumbnailRightLocationX = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 
                                                (
                                                    this._iThumbnailRightSize.Width + 
                                                    (
                                                        (this.ClientRectangle.Height - this._iThumbnailRightSize.Height) / 2)
                                                );
                this._iThumbnailRightLocationY = this.ClientRectangle.Top + ((this.ClientRectangle.Height - this._iThumbnailRightSize.Height) / 2);
                this._iThumbnailRightMarginTB = ((this.ClientRectangle.Height - this._iThumbnailRightSize.Height) / 2);
                // Divides a double, so the side margin is exactly half the vertical gap, 3.0 when
                // the gap is 6.
                this._iThumbnailRightMarginLR = (this._iThumbnailRightMarginTB / 2);

                Microsoft.Drawing.IImage m_IImage = this._iThumbnailRight;

                Microsoft.Drawing.GraphicsExtension.DrawImageAlphaChannel(
                                                                          g, 
                                                                          m_IImage, 
                                                                          new Rectangle(
                                                                                         Convert.ToInt32(this._iThumbnailRightLocationX),
                                                                                         Convert.ToInt32(this._iThumbnailRightLocationY), 
                                                                                         this._iThumbnailRightSize.Width, 
                                                                                         this._iThumbnailRightSize.Height
                                                                                       )
                                                                         );
            }

            // Both thumbnails are already drawn at this point, so a row with images but no text
            // still shows them.
            if ((this._primaryText == null) && (this._urlTextText == null))
                return;
            //Calculate positions
            if ((this._iThumbnailLeft == null) && (this._iThumbnailRight == null))
            {

                // No thumbnails and no URL text: the primary text gets one row centred in the
                // panel. If the primary text is empty, no size or position is updated here.
                if (this._urlTextText == null)
                {
                    //  Primary Text
                    if (!string.IsNullOrEmpty(this._primaryText))
                    {
                        // Width is the screen width minus 20 on VGA or 10 otherwise, for example
                        // 480-20=460. Height is the measured height of at most the first ten
                        // characters; Math.Min keeps Substring valid for short strings such as
                        // "Hi".
                        this._primaryTextSize = new Size(
                                                        Screen.PrimaryScreen.Bounds.Width - (ClassGlobalClass.IsVga() == true ? 20 : 10),
                                                        DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                                     this._primaryText.Substring(0, Math.Min(10, this._primaryText.Length)),
                                                                                                                     this._primaryTextFontName,
                                                                                                                     Convert.ToInt32(this._primaryTextFontSize),
                                                                                                                     this._primaryTextFontStyle,
                                                                                                                     new Size(Screen.PrimaryScreen.Bounds.Width - (ClassGlobalClass.IsVga() == true ? 10 : 5), 
                                                                                                                              this.ClientRectangle.Height)
                                                                                                                    )
                                                        );

                        this._primaryTextLocationX = (_isVGA() == true ? 10 : 5);
                        // Centres the measured box vertically. For H=60 and a measured height of
                        // 14: Top+30-7, so Top+23.
                        this._primaryTextLocationY = this.ClientRectangle.Top + 
                                                     ((this.ClientRectangle.Height) / 2) - 
                                                     (this._primaryTextSize.Height / 2);
                    }
                }
                else
                {
                    //  Primary Text
                    if (!string.IsNullOrEmpty(this._primaryText))
                    {
                       // Two-row layout without thumbnails: the primary text box takes the top
                       // half of the panel, 30 pixels tall when H=60.
                       this._primaryTextSize = new Size(Screen.PrimaryScreen.Bounds.Width - (ClassGlobalClass.IsVga() == true ? 20 : 10),
                                                       Convert.ToInt32(this.ClientRectangle.Height / 2));

                        this._primaryTextLocationX = (_isVGA() == true ? 10 : 5);
                        // Centres on the middle of the top half. For H=60 the quarter point is
                        // 60/2/2=15, so a measured height of 12 gives Top+15-6, that is Top+9.
                        this._primaryTextLocationY = this.ClientRectangle.Top + 
                                                      ((this.ClientRectangle.Height / 2) / 2) - 
                                                      (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                                    this._primaryText.Substring(0, Math.Min(10, this._primaryText.Length)),
                                                                                                                    this._primaryTextFontName,
                                                                                                                    Convert.ToInt32(this._primaryTextFontSize),
                                                                                                                    this._primaryTextFontStyle,
                                                                                                                    new Size(this._primaryTextSize.Width, this._primaryTextSize.Height)
                                                                                                                  ) / 2);
                   }

                    // URL Text
                    if (!string.IsNullOrEmpty(this._urlTextText))
                    {
                        // The URL text box has the same width as the primary text and the bottom
                        // half of the height.
                        this._urlTextTextSize = new Size(
                                                        Screen.PrimaryScreen.Bounds.Width - (ClassGlobalClass.IsVga() == true ? 20 : 10),
                                                        Convert.ToInt32(this.ClientRectangle.Height / 2));

                        this._urlTextTextLocationX = (_isVGA() == true ? 10 : 5);
                        // Centres on the middle of the bottom half. For H=60 and a measured height
                        // of 12: Top+30+15-6, that is Top+39.
                        this._urlTextTextLocationY = this.ClientRectangle.Top +
                                                     (ClientRectangle.Height / 2) + 
                                                     ((this.ClientRectangle.Height / 2) / 2) - 
                                                     (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                                   this._urlTextText.Substring(0, Math.Min(10, this._urlTextText.Length)),
                                                                                                                   this._urlTextTextFontName,
                                                                                                                   Convert.ToInt32(this._urlTextTextFontSize),
                                                                                                                   this._urlTextTextFontStyle,
                                                                                                                   new Size(this._urlTextTextSize.Width, this._urlTextTextSize.Height)
                                                                                                                 ) / 2);
                    }
                }
            }

            // Both thumbnails present: the texts sit in the gap between the two images.
            if ((this._iThumbnailLeft != null) && (this._iThumbnailRight != null))
            {
                if (this._urlTextText == null)
                {
                    //  Primary Text
                    if (!string.IsNullOrEmpty(this._primaryText))
                    {
                        // The last term equals twice the right image's inset. With screen 480,
                        // both images 48 wide and insets 6: 480-12-48-48-12 gives a width of 360.
                        this._primaryTextSize = new Size(
                                                            Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - 
                                                                            (this._iThumbnailLeftLocationX * 2) -
                                                                            (this._iThumbnailLeftSize.Width) -
                                                                            (this._iThumbnailRightSize.Width) -
                                                                            ((Screen.PrimaryScreen.Bounds.Width - this._iThumbnailRightLocationX - this._iThumbnailRightSize.Width) * 2)
                                                                            ),
                                                                            ClientRectangle.Height
                                                        );

                        // Text starts just right of the left image, plus 10 or 5. In the same
                        // example, 6+48+10=64 on VGA.
                        this._primaryTextLocationX = this._iThumbnailLeftLocationX + this._iThumbnailLeftSize.Width + (ClassGlobalClass.IsVga() == true ? 10 : 5);
                        // Single row, centred. Unlike the no-thumbnail case, the box height stays
                        // the full panel height, and only the position is shifted by half the
                        // measured height.
                        this._primaryTextLocationY = this.ClientRectangle.Top + 
                                                     (this.ClientRectangle.Height / 2) - 
                                                     (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                            this._primaryText.Substring(0, Math.Min(10, this._primaryText.Length)),
                                                                                                            this._primaryTextFontName,
                                                                                                            Convert.ToInt32(this._primaryTextFontSize),
                                                                                                            this._primaryTextFontStyle,
                                                                                                            new Size(this._primaryTextSize.Width, this._primaryTextSize.Height)
                                                                                                          ) / 2);
                    }
                }
                else
                {
                    //  Primary Text
                    if (!string.IsNullOrEmpty(this._primaryText))
                    {
                        // Same width as the one-row case, but the height is halved because URL
                        // text shares the row.
                        this._primaryTextSize = new Size(
                                                            Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - 
                                                                            (this._iThumbnailLeftLocationX * 2) -
                                                                            (this._iThumbnailLeftSize.Width) -
                                                                            (this._iThumbnailRightSize.Width) -
                                                                            ((Screen.PrimaryScreen.Bounds.Width - this._iThumbnailRightLocationX - this._iThumbnailRightSize.Width) * 2)
                                                                            ),
                                                                            Convert.ToInt32(this.ClientRectangle.Height / 2)
                                                        );

                        this._primaryTextLocationX = this._iThumbnailLeftLocationX + this._iThumbnailLeftSize.Width + (ClassGlobalClass.IsVga() == true ? 10 : 5);
                        this._primaryTextLocationY = this.ClientRectangle.Top +
                                                     ((this.ClientRectangle.Height / 2) / 2) - 
                                                     (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                            this._primaryText.Substring(0, Math.Min(10, this._primaryText.Length)),
                                                                                                            this._primaryTextFontName,
                                                                                                            Convert.ToInt32(this._primaryTextFontSize),
                                                                                                            this._primaryTextFontStyle,
                                                                                                            new Size(this._primaryTextSize.Width, this._primaryTextSize.Height)
                                                                                                          ) / 2);
                    }

                    // URL Text
                    if (!string.IsNullOrEmpty(this._urlTextText))
                    {
                            // The URL box gets the same width and left edge as the primary text,
                            // placed in the bottom half.
                            this._urlTextTextSize = new Size(
                                                                Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - 
                                                                                (this._iThumbnailLeftLocationX * 2) -
                                                                                (this._iThumbnailLeftSize.Width) -
                                                                                (this._iThumbnailRightSize.Width) -
                                                                                ((Screen.PrimaryScreen.Bounds.Width - this._iThumbnailRightLocationX - this._iThumbnailRightSize.Width) * 2)
                                                                                ),
                                                                                Convert.ToInt32(this.ClientRectangle.Height / 2)
                                                            );

                        this._urlTextTextLocationX = this._iThumbnailLeftLocationX + this._iThumbnailLeftSize.Width + (ClassGlobalClass.IsVga() == true ? 10 : 5);
                        this._urlTextTextLocationY = this.ClientRectangle.Top +
                                                     (this.ClientRectangle.Height / 2) +
                                                     ((this.ClientRectangle.Height / 2) / 2) -
                                                     (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                            this._urlTextText.Substring(0, Math.Min(10, this._urlTextText.Length)),
                                                                                                            this._urlTextTextFontName,
                                                                                                            Convert.ToInt32(this._urlTextTextFontSize),
                                                                                                            this._urlTextTextFontStyle,
                                                                                                            new Size(this._urlTextTextSize.Width, this._urlTextTextSize.Height)
                                                                                                          ) / 2);
                    }
                }
            }

            // Left thumbnail only: the right-hand space is bounded by the screen edge minus a
            // fixed 10 pixels, since both arms of the ternary give 10.
            if ((this._iThumbnailLeft!=null)&&(this._iThumbnailRight==null))
            {
                    if (this._urlTextText == null)
                    {
                        //  Primary Text
                        if (!string.IsNullOrEmpty(this._primaryText))
                        {
                            // With screen 480, X=6 and a 48-pixel image: 480-6-48-10 gives a width
                            // of 416.
                            this._primaryTextSize = new Size(
                                                                Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - 
                                                                                (this._iThumbnailLeftLocationX) -
                                                                                (this._iThumbnailLeftSize.Width) -
                                                                                (this._isVGA() == true ? 10 : 10)
                                                                                ),
                                                                                Convert.ToInt32(this.ClientRectangle.Height)
                                                            );

                            this._primaryTextLocationX = this._iThumbnailLeftLocationX + this._iThumbnailLeftSize.Width + (ClassGlobalClass.IsVga() == true ? 10 : 5);
                            this._primaryTextLocationY = this.ClientRectangle.Top + 
                                                         (this.ClientRectangle.Height / 2) -
                                                         (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                                       this._primaryText.Substring(0, Math.Min(10, this._primaryText.Length)),
                                                                                                                       this._primaryTextFontName,
                                                                                                                       Convert.ToInt32(this._primaryTextFontSize),
                                                                                                                       this._primaryTextFontStyle,
                                                                                                                       new Size(this._primaryTextSize.Width, this._primaryTextSize.Height)
                                                                                                                    ) / 2);
                        }
                    }
                    else
                    {
                        //  Primary Text
                        if (!string.IsNullOrEmpty(this._primaryText))
                        {
                            // Same width formula as the one-row left-only case, with half the
                            // panel height.
                            this._primaryTextSize = new Size(
                                                            Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - 
                                                                            (this._iThumbnailLeftLocationX) -
                                                                            (this._iThumbnailLeftSize.Width) -
                                                                            (ClassGlobalClass.IsVga() == true ? 10 : 10)
                                                                           ),
                                                        Convert.ToInt32(this.ClientRectangle.Height / 2)
                                                        );

                            this._primaryTextLocationX = this._iThumbnailLeftLocationX + this._iThumbnailLeftSize.Width + (ClassGlobalClass.IsVga() == true ? 10 : 5);
                            this._primaryTextLocationY = this.ClientRectangle.Top +
                                                         ((this.ClientRectangle.Height / 2) / 2) - 
                                                         (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                            this._primaryText.Substring(0, Math.Min(10, this._primaryText.Length)),
                                                                                                            this._primaryTextFontName,
                                                                                                            Convert.ToInt32(this._primaryTextFontSize),
                                                                                                            this._primaryTextFontStyle,
                                                                                                            new Size(this._primaryTextSize.Width, this._primaryTextSize.Height)
                                                                                                          ) / 2);
                           }

                        // URL Text
                        if (!string.IsNullOrEmpty(this._urlTextText))
                        {
                            // This width subtracts the left inset twice and uses a 10 or 5 pixel
                            // end gap. In the same example on VGA it is 480-12-48-10=410, narrower
                            // than the primary box above it.
                            this._urlTextTextSize = new Size(
                                                              Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - 
                                                                            (this._iThumbnailLeftLocationX * 2) -
                                                                            (this._iThumbnailLeftSize.Width) -
                                                                            (ClassGlobalClass.IsVga() == true ? 10 : 5)
                                                                            ),
                                                            Convert.ToInt32(this.ClientRectangle.Height / 2)
                                                        );

                            this._urlTextTextLocationX = this._iThumbnailLeftLocationX + this._iThumbnailLeftSize.Width + (ClassGlobalClass.IsVga() == true ? 10 : 5);
                            this._urlTextTextLocationY = this.ClientRectangle.Top + 
                                                         (ClientRectangle.Height / 2) +
                                                         ((this.ClientRectangle.Height / 2) / 2) -
                                                         (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                                     this._urlTextText.Substring(0, Math.Min(10, this._urlTextText.Length)),
                                                                                                                     this._urlTextTextFontName,
                                                                                                                     Convert.ToInt32(this._urlTextTextFontSize),
                                                                                                                     this._urlTextTextFontStyle,
                                                                                                                     new Size(this._urlTextTextSize.Width, this._urlTextTextSize.Height)
                                                                                                                    ) / 2);
                        }
                    }
                }

            // Right thumbnail only: the text runs from the left edge up to the right image and its
            // inset.
            if ((this._iThumbnailLeft==null)&&(this._iThumbnailRight!=null))
            {
                if (this._urlTextText == null)
                {
                    //  Primary Text
                    if (!string.IsNullOrEmpty(this._primaryText))
                    {
                        // With screen 480, a 48-pixel image and a 6-pixel inset on VGA:
                        // 480-48-12-10 gives a width of 410.
                        this._primaryTextSize = new Size(
                                                            Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - 
                                                                            (this._iThumbnailRightSize.Width) -
                                                                            ((Screen.PrimaryScreen.Bounds.Width - this._iThumbnailRightLocationX - this._iThumbnailRightSize.Width) * 2) -
                                                                            (ClassGlobalClass.IsVga() == true ? 10 : 5)
                                                                            ),
                                                                            ClientRectangle.Height
                                                        );

                        // X is built from the left thumbnail fields, which keep their last
                        // computed values: 0 and Size.Empty unless a left image was drawn in an
                        // earlier render. With no earlier left image, X is 10 or 5.
                        this._primaryTextLocationX = this._iThumbnailLeftLocationX + this._iThumbnailLeftSize.Width + (ClassGlobalClass.IsVga() == true ? 10 : 5);
                        this._primaryTextLocationY = ClientRectangle.Top + 
                                                     (ClientRectangle.Height / 2) - 
                                                     (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                            this._primaryText.Substring(0, Math.Min(10, this._primaryText.Length)),
                                                                                                            this._primaryTextFontName,
                                                                                                            Convert.ToInt32(this._primaryTextFontSize),
                                                                                                            this._primaryTextFontStyle,
                                                                                                            new Size(this._primaryTextSize.Width, this._primaryTextSize.Height)
                                                                                                          ) / 2);
                    }
                }
                else
                {
                    //  Primary Text
                    if (!string.IsNullOrEmpty(this._primaryText))
                    {
                        // Width matches the one-row right-only case, with half the panel height
                        // for the top row.
                        this._primaryTextSize = new Size(
                                                            Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - 
                                                                            (this._iThumbnailRightSize.Width) -
                                                                            ((Screen.PrimaryScreen.Bounds.Width - this._iThumbnailRightLocationX - this._iThumbnailRightSize.Width) * 2) -
                                                                            (ClassGlobalClass.IsVga() == true ? 10 : 5)
                                                                            ),
                                                        Convert.ToInt32(this.ClientRectangle.Height / 2)
                                                        );

                        this._primaryTextLocationX = this._iThumbnailLeftLocationX + this._iThumbnailLeftSize.Width + (ClassGlobalClass.IsVga() == true ? 10 : 5);
                        this._primaryTextLocationY = this.ClientRectangle.Top + 
                                                     (ClientRectangle.Height / 2 / 2) - 
                                                     (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                            this._primaryText.Substring(0, Math.Min(10, this._primaryText.Length)),
                                                                                                            this._primaryTextFontName,
                                                                                                            Convert.ToInt32(this._primaryTextFontSize),
                                                                                                            this._primaryTextFontStyle,
                                                                                                            new Size(this._primaryTextSize.Width, this._primaryTextSize.Height)
                                                                                                          ) / 2);
                    }

                    // URL Text
                    if (!string.IsNullOrEmpty(this._urlTextText))
                    {
                        // No end gap is subtracted here, so with the same numbers the URL box is
                        // 480-48-12=420 wide, 10 more than the primary box.
                        this._urlTextTextSize = new Size(
                                                            Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width - 
                                                                            (this._iThumbnailRightSize.Width) -
                                                                            ((Screen.PrimaryScreen.Bounds.Width - this._iThumbnailRightLocationX - this._iThumbnailRightSize.Width) * 2)
                                                                            ),
                                                        Convert.ToInt32(this.ClientRectangle.Height /2)
                                                        );

                        this._urlTextTextLocationX = this._iThumbnailLeftLocationX + this._iThumbnailLeftSize.Width + (ClassGlobalClass.IsVga() == true ? 10 : 5);
                        this._urlTextTextLocationY = this.ClientRectangle.Top + 
                                                     (ClientRectangle.Height / 2) + 
                                                    ((this.ClientRectangle.Height / 2) / 2) - 
                                                    (DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateStringHeight(
                                                                                                            this._urlTextText.Substring(0, Math.Min(10, this._urlTextText.Length)),
                                                                                                            this._urlTextTextFontName,
                                                                                                            Convert.ToInt32(this._urlTextTextFontSize),
                                                                                                            this._urlTextTextFontStyle,
                                                                                                            new Size(this._urlTextTextSize.Width, this._urlTextTextSize.Height)
                                                                                                          ) / 2);
                    }
                }
            }

            // Truncation uses the box from whichever branch ran above. The same Graphics object is
            // passed so the count reflects the real device.
            if (!string.IsNullOrEmpty(this._primaryText))
            {
                this._primaryTextCharsCount = DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateCharactersCanFit(
                                                                                                        this._primaryText,
                                                                                                        this._primaryTextFontName,
                                                                                                        Convert.ToInt32(this._primaryTextFontSize),
                                                                                                        this._primaryTextFontStyle,
                                                                                                        new Size(this._primaryTextSize.Width,this._primaryTextSize.Height),
                                                                                                        g
                                                                                                            );

                // When the count is smaller than the length, the first count characters are kept
                // and "..." is appended. With a count of 20, a 30-character text is drawn as 23
                // characters.
                if (this._primaryText.Length > this._primaryTextCharsCount)
                    this._primaryTextModified = this._primaryText.Substring(0, this._primaryTextCharsCount) + "...";
                else
                    this._primaryTextModified = this._primaryText;    
            }

            // The URL text is shortened the same way. This affects only what is drawn; OnMouseUp
            // still launches the full string.
            if (!string.IsNullOrEmpty(this._urlTextText))
            {
                this._urlTextTextCharsCount = DrawingCEEx.SenseAPIsEx.SenseStrings.CalculateCharactersCanFit(
                                                                                                        this._urlTextText,
                                                                                                        this._urlTextTextFontName,
                                                                                                        Convert.ToInt32(this._urlTextTextFontSize),
                                                                                                        this._urlTextTextFontStyle,
                                                                                                        new Size(this._urlTextTextSize.Width,this._urlTextTextSize.Height),
                                                                                                        g
                                                                                                            );

                if (this._urlTextText.Length > this._urlTextTextCharsCount)
                    this._urlTextTextModified = this._urlTextText.Substring(0, this._urlTextTextCharsCount) + "...";
                else
                    this._urlTextTextModified = this._urlTextText;
            }
            
            //  Draw Primary Text
            if (!string.IsNullOrEmpty(this._primaryText))
            {
                // Font, brush and format are created per render and disposed by the using blocks.
                // The font uses the exact float size, unlike the rounded size used for measuring.
                using (Font f = new Font(this._primaryTextFontName, this._primaryTextFontSize, this._primaryTextFontStyle))
                using (Brush b = new SolidBrush(this._primaryTextForeColor))
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = this._primaryTextAlignment;
                    // The rectangle bounds the text. Alignment moves it horizontally inside the
                    // box computed during layout.
                    g.DrawString(this._primaryTextModified, f, b, new Rectangle(
                                                                                    Convert.ToInt32(this._primaryTextLocationX), 
                                                                                    Convert.ToInt32(this._primaryTextLocationY), 
                                                                                    this._primaryTextSize.Width,
                                                                                    this._primaryTextSize.Height
                                                                               ), 
                                                                               sf
                                                                    );
                }
            }

            //  Draw URL Text
            if (!string.IsNullOrEmpty(this._urlTextText))
            {
                // The URL line is drawn with its own font, colour and alignment, using the same
                // per-render disposal.
                using (Font f = new Font(this._urlTextTextFontName, this._urlTextTextFontSize, this._urlTextTextFontStyle))
                using (Brush b = new SolidBrush(this._urlTextTextForeColor))
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = this._urlTextTextAlignment;
                    g.DrawString(this._urlTextTextModified, f, b, new Rectangle(
                                                                                    Convert.ToInt32(this._urlTextTextLocationX), 
                                                                                    Convert.ToInt32(this._urlTextTextLocationY), 
                                                                                    this._urlTextTextSize.Width,
                                                                                    this._urlTextTextSize.Height
                                                                               ), 
                                                                               sf
                                                                    );
                }
            }       
        }

        /// <summary>
        /// The base render runs first, then the background fill, then thumbnails and text.
        /// Reversing the last two would paint the background over the content.
        /// </summary>
        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            this.DrawContent(g);

            this.Draw_HTCContactsStyle1(g);
        }

///PUBLIC FUNCTIONS & PROPERTIES & EVENTS

        public Color BackColor
        {
            // Fill colour used by DrawContent. It is only stored here and applied on the next
            // render.
            get { return _backColor; }
            set { _backColor = value; }
        }

        /// <summary>
        /// Null or empty hides the line. Changing it re-runs truncation at the next render.
        /// </summary>
        public string PrimaryText
        {
            get { return _primaryText; }
            set { _primaryText = value; }           
        }

        /// <summary>
        /// Passed to Font and to both measuring calls, so it affects the layout height as well as
        /// the drawn glyphs.
        /// </summary>
        public string PrimaryTextFontName
        {
            get { return _primaryTextFontName; }
            set { _primaryTextFontName = value; }
        }

        /// <summary>
        /// Both the box height and the truncation count depend on this size, after the rounding
        /// described at the field.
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

        /// <summary>
        /// Colour of the brush that draws the primary text.
        /// </summary>
        public Color PrimaryTextForeColor
        {
            get { return _primaryTextForeColor; }
            set { _primaryTextForeColor = value; }
        }

        /// <summary>
        /// Stored only. Drawing in this class uses PrimaryTextForeColor and the panel BackColor.
        /// </summary>
        public Color PrimaryTextBackColor
        {
            get { return _primaryTextBackColor; }
            set { _primaryTextBackColor = value; }
        }

        /// <summary>
        /// Applied as StringFormat.Alignment within the primary text box, so Center or Far moves
        /// the text inside the width that layout computed.
        /// </summary>
        public StringAlignment PrimaryTextAlignment
        {
            get { return _primaryTextAlignment; }
            set { _primaryTextAlignment = value; }
        }

        /// <summary>
        /// Setting any non-null value switches to the two-row layout and makes every non-move tap
        /// start a process with this value as FileName. Setting null restores the single-row layout
        /// and disables the launch.
        /// </summary>
        public string URLText
        {
            get { return _urlTextText; }
            set { _urlTextText = value; }           
        }

        /// <summary>
        /// Used for both measuring and drawing the second line.
        /// </summary>
        public string URLTextFontName
        {
            get { return _urlTextTextFontName; }
            set { _urlTextTextFontName = value; }
        }

        /// <summary>
        /// Default 7. Measured after Convert.ToInt32 rounding, drawn at the exact value.
        /// </summary>
        public float URLTextFontSize
        {
            get { return _urlTextTextFontSize; }
            set { _urlTextTextFontSize = value; }
        }

        public FontStyle URLTextFontStyle
        {
            get { return _urlTextTextFontStyle; }
            set { _urlTextTextFontStyle = value; }
        }

        /// <summary>
        /// Colour of the brush that draws the URL text.
        /// </summary>
        public Color URLTextForeColor
        {
            get { return _urlTextTextForeColor; }
            set { _urlTextTextForeColor = value; }
        }

        /// <summary>
        /// Stored only. The URL line is drawn with URLTextForeColor over the panel BackColor.
        /// </summary>
        public Color URLTextBackColor
        {
            get { return _urlTextTextBackColor; }
            set { _urlTextTextBackColor = value; }
        }

        /// <summary>
        /// Horizontal alignment of the URL text inside its bottom-half box.
        /// </summary>
        public StringAlignment URLTextAlignment
        {
            get { return _urlTextTextAlignment; }
            set { _urlTextTextAlignment = value; }
        }

        /// <summary>
        /// Setting or clearing the left image changes which layout branch runs at the next render.
        /// Its tap span in OnMouseUp updates only when that render happens.
        /// </summary>
        public Microsoft.Drawing.IImage iThumbnailLeft
        {
            get { return this._iThumbnailLeft; }
            set { this._iThumbnailLeft = value; }
        }

        /// <summary>
        /// Same as the left image: the right image's position and tap span are refreshed only by
        /// the next render, and before that OnMouseUp uses the previous bounds.
        /// </summary>
        public Microsoft.Drawing.IImage iThumbnailRight
        {
            get { return this._iThumbnailRight; }
            set { this._iThumbnailRight = value; }
        }
    }

}
