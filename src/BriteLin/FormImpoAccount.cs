/*
 * Loads account credentials and option settings from static ClassConnection fields, the registry
 * and the startup folder, shows them in a scrolling Sense list with a nested advanced page, and
 * writes them back on save. InitializeControls builds every row and records a string baseline of
 * each option's starting value. CloseQuestion compares the live controls with those baselines to
 * decide whether to offer saving when the form closes. The real password lives in PasswordWriting
 * while the textbox shows asterisks, so SetPasswordTextToAsterix must run before any code reads
 * the password. SubLevel and Exit track whether a nested page is open, which decides what the Back
 * key and closing do.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using StedySoft.SenseSDK;
using System.Reflection;
using System.Text;

namespace BriteLin
{
    public class FormImpoAccount : Form
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Depth of nested child pages open in senseList. It is incremented when a page opens and
        /// decremented when one closes, and Save comes back only when it returns to 0.
        /// </summary>
        private int SubLevel = 0;
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        /// <summary>
        /// True while the top-level page is showing. When false, Back steps up one level instead of
        /// closing, and FormImpoAccount_Closing cancels any close.
        /// </summary>
        private bool Exit = true;
        private Microsoft.WindowsCE.Forms.InputPanel KeyBoard;
        /// <summary>
        /// Credentials as read at startup. They are the baseline for spotting edits and for
        /// deciding whether the stored login string must be reset on save.
        /// </summary>
        private string User;
        private string Password;
        /// <summary>
        /// The plain password being edited. The textbox only shows asterisks of the same length, so
        /// this field, not the textbox, is what gets tested and saved.
        /// </summary>
        private string PasswordWriting;
        /// <summary>
        /// Set once a save passes validation and never cleared. It silences the save prompt on
        /// close and, on a first start without login, lets Save close the form.
        /// </summary>
        private bool bSave;
        private SenseListControl senseList;
        private SenseHeaderControl senseHeader;
        private SensePanelComboItem.Item senseItem;
        private SensePanelTextboxItem senseTextboxUser;
        private SensePanelTextboxItem senseTextboxPass;
        private SensePanelButtonItem senseTestConnessione;
        private SensePanelTextboxItem senseMaxLoadMsg;
        private SensePanelTextboxItem senseTimeForSend;
        private SensePanelTextboxItem senseTimeOutConnection;
        private SensePanelComboItem senseMinimizeOption;
        private SensePanelComboItem senseLoadSMSOption;
        private SensePanelComboItem senseSquilloJackOption;
        private SensePanelComboItem senseRingForJMSOption;
        private SensePanelComboItem senseCheckNewSMSOption;
        private SensePanelComboItem senseCheckAutoStart;
        private SensePanelCheckboxItem senseUseNoData;
        private SensePanelComboItem senseConnectionForNoData;
        private SensePanelComboItem senseShowDestBeforeSend;
        private SensePanelComboItem senseDisableFeedbackTattile;
        private SensePanelComboItem senseHideSendRequest;
        private SensePanelComboItem senseHideImages;
        private SensePanelItem senseThumbUser;
        /// <summary>
        /// Pixels the list was scrolled up to keep the focused textbox above the input panel. It is
        /// undone and reset to 0 when the panel closes.
        /// </summary>
        private int _sipOffset = 0;
        private SensePanelDividerItem divider;
        /// <summary>
        /// Starting values captured in InitializeControls, mostly SelectedValue.ToString() such as
        /// "0" or "1". CloseQuestion compares the live controls with these, and they are not
        /// refreshed after a save.
        /// </summary>
        private string SenseThumbUserBK;
        private string senseMinimizeOptionBK;
        private string SenseTimeOutConnectionBK;
        private string senseLoadSMSOptionBK;
        private string senseSquilloJackOptionBK;
        private string senseRingForJMSOptionBK;
        private string senseCheckNewSMSOptionBK;
        private string senseCheckAutoStartBK;
        private string senseUseNoDataBK;
        private string senseConnectionForNoDataBK;
        private string senseShowDestBeforeSendBK;
        private string senseDisableFeedbackTattileBK;
        private string senseHideImagesBK;
        private string senseHideSendRequestBK;
        /// <summary>
        /// Message limit in effect after the last load or save. SaveAccount compares the new limit
        /// with it to choose between reloading and trimming.
        /// </summary>
        private string MaxLoadMsgLastChoose;
        /// <summary>
        /// Set by SaveAccount when the hide-images choice changed. menuIndietro_Click then tells
        /// the user and exits the application.
        /// </summary>
        private bool CloseApplication;

        public FormImpoAccount()
        {
            //
            // Queste protezioni sono richieste da Progettazione Windows Form.
            //
            InitializeComponent();
            // Must run after InitializeComponent, because it hooks KeyBoard.EnabledChanged and
            // KeyBoard is only created there.
            InitializeControls();

            // Replaces the designer's "FormImpoAccount" title with the shared dialog title.
            Text = ClassGlobalClass.DialogTitle;
        }

        #region Dispose
        /// <summary> 
        /// Release all resources used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            Exit = true; //Per evitare lo stop dell'applicazione dovuto a un eventuale exit = false.!!!
            base.Dispose(disposing);
        }
        #endregion

        #region Codice generato da Progettazione Windows Form
        /// <summary>
        /// Wires the two soft keys: the left one (Indietro) goes back or closes, and the right one
        /// (Salva) saves. Closing and Closed are hooked here, so a Close call passes through the
        /// save prompt and then releases the keyboard and list.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.KeyBoard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Indietro";
            this.menuItem1.Click += new System.EventHandler(this.menuIndietro_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Salva";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // FormImpoAccount
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormImpoAccount";
            this.Text = "FormImpoAccount";
            this.Closed += new System.EventHandler(this.FormImpoAccount_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormImpoAccount_Closing);
            this.ResumeLayout(false);
        }
        #endregion

        #region InitializeControls
        /// <summary>
        /// Progetta le varie voci che andremo a visualizzare
        /// </summary>
        private void InitializeControls()
        {
            // Shows a wait cursor while account data, registry keys and the startup folder are
            // read; the last line of the method restores it.
            Cursor.Current = Cursors.WaitCursor;

            //
            // senseList
            //
            senseList = new SenseListControl();

            // Set the dock style so that the list
            // will fill all the available space
            senseList.Dock = DockStyle.Fill;
            // These two events drive SubLevel and Exit, which is how the form knows whether the
            // advanced page is open.
            senseList.OnShowItemChildren += new SenseListControl.ShowItemChildrenHandler(senseList_OnShowItemChildren);
            senseList.OnHideItemChildren += new SenseListControl.HideItemChildrenHandler(senseList_OnHideItemChildren);

            // List is complete - add it to the
            // controls collection
            Controls.Add(senseList);

            //
            // senseHeader
            //
            // Initialize the header
            senseHeader = new SenseHeaderControl();
            // The header is docked to the top after the list is added, so the list fills the
            // remaining space below it.
            senseHeader.Text = "Impostazioni Generali";

            // Set the dock style to top
            senseHeader.Dock = DockStyle.Top;

            // Header is complete - add it to the 
            // controls collection
            Controls.Add(senseHeader);

            //Dato letto dalla classe Classe Connection
            ClassConnection.GetAccountXML(out User, out Password);

            
            //
            // DIVIDER - Thumb
            //

            if (ClassConnection.gHideImages != "1")
            {
                // 
                // divider
                // 
                divider = new SensePanelDividerItem();
                // This divider is added only when images are shown. The thumbnail row below is
                // still created and added but hidden, so GestThumbUser and SaveAccount can always
                // use senseThumbUser.
                divider.Text = "Immagine personale";

                // Add it to the list
                senseList.AddItem(divider);
            }

            //
            // senseThumbUser
            //

            // Initialize items
            senseThumbUser = new SensePanelItem();
            senseThumbUser.PrimaryText = ClassConnection.gUserThumb;
            senseThumbUser.OnClick += new SensePanelItem.ClickEventHandler(senseThumbUser_OnClick);
            GestThumbUser();

            // Taken after GestThumbUser, which may replace the text with a placeholder or append a
            // not-found suffix, so the baseline matches what the row displays.
            SenseThumbUserBK = senseThumbUser.PrimaryText;


            senseList.AddItem(senseThumbUser);

            if (ClassConnection.gHideImages == "1")
            {
                // Hidden rather than left out, so SaveAccount still reads the row's thumbnail and
                // text.
                senseThumbUser.Visible = false;
            }

            //
            // DIVIDER 1
            //

            // 
            // divider
            // 
            divider = new SensePanelDividerItem();
            divider.Text = "Dati Connessione";

            // Add it to the list
            senseList.AddItem(divider);

            //
            // senseTextboxUser
            //
            senseTextboxUser = new SensePanelTextboxItem();
            senseTextboxUser.LabelText = "Nome Utente:";
            senseTextboxUser.ShowSeparator = false;
            // The user name is shown in clear text; only the password is masked.
            senseTextboxUser.Text = User;

            senseList.AddItem(senseTextboxUser);

            //
            // senseTextboxPass
            //
            senseTextboxPass = new SensePanelTextboxItem();
            senseTextboxPass.LabelText = "Password:";
            // PasswordWriting starts as the stored password and the box shows only asterisks, e.g.
            // "abc" shows as "***".
            PasswordWriting = Password;

            senseTextboxPass.ShowSeparator = false;
            if (!string.IsNullOrEmpty(PasswordWriting) & (PasswordWriting != null))
            {
                senseTextboxPass.Text = new string('*', PasswordWriting.Length);
            }
            else senseTextboxPass.Text = null;

            // Focus swaps the box between the real text for editing and the masked text the rest
            // of the time.
            senseTextboxPass.GotFocus += new EventHandler(senseTextboxPass_GotFocus);
            senseTextboxPass.LostFocus += new EventHandler(senseTextboxPass_LostFocus);


            senseList.AddItem(senseTextboxPass);

            //
            // buttonTestConn
            //
            senseTestConnessione = new SensePanelButtonItem();
            senseTestConnessione.Text = "Test Connessione";
            // Shrinks the button to about 71% of its default height, e.g. 70 becomes 50 after
            // rounding; the link row below is shrunk the same way.
            senseTestConnessione.Height = (int)Math.Round((senseTestConnessione.Height / 1.4));
            senseTestConnessione.ShowSeparator = false;
            senseTestConnessione.OnClick += new SensePanelButtonItem.ClickEventHandler(buttonTestConn_Click);

            senseList.AddItem(senseTestConnessione);

            SensePanelLinkLabel button = new SensePanelLinkLabel();
            button.PrimaryText = "Non sei registrato? Clicca QUI!";
            button.PrimaryTextForeColor = Color.Blue;
            button.PrimaryTextFontStyle = FontStyle.Underline;
            button.URLText = "http://www.britelin.it/registrazione.html";
            button.Height = (int)Math.Round((button.Height / 1.4));
            // The link's URL text uses a 1-point font in the global background colour, so the row
            // shows mainly the blue underlined primary text.
            button.URLTextFontSize = 1.0F;
            button.URLTextForeColor = ClassGlobalClass.BackColor;
            button.ButtonAnimation = false;
            button.Name = "LinkRegister";
            senseList.AddItem(button);

            //
            // DIVIDER 2
            //
            // 
            // divider
            // 
            divider = new SensePanelDividerItem();
            divider.Text = "Impostazioni avanzate";

            // Add it to the list
            senseList.AddItem(divider);


            //AltriSettaggio
            SensePanelMoreItem More;

            // Everything below is added to More.Children, so it appears on a nested page opened
            // from this single row; opening that page raises OnShowItemChildren.
            More = new SensePanelMoreItem();
            More.PrimaryText = "Impostazioni avanzate";


            divider = new SensePanelDividerItem();
            divider.Text = "Connessione";
            More.Children.Add(divider);

            //I SETTAGGI
            //
            // senseUseNoData
            //
            senseUseNoData = new SensePanelCheckboxItem();
            senseUseNoData.SecondaryText = "Usi programmi che bloccano la connessione?";
            // Toggling the checkbox shows or hides the connection combo that follows.
            senseUseNoData.OnStatusChanged += new SensePanelCheckboxItem.StatusEventHandler(senseUseNoData_OnStatusChanged);
            senseUseNoData.ProcessEntireButton = true;
            senseUseNoData.ButtonAnimation = false;

            More.Children.Add(senseUseNoData);


            //
            // senseConnectionForNoData
            //
            senseConnectionForNoData = new SensePanelComboItem();
            senseConnectionForNoData.LabelText = "Connessione da abilitare per BriteLin";

            // CreateSubKey opens the key, or creates it empty if absent. Each subkey name is one
            // configured connection and becomes one combo item, so with no subkeys the combo is
            // empty.
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Comm\ConnMgr\Providers\{7C4B7A38-5FF7-4bc1-80F6-5DA7870BB1AA}\Connections");
            string[] connessioni = key.GetSubKeyNames();

            foreach (string connessione in connessioni)
            {
                senseItem = new SensePanelComboItem.Item();
                senseItem.Text = connessione;
                senseConnectionForNoData.Items.Add(senseItem);
            }
            key.Close();

            // The checkbox state and the combo's visibility start in step, and
            // senseUseNoData_OnStatusChanged keeps them in step afterwards.
            if (ClassConnection.gNoDataEnabled == "1")
            {
                senseUseNoData.Status = ItemStatus.On;
                senseConnectionForNoData.Visible = true;
            }
            else
            {
                senseUseNoData.Status = ItemStatus.Off;
                senseConnectionForNoData.Visible = false;
            }


            // The baseline is the enum name, e.g. "On", matching the Status.ToString() comparison
            // in CloseQuestion.
            senseUseNoDataBK = senseUseNoData.Status.ToString();

            // Only a non-empty stored connection is selected; otherwise the baseline is "" for
            // comparison with the combo's SelectedText at close.
            if ((ClassConnection.gConnectionForNoData != null) & (ClassConnection.gConnectionForNoData != string.Empty))
            {
                senseConnectionForNoData.SelectedText = ClassConnection.gConnectionForNoData;
                senseConnectionForNoDataBK = senseConnectionForNoData.SelectedText;
            }
            else
                senseConnectionForNoDataBK = "";

            More.Children.Add(senseConnectionForNoData);

            //
            // senseTimeForSend
            //
            senseTimeForSend = new SensePanelTextboxItem();
            senseTimeForSend.LabelText = "Tempo max per invio(max 120 secondi)";
            // No baseline is kept for this box; CloseQuestion compares it directly with
            // gMaxTimeForSendCommand.
            senseTimeForSend.Text = ClassConnection.gMaxTimeForSendCommand;

            More.Children.Add(senseTimeForSend);

            //
            // senseTimeOutConnection
            //
            senseTimeOutConnection = new SensePanelTextboxItem();
            senseTimeOutConnection.LabelText = "Timeout disconnessione(Per applicare riavv. il telefono)";
            key = Registry.LocalMachine.CreateSubKey(@"Comm\ConnMgr\Planner\Settings");
            // CacheTime is read from the connection planner settings as an integer and edited as
            // text; SaveAccount writes it back under the same value name.
            int CacheTime = (int)key.GetValue("CacheTime");
            key.Close();

            senseTimeOutConnection.Text = CacheTime.ToString();
            SenseTimeOutConnectionBK = senseTimeOutConnection.Text;
            More.Children.Add(senseTimeOutConnection);

            //
            // senseSquilloJackOption
            //
            senseSquilloJackOption = new SensePanelComboItem();
            senseSquilloJackOption.LabelText = "Azione alla ricezione dello Squillo per nuovi JMS";

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Non fare nulla";
            senseItem.Tag = "";
            // Three choices with values 0, 1 and 2.
            senseItem.Value = 0;
            senseSquilloJackOption.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Chiedi cosa fare";
            senseItem.Tag = "";
            senseItem.Value = 1;
            senseSquilloJackOption.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Scarica automaticamente";
            senseItem.Tag = "";
            senseItem.Value = 2;
            senseSquilloJackOption.Items.Add(senseItem);

            // Maps the stored string to a value; anything other than "2" or "1", including null or
            // empty, selects 0.
            if (ClassConnection.gSquilloJackOption == "2")
            {
                senseSquilloJackOption.SelectedValue = 2;
            }
            else if (ClassConnection.gSquilloJackOption == "1")
            {
                senseSquilloJackOption.SelectedValue = 1;
            }
            else
            {
                senseSquilloJackOption.SelectedValue = 0;
            }

            senseSquilloJackOptionBK = senseSquilloJackOption.SelectedValue.ToString();

            More.Children.Add(senseSquilloJackOption);


            //
            // divider
            //
            divider = new SensePanelDividerItem();
            divider.Text = "Messaggi";
            More.Children.Add(divider);

            //
            // senseMaxLoadMsg
            //
            senseMaxLoadMsg = new SensePanelTextboxItem();
            senseMaxLoadMsg.LabelText = "Numero max di messaggi da caricare per contatto";
            senseMaxLoadMsg.Text = ClassConnection.gMaxLoadMsg;

            More.Children.Add(senseMaxLoadMsg);

            // Remembers the limit as loaded so SaveAccount can tell whether it grew or shrank.
            MaxLoadMsgLastChoose = ClassConnection.gMaxLoadMsg;
            //
            // senseLoadSMSOption
            //
            senseLoadSMSOption = new SensePanelComboItem();
            senseLoadSMSOption.LabelText = "Carica SMS nelle conversazioni";

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "No";
            senseItem.Tag = "";
            senseItem.Value = 0;
            senseLoadSMSOption.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Si";
            senseItem.Tag = "";
            senseItem.Value = 1;
            senseLoadSMSOption.Items.Add(senseItem);

            // Every yes/no combo below follows this pattern: value 0 is No and value 1 is Yes, a
            // stored "1" selects Yes and any other value selects No, and the baseline is the
            // chosen value as a string.
            if (ClassConnection.gLoadSMSOption == "1")
            {
                senseLoadSMSOption.SelectedValue = 1;
            }
            else
            {
                senseLoadSMSOption.SelectedValue = 0;
            }

            senseLoadSMSOptionBK = senseLoadSMSOption.SelectedValue.ToString();

            More.Children.Add(senseLoadSMSOption);

            //
            // senseCheckNewSMSOption
            //
            senseCheckNewSMSOption = new SensePanelComboItem();
            senseCheckNewSMSOption.LabelText = "Intercetta e carica nuovi SMS";

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "No";
            senseItem.Tag = "";
            senseItem.Value = 0;
            senseCheckNewSMSOption.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Si";
            senseItem.Tag = "";
            senseItem.Value = 1;
            senseCheckNewSMSOption.Items.Add(senseItem);

            if (ClassConnection.gCheckNewSMSOption == "1")
            {
                senseCheckNewSMSOption.SelectedValue = 1;
            }
            else
            {
                senseCheckNewSMSOption.SelectedValue = 0;
            }

            senseCheckNewSMSOptionBK = senseCheckNewSMSOption.SelectedValue.ToString();

            More.Children.Add(senseCheckNewSMSOption);

            //
            // senseShowDestBeforeSend
            //
            senseShowDestBeforeSend = new SensePanelComboItem();
            senseShowDestBeforeSend.LabelText = "Mostra destinatario prima dell'invio del messaggio";

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "No";
            senseItem.Tag = "";
            senseItem.Value = 0;
            senseShowDestBeforeSend.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Si";
            senseItem.Tag = "";
            senseItem.Value = 1;
            senseShowDestBeforeSend.Items.Add(senseItem);

            if (ClassConnection.gShowDestBeforeSend == "1")
            {
                senseShowDestBeforeSend.SelectedValue = 1;
            }
            else
            {
                senseShowDestBeforeSend.SelectedValue = 0;
            }

            senseShowDestBeforeSendBK = senseShowDestBeforeSend.SelectedValue.ToString();

            More.Children.Add(senseShowDestBeforeSend);


            //
            // senseHideSendRequest
            //
            senseHideSendRequest = new SensePanelComboItem();
            senseHideSendRequest.LabelText = "Nascondi richiesta di invio";

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "No";
            senseItem.Tag = "";
            senseItem.Value = 0;
            senseHideSendRequest.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Si";
            senseItem.Tag = "";
            senseItem.Value = 1;
            senseHideSendRequest.Items.Add(senseItem);

            if (ClassConnection.gHideSendRequest == "1")
            {
                senseHideSendRequest.SelectedValue = 1;
            }
            else
            {
                senseHideSendRequest.SelectedValue = 0;
            }

            senseHideSendRequestBK = senseHideSendRequest.SelectedValue.ToString();

            More.Children.Add(senseHideSendRequest);

            //
            // divider
            //
            divider = new SensePanelDividerItem();
            divider.Text = "Varie";
            More.Children.Add(divider);

            //
            // senseRingForJMSOption
            //
            senseRingForJMSOption = new SensePanelComboItem();
            senseRingForJMSOption.LabelText = "Notifica sonora JMS (se non funziona la suoneria)";

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "No";
            senseItem.Tag = "";
            senseItem.Value = 0;
            senseRingForJMSOption.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Si";
            senseItem.Tag = "";
            senseItem.Value = 1;
            senseRingForJMSOption.Items.Add(senseItem);

            if (ClassConnection.gRingForJMS == "1")
            {
                senseRingForJMSOption.SelectedValue = 1;
            }
            else
            {
                senseRingForJMSOption.SelectedValue = 0;
            }

            senseRingForJMSOptionBK = senseRingForJMSOption.SelectedValue.ToString();

            More.Children.Add(senseRingForJMSOption);

            //
            // senseDisableFeedbackTattile
            //
            senseDisableFeedbackTattile = new SensePanelComboItem();
            senseDisableFeedbackTattile.LabelText = "Disabilita Feedback tattile (vibrazione)";

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "No";
            senseItem.Tag = "";
            senseItem.Value = 0;
            senseDisableFeedbackTattile.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Si";
            senseItem.Tag = "";
            senseItem.Value = 1;
            senseDisableFeedbackTattile.Items.Add(senseItem);

            if (ClassConnection.gDisableFeedbackTattile == "1")
            {
                senseDisableFeedbackTattile.SelectedValue = 1;
            }
            else
            {
                senseDisableFeedbackTattile.SelectedValue = 0;
            }

            senseDisableFeedbackTattileBK = senseDisableFeedbackTattile.SelectedValue.ToString();

            More.Children.Add(senseDisableFeedbackTattile);

            //
            // senseHideImages
            //
            senseHideImages = new SensePanelComboItem();
            senseHideImages.LabelText = "Nascondi tutte le immagini (poca memoria)";

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "No";
            senseItem.Tag = "";
            senseItem.Value = 0;
            senseHideImages.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Si";
            senseItem.Tag = "";
            senseItem.Value = 1;
            senseHideImages.Items.Add(senseItem);

            if (ClassConnection.gHideImages == "1")
            {
                senseHideImages.SelectedValue = 1;
            }
            else
            {
                senseHideImages.SelectedValue = 0;
            }

            senseHideImagesBK = senseHideImages.SelectedValue.ToString();

            More.Children.Add(senseHideImages);

            //
            // senseCheckAutoStart
            //
            senseCheckAutoStart = new SensePanelComboItem();
            senseCheckAutoStart.LabelText = "Avvia BriteLin assieme al Telefono";
            // Yes is listed first here, unlike the other yes/no combos, but the values still give
            // 1 for Yes and 0 for No.
            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Si";
            senseItem.Tag = "";
            senseItem.Value = 1;
            senseCheckAutoStart.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "No";
            senseItem.Tag = "";
            senseItem.Value = 0;
            senseCheckAutoStart.Items.Add(senseItem);

            string path;

            // The localized Italian startup folder is checked before the English one; SaveAccount
            // repeats the same search, so both look at the same folder.
            if (Directory.Exists("\\Windows\\Esecuzione automatica"))
            {
                path = "\\Windows\\Esecuzione automatica";
            }
            else if (Directory.Exists("\\Windows\\StartUp"))
            {
                path = "\\Windows\\StartUp";
            } else {
                path = null;
            }

            if (path == null)
            {
                // With no startup folder the choice is disabled, and SaveAccount then leaves the
                // shortcut alone.
                senseCheckAutoStart.Enabled = false;
            }

            // The option starts as on exactly when the shortcut file already exists in the chosen
            // folder.
            if (File.Exists(path + "\\BriteLin.lnk"))
            {
                senseCheckAutoStart.SelectedValue = 1;
            }
            else
            {
                senseCheckAutoStart.SelectedValue = 0;
            }

            senseCheckAutoStartBK = senseCheckAutoStart.SelectedValue.ToString();

            More.Children.Add(senseCheckAutoStart);


            //
            // senseMinimizeOption
            //
            senseMinimizeOption = new SensePanelComboItem();
            senseMinimizeOption.LabelText = "Funzione del tasto di uscita";
            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Esci";
            senseItem.Tag = "";
            senseItem.Value = 0;
            senseMinimizeOption.Items.Add(senseItem);

            senseItem = new SensePanelComboItem.Item();
            senseItem.Text = "Minimizza";
            senseItem.Tag = "";
            senseItem.Value = 1;
            senseMinimizeOption.Items.Add(senseItem);

            if (ClassConnection.gMinimizeOption == "1")
            {
                senseMinimizeOption.SelectedValue = 1;
            }
            else
            {
                senseMinimizeOption.SelectedValue = 0;
            }
            
            senseMinimizeOptionBK = senseMinimizeOption.SelectedValue.ToString();

            More.Children.Add(senseMinimizeOption);

            // The whole advanced section becomes one row on the top page.
            senseList.AddItem(More);


            // Enables the Sense input-panel handling on the list. The EnabledChanged handler then
            // scrolls the focused textbox into view whenever the keyboard opens.
            StedySoft.SenseSDK.SIP.Enable(senseList.Handle);
            KeyBoard.EnabledChanged += new EventHandler(sip_EnabledChanged);

            Cursor.Current = Cursors.Default;
        }


        /// <summary>
        /// Keeps the connection combo visible only while the checkbox is On; Refresh makes the list
        /// lay itself out again around the row that appeared or vanished.
        /// </summary>
        void senseUseNoData_OnStatusChanged(object Sender, ItemStatus Status)
        {
            if (Status == ItemStatus.On)
            {
                senseConnectionForNoData.Visible = true;
            }
            else
            {
                senseConnectionForNoData.Visible = false;
            }
            senseList.Refresh();
        }
        #endregion

        #region Gestione SenseList

        /// <summary>
        /// Called when a nested page closes. Returning to level 0 means the top page is showing
        /// again, so closing is allowed and Save is restored.
        /// </summary>
        private void senseList_OnHideItemChildren(SenseListControl.ISenseListItem Sender)
        {
            SubLevel -= 1;

            if (SubLevel == 0)
            {
                Exit = true;
                menuItem2.Enabled = true;
                menuItem2.Text = "Salva";
            }
        }
        /// <summary>
        /// Opening a nested page blocks closing and blanks and disables Save, so settings can only
        /// be saved from the top page.
        /// </summary>
        private void senseList_OnShowItemChildren(SenseListControl.ISenseListItem Sender)
        {
            Exit = false;
            SubLevel += 1;
            menuItem2.Enabled = false;
            menuItem2.Text = "";
        }

        #endregion

        #region Gestione senseTextbox

        void senseTextboxPass_LostFocus(object sender, EventArgs e)
        {
            // Masking on focus loss also copies whatever the user typed into PasswordWriting.
            SetPasswordTextToAsterix();
        }

        /// <summary>
        /// Puts the real password back so the user edits text rather than asterisks; an empty or
        /// null password leaves the box null.
        /// </summary>
        void senseTextboxPass_GotFocus(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(PasswordWriting) & (PasswordWriting != null))
            {
                senseTextboxPass.Text = PasswordWriting;
            }
            else senseTextboxPass.Text = null;
        }
        #endregion

        #region senseThumbColor

        /// <summary>
        /// Opens the picker modally, disposes it, then refreshes the row through GestThumbUser.
        /// </summary>
        void senseThumbUser_OnClick(object Sender)
        {
            FormSelectThumbXUser frm = new FormSelectThumbXUser();

            WinCE.Dialogs.ShowDialog(frm, this);

            frm.Dispose();

            GestThumbUser();

        }

        /// <summary>
        /// Chooses the thumbnail row's image and text. Empty, null or "none" gives the generic
        /// contact image and a no-image caption. Otherwise ClassConnection.ReturnIThumbUser
        /// supplies the picture. If it returns null, the generic image is used and the text gets a
        /// not-found suffix, e.g. "me.jpg" becomes "me.jpg &lt;- File non trovato". If it returns a
        /// picture, the text is set to gUserThumb.
        /// </summary>
        private void GestThumbUser()
        {
            string Stringerr = " <- File non trovato";

            if (senseThumbUser.PrimaryText == string.Empty | senseThumbUser.PrimaryText == null | senseThumbUser.PrimaryText == "none")
            {
                senseThumbUser.IThumbnail = ClassGlobalClass.IThumbnailGenericContact();
                senseThumbUser.PrimaryText = "Nessuna immagine associata";
            }
            else
            {
                senseThumbUser.IThumbnail = ClassConnection.ReturnIThumbUser(false);
                if (senseThumbUser.IThumbnail == null)
                {
                    senseThumbUser.IThumbnail = ClassGlobalClass.IThumbnailGenericContact();
                    // The no-image caption itself never receives the suffix.
                    if (senseThumbUser.PrimaryText != "Nessuna immagine associata")
                    {
                        senseThumbUser.PrimaryText = senseThumbUser.PrimaryText + Stringerr;
                    }
                }
                else
                {
                    senseThumbUser.PrimaryText = ClassConnection.gUserThumb;
                }
            }
        }

        #endregion

        #region Gestione Menù
        /// <summary>
        /// At top level this masks the password, hides the keyboard and closes, which raises
        /// Closing and may prompt to save. Inside a nested page it only steps back one level.
        /// </summary>
        private void menuIndietro_Click(object sender, EventArgs e)
        {
            if (Exit)
            {
                SetPasswordTextToAsterix();

                KeyBoard.Enabled = false;
                CloseDialog();
            }
            else
            {
                senseList.ShowParent();
            }

            // Checked after CloseDialog, so a save accepted in the closing prompt, which may set
            // CloseApplication, also forces the exit.
            if (CloseApplication)
            {
            SenseMessageBoxTryCatch.MessageBox("Il programma verrà chiuso per applicare correttamente le modifiche.", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                Application.Exit();
            }
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            // The form closes itself only when a save has succeeded and the application started
            // without a login; otherwise the user stays on the page.
            SaveAccount();

            if (bSave & ClassGlobalClass.FirstStartWithoutLogin)
            {
                KeyBoard.Enabled = false;
                CloseDialog();
            }
        }
        #endregion

        #region Salva Impostazioni

        /// <summary>
        /// Funzione di salvataggio delle impostazioni
        /// </summary> 
        private void SaveAccount()
        {
            // Hides the input panel before any message box appears.
            StedySoft.SenseSDK.SIP.Disable();

            // Must come before anything reads PasswordWriting, so a password typed but not yet
            // masked is captured.
            SetPasswordTextToAsterix();

            // All three checks use non-short-circuit & and |. The first two boxes may be empty,
            // but the timeout must be numeric once commas and dots are removed, e.g. "1.800" is
            // accepted as 1800.
            if ((ClassGlobalClass.IsNumeric(senseMaxLoadMsg.Text) | (senseMaxLoadMsg.Text == string.Empty)) &
                (ClassGlobalClass.IsNumeric(senseTimeForSend.Text) | (senseTimeForSend.Text == string.Empty)) &
                (ClassGlobalClass.IsNumeric(senseTimeOutConnection.Text.Replace(",", "").Replace(".", ""))))
            {

                // Caps the limit at 200 and defaults an empty box to 30, e.g. "500" is saved as
                // "200".
                if (senseMaxLoadMsg.Text != string.Empty)
                {
                    if (int.Parse(senseMaxLoadMsg.Text) > 200)
                    {
                        ClassConnection.gMaxLoadMsg = "200";
                    }
                    else ClassConnection.gMaxLoadMsg = senseMaxLoadMsg.Text;
                }
                else ClassConnection.gMaxLoadMsg = "30";


                
                // A larger limit than before reloads the messages, a smaller one trims the sender
                // list, and an equal one does nothing, e.g. 30 to 50 reloads and 50 to 20 trims.
                if (int.Parse(ClassConnection.gMaxLoadMsg) > int.Parse(MaxLoadMsgLastChoose))
                {
                     //Se richiede un numero più alto del MaxLoadMsgLastChoose ricarico..
                    ClassConnection.LoadMessaggi();
                } else if (int.Parse(ClassConnection.gMaxLoadMsg) < int.Parse(MaxLoadMsgLastChoose))
                {
                    //Ristringo senderlist
                    ClassConnection.ResizeSenderList();
                }
                else {}

                // The next save in the same session compares against this value.
                MaxLoadMsgLastChoose = ClassConnection.gMaxLoadMsg;

                ClassConnection.gShowDestBeforeSend = senseShowDestBeforeSend.SelectedValue.ToString();

                if (senseTimeForSend.Text != string.Empty)
                {
                    ClassConnection.gMaxTimeForSendCommand = senseTimeForSend.Text;
                }
                else ClassConnection.gMaxTimeForSendCommand = string.Empty;

                ClassConnection.gMinimizeOption = senseMinimizeOption.SelectedValue.ToString();

                // Compared before gLoadSMSOption is overwritten on the next lines; a change marks
                // the sender list's messages as not loaded.
                if (ClassConnection.gLoadSMSOption != senseLoadSMSOption.SelectedValue.ToString())
                {
                    ClassConnection.SenderListMsgLoaded = false;
                }

                ClassConnection.gLoadSMSOption = senseLoadSMSOption.SelectedValue.ToString();
                ClassConnection.gCheckNewSMSOption = senseCheckNewSMSOption.SelectedValue.ToString();

                ClassConnection.gSquilloJackOption = senseSquilloJackOption.SelectedValue.ToString();

                if (senseThumbUser.IThumbnail != null)
                {
                    // Stores the row's text when it has a thumbnail, otherwise "none", the value
                    // GestThumbUser treats as no image.
                    ClassConnection.gUserThumb = senseThumbUser.PrimaryText;
                }
                else
                {
                    ClassConnection.gUserThumb = "none";
                }

                ClassConnection.gRingForJMS = senseRingForJMSOption.SelectedValue.ToString();

                if (senseUseNoData.Status == ItemStatus.On)
                {
                    ClassConnection.gNoDataEnabled = "1";
                }
                else
                {
                    ClassConnection.gNoDataEnabled = "0";
                }

                // The chosen connection is stored even when the checkbox is off.
                ClassConnection.gConnectionForNoData = senseConnectionForNoData.SelectedText;


                ClassConnection.IThumbUser = null;

                ClassConnection.gDisableFeedbackTattile = senseDisableFeedbackTattile.SelectedValue.ToString();

                ClassConnection.gHideSendRequest = senseHideSendRequest.SelectedValue.ToString();

                ClassConnection.gHideImages = senseHideImages.SelectedValue.ToString();

                // A changed user name or password replaces the stored login string with "none".
                if (senseTextboxUser.Text != User | PasswordWriting != Password)
                {
                    ClassConnection.gLoginString = "none";
                }

                //Salvataggio account
                string Result = ClassConnection.SetAccountXML(senseTextboxUser.Text, PasswordWriting);

                //Salvataggio Timeout

                RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Comm\ConnMgr\Planner\Settings");
                // Writes to the same planner key read at startup; SuspendResume is stored as a
                // multi-string value.
                key.SetValue("SuspendResume", new string[] { "GPRS_bye_if_device_off" });

                int value = 0;

                // Strips commas and dots as the validation did, so "1.800" is written as CacheTime
                // 1800.
                if (ClassGlobalClass.IsNumeric(senseTimeOutConnection.Text.Replace(",", "").Replace(".", "")))
                {
                    value = int.Parse(senseTimeOutConnection.Text.Replace(",", "").Replace(".", ""));
                }

                key.SetValue("CacheTime", value);
                key.Close();

                //Salvataggio avvio automatico


                string path;

                if (Directory.Exists("\\Windows\\Esecuzione automatica"))
                {
                    path = "\\Windows\\Esecuzione automatica";
                }
                else if (Directory.Exists("\\Windows\\StartUp"))
                {
                    path = "\\Windows\\StartUp";
                }
                else
                {
                    path = null;
                }

                // With no startup folder the shortcut is neither created nor deleted.
                if (path != null)
                {
                    if (senseCheckAutoStart.SelectedValue.ToString() == "1")
                    {
                        if (!File.Exists(path + "\\BriteLin.lnk"))
                        {
                            // Creates the shortcut only if it is missing, pointing at the
                            // executable in the folder of the running assembly.
                            StringBuilder strSC = new StringBuilder(path + "\\" + "BriteLin.lnk");
                            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            StringBuilder strFile = new StringBuilder(directory + "\\" + "BriteLin.exe");

                            ClassGlobalClass.SHCreateShortcut(strSC, strFile);
                        }

                    }
                    else
                    {
                        if (File.Exists(path + "\\BriteLin.lnk"))
                        {
                            // Turning the option off deletes an existing shortcut.
                            File.Delete(path + "\\BriteLin.lnk");
                        }
                    }
                }

                //Fine e informazioni

                SenseMessageBoxTryCatch.MessageBox(Result, ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);

                // Marks the form saved, which silences the prompt in CloseQuestion.
                bSave = true;

                if (senseHideImages.SelectedValue.ToString() != senseHideImagesBK)
                {
                    // Compared with the value shown when the form opened, not with an earlier
                    // save.
                    CloseApplication = true;
                }


            }
            else
            {
                // Nothing is stored and bSave is left unchanged.
                SenseMessageBoxTryCatch.MessageBox("E' necessario che i campi richiesti siano numerici!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }

        }
        #endregion

        /// <summary>
        /// Runs when the input panel opens or closes. Opening scrolls a hidden focused textbox up
        /// above the panel, and closing scrolls back by the stored offset.
        /// </summary>
        private void sip_EnabledChanged(object sender, System.EventArgs e)
        {
            if (KeyBoard.Enabled)
            {
                // Determine the focused item            
                SenseListControl.ISenseListItem FocusedItem = senseList.FocusedItem;

                // Get the bounds of the item and offset it by the
                // Y location of the list itself. This is so that
                // we can compare the bounds of the item to the
                // visible desktop area of the input panel
                Rectangle ItemBounds = FocusedItem == null ? Rectangle.Empty : FocusedItem.ClientRectangle;
                // Example: a textbox ending at y 380 with a visible desktop 300 high gives
                // _sipOffset 80, so the list scrolls by -80 now and by +80 when the panel closes.
                ItemBounds.Offset(0, senseList.Bounds.Top);

                // We only want to set the sip offset / scroll the
                // list when the item is being using
                if (FocusedItem is SensePanelTextboxItem)
                {
                    // If the bottom of the item control is hidden behind
                    // the input panel, we need to set the offset and
                    // scroll the list
                    if (ItemBounds.Bottom > KeyBoard.VisibleDesktop.Height)
                    {
                        // The sip offset is the amount we need to add
                        // to the height of the list to make it fit nicely
                        // above the input panel
                        _sipOffset = Math.Abs(KeyBoard.VisibleDesktop.Height - ItemBounds.Bottom);
                        // Scroll the list according to our sip offset (negative)
                        senseList.ScrollList(-_sipOffset);
                        // We need to redraw the list since we've scrolled the list manually through
                        // the SenseListControl.ScrollList(int offset) method.                    
                        senseList.Invalidate();
                    }
                }
            }
            else
            {
                // If the sip offset is still set when the input panel is closed, 
                // we need to scroll the list back to its original position
                if (!_sipOffset.Equals(0))
                {
                    // Scrolls back by the same amount in the opposite direction.
                    senseList.ScrollList(_sipOffset);
                    // Redraw the list
                    senseList.Invalidate();
                }
                // Reset the sip offset value so when another TextBox
                // gets focus we can check if it dips below the
                // visible desktop of the input panel and rescroll 
                // the list.
                _sipOffset = 0;
            }
        }
        #region Gestione Chiusura
        /// <summary>
        /// Called from Closing. It offers to save only when some control differs from its starting
        /// value and no save has happened yet, then empties the list.
        /// </summary>
        private void CloseQuestion()
        {
            StedySoft.SenseSDK.SIP.Disable();

            // Non-short-circuit | compares every field. User and password are checked against the
            // loaded credentials, max messages and send time against the live globals, and the
            // rest against the baselines. A changed connection counts only when the checkbox
            // status is unchanged, because a changed status already counts.
            if (((senseTextboxUser.Text != User) | (PasswordWriting != Password) | (senseMaxLoadMsg.Text != ClassConnection.gMaxLoadMsg) |
                (senseTimeForSend.Text != ClassConnection.gMaxTimeForSendCommand) | (senseThumbUser.PrimaryText != SenseThumbUserBK) |
                (senseMinimizeOption.SelectedValue.ToString() != senseMinimizeOptionBK) | (senseTimeOutConnection.Text != SenseTimeOutConnectionBK) |
                (senseLoadSMSOption.SelectedValue.ToString() != senseLoadSMSOptionBK) | (senseCheckNewSMSOption.SelectedValue.ToString() != senseCheckNewSMSOptionBK) |
                (senseRingForJMSOption.SelectedValue.ToString() != senseRingForJMSOptionBK) | (senseSquilloJackOption.SelectedValue.ToString() != senseSquilloJackOptionBK) |
                (senseCheckAutoStart.SelectedValue.ToString() != senseCheckAutoStartBK) |
                ((senseUseNoData.Status.ToString() != senseUseNoDataBK)) | ((senseUseNoData.Status.ToString() == senseUseNoDataBK) & (senseConnectionForNoData.SelectedText != senseConnectionForNoDataBK)) |
                (senseShowDestBeforeSend.SelectedValue.ToString() != senseShowDestBeforeSendBK) | (senseDisableFeedbackTattile.SelectedValue.ToString() != senseDisableFeedbackTattileBK) | (senseHideSendRequest.SelectedValue.ToString() != senseHideSendRequestBK) |
                (senseHideImages.SelectedValue.ToString() != senseHideImagesBK)) & !bSave)
            {
                // Only Yes saves; No leaves the globals as they were and the close goes ahead.
                if (SenseMessageBoxTryCatch.MessageBox("Vuoi salvare le impostazioni?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    SaveAccount();
                }
            }


            // Runs after the prompt, so SaveAccount still reads the controls before they are
            // emptied.
            senseList.Clear();
        }

        private void CloseDialog()
        {
            // Close raises Closing, which either cancels inside a nested page or runs
            // CloseQuestion.
            this.Close();
        }
        #endregion

        #region buttonTestConn_Click
        /// <summary>
        /// Testa la connessione
        /// </summary>
        private void buttonTestConn_Click(object sender)
        {
            // Masks first so PasswordWriting holds any freshly typed password.
            SetPasswordTextToAsterix();

            if ((senseTextboxUser.Text != string.Empty) & !string.IsNullOrEmpty(PasswordWriting))
            {
                Cursor.Current = Cursors.WaitCursor;

                if (!ClassConnection.IsConnected(false))
                {
                    ClassConnection.ConnectInternet();
                }

                string _User, _Password;
                // Keeps the current account so it can be restored after the test.
                ClassConnection.GetAccount(out _User, out _Password);

                // Installs the entered credentials for the test only. GetSessionID's string picks
                // the message: one error text for bad credentials, "Errore connessione" for no
                // network, empty for bad data, and anything else counts as success.
                ClassConnection.SetAccount(senseTextboxUser.Text, PasswordWriting);
                string result = ClassConnection.GetSessionID();

                Cursor.Current = Cursors.Default;
                if (result == "error\tDati di accesso BriteLin non validi")
                {
                    SenseMessageBoxTryCatch.MessageBox("Dati inseriti errati!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                    
                } else 
                    if (result == "Errore connessione")
                    {
                    SenseMessageBoxTryCatch.MessageBox("Connessione alla rete non disponibile!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                    }
                    else if (result == string.Empty)
                    {
                    SenseMessageBoxTryCatch.MessageBox("Errore nei dati!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                    }
                    else
                    {
                    SenseMessageBoxTryCatch.MessageBox("Test positivo", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                
                    }

                // Whatever the result, disconnects and restores the kept account, so a test never
                // changes the active credentials.
                ClassConnection.DisconnectInternet();

                ClassConnection.SetAccount(_User, _Password);


            }
            else
            {
                SenseMessageBoxTryCatch.MessageBox("Inserire utente e password!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
        }

        #endregion

        #region CloseQuestion
        /// <summary>
        /// Allows the close only at top level, after the save prompt; inside a nested page the
        /// close is cancelled.
        /// </summary>
        private void FormImpoAccount_Closing(object sender, CancelEventArgs e)
        {
            if (Exit)
            {
                CloseQuestion();
            }
            else e.Cancel = true;

        }

        private void FormImpoAccount_Closed(object sender, EventArgs e)
        {
            // Releases the input panel and list once the form has closed.
            KeyBoard.Dispose();
            senseList.Dispose();
        }
        #endregion

        #region SetPasswordTextToAsterix
        /// <summary>
        /// Text without any '*' is treated as freshly typed plaintext: it is copied into
        /// PasswordWriting and replaced with asterisks of the same length, e.g. "pass" becomes
        /// "****". Text containing an asterisk is taken as already masked and left alone, and an
        /// empty box sets both to null.
        /// </summary>
        private void SetPasswordTextToAsterix()
        {
            if (!string.IsNullOrEmpty(senseTextboxPass.Text) & (senseTextboxPass.Text != null))
            {
                if (!senseTextboxPass.Text.Contains("*"))
                {
                    PasswordWriting = senseTextboxPass.Text;
                    senseTextboxPass.Text = new string('*', PasswordWriting.Length);
                }
            }
            else
            {
                PasswordWriting = null;
                senseTextboxPass.Text = null;
            }
        }
        #endregion
    }
}
