/*
 * Shows a captcha image decoded from the base64 string in ClassGlobalClass, asks the user to type
 * its text, and sends that answer with the captcha session id through ClassConnection. The
 * constructor builds a Sense list with a header, the scaled image (or an error line if loading
 * fails) and a textbox, then turns on the soft keyboard. The image is sized to fit the screen
 * width and a third of its height, and is sized again on Resize when the working-area width
 * changes. The OK and Cancel menu items store the outcome in ClassGlobalClass.CaptchaSendResult
 * and set IsClosing, which the Closing handler needs before it lets the form close.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using StedySoft.SenseSDK;
using Microsoft.Drawing;

namespace BriteLin
{
    public class FormCaptcha : System.Windows.Forms.Form
    {
        #region Designer Menù
        private System.Windows.Forms.MainMenu mainMenu1;
        private Microsoft.WindowsCE.Forms.InputPanel KeyBoard;
        private System.Windows.Forms.MenuItem menuIndietro;
        private MenuItem menuOK;
        #endregion
        private SenseListControl senseList;
        private SenseHeaderControl senseHeader;
        private SensePanelPictureBox.Style1 sensePicture;
        private SensePanelTextboxItem senseTextItem;
        /// <summary>
        /// Dimensions of the full decoded image, kept so every rescale starts from the original
        /// size rather than from an earlier thumbnail.
        /// </summary>
        private Size SizePicture = new Size();
        private Microsoft.Drawing.IImage Picture;
        /// <summary>
        /// Pins the decoded byte array, which was passed to CreateImageFromBuffer with
        /// BufferDisposalFlagNone, so the array cannot move while the native image may read it; it
        /// is freed in FormCaptcha_Closed.
        /// </summary>
        private System.Runtime.InteropServices.GCHandle PictureBuffer;
        /// <summary>
        /// Starts at the current width, so a Resize that leaves the width unchanged does not
        /// rebuild the thumbnail.
        /// </summary>
        private int CurrentWidth = Screen.PrimaryScreen.WorkingArea.Width;
        /// <summary>
        /// How far the list was scrolled up when the keyboard appeared, so the same amount can be
        /// scrolled back when it hides.
        /// </summary>
        private int _sipOffset = 0;
        /// <summary>
        /// Set only by the OK and Cancel handlers; while false, FormCaptcha_Closing cancels every
        /// close request.
        /// </summary>
        private bool IsClosing;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.KeyBoard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.menuIndietro = new System.Windows.Forms.MenuItem();
            this.menuOK = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuIndietro);
            this.mainMenu1.MenuItems.Add(this.menuOK);
            // 
            // menuIndietro
            // 
            this.menuIndietro.Text = "Annulla";
            this.menuIndietro.Click += new System.EventHandler(this.menuIndietro_Click);
            // 
            // menuOK
            // 
            this.menuOK.Text = "OK";
            this.menuOK.Click += new System.EventHandler(this.menuOK_Click);
            // 
            // FormCaptcha
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormCaptcha";
            this.Text = "FormCaptcha";
            this.Closed += new System.EventHandler(this.FormCaptcha_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormCaptcha_Closing);
            this.Resize += new System.EventHandler(this.FormCaptcha_Resize);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;

        public FormCaptcha()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            Cursor.Current = Cursors.Default;
            this.Text = ClassGlobalClass.DialogTitle;
            InitializeControls();
        }

        private void InitializeControls()
        {
            senseList = new SenseListControl();
            senseList.Dock = DockStyle.Fill;
            senseList.OnBeforeShowItemChildren += new SenseListControl.BeforeShowItemChildrenHandler(senseList_OnBeforeShowItemChildren);
            this.Controls.Add(senseList);
            //
            //Sense Header
            //
            senseHeader = new SenseHeaderControl();
            senseHeader.Text = "Captcha";
            senseHeader.Dock = DockStyle.Top;
            this.Controls.Add(senseHeader);

            // 
            //Aggiungo l'immagine
            //
            if ((ClassGlobalClass.CaptchaBufferString != null) & ClassGlobalClass.CaptchaBufferString != String.Empty)
            {
                try
                {
                    sensePicture = new SensePanelPictureBox.Style1();
                    sensePicture.Name = "sensePicture";
                    // Invalid base64 throws here, and the catch below shows an error line in place
                    // of the image.
                    byte[] imageBytes = Convert.FromBase64String(ClassGlobalClass.CaptchaBufferString);
                    PictureBuffer = System.Runtime.InteropServices.GCHandle.Alloc(imageBytes, System.Runtime.InteropServices.GCHandleType.Pinned);
                    ImagingFactory.GetImaging().CreateImageFromBuffer(imageBytes, (uint)imageBytes.Length, BufferDisposalFlag.BufferDisposalFlagNone, out Picture);
                    Picture.GetPhysicalDimension(out SizePicture);
                    //
                    // HEIGHT - WIDTH
                    //
                    Size NewSize = GetRightImageDimension(SizePicture);
                    Microsoft.Drawing.IImage NewPic;
                    Picture.GetThumbnail((uint)NewSize.Width, (uint)NewSize.Height, out NewPic);
                    sensePicture.Image = NewPic;
                    sensePicture.Height = NewSize.Height;
                    sensePicture.ImageSize = new Size(NewSize.Width, NewSize.Height);
                    sensePicture.ImageAlignment = StringAlignment.Center;
                    senseList.AddItem(sensePicture);
                }
                catch
                {
                    //Errore immagine
                    SensePanelItem Errore = new SensePanelItem();
                    Errore.PrimaryText = "Impossibile caricare l'immagine del Captcha";
                    senseList.AddItem(Errore);
                }
            }

            //
            // TEXTBOX
            // 
            senseTextItem = new SensePanelTextboxItem();
            senseTextItem.LabelText = "Inserire la scritta dell'immagine nel campo:";
            senseList.AddItem(senseTextItem);
            // The list gets focus before the keyboard is enabled, so sip_EnabledChanged finds a
            // focused item to measure.
            senseList.Focus();
            //Immediate Activation Tastiera Virtuale
            SIP.Enable(senseList.Handle);
            //EnabledChanged del SIP
            this.KeyBoard.EnabledChanged += new EventHandler(this.sip_EnabledChanged);
        }

        /// <summary>
        /// Resize Evento
        /// </summary>
        private void FormCaptcha_Resize(object sender, System.EventArgs e)
        {
            if (CurrentWidth != Screen.PrimaryScreen.WorkingArea.Width)
            {
                CurrentWidth = Screen.PrimaryScreen.WorkingArea.Width;
                // Picture stays null when there was no captcha string or decoding failed before
                // the image was created, so there is nothing to rescale.
                if (Picture == null || sensePicture == null)
                    return;
                Size NewSize = GetRightImageDimension(SizePicture);
                Microsoft.Drawing.IImage NewPic;
                Picture.GetThumbnail((uint)NewSize.Width, (uint)NewSize.Height, out NewPic);
                sensePicture.Image = NewPic;
                sensePicture.Height = NewSize.Height;
                sensePicture.ImageSize = new Size(NewSize.Width, NewSize.Height);
                sensePicture.ImageAlignment = StringAlignment.Center;
            }
        }

        /// <summary>
        /// Ritorna la giusta risoluzione
        /// </summary>
        private Size GetRightImageDimension(Size SizePicture)
        {
            Size Size;
            Size = new Size();
            int PicWidth = SizePicture.Width;
            int PicHeight = SizePicture.Height;
            int WindowWidth = Screen.PrimaryScreen.WorkingArea.Width;
            // Only a third of the working-area height is allowed, which leaves room for the
            // textbox below the image.
            int WindowHeight = Screen.PrimaryScreen.WorkingArea.Height / 3;
            float Scale = 0;
            float WidthScale = 0;
            float HeightScale = 0;

            WidthScale = (float)WindowWidth / (float)PicWidth;
            HeightScale = (float)WindowHeight / (float)PicHeight;

            // Taking the smaller of the two scales makes the image fit both limits while keeping
            // its aspect ratio.
            if (HeightScale < WidthScale)
                Scale = HeightScale;
            else
                Scale = WidthScale;

            // Casting to int truncates, so the result can be up to one pixel smaller than the
            // exact scaled value.
            Size.Width = (int)(PicWidth * Scale);
            Size.Height = (int)(PicHeight * Scale);

            return Size;
        }

        #region SIP Scrolling
        private void sip_EnabledChanged(object sender, EventArgs e)
        {
            //riporto la visuale della tastiera a 0
            if (KeyBoard.Enabled)
            {
                SenseListControl.ISenseListItem it = null;
                try
                {
                    it = senseList.FocusedItem;
                    // The item rectangle is offset by the list's top so it can be compared with
                    // the height of the desktop left visible above the keyboard.
                    Rectangle r = it.ClientRectangle;
                    r.Offset(0, senseList.Bounds.Top);

                    if (it is SensePanelTextboxItem)
                    {
                        if (r.Bottom > KeyBoard.VisibleDesktop.Height)
                        {
                            // Example: a textbox ending at 700 with 400 visible pixels gives an
                            // offset of 300, and the list scrolls up by 300.
                            _sipOffset = System.Math.Abs(KeyBoard.VisibleDesktop.Height - r.Bottom);
                            senseList.ScrollList(-_sipOffset);
                            senseList.Invalidate();
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                // Scrolls back only by what was scrolled up, then clears the offset so a later
                // hide does not scroll again.
                if (!_sipOffset.Equals(0))
                {
                    senseList.ScrollList(_sipOffset);
                    senseList.Invalidate();
                }
                _sipOffset = 0;
            }
        }
        #endregion

        private void senseList_OnBeforeShowItemChildren(SenseListControl.ISenseListItem Sender, ref bool Cancel)
        {
            // Cancelling stops any list item from opening child items.
            Cancel = true;
        }

        private void menuOK_Click(object sender, EventArgs e)
        {
            // An empty answer only shows a message and leaves the form open; nothing is sent.
            if (senseTextItem.Text == null | senseTextItem.Text == string.Empty)
            {
                string message = "Il campo non può essere vuoto!";
                try
                {
                    SenseMessageBoxTryCatch.MessageBox(message, ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                }
                catch
                {   
                }
            }
            else
            {
                Cursor.Current = Cursors.WaitCursor;
                string result = "";
                // The session id and the typed text are joined by a tab into one header for the
                // continue command.
                string SendHeader = ClassGlobalClass.CaptchaSessionId + "\t" + senseTextItem.Text;
                result = ClassConnection.SendCommandStreamer("continue", SendHeader, false, true);
                Cursor.Current = Cursors.Default;
                //
                //In questo caso il risultato restituito è sempre una stringa
                //
                ClassGlobalClass.CaptchaSendResult = result;
                IsClosing = true;
                this.Close();
            }
        }

        private void menuIndietro_Click(object sender, EventArgs e)
        {
            // Cancelling stores a fixed tab-separated result in the same shared field that OK
            // fills with the server reply.
            ClassGlobalClass.CaptchaSendResult = "0\tInvio Annullato\t0";
            IsClosing = true;
            this.Close();
        }

        private void FormCaptcha_Closed(object sender, EventArgs e)
        {
            this.senseList.Dispose();
            // Checked because the handle is allocated only when decoding succeeded and reached the
            // Alloc call.
            if (PictureBuffer.IsAllocated)
            {
                PictureBuffer.Free();
            }
        }

        private void FormCaptcha_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any close not started by the menu handlers is refused, so the result field is always
            // set before the form goes away.
            if (!IsClosing) { e.Cancel = true; }
            else
            {
                KeyBoard.Enabled = false;
                SIP.Disable();
                this.KeyBoard.Dispose();
                // Scrolls back to the first item, which can undo a scroll made for the keyboard.
                senseList.ScrollIntoView(senseList[0]);
            }
        }
    }
}
