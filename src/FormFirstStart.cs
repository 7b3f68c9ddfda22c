/*
 * Shows a first-run login screen as a Sense-style list with a greeting, a prompt, user and
 * password boxes, a save-and-login button and a registration link. While the password box is
 * unfocused it shows asterisks, and the real text is kept in PasswordWriting for the login click
 * to read. The click can first apply default settings, registry connection options and a startup
 * shortcut. It then tests the credentials through ClassConnection: success closes the form, and
 * failure restores the previous account. Showing or hiding the soft keyboard scrolls the list so
 * the focused text box stays visible.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using Microsoft.WindowsMobile.Status;
using System.IO;
using Microsoft.Win32;
using WMPLib;
using SensePanelItemEx;
using System.Reflection;
using StedySoft.SenseSDK;
using Microsoft.WindowsMobile.Forms;

namespace BriteLin
{
    /// <summary>
    /// The form refuses to close until IsClosing is set, which happens only after a successful
    /// login or through the exit menu.
    /// </summary>
    public class FormFirstStart : System.Windows.Forms.Form
    {
        private SenseListControl senseList;
        private SenseHeaderControl senseHeader;
        /// <summary>
        /// One field is reused for both header rows; each assignment replaces the previous item
        /// after it has been added to the list.
        /// </summary>
        private HTCContactsStyle4 senseItemEx;
        private SensePanelTextboxItem senseTextboxUser;
        private SensePanelTextboxItem senseTextboxPass;
        private SensePanelButtonItem senseTestConnessione;

        /// <summary>
        /// Read by FormFirstStart_Closing; while false, every close request is cancelled.
        /// </summary>
        private bool IsClosing = false;

        /// <summary>
        /// Holds the unmasked password while the text box displays asterisks; null when the box was
        /// left empty.
        /// </summary>
        private string PasswordWriting;

        private MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemEsci;
        private InputPanel KeyBoard;
        /// <summary>
        /// Pixels the list was scrolled up when the keyboard appeared, so the same amount can be
        /// scrolled back when it hides.
        /// </summary>
        private int _sipOffset = 0;
       
        /// <summary>
        /// While true, the login click applies SetImpostazioniBase before checking the credentials.
        /// </summary>
        private bool FirstCheckConnection = true;

        public FormFirstStart()
        {
            // InitializeComponent must run first, because InitializeControls subscribes to the
            // KeyBoard input panel that it creates.
            InitializeComponent();

            InitializeControls();

            Text = ClassGlobalClass.DialogTitle;
        }

        private void InitializeControls()
        {
            Cursor.Current = Cursors.WaitCursor;

            senseList = new SenseListControl();
            senseList.Dock = DockStyle.Fill;
            Controls.Add(senseList);

            senseItemEx = new HTCContactsStyle4();
            senseItemEx.PrimaryText = "Benvenuto su BriteLin!";
            senseItemEx.PrimaryTextFontSize += 1;
            senseItemEx.PrimaryTextAlignment = StringAlignment.Center;
            senseItemEx.PrimaryTextFontStyle = FontStyle.Bold;

            // The secondary fields get a single space at font size 1, so the row shows little more
            // than its primary text.
            senseItemEx.SecondaryText = " ";
            senseItemEx.SecondaryTextFontSize = 1;
            senseItemEx.SecondaryColumn2Text = " ";
            senseItemEx.SecondaryColumn2TextFontSize = 1;
            // The second column takes a third of the item width on VGA screens and a sixth
            // otherwise.
            senseItemEx.SecondaryColumn2TextWidth = ClassGlobalClass.IsVga() ? senseItemEx.Width / 3 : senseItemEx.Width / 6;

            senseItemEx.ShowSeparator = false;

            // The property table is built from the item's settings, so it is assigned after all of
            // them.
            senseItemEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(senseItemEx);

            senseList.AddItem(senseItemEx);


            senseItemEx = new HTCContactsStyle4();
            senseItemEx.PrimaryText = "Inserisci i tuoi dati di Accesso";
            senseItemEx.PrimaryTextAlignment = StringAlignment.Center;
            senseItemEx.PrimaryTextFontStyle = FontStyle.Regular;

            senseItemEx.SecondaryText = " ";
            senseItemEx.SecondaryTextFontSize = 1;
            senseItemEx.SecondaryColumn2Text = " ";
            senseItemEx.SecondaryColumn2TextFontSize = 1;
            senseItemEx.SecondaryColumn2TextWidth = ClassGlobalClass.IsVga() ? senseItemEx.Width / 3 : senseItemEx.Width / 6;
            senseItemEx.ShowSeparator = false;
            
            senseItemEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(senseItemEx);

            // Integer arithmetic shrinks the row to about two thirds, e.g. a height of 100 becomes
            // 33 * 2 = 66.
            senseItemEx.Height = (senseItemEx.Height / 3) * 2;

            senseList.AddItem(senseItemEx);

            senseTextboxUser = new SensePanelTextboxItem();
            senseTextboxUser.LabelText = "Nome Utente";
            senseTextboxUser.ShowSeparator = false;

            senseList.AddItem(senseTextboxUser);

            senseTextboxPass = new SensePanelTextboxItem();
            senseTextboxPass.LabelText = "Password";
            senseTextboxPass.ShowSeparator = false;
            // These handlers swap between the real password and its asterisk mask as the box gains
            // and loses focus.
            senseTextboxPass.GotFocus += new EventHandler(senseTextboxPass_GotFocus);
            senseTextboxPass.LostFocus += new EventHandler(senseTextboxPass_LostFocus);

            senseList.AddItem(senseTextboxPass);

            senseTestConnessione = new SensePanelButtonItem();
            senseTestConnessione.Text = "Salva e Accedi";
            // Shrinks the button by a factor of 1.4, rounded, e.g. 70 becomes 50.
            senseTestConnessione.Height = (int)Math.Round(senseTestConnessione.Height / 1.4);
            senseTestConnessione.ShowSeparator = false;
            senseTestConnessione.OnClick += new SensePanelButtonItem.ClickEventHandler(buttonTestConn_Click);

            senseList.AddItem(senseTestConnessione);

            SensePanelLinkLabel senseLink = new SensePanelLinkLabel();

            senseLink.PrimaryText = "Non sei registrato? Clicca QUI!";
            senseLink.PrimaryTextForeColor = Color.Blue;
            senseLink.PrimaryTextFontStyle = FontStyle.Underline;
            senseLink.URLText = "http://www.smsportal.example/registrazione.html";
            senseLink.Height = (int)Math.Round(senseLink.Height / 1.4);
            senseLink.URLTextFontSize = 1;
            // The URL text is drawn at size 1 in ClassGlobalClass.BackColor, so only the primary
            // text stands out.
            senseLink.URLTextForeColor = ClassGlobalClass.BackColor;
            senseLink.ButtonAnimation = false;
            senseLink.ShowSeparator = false;
            senseLink.Name = "LinkRegister";
            senseList.AddItem(senseLink);

            SIP.Enable(senseList.Handle);

            // Each time the keyboard shows or hides, the list is re-scrolled around the focused
            // item.
            KeyBoard.EnabledChanged += new System.EventHandler(this.sip_EnabledChanged);

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Writes default option strings into ClassConnection's static fields, sets two
        /// connection-manager registry values, and adds a startup shortcut to the application if
        /// none exists yet.
        /// </summary>
        private void SetImpostazioniBase()
        {
            ClassConnection.gMaxTimeForSendCommand = "30";
            ClassConnection.gUserThumb = "none";
            ClassConnection.gMaxLoadMsg = "30";
            ClassConnection.gShowDestBeforeSend = "0";
            ClassConnection.gMinimizeOption = "1";
            ClassConnection.gLoadSMSOption = "1";
            ClassConnection.gCheckNewSMSOption = "1";
            ClassConnection.gSquilloJackOption = "2";
            ClassConnection.gRingForJMS = "1";
            ClassConnection.gNoDataEnabled = "0";
            ClassConnection.gConnectionForNoData = "none";
            ClassConnection.gDisableFeedbackTattile = "0";
            ClassConnection.gHideSendRequest = "0";

            // CreateSubKey opens the key or creates it. The string array is stored as a
            // multi-string value and the int as a DWORD.
            RegistryKey ConnectionRegistryKey = Registry.LocalMachine.CreateSubKey("Comm\\ConnMgr\\Planner\\Settings");
            string[] optionsValue = { "GPRS_bye_if_device_off" };
            ConnectionRegistryKey.SetValue("SuspendResume", optionsValue);
            int valore = 1;
            ConnectionRegistryKey.SetValue("CacheTime", valore);
            ConnectionRegistryKey.Close();
            string PathEsecuzioneAutomatica;
            // The localized startup folder is checked first, then StartUp; if neither exists, no
            // shortcut is created.
            if (Directory.Exists("\\Windows\\Esecuzione automatica"))
            {
                PathEsecuzioneAutomatica = "\\Windows\\Esecuzione automatica";
            }
            else if (Directory.Exists("\\Windows\\StartUp"))
            {
                PathEsecuzioneAutomatica = "\\Windows\\StartUp";
            }
            else
            {
                PathEsecuzioneAutomatica = null;
            }
            // aggiungo il collegamento in Esecuzione automatica
            if (PathEsecuzioneAutomatica != null)
            {
                // An existing shortcut is left alone, so repeated calls do not recreate it.
                if (!File.Exists(PathEsecuzioneAutomatica + "\\BriteLin.lnk"))
                {
                    StringBuilder sbShortcut = new StringBuilder(PathEsecuzioneAutomatica + "\\BriteLin.lnk");
                    // The shortcut targets BriteLin.exe in the folder of the running assembly.
                    string myAssemblyName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    StringBuilder pathFile = new StringBuilder(myAssemblyName + "\\BriteLin.exe");
                    ClassGlobalClass.SHCreateShortcut(sbShortcut, pathFile);
                }
            }

        }

        /// <summary>
        /// Runs when the keyboard appears or disappears.
        /// </summary>
        private void sip_EnabledChanged(object sender, System.EventArgs e)
        {
            if (this.KeyBoard.Enabled)
            {
                SenseListControl.ISenseListItem selected = senseList.FocusedItem;
                // With no focused item the rectangle is empty; the type check below then fails and
                // nothing scrolls.
                Rectangle boundRect = selected == null ? Rectangle.Empty : selected.ClientRectangle;
                boundRect.Offset(0, senseList.Bounds.Top);

                if (selected is SensePanelTextboxItem)
                {
                    // The item's bounds are shifted into form coordinates by the list's top. If
                    // the bottom is 400 and the visible height above the keyboard is 300, the list
                    // scrolls up by 100.
                    if (boundRect.Bottom > KeyBoard.VisibleDesktop.Height)
                    {
                        _sipOffset = System.Math.Abs(this.KeyBoard.VisibleDesktop.Height - boundRect.Bottom);
                        senseList.ScrollList(-_sipOffset);
                        senseList.Invalidate();
                    }
                }


            }
            else
            {
                // Undoes the earlier scroll, then resets the offset so a second hide does not
                // scroll again.
                if (!_sipOffset.Equals(0))
                {
                    senseList.ScrollList(_sipOffset);
                    senseList.Invalidate();
                }

                _sipOffset = 0;
            }


        }

        private void senseTextboxPass_LostFocus(object sender, EventArgs e)
        {
            this.SetPasswordTextToAsterix();
        }

        private void senseTextboxPass_GotFocus(object sender, EventArgs e)
        {
            // Puts the real password back into the box for editing, or clears the box if none was
            // stored.
            if (this.PasswordWriting != String.Empty & this.PasswordWriting != null)
            {
                this.senseTextboxPass.Text = this.PasswordWriting;
            }
            else
            {
                this.senseTextboxPass.Text = null;
            }

        }

        /// <summary>
        /// Masks a non-empty box, e.g. "abc" becomes "***" while PasswordWriting keeps "abc". Text
        /// that already contains '*' counts as masked and is left unchanged, so PasswordWriting
        /// keeps its earlier value. An empty box clears both.
        /// </summary>
        private void SetPasswordTextToAsterix()
        {
            if (this.senseTextboxPass.Text != String.Empty & this.senseTextboxPass.Text != null)
            {
                if (!this.senseTextboxPass.Text.Contains("*"))
                {
                    this.PasswordWriting = this.senseTextboxPass.Text;
                    this.senseTextboxPass.Text = new string('*', this.PasswordWriting.Length);
                }

            }
            else
            {
                this.PasswordWriting = null;
                this.senseTextboxPass.Text = null;
            }
        }

        private void buttonTestConn_Click(object sender)
        {
            // Masking first copies the latest typed text into PasswordWriting, even if the
            // password box still has focus.
            SetPasswordTextToAsterix();

            if (this.FirstCheckConnection == true)
            {
                SetImpostazioniBase();
            }

            if (!String.IsNullOrEmpty(this.senseTextboxUser.Text) & !String.IsNullOrEmpty(this.PasswordWriting))
            {
                // Answering No returns before any connection or account change. Base settings may
                // already have been applied above.
                if (SenseMessageBoxTryCatch.MessageBox("Questa applicazione utilizza una connessione dati per l'accesso, verifica di avere attiva una connessione WiFi o di avere un piano dati adeguato. Vuoi continuare?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;

                if (!ClassConnection.IsConnected(false))
                {
                    ClassConnection.ConnectInternet();
                }

                string oldUser;
                string oldPass;

                // The current account is saved so it can be restored if the new credentials fail.
                ClassConnection.GetAccount(out oldUser, out oldPass);

                // The new account is stored before GetLoginString, which takes no arguments.
                ClassConnection.SetAccount(this.senseTextboxUser.Text, this.PasswordWriting);

                string htmlLogged;

                htmlLogged = ClassConnection.GetLoginString();

                Cursor.Current = Cursors.Default;

                // Three results count as failures: an exact server error line ending in a
                // tab-separated message and newline, a connection error text, and an empty string.
                // Any other text counts as a successful login, which keeps the new account and
                // connection.
                if (htmlLogged == "error\tDati di accesso BriteLin non validi\n")
                {
                    SenseMessageBoxTryCatch.MessageBox("Dati inseriti errati!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                }
                else if (htmlLogged == "Errore connessione")
                {
                    SenseMessageBoxTryCatch.MessageBox("Connessione alla rete non disponibile!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                }
                else if (htmlLogged == string.Empty)
                {
                    SenseMessageBoxTryCatch.MessageBox("Errore nei dati!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                }
                else
                {
                    IsClosing = true;
                    this.Close();
                    return;
                }

                // On any failure the data connection is dropped and the earlier account is put
                // back.
                ClassConnection.DisconnectInternet();

                ClassConnection.SetAccount(oldUser, oldPass);
            }
            else
            {
                SenseMessageBoxTryCatch.MessageBox("Inserire utente e password!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }

        }

        private void FormFirstStart_Closed(object sender, System.EventArgs e)
        {
            // Releases the keyboard panel and list once the close has actually gone through.
            KeyBoard.Dispose();
            senseList.Dispose();
        }

        private void FormFirstStart_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without IsClosing the close is cancelled, so the user cannot leave the form without
            // logging in or choosing exit.
            if (IsClosing == true)
            {
                senseList.Clear();
            }
            else
            {
                 e.Cancel = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
           base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Owns the InputPanel created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemEsci = new System.Windows.Forms.MenuItem();
            this.KeyBoard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemEsci);
            // 
            // menuItemEsci
            // 
            this.menuItemEsci.Text = "Esci";
            this.menuItemEsci.Click += new System.EventHandler(this.menuItemEsci_Click);
            // 
            // FormFirstStart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormFirstStart_Closing);
            this.Closed += new System.EventHandler(this.FormFirstStart_Closed);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Text = "FormFirstStart";
            this.ResumeLayout(false);

        }

        #endregion


        private void menuItemEsci_Click(object sender, System.EventArgs e)
        {
            // Setting IsClosing first lets the Closing handler accept the close that
            // Application.Exit triggers.
            IsClosing = true;
            Application.Exit();
        }
    }
}
