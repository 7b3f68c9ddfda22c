/*
 * Shows one contact's message thread as a scrolling list and lets the user write and send a reply
 * through a chosen service. The list is built top to bottom: a spacer item, the most recent
 * messages up to a configured limit, a service combo, a status bar that doubles as the send
 * button, the multiline editor and a one-pixel end item. Every message item is also copied into
 * BackUpList, so the list can be rebuilt from it when the screen width changes and a tapped item
 * can be traced back to its source message. Tapping a message opens a context menu to resend,
 * forward, mark for deletion, call or open links; marked messages are deleted or unmarked when the
 * form closes. Sending checks the input, calls ClassConnection.SendMsg, reads its tab-separated
 * reply and appends the sent message to the thread, and most steps share form fields and must run
 * in a fixed order.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Telephony;
using System.ComponentModel;
using Microsoft.Drawing;
using System.Runtime.InteropServices;
using Microsoft.WindowsMobile.Forms;
using StedySoft.SenseSDK;
using System.Linq;
using SenseHeaderControlEx;
using SensePanelItemEx;

namespace BriteLin
{
    /// <summary>
    /// Form for one conversation. ContactIndex picks the entry in ClassConnection.SenderListMsg
    /// whose messages are shown. It is read again through GetPosContactSelected whenever that
    /// shared list may have been re-sorted, so it must not be cached across such calls.
    /// </summary>
    public class FormConversazione : System.Windows.Forms.Form
    {
        #region Private Vars
        IContainer FormConversazioneComponents = null;
        System.Windows.Forms.MainMenu mainMenu1;
        System.Windows.Forms.MenuItem menuItemIndietro;
        Microsoft.WindowsCE.Forms.InputPanel KeyBoard;
        System.Windows.Forms.MenuItem menuItemMenu;
        System.Windows.Forms.MenuItem menuItemInvia;
        System.Windows.Forms.MenuItem menuItemModello;
        System.Windows.Forms.MenuItem menuItemFirma;
        System.Windows.Forms.MenuItem menuItemAddToMultiContatto;
        /// <summary>
        /// Working-area width seen at the last rebuild. FormConversazione_Resize rebuilds the list
        /// only when the current width differs from this value, so a change of height alone keeps
        /// the existing items.
        /// </summary>
        int CurrentWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
        System.Windows.Forms.ContextMenu RightMenu;
        System.Windows.Forms.MenuItem MenuRightReSend;
        System.Windows.Forms.MenuItem MenuRightForward;
        System.Windows.Forms.MenuItem MenuRightDeleteMsg;
        System.Windows.Forms.MenuItem MenuRightCall;
        System.Windows.Forms.MenuItem MenuRightOpenUrl;
        /// <summary>
        /// Set by CloseQuestion once closing is allowed. Together with IsSending and formLoaded it
        /// blocks the list rebuild in FormConversazione_Resize.
        /// </summary>
        bool IsClosing;
        /// <summary>
        /// True from the start of CheckFieldForSend until InvioMessaggio finishes. Each failed
        /// check resets it at once, so while it is set a resize does not rebuild the list during a
        /// send.
        /// </summary>
        bool IsSending;
        /// <summary>
        /// Becomes true only at the end of InitializeControls, so resize events raised while the
        /// controls are still being created are ignored.
        /// </summary>
        bool formLoaded = false;
        /// <summary>
        /// Checkbox states keyed by item Index and written by Dest_OnStatusChanged. With 100 slots,
        /// an Index must stay below 100.
        /// </summary>
        bool[] DestToRemove = new bool[100];
        int DestIndex = 1;
        /// <summary>
        /// Combo position of the chosen service, or -1 when none is chosen. CreateComboServizi
        /// reapplies it when the combo is re-created after a send or a resize.
        /// CreatesenseDividerStatusBar uses -1 to show the select-a-service prompt.
        /// </summary>
        int ServizioSelectedInd = -1;
        ClassServizio ServizioSelected;
        /// <summary>
        /// Placeholder for an untouched editor. countChar, CheckFieldForSend, CloseQuestion, the
        /// focus handlers and the menu handlers compare the editor text against it to tell a real
        /// draft from an empty box.
        /// </summary>
        public static string InitMsgText = "Toccare per comporre il Testo..";
        /// <summary>
        /// Status text that CreateComboServizi stores when the automatic pick for a number starting
        /// with "555" finds no matching service. CreatesenseDividerStatusBar keeps this text
        /// instead of replacing it with the select-a-service prompt.
        /// </summary>
        public static string SegnalazioneJMSDisabled = "Attivare il servizio JMS per rispondere!";
        /// <summary>
        /// Service icon loaded by CreateComboServizi and used up by CreatesenseDividerStatusBar,
        /// which copies it onto the status bar and then disposes it. This is why the combo must be
        /// created before the status bar.
        /// </summary>
        Image DividerThumb = null;
        /// <summary>
        /// Set in LoadControls when the conversation belongs to a multicontact.
        /// MultiContact_IdxArray then indexes ClassConnection.MultiContacts, limits the combo to
        /// that multicontact's services and picks the destination number at send time.
        /// </summary>
        bool isMulticontact = false;
        int MultiContact_IdxArray = -1;
        IContainer components = null;
        /// <summary>
        /// Sum of the heights of the message items. LoadControls subtracts it from the form height
        /// to size the spacer at the top of the list.
        /// </summary>
        int itmMsgHeight;
        /// <summary>
        /// Spacer height recorded right after the first layout in LoadControls.
        /// </summary>
        int hiddenItemInitHeight;
        int BarHeight;
        int SenseSize;
        /// <summary>
        /// Draft text and status-bar text saved before the list is rebuilt, then read back by
        /// CreatesenseMessage and CreatesenseDividerStatusBar. A null status text means nothing was
        /// saved yet; an empty draft means the editor starts blank.
        /// </summary>
        string senseMessageTextBK;
        string senseDividerStatusBarTextBK;
        int senseComboServiziBK;
        /// <summary>
        /// Maximum message length for the chosen service as a decimal string, or null when unknown.
        /// Every reader runs it through int.Parse, so it must hold digits only.
        /// </summary>
        string CaratteriDisp;
        /// <summary>
        /// Position of this conversation in ClassConnection.SenderListMsg, first taken from
        /// ClassConnection.contactSelected. It is refreshed after sorts and before message flags
        /// are read or changed.
        /// </summary>
        int ContactIndex;
        HTCContactsStyle2 senseHeader;
        SenseListControl senseList;
        SensePanelComboItem senseComboServizi;
        SensePanelTextboxItem senseMessage;
        SensePanelItem senseDividerStatusBar;
        SensePanelItem hiddenItem;
        SensePanelItem senseScrollStop;
        HTCContactsStyle3 itmMsg;
        /// <summary>
        /// Bookkeeping for deletion marks. The count goes up or down as messages are toggled and
        /// never drops below 0. The flag is true while the count is positive, and
        /// FormConversazione_Closed uses it to decide whether to ask about deletion.
        /// </summary>
        bool ThereIsMsgToDelete;
        int CountMsgToDelete;
        /// <summary>
        /// Set once senseMessage_GotFocus has dealt with the signature, so the signature is
        /// appended automatically at most once for the life of the form.
        /// </summary>
        bool FirmaGiaInserita;
        string ContactNumber;
        string ContactSender;
        /// <summary>
        /// Bottom of the visible desktop, recorded while the soft keyboard is shown. After the
        /// keyboard closes, sip_EnabledChanged measures the tap position against it.
        /// </summary>
        int KeyboardPosY;
        /// <summary>
        /// Set by sip_EnabledChanged when the tap that closed the keyboard fell on the status bar.
        /// senseMessage_LostFocus reads it, may send, and clears it.
        /// </summary>
        bool DividerClickPressed;
        /// <summary>
        /// Index into ClassConnection.RubricaJack for this contact's number, or -1. PopulateCombo
        /// uses it to find the address-book service for preselection.
        /// </summary>
        int IndexRubricaJack = -1;
        /// <summary>
        /// Picture cache for one CreateConversazione run. Slot 0 stays null and
        /// ContactPicturesArrayInd is the next free slot, so the array length always equals
        /// ContactPicturesArrayInd.
        /// </summary>
        ClassContactPictures[] ContactPicturesArray = new ClassContactPictures[1];
        int ContactPicturesArrayInd = 1;
        /// <summary>
        /// Set just before the context menu is shown. The menu handlers act only while it is true
        /// and clear it afterwards; a message tap while it is still set only clears it.
        /// </summary>
        bool RightMenuIsShowed = false;
        HTCContactsStyle3 RightClickItem = null;
        /// <summary>
        /// Number taken from the tapped item's Tag by itmMsg_OnClick and dialled by
        /// MenuRightCall_Click. It is empty when the item carries no number.
        /// </summary>
        string NumberForCall = "";
        /// <summary>
        /// Copy of the display properties of every message item, plus each item's list Index and
        /// its index in ElencoMessaggiJMS. After CreateConversazione it has exactly one entry per
        /// item and no trailing null slot.
        /// </summary>
        ClassSenseBasePanelBK[] BackUpList = new ClassSenseBasePanelBK[1];
        /// <summary>
        /// Combo values, which are indexes into ClassConnection.ElencoServizi, that PopulateCombo
        /// finds for the address-book service and for the last service used. -1 means no match.
        /// </summary>
        int ServizioSelectedValueRubrica = -1;
        int ServizioSelectedValueLastServiceUsed = -1;
        /// <summary>
        /// Service_id of the chosen service parsed as an int, -1 before any choice. Service 40 and
        /// service 1000 get fixed length limits, and 1000 also skips the internet connection and
        /// the length check.
        /// </summary>
        int ServiceID = -1;
        /// <summary>
        /// Pixels the list was scrolled to keep the editor above the keyboard. It is scrolled back
        /// and reset to 0 when the keyboard closes.
        /// </summary>
        int _sipOffset = 0;
        #endregion
        #region Delegates
        private delegate void VoidDelegate();
        #endregion

        /// <summary>
        /// InitializeComponent must run first, because InitializeControls adds items to
        /// menuItemMenu and subscribes to KeyBoard, and both are created there.
        /// </summary>
        public FormConversazione()
        {
            InitializeComponent();
            InitializeControls();
            this.Text = ClassGlobalClass.DialogTitle;
        }

        /// <summary>
        /// Disposes only the designer container, which owns the KeyBoard input panel. The list and
        /// its items are disposed in FormConversazione_Closed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the main menu (a back item, plus a submenu with send, a disabled template item
        /// and signature) and the five-item context menu. itmMsg_OnClick addresses the context menu
        /// items by position: 2 delete, 3 call, 4 links. The link item gets its entries at tap
        /// time.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemIndietro = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemInvia = new System.Windows.Forms.MenuItem();
            this.menuItemModello = new System.Windows.Forms.MenuItem();
            this.menuItemFirma = new System.Windows.Forms.MenuItem();
            this.KeyBoard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);

            this.RightMenu = new System.Windows.Forms.ContextMenu();
            this.MenuRightReSend = new System.Windows.Forms.MenuItem();
            this.MenuRightForward = new System.Windows.Forms.MenuItem();
            this.MenuRightDeleteMsg = new System.Windows.Forms.MenuItem();
            this.MenuRightCall = new System.Windows.Forms.MenuItem();
            this.MenuRightOpenUrl = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            this.RightMenu.MenuItems.Add(this.MenuRightReSend);
            this.RightMenu.MenuItems.Add(this.MenuRightForward);
            this.RightMenu.MenuItems.Add(this.MenuRightDeleteMsg);
            this.RightMenu.MenuItems.Add(this.MenuRightCall);
            this.RightMenu.MenuItems.Add(this.MenuRightOpenUrl);
            this.MenuRightReSend.Text = "Invia di nuovo";
            this.MenuRightReSend.Click += new System.EventHandler(MenuRightReSend_Click);
            this.MenuRightForward.Text = "Inoltra";
            this.MenuRightForward.Click += new System.EventHandler(MenuRightForward_Click);
            this.MenuRightDeleteMsg.Text = "Elimina Messaggio";
            this.MenuRightDeleteMsg.Click += new System.EventHandler(MenuRightDeleteMsg_Click);
            this.MenuRightCall.Text = "Chiama Contatto";
            this.MenuRightCall.Click += new System.EventHandler(MenuRightCall_Click);
            this.MenuRightOpenUrl.Text = "Apri Link";


            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemIndietro);
            this.mainMenu1.MenuItems.Add(this.menuItemMenu);
            // 
            // menuItemIndietro
            // 
            this.menuItemIndietro.Text = "Indietro";
            this.menuItemIndietro.Click += new System.EventHandler(this.menuIndietro_Click);
            // 
            // menuItemMenu
            // 
            this.menuItemMenu.MenuItems.Add(this.menuItemInvia);
            this.menuItemMenu.MenuItems.Add(this.menuItemModello);
            this.menuItemMenu.MenuItems.Add(this.menuItemFirma);
            this.menuItemMenu.Text = "Menu";
            // 
            // menuItemInvia
            // 
            this.menuItemInvia.Text = "Invia";
            this.menuItemInvia.Click += new System.EventHandler(this.menuInvioMsg_Click);
            // 
            // menuItemModello
            // 
            this.menuItemModello.Text = "Aggiungi Modello";
            this.menuItemModello.Enabled = false;
            // 
            // menuItemFirma
            // 
            this.menuItemFirma.Text = "Aggiungi Firma";
            this.menuItemFirma.Click += new System.EventHandler(this.menuAggiungiFirma_Click);
            // 
            // FormConversazione
            // 
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.Location = new System.Drawing.Point(0, 52);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.Menu = this.mainMenu1;
            this.Name = "FormConversazione";
            this.Text = "FormConversazione";
            this.Closed += new System.EventHandler(this.FormConversazione_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormConversazione_Closing);
            this.Resize += new System.EventHandler(FormConversazione_Resize);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// On each resize the keyboard is closed and the header follows orientation. When the
        /// working-area width has changed, the whole list is rebuilt from BackUpList and the saved
        /// texts, and the view returns to the previously focused item.
        /// </summary>
        void FormConversazione_Resize(object sender, EventArgs e)
        {
            KeyBoard.Enabled = false;
            if (formLoaded == true)
            {
                // Landscape means height below width and hides the header. Portrait and square
                // screens show it.
                if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height < System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width)
                {
                    senseHeader.Hide(); //Modalita Orizzontale
                }
                else
                {
                    senseHeader.Show(); //Modalita Verticale
                }
                if ((formLoaded == true) && (IsClosing == false) && (IsSending == false))   
                {
                    // Only a change of working-area width triggers the rebuild. For example, a
                    // width going from 240 to 320 rebuilds, while a height change alone does not.
                    if (CurrentWidth != System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width)
                    {
                        CurrentWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width; //Setto la dimensione corrente

                        //Salvo posizione di scroll e last item attivo
                        SenseListControl.ISenseListItem LastItemSelected;
                        
                        // The focused item's position is remembered so that the view can return to
                        // the same place once the items have been re-created.
                        LastItemSelected = senseList.FocusedItem;
                        int LastItemInd = 0;
                        if (LastItemSelected != null)
                        {
                            LastItemInd = LastItemSelected.Index;
                        }

                        // The draft and the status text are saved before the old controls are
                        // replaced. CreatesenseMessage and CreatesenseDividerStatusBar read them
                        // back.
                        senseMessageTextBK = senseMessage.Text;
                        senseDividerStatusBarTextBK = senseDividerStatusBar.SecondaryText;
                        
                        // The rebuild order matches the list layout: messages, then combo, status
                        // bar and editor. CreateComboServizi must come before the status bar
                        // because it loads DividerThumb and may store the saved status text.
                        this.CreateConversazioneFromBackupOnResize();
                        this.CreateComboServizi();
                        this.CreatesenseDividerStatusBar();
                        this.CreatesenseMessage();

                        StedySoft.SenseSDK.SIP.Enable(senseList.Handle);
                        // Removing the handler before adding it keeps exactly one subscription,
                        // because delegates for the same method and target compare equal.
                        KeyBoard.EnabledChanged -= new System.EventHandler(this.sip_EnabledChanged);
                        KeyBoard.EnabledChanged += new System.EventHandler(this.sip_EnabledChanged);

                        //Ripristino posizione di scroll e last item attivo
                        if (LastItemSelected != null)
                        {
                            // A saved index equal to the new item count would point past the end,
                            // so the editor is shown instead.
                            if (LastItemInd == senseList.Count)
                            {
                                senseList.ScrollIntoView(senseMessage);
                            }
                            else
                            {
                                senseList.ScrollIntoView(senseList[LastItemInd]);
                            }
                        }
                        else
                        {
                            senseList.ScrollIntoView(senseMessage);
                        }
                           
                    }
                }
                // Editor height is kept at a third of the form height minus 4; for example, a
                // 280-pixel form gives 89.
                senseMessage.Height = (this.Height / 3) - 4;
                SenseSize = this.Height;
            }
        }

        #region GUI Form

        /// <summary>
        /// Cancels the close unless CloseQuestion allows it.
        /// </summary>
        private void FormConversazione_Closing(object sender, CancelEventArgs e)
        {
            bool Result = false;

            CloseQuestion(out Result);

            if (Result == false)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Asks for confirmation only when the editor holds a real draft, meaning neither the
        /// placeholder nor empty. Whenever closing is allowed, it turns off and disposes the
        /// keyboard, sets IsClosing and scrolls to the first item before setting Result to true.
        /// </summary>
        private void CloseQuestion(out bool Result)
        {
            if(senseMessage.Text != InitMsgText & senseMessage.Text != string.Empty)
            {
                if (SenseMessageBoxTryCatch.MessageBox("Vuoi uscire senza inviare il messaggio?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    KeyBoard.Enabled = false;
                    SIP.Disable();
                    KeyBoard.Dispose();
                    IsClosing = true;

                    senseList.ScrollIntoView(senseList[0]);

                    Result = true;
                }
                else
                {
                    Result = false;
                }
            }
            else
            {
                KeyBoard.Enabled = false;
                SIP.Disable();
                KeyBoard.Dispose();
                IsClosing = true;

                senseList.ScrollIntoView(senseList[0]);

                Result = true;
            }
        }

        /// <summary>
        /// Runs once the form has closed. It first resolves any pending deletion marks and then
        /// disposes the list, its items and the icon.
        /// </summary>
        private void FormConversazione_Closed(object sender, EventArgs e)
        {
            if (ThereIsMsgToDelete == true)
            {
                // ContactIndex is found again by sender name, because the shared list may have
                // been re-sorted while the form was open.
                ClassConnection.GetPosContactSelected(ContactSender);
                ContactIndex = ClassConnection.contactSelected;
                // Yes empties the list, shows a progress line and deletes every message marked for
                // this contact. No removes the marks instead.
                if (SenseMessageBoxTryCatch.MessageBox("Eliminare i messaggi selezionati?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    senseList.Clear();
                        
                    SensePanelItem QuestionUpdMsg = new SensePanelItem();
                    QuestionUpdMsg.PrimaryText = "Eliminazione messaggi selezionati..";
                    senseList.AddItem(QuestionUpdMsg);

                    Cursor.Current = Cursors.WaitCursor;
                    ClassConnection.SenderListMsg[ContactIndex].DeleteSignedMessages();
                    Cursor.Current = Cursors.Default;

                    QuestionUpdMsg.PrimaryText = "Operazione Completata!";
                }
                else
                {
                    Cursor.Current = Cursors.WaitCursor;
                    ClassConnection.SenderListMsg[ContactIndex].UndoDeleteSignedMessages();
                    Cursor.Current = Cursors.Default;
                }
            }
            senseList.Dispose(); senseComboServizi.Dispose(); senseDividerStatusBar.Dispose(); senseMessage.Dispose(); senseHeader.Dispose();

            // With an empty BackUpList, GetUpperBound returns -1 and the resize is skipped; the
            // reference is dropped either way.
            if (BackUpList.GetUpperBound(0) > -1)
            {
                Array.Resize(ref BackUpList, 1);
            }
            BackUpList = null;

            if (senseHeader != null)
            {
                senseHeader.Dispose();
            }
            
            DestToRemove = null;
                
            if (ServizioSelected != null)
            {
                ServizioSelected = null;
            }
            if (DividerThumb != null)
            {
                DividerThumb.Dispose();
            }
            if (senseComboServizi != null)
            {
                senseComboServizi.Dispose();
            }
            if (senseMessage != null)
            {
                senseMessage.Dispose();
            }
            if (senseDividerStatusBar != null)
            {
                senseDividerStatusBar.Dispose();
            }
            if (hiddenItem != null)
            {
                hiddenItem.Dispose();
            }
            if (itmMsg != null)
            {
                itmMsg.Dispose();
            }

        }

        #endregion

        #region Create GUI

        #region Create Conversazione

        /// <summary>
        /// Switches to 96 DPI scaling and a 240x268 client size, creates the list and the header,
        /// and fills the list through LoadControls. formLoaded is set only after all of this, so
        /// earlier resize events are ignored.
        /// </summary>
        private void InitializeControls()
        {
            Cursor.Current = Cursors.WaitCursor;

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(240, 268);
            //
            // FormConversazione
            //
            this.ControlBox = false;
            this.ResumeLayout(false);

            //Crezione senseList
            this.senseList = new SenseListControl();
            // The list fills the client area, and every expand request is cancelled through
            // senseList_OnBeforeShowItemChildren.
            this.senseList.Dock = DockStyle.Fill;
            this.senseList.OnBeforeShowItemChildren += new StedySoft.SenseSDK.SenseListControl.BeforeShowItemChildrenHandler(this.senseList_OnBeforeShowItemChildren);
            this.Controls.Add(this.senseList);
            

            // The conversation shown is whichever contact ClassConnection.contactSelected points
            // at when the form is built.
            ContactIndex = ClassConnection.contactSelected;
            BarHeight = SystemInformation.MenuHeight;
            SenseSize = this.Height;


            senseHeader = new HTCContactsStyle2();
            senseHeader.Dock = DockStyle.Top;
            senseHeader.Location = new System.Drawing.Point(0, 0);
            senseHeader.Name = "senseHeader";
            // Header height is 75 pixels on VGA screens and 37 otherwise.
            senseHeader.Size = new System.Drawing.Size(0, ClassGlobalClass.IsVga() ? 75 : 37);
            // A gHideImages value of "1" turns off thumbnails in this form.
            if (ClassConnection.gHideImages != "1")
            {
                senseHeader.iThumbnailRight = ClassConnection.SenderListMsg[ContactIndex].IThumbByFormMessaggi;
            }
            // The header title is the contact name followed by the message count in brackets; for
            // example, 12 messages end the title with "(12)".
            if (ContactIndex > -1)
            {
                senseHeader.PrimaryText = ClassConnection.SenderListMsg[ContactIndex].ContactName + " (" + ClassConnection.SenderListMsg[ContactIndex].CountMsg.ToString() + ")";
            }
            else
            {
                senseHeader.PrimaryText = "Contatto senza nome";
            }
            // Only a square screen, where height equals width, gets the placeholder secondary
            // text. Every other ratio shows "Messaggi".
            if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height != System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width) //Modalita Verticale
            {
                senseHeader.SecondaryText = "Messaggi";
                senseHeader.SecondaryTextFontStyle = FontStyle.Regular;
            }
            else //Modalita Orizzontale
            {
                senseHeader.SecondaryText = "__";
                senseHeader.SecondaryTextFontStyle = FontStyle.Regular;
            }
            this.Controls.Add(senseHeader);

            this.LoadControls();

            formLoaded = true;

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Fills the list in display order, sizes the spacer and wires the keyboard. ContactIndex
        /// must be a valid index into ClassConnection.SenderListMsg when this runs.
        /// </summary>
        private void LoadControls()
        {


            #region Primo elemento vuoto
            // The first item is an empty spacer. Its height is set further down to whatever space
            // the other items leave, so it fills the gap above the thread.
            hiddenItem = new SensePanelItem();
            hiddenItem.ButtonAnimation = false;
            senseList.AddItem(hiddenItem);
            #endregion

            int RubJackIndex;
            // A non-negative MultiContact_IdxArray marks a multicontact conversation. Otherwise
            // the number is looked up in the address book, and an extra menu item is added that
            // associates the contact with a multicontact.
            if (ClassConnection.SenderListMsg[ContactIndex].MultiContact_IdxArray >= 0)
            {
                MultiContact_IdxArray = ClassConnection.SenderListMsg[ContactIndex].MultiContact_IdxArray;
                isMulticontact = true;
            }
            else
            {
                if (ClassConnection.SearchContactInRubricaJack(ClassConnection.SenderListMsg[ContactIndex].ContactNumber, out RubJackIndex) == true)
                {
                    IndexRubricaJack = RubJackIndex;
                }
                menuItemAddToMultiContatto = new System.Windows.Forms.MenuItem();
                menuItemAddToMultiContatto.Text = "Associa a Multicontatto";
                menuItemAddToMultiContatto.Click += new System.EventHandler(this.menuItemAddToMultiContatto_Click);
                menuItemMenu.MenuItems.Add(this.menuItemAddToMultiContatto);
            }
            ContactSender = ClassConnection.SenderListMsg[ContactIndex].ContactName;
            ContactNumber = ClassConnection.SenderListMsg[ContactIndex].ContactNumber;

            // On first load nothing has been saved yet, so the editor starts with the placeholder.
            if (senseMessageTextBK == null)
            {
                senseMessageTextBK = InitMsgText;
            }
            // CreateConversazione must run first, because it sets itmMsgHeight and the itmMsg
            // field used below. CreateComboServizi must come before CreatesenseDividerStatusBar
            // because of the icon and the saved status text.
            this.CreateConversazione(); //Primo Messaggio per Splitter

            this.CreateComboServizi(); //Secondo Messaggio

            this.CreatesenseDividerStatusBar(); //Splitter
            this.CreatesenseMessage(); //Campo dimensionabile

            // countChar reads both the editor and the status bar, so it can only run once both
            // exist.
            this.countChar();

            // The spacer takes the height left after the header, combo, editor, status bar and
            // messages, with a minimum of 1. For example, 268 - 37 - 41 - 89 - 21 - 60 leaves 20.
            int HiddenItemHeight = ((this.Height - senseHeader.Height - senseComboServizi.Height - senseMessage.Height - senseDividerStatusBar.Height - itmMsgHeight));
            if (HiddenItemHeight > 0)
            {
                hiddenItem.Height = HiddenItemHeight;
            }
            else
            {
                hiddenItem.Height = 1;
            }
            hiddenItemInitHeight = hiddenItem.Height;


            #region Ultimo elemento vuoto
            // A one-pixel item closes the list below the editor.
            senseScrollStop = new SensePanelItem();
            senseScrollStop.Height = 1;
            senseList.AddItem(senseScrollStop);
            #endregion

            // The signature menu item stays usable only when gTextFirma is non-empty.
            if (ClassConnection.gTextFirma.Equals(""))
            {
                menuItemFirma.Enabled = false;
            }

            // Move the list to see the last entry.
            senseList.ScrollIntoView(itmMsg);
            // After the newest message is brought into view, the list is scrolled by a further 50
            // pixels.
            senseList.ScrollList(50);

            // Soft input support is bound to the list handle. The remove-then-add subscription
            // keeps one EnabledChanged handler even when the controls are rebuilt.
            StedySoft.SenseSDK.SIP.Enable(senseList.Handle);
            KeyBoard.EnabledChanged -= new System.EventHandler(this.sip_EnabledChanged);
            KeyBoard.EnabledChanged += new System.EventHandler(this.sip_EnabledChanged);

        }

        /// <summary>
        /// Cancels every request to show item children, so no item ever expands.
        /// </summary>
        private void senseList_OnBeforeShowItemChildren(SenseListControl.ISenseListItem Sender, ref bool Cancel)
        {
            Cancel = true;
        }

        /// <summary>
        /// Linear search of the picture cache. It returns the first entry with exactly this name
        /// and a non-null picture, or null for a sender not yet seen during this load.
        /// </summary>
        private IImage SearchPictureByContactInArray(string Name)
        {
            foreach (ClassContactPictures item in ContactPicturesArray)
            {
                if (item != null)
                {
                    if (item.Name == Name & item.Picture != null)
                    {
                        return item.Picture;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Loads the newest messages of the contact into the list, one item each, sums their
        /// heights in itmMsgHeight and records every item in a fresh BackUpList. A received
        /// message's picture comes from the multicontact, the per-load cache or the Outlook
        /// contacts, and the default avatar is used when none is found.
        /// </summary>
        private void CreateConversazione()
        {

            OutlookSession JackOutlookSession;
            JackOutlookSession = new OutlookSession();

            // Outlook contacts are matched by their FileAs property against the sender name stored
            // on the message.
            PropertyDescriptor JackprKey = TypeDescriptor.GetProperties(typeof(Contact))["FileAs"];
            // itmMsgHeight restarts at zero. With ContactIndex at -1 no messages are loaded and it
            // stays zero.
            itmMsgHeight = 0;
            if (ContactIndex > -1)
            {

                int uboundElencoSenderListMsg = 0;

                // The default window is 200 messages. A non-empty gMaxLoadMsg must parse as an
                // int; a value of 0 or less keeps 200.
                int MaxLoadMsg = 200;
                if (ClassConnection.gMaxLoadMsg != string.Empty)
                {
                    int MaxLoadMsgFromConfigFile = int.Parse(ClassConnection.gMaxLoadMsg);
                    if (MaxLoadMsgFromConfigFile > 0)
                    {
                        MaxLoadMsg = MaxLoadMsgFromConfigFile;
                    }
                }
                // Only the last MaxLoadMsg messages are loaded. With 250 messages and a limit of
                // 200 the loop starts at 50 and loads 50 to 249; with 150 messages it starts at 0
                // and loads all of them.
                if (ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS.Count() >= MaxLoadMsg)
                {
                    uboundElencoSenderListMsg = (ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS.Count() - MaxLoadMsg);
                }

                // BackUpList starts with one null slot and is always resized one slot ahead of the
                // index. After n messages it therefore has n + 1 slots, the last one empty until
                // it is trimmed after the loop.
                BackUpList = new ClassSenseBasePanelBK[1];
                int BackUpXInd = 0;
                for (int z = uboundElencoSenderListMsg; z < ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS.Count(); z++)
                {
                    // Null slots in ElencoMessaggiJMS are skipped and produce neither an item nor
                    // a backup entry.
                    if (ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z] != null)
                    {
                        string strCallText = ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].SMSText;
                        if ((strCallText != null) & (strCallText != string.Empty))
                        {
                            // Entities are decoded with &amp; last, so "&amp;lt;" becomes "&lt;"
                            // and not "<".
                            strCallText = strCallText.Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
                        }
                        else
                        {
                            // An empty or null text becomes a single space, so the item still has
                            // a secondary line.
                            strCallText = " ";
                        }
                        string strSMSTime;
                        // Today's messages show only the time, yesterday's show "Ieri, " plus the
                        // time, and older ones show the short date and the time.
                        if (ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].SMSTime.Date == DateTime.Today)
                        {
                            strSMSTime = ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].SMSTime.ToShortTimeString();
                        }
                        else if (ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].SMSTime.Date == DateTime.Today.AddDays(-1))
                        {
                            strSMSTime = "Ieri, " + ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].SMSTime.ToShortTimeString();
                        }
                        else
                        {
                            strSMSTime = ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].SMSTime.ToShortDateString() + ", " + ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].SMSTime.ToShortTimeString();
                        }
                        // The footer is the time, three spaces, a dash, three spaces and the
                        // message type. MenuRightReSend_Click splits it on the dash to recover the
                        // type.
                        string strSMSTimeType = strSMSTime + "   -   " + ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].Type.ToString();
                        string strContatto;

                        // An IsSentMsg value of "1" marks a message sent from this device, shown
                        // as "Me:". Other messages show their stored sender.
                        if (ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].IsSentMsg == "1")
                        {
                            strContatto = "Me:";
                        }
                        else
                        {
                            strContatto = ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].Sender;
                        }

                        //Definisco primo item
                        itmMsg = new HTCContactsStyle3();
                        itmMsg.PrimaryText = strContatto;
                        itmMsg.PrimaryTextFontName = "Helvetica Neue OTS";
                        itmMsg.PrimaryTextFontSize = 9;
                        itmMsg.PrimaryTextFontStyle = FontStyle.Bold;

                        itmMsg.SecondaryText = strCallText;
                        itmMsg.SecondaryTextFontName = "Helvetica Neue OTS";
                        itmMsg.SecondaryTextFontSize = 9;
                        itmMsg.SecondaryTextFontStyle = FontStyle.Regular;

                        itmMsg.FooterText = strSMSTimeType;
                        itmMsg.FooterTextFontName = "Helvetica Neue OTS";
                        itmMsg.FooterTextFontSize = 7;
                        itmMsg.FooterTextFontStyle = FontStyle.Regular;
                        // The number kept in Tag later enables and labels the Call entry of the
                        // context menu.
                        itmMsg.Tag = ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].Number; //Numero Contatto x Chiamata Diretta

                        itmMsg.OnClick += new HTCContactsStyle3.OnClickEventHandler(itmMsg_OnClick); //Per gestire attivazione menu
                        itmMsg.ButtonAnimation = true;

                        IImage MyCustomPic;

                        int JackSrchIndex;
                        ItemId itemid;
                        Microsoft.WindowsMobile.PocketOutlook.Contact selectedContact;

                        // Thumbnails are set only when images are not hidden. Sent messages use
                        // the user's own thumbnail; received ones go through the lookup below.
                        if (ClassConnection.gHideImages != "1")
                        {
                            if (ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].IsSentMsg == "1")
                            {
                                itmMsg.IThumbnailLeft = ClassConnection.ReturnIThumbUser(true);
                            }
                            else
                            {
                                // For a multicontact, the picture comes from the multicontact for
                                // this sender name and is scaled to 32x32 on VGA or 16x16
                                // otherwise.
                                if ((MultiContact_IdxArray >= 0) & (ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[z].IsSentMsg != "1"))
                                {
                                    IImage ISenderMultiContact = ClassConnection.MultiContacts[ClassConnection.SenderListMsg[ContactIndex].MultiContact_IdxArray].ReturnIThumbImageXContact(strContatto);
                                    if (ISenderMultiContact != null)
                                    {
                                        if (ClassGlobalClass.IsVga())
                                        {
                                            ISenderMultiContact.GetThumbnail(32, 32, out ISenderMultiContact);
                                            itmMsg.IThumbnailLeft = ISenderMultiContact;
                                            ISenderMultiContact = null;
                                        }
                                        else
                                        {
                                            ISenderMultiContact.GetThumbnail(16, 16, out ISenderMultiContact);
                                            itmMsg.IThumbnailLeft = ISenderMultiContact;
                                            ISenderMultiContact = null;
                                        }
                                    }
                                }
                                else
                                {
                                    //Cerchiamo se c'è tra quelli salvati nell'array
                                    MyCustomPic = SearchPictureByContactInArray(strContatto);
                                    // A cache hit reuses the thumbnail already built for this name
                                    // during this load and skips the Outlook lookup.
                                    if (MyCustomPic != null)
                                    {
                                        itmMsg.IThumbnailLeft = MyCustomPic;
                                    }
                                    else
                                    {
                                        // The Outlook contacts are searched by FileAs; -1 means no
                                        // contact has that name.
                                        JackSrchIndex = JackOutlookSession.Contacts.Items.Find(JackprKey, strContatto);
                                        if (JackSrchIndex != -1)
                                        {
                                            itemid = JackOutlookSession.Contacts.Items[JackSrchIndex].ItemId;
                                            try
                                            {
                                                // The contact picture is written to a memory stream
                                                // as a BMP, decoded into an IImage by the imaging
                                                // factory, reduced to a thumbnail and cached under
                                                // the sender name. Any exception in this block is
                                                // swallowed, leaving the item without a picture so
                                                // that the default avatar applies below.
                                                selectedContact = new Microsoft.WindowsMobile.PocketOutlook.Contact(itemid);
                                                MemoryStream ms = new System.IO.MemoryStream();
                                                selectedContact.Picture.Save(ms, ImageFormat.Bmp);
                                                var imaging = ImagingFactory.GetImaging();
                                                imaging.CreateImageFromBuffer(ms.GetBuffer(), (uint)ms.Length, BufferDisposalFlag.BufferDisposalFlagNone, out MyCustomPic);
                                                if (MyCustomPic != null)
                                                {
                                                    if (ClassGlobalClass.IsVga())
                                                    {
                                                        MyCustomPic.GetThumbnail(32, 32, out MyCustomPic);
                                                        itmMsg.IThumbnailLeft = MyCustomPic;
                                                    }
                                                    else
                                                    {
                                                        MyCustomPic.GetThumbnail(16, 16, out MyCustomPic);
                                                        itmMsg.IThumbnailLeft = MyCustomPic;
                                                    }
                                                    //Associa il nome del contatto alla picture in un array
                                                    Array.Resize(ref ContactPicturesArray, ContactPicturesArrayInd + 1);
                                                    ContactPicturesArray[ContactPicturesArrayInd] = new ClassContactPictures();
                                                    ContactPicturesArray[ContactPicturesArrayInd].Name = strContatto;
                                                    ContactPicturesArray[ContactPicturesArrayInd].Picture = MyCustomPic;
                                                    ContactPicturesArrayInd++;
                                                }
                                                MyCustomPic = null;

                                                ms.Dispose();
                                            }
                                            catch
                                            {
                                            }

                                        }
                                    }

                                }



                            }
                            // Any item still without a picture at this point gets the default
                            // avatar.
                            if (itmMsg.IThumbnailLeft == null)
                            {
                                itmMsg.IThumbnailLeft = ClassGlobalClass.IThumbnailAvatarContact();
                            }
                        }

                        itmMsgHeight = itmMsgHeight + itmMsg.Height; //Sommo l'altezza di tutti gli itemMsg in oggetto!

                        // PropertyTable is computed from the properties set above, so it has to
                        // come after them and before the item is added.
                        itmMsg.PropertyTable = HTCContactsStyle3Options.ProcessProperties(itmMsg);
                        senseList.AddItem(itmMsg);
                        // The backup entry is written after AddItem, so Index holds the value the
                        // list has for the added item. IndexArrayElencoMessaggiJMS keeps z so that
                        // menu actions can reach the source message.
                        Array.Resize(ref BackUpList, BackUpXInd + 2);
                        BackUpList[BackUpXInd] = new ClassSenseBasePanelBK();
                        BackUpList[BackUpXInd].PrimaryText = itmMsg.PrimaryText;
                        BackUpList[BackUpXInd].PrimaryTextAlignment = itmMsg.PrimaryTextAlignment;
                        BackUpList[BackUpXInd].PrimaryTextFontSize = itmMsg.PrimaryTextFontSize;
                        BackUpList[BackUpXInd].PrimaryTextFontName = itmMsg.PrimaryTextFontName;
                        BackUpList[BackUpXInd].PrimaryTextFontStyle = itmMsg.PrimaryTextFontStyle;
                        BackUpList[BackUpXInd].PrimaryTextForeColor = itmMsg.PrimaryTextForeColor;
                        BackUpList[BackUpXInd].SecondaryText = itmMsg.SecondaryText;
                        BackUpList[BackUpXInd].SecondaryTextAlignment = itmMsg.SecondaryTextAlignment;
                        BackUpList[BackUpXInd].SecondaryTextFontSize = itmMsg.SecondaryTextFontSize;
                        BackUpList[BackUpXInd].SecondaryTextFontName = itmMsg.SecondaryTextFontName;
                        BackUpList[BackUpXInd].SecondaryTextFontStyle = itmMsg.SecondaryTextFontStyle;
                        BackUpList[BackUpXInd].SecondaryTextForeColor = itmMsg.SecondaryTextForeColor;
                        BackUpList[BackUpXInd].FooterText = itmMsg.FooterText;
                        BackUpList[BackUpXInd].FooterTextAlignment = itmMsg.FooterTextAlignment;
                        BackUpList[BackUpXInd].FooterTextFontSize = itmMsg.FooterTextFontSize;
                        BackUpList[BackUpXInd].FooterTextFontName = itmMsg.FooterTextFontName;
                        BackUpList[BackUpXInd].FooterTextFontStyle = itmMsg.FooterTextFontStyle;
                        BackUpList[BackUpXInd].FooterTextForeColor = itmMsg.FooterTextForeColor;
                        BackUpList[BackUpXInd].Tag = itmMsg.Tag.ToString();
                        BackUpList[BackUpXInd].Index = itmMsg.Index;
                        BackUpList[BackUpXInd].iThumbnailLeft = itmMsg.IThumbnailLeft;
                        BackUpList[BackUpXInd].IndexArrayElencoMessaggiJMS = z;
                        BackUpXInd++;
                    }
                }

            }
            JackOutlookSession.Dispose();

            // Trims the trailing empty slot: 3 messages leave 4 slots, which are cut to 3. With no
            // messages, the single null slot is cut to an empty array.
            if (BackUpList[BackUpList.GetUpperBound(0)] == null)
            {
                Array.Resize(ref BackUpList, BackUpList.GetUpperBound(0));
            }

            //Reset array picture
            Array.Resize(ref ContactPicturesArray, 1);
            // The picture cache is emptied after each load, so it only saves repeated lookups
            // within one pass over the thread.
            ContactPicturesArray[0] = null;
            ContactPicturesArrayInd = 1;
                
        }



        /// <summary>
        /// Maps a list item Index to its BackUpList slot by linear scan, returning -1 when nothing
        /// matches. Callers use the result directly as an array index.
        /// </summary>
        private int SearchPositionInBackUpList(int Index)
        {
            for (int x = 0; x <= BackUpList.GetUpperBound(0); x++)
            {
                if (BackUpList[x].Index == Index)
                {
                    return x;
                }
            }
            return -1;
        }

        #region MessageRightMenu

        /// <summary>
        /// A tap on a message prepares the context menu and shows it one fifth across and half-way
        /// down the item. A tap while RightMenuIsShowed is still set only clears the flag. Any
        /// exception during preparation is swallowed and the menu is not shown.
        /// </summary>
        void itmMsg_OnClick(object sender)
        {
            if (RightMenuIsShowed == false)
            {
                try
                {
                    ClassGlobalClass.FeedbackTattile();

                    RightClickItem = sender as HTCContactsStyle3;
                    // ContactIndex is refreshed by sender name before the message's deletion flag
                    // is read below.
                    ClassConnection.GetPosContactSelected(ContactSender);
                    ContactIndex = ClassConnection.contactSelected;

                    Point MenuPoint = new Point();

                    MenuPoint = RightClickItem.ClientRectangle.Location;
                    MenuPoint.X = MenuPoint.X + (RightClickItem.Width / 5);
                    MenuPoint.Y = MenuPoint.Y + (RightClickItem.Height / 2);

                    NumberForCall = "";
                    // Call is enabled only when the item's Tag holds a number, and its caption
                    // then includes that number.
                    if (RightClickItem.Tag.ToString() != string.Empty & RightClickItem.Tag.ToString() != null)
                    {
                        NumberForCall = RightClickItem.Tag.ToString();
                        RightMenu.MenuItems[3].Text = "Chiama " + NumberForCall;
                        RightMenu.MenuItems[3].Enabled = true;
                    }
                    else
                    {
                        RightMenu.MenuItems[3].Text = "Chiama Contatto";
                        RightMenu.MenuItems[3].Enabled = false;
                    }

                    // The Links submenu is rebuilt on every tap from the URLs found in the message
                    // text. The pattern accepts "www" or one of the listed schemes, followed by
                    // URL characters.
                    RightMenu.MenuItems[4].MenuItems.Clear();
                    MenuItem LinkItem;
                    string sample = RightClickItem.SecondaryText.ToString();
                    string strRegex = @"((www|(https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\)))+[\w\d:#@%/;$()~_?\+-=\\\.&]*)";
                    MatchCollection mc = Regex.Matches(sample, strRegex, RegexOptions.IgnoreCase);

                    foreach (Match m in mc)
                    {
                        string MatchText = m.Groups[1].Value;
                        if (MatchText != "")
                        {
                            LinkItem = new MenuItem();
                            LinkItem.Text = MatchText;
                            LinkItem.Click += new System.EventHandler(this.LinkItem_Click);
                            RightMenu.MenuItems[4].MenuItems.Add(LinkItem);
                        }
                    }
                    if (RightMenu.MenuItems[4].MenuItems.Count > 0)
                    {
                        RightMenu.MenuItems[4].Enabled = true;
                    }
                    else
                    {
                        RightMenu.MenuItems[4].Enabled = false;
                    }
                    // The backup entry gives the message's index in ElencoMessaggiJMS, which
                    // decides whether Delete reads as delete or undo. If no entry matches, the
                    // lookup throws and the catch leaves the menu unshown.
                    int bkInd = SearchPositionInBackUpList(RightClickItem.Index);
                    int ElencoMessaggiJMSInd = BackUpList[bkInd].IndexArrayElencoMessaggiJMS;

                    if (ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[ElencoMessaggiJMSInd].IsSignForDelete == true)
                    {
                        RightMenu.MenuItems[2].Text = "Annulla eliminazione";
                    }
                    else
                    {
                        RightMenu.MenuItems[2].Text = "Elimina Messaggio";
                    }

                    RightMenu.MenuItems[2].Enabled = true;


                    RightMenuIsShowed = true;
                    RightMenu.Show(senseList, MenuPoint);
                }
                catch
                {
                }
            }
            else
            {
                RightMenuIsShowed = false;
            }

        }

        /// <summary>
        /// Copies the tapped message into the editor, first asking for confirmation when a real
        /// draft would be lost. It then tries to select the service named in the item's footer.
        /// </summary>
        private void MenuRightReSend_Click(object sender, EventArgs e)
        {
            if (RightMenuIsShowed == true && RightClickItem != null)
            {
                bool Result = false;
                if (senseMessage.Text == string.Empty | senseMessage.Text == InitMsgText)
                {
                    senseMessage.Text = RightClickItem.SecondaryText.ToString();
                    Result = true;
                }
                else
                {
                    if (SenseMessageBoxTryCatch.MessageBox("E' presente un messaggio non ancora inviato che verrà perso, continuare?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        senseMessage.Text = RightClickItem.SecondaryText.ToString();
                        Result = true;
                    }
                }
                if (Result == true)
                {
                    string FooterContent = RightClickItem.FooterText.ToString();
                    char delimiter = '-';
                    // "time   -   type" splits into exactly two parts only when neither side
                    // contains a dash. For example, "10:15   -   Servizio SMS" yields "Servizio
                    // SMS". A date written with dashes gives more parts and the service stays as
                    // it was.
                    string[] substrings = FooterContent.Split(delimiter);

                    if (substrings.Count() == 2)
                    {
                        senseComboServizi.SelectedText = substrings[1].Trim();
                        if (senseComboServizi.SelectedIndex > -1)
                        {
                            // The selection handler is called directly so that ServizioSelected,
                            // ServiceID, the length limit and the icon follow the new selection.
                            senseComboServizi_OnSelectedIndexChanged(senseComboServizi, senseComboServizi.SelectedIndex);
                        }
                    }
                    senseList.ScrollIntoView(senseMessage);
                }
            }
            // Menu state is cleared whatever the outcome, so the next tap opens the menu again.
            RightMenuIsShowed = false;
            RightClickItem = null;
        }

        /// <summary>
        /// Passes the message text to FormNewMessage through the ClassGlobalClass forward flags,
        /// shows that form modally and clears the flags once it closes.
        /// </summary>
        private void MenuRightForward_Click(object sender, EventArgs e)
        {
            if (RightMenuIsShowed == true && RightClickItem != null)
            {
                ClassGlobalClass.IsForwardMessage = true;
                ClassGlobalClass.ForwardMessageText = RightClickItem.SecondaryText.ToString();
                //Crea form messaggio con combo servizi
                FormNewMessage frmSendMessage = new FormNewMessage();
                // Showing the user interface.
                WinCE.Dialogs.ShowDialog(frmSendMessage, this);
                //Dispose the dialog.
                frmSendMessage.Dispose();
                ClassGlobalClass.IsForwardMessage = false;
                ClassGlobalClass.ForwardMessageText = null;
            }
            RightMenuIsShowed = false;
            RightClickItem = null;
        }

        /// <summary>
        /// Toggles the deletion mark of the tapped message. Marked messages turn light gray and
        /// unmarked ones turn back to black, on both the visible item and its backup, so a rebuild
        /// keeps the colour. CountMsgToDelete follows the toggle and is clamped at 0, and
        /// ThereIsMsgToDelete is true while the count is positive.
        /// </summary>
        private void MenuRightDeleteMsg_Click(object sender, EventArgs e)
        {
            if (RightMenuIsShowed == true && RightClickItem != null)
            {
                int ind = SearchPositionInBackUpList(RightClickItem.Index);
                int indElencoMsg = BackUpList[ind].IndexArrayElencoMessaggiJMS;
                if (ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[indElencoMsg].IsSignForDelete == true)
                {
                    ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[indElencoMsg].IsSignForDelete = false;
                    RightClickItem.PrimaryTextForeColor = Color.Black;
                    RightClickItem.SecondaryTextForeColor = Color.Black;
                    RightClickItem.FooterTextForeColor = Color.Black;
                    
                    RightClickItem.PropertyTable = HTCContactsStyle3Options.ProcessProperties(RightClickItem);

                    BackUpList[ind].PrimaryTextForeColor = Color.Black;
                    BackUpList[ind].SecondaryTextForeColor = Color.Black;
                    BackUpList[ind].FooterTextForeColor = Color.Black;

                    CountMsgToDelete = CountMsgToDelete - 1;
                }
                else
                {
                    ClassConnection.SenderListMsg[ContactIndex].ElencoMessaggiJMS[indElencoMsg].IsSignForDelete = true;
                    RightClickItem.PrimaryTextForeColor = Color.LightGray;
                    RightClickItem.SecondaryTextForeColor = Color.LightGray;
                    RightClickItem.FooterTextForeColor = Color.LightGray;

                    RightClickItem.PropertyTable = HTCContactsStyle3Options.ProcessProperties(RightClickItem);

                    BackUpList[ind].PrimaryTextForeColor = Color.LightGray;
                    BackUpList[ind].SecondaryTextForeColor = Color.LightGray;
                    BackUpList[ind].FooterTextForeColor = Color.LightGray;

                    CountMsgToDelete++;
                }

                if (CountMsgToDelete <= 0)
                {
                    ThereIsMsgToDelete = false;
                    CountMsgToDelete = 0;
                }
                else
                {
                    ThereIsMsgToDelete = true;
                }
            }
            RightMenuIsShowed = false;
            RightClickItem = null;
            // Update and Refresh repaint the list so that the new colours appear immediately.
            senseList.Update();
            senseList.Refresh();
        }

        /// <summary>
        /// Dials NumberForCall, which itmMsg_OnClick set from the tapped item's Tag.
        /// </summary>
        private void MenuRightCall_Click(object sender, EventArgs e)
        {
            Phone MyPhone;
            MyPhone = new Phone();
            MyPhone.Talk(NumberForCall, true);
        }

        private void LinkItem_Click(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;

            if (item.Text != null)
            {
                if (item.Text.ToUpper().StartsWith("WWW"))
                {
                    item.Text = "http://" + item.Text;
                }
                Process.Start(item.Text, "");
            }
        }

        #endregion

        /// <summary>
        /// Replaces the list and header with new controls and adds one message item for each
        /// BackUpList entry, copying the stored texts, fonts, colours, tag, index and picture. The
        /// caller adds the combo, status bar and editor afterwards; no spacer or end item is added
        /// here.
        /// </summary>
        private void CreateConversazioneFromBackupOnResize()
        {
            senseList.Dispose();
            senseHeader.Dispose();
            senseList.Update();

            //
            // FormConversazione
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.ResumeLayout(false);

           //Crezione senseList
            this.senseList = new SenseListControl();
            this.senseList.Dock = DockStyle.Fill;
            this.senseList.OnBeforeShowItemChildren += new StedySoft.SenseSDK.SenseListControl.BeforeShowItemChildrenHandler(this.senseList_OnBeforeShowItemChildren);
            this.Controls.Add(this.senseList);


            senseHeader = new HTCContactsStyle2();
            senseHeader.Dock = DockStyle.Top;
            senseHeader.Location = new System.Drawing.Point(0, 0);
            senseHeader.Name = "senseHeader";
            senseHeader.Size = new System.Drawing.Size(0, ClassGlobalClass.IsVga() ? 75 : 37);
            senseHeader.iThumbnailRight = ClassConnection.SenderListMsg[ContactIndex].IThumbByFormMessaggi;
            if (ContactIndex > -1)
            {
                senseHeader.PrimaryText = ClassConnection.SenderListMsg[ContactIndex].ContactName + " (" + ClassConnection.SenderListMsg[ContactIndex].CountMsg.ToString() + ")";
            }
            else
            {
                senseHeader.PrimaryText = "Contatto senza nome";
            }
            senseHeader.SecondaryText = "Messaggi";
            senseHeader.SecondaryTextFontStyle = FontStyle.Regular;
            this.Controls.Add(senseHeader);

            // Header visibility follows orientation in the same way as in
            // FormConversazione_Resize.
            if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height < System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width) //Modalita Orizzontale
            {
                senseHeader.Hide();
            }
            else //Modalita Verticale
            {
                senseHeader.Show();
            }

            SensePanelItemEx.HTCContactsStyle3 newitmMsg;
            // Backup entries keep the gray colour of marked messages, so the marks stay visible.
            // Index is copied back so that SearchPositionInBackUpList still matches tapped items
            // to their entries.
            foreach (ClassSenseBasePanelBK BkItem in BackUpList)
            {
                newitmMsg = new HTCContactsStyle3();
                newitmMsg.FooterText = BkItem.FooterText;
                newitmMsg.FooterTextAlignment = BkItem.FooterTextAlignment;
                newitmMsg.FooterTextBackColor = BkItem.FooterTextBackColor;
                newitmMsg.FooterTextFontName = BkItem.FooterTextFontName;
                newitmMsg.FooterTextFontSize = BkItem.FooterTextFontSize;
                newitmMsg.FooterTextFontStyle = BkItem.FooterTextFontStyle;
                newitmMsg.FooterTextForeColor = BkItem.FooterTextForeColor;
                newitmMsg.PrimaryText = BkItem.PrimaryText;
                newitmMsg.PrimaryTextAlignment = BkItem.PrimaryTextAlignment;
                newitmMsg.PrimaryTextFontSize = BkItem.PrimaryTextFontSize;
                newitmMsg.PrimaryTextFontName = BkItem.PrimaryTextFontName;
                newitmMsg.PrimaryTextFontStyle = BkItem.PrimaryTextFontStyle;
                newitmMsg.PrimaryTextForeColor = BkItem.PrimaryTextForeColor;
                
                

                newitmMsg.SecondaryText = BkItem.SecondaryText;
                newitmMsg.SecondaryTextAlignment = BkItem.SecondaryTextAlignment;
                newitmMsg.SecondaryTextFontName = BkItem.SecondaryTextFontName;
                newitmMsg.SecondaryTextFontSize = BkItem.SecondaryTextFontSize;
                newitmMsg.SecondaryTextFontStyle = BkItem.SecondaryTextFontStyle;
                newitmMsg.SecondaryTextForeColor = BkItem.SecondaryTextForeColor;
                newitmMsg.Tag = BkItem.Tag.ToString();
                newitmMsg.Index = BkItem.Index;
                newitmMsg.IThumbnailLeft = BkItem.iThumbnailLeft;


                newitmMsg.OnClick += new HTCContactsStyle3.OnClickEventHandler(itmMsg_OnClick); //Per gestire attivazione menu
                newitmMsg.ButtonAnimation = true;

                newitmMsg.PropertyTable = HTCContactsStyle3Options.ProcessProperties(newitmMsg);
                senseList.AddItem(newitmMsg);
            }
        }


        /// <summary>
        /// Creates the service combo below the messages and picks a service, in this order: the
        /// position kept from before, the address-book service, the only service, the automatic
        /// pick for numbers starting with "555", and the last service used. Once a pick is made, it
        /// fills ServizioSelected, ServiceID, CaratteriDisp and DividerThumb.
        /// </summary>
        private void CreateComboServizi()
        {
            senseComboServizi = new SensePanelComboItem();
            senseComboServizi.Name = "senseComboServizi";
            senseComboServizi.OnSelectedIndexChanged += new StedySoft.SenseSDK.SensePanelComboItem.SelectedIndexChangedEventHandler(this.senseComboServizi_OnSelectedIndexChanged);
            senseComboServizi.ShowSeparator = false;
            // The default combo height is divided by 1.4 and rounded; for example, 58 becomes 41.
            senseComboServizi.Height = (int)Math.Round(senseComboServizi.Height / 1.4);

            senseList.AddItem(senseComboServizi);
            // PopulateCombo also sets ServizioSelectedValueRubrica and
            // ServizioSelectedValueLastServiceUsed, which are used below.
            this.PopulateCombo();
            bool ComboIndexIsSetted = false;
            // The position kept from an earlier combo comes first, so a rebuild or a send keeps
            // the service the user chose.
            if (ServizioSelectedInd > -1)
            {
                senseComboServizi.Index = ServizioSelectedInd;
                senseComboServizi.SelectedIndex = ServizioSelectedInd;
                ComboIndexIsSetted = true;
            }
            else if (ServizioSelectedValueRubrica > -1)
            {
                senseComboServizi.SelectedValue = ServizioSelectedValueRubrica;
                ServizioSelectedInd = senseComboServizi.SelectedIndex;
                ComboIndexIsSetted = true;
            }
            else if (senseComboServizi.Items.Count == 1) //Se c'è solo un servizio settalo di default
            {
                ServizioSelectedInd = 0;
                senseComboServizi.Index = ServizioSelectedInd;
                senseComboServizi.SelectedIndex = ServizioSelectedInd;
                ComboIndexIsSetted = true;
            }

            if (ComboIndexIsSetted == false)
            {
                // When nothing is picked yet and the normalized number is numeric and starts with
                // "555", the service with value 0 is selected. If that value is not in the combo,
                // the JMS warning is saved for the status bar instead. Substring(0, 3) needs at
                // least three characters.
                if (ClassGlobalClass.IsNumeric(ClassGlobalClass.UniformPhoneNumber(ContactNumber)))
                {
                    if (ClassGlobalClass.UniformPhoneNumber(ContactNumber).Substring(0, 3) == "555")
                    {
                        senseComboServizi.SelectedValue = 0;
                        if (senseComboServizi.SelectedIndex > -1)
                        {
                            ServizioSelectedInd = senseComboServizi.SelectedIndex;
                            ComboIndexIsSetted = true;
                        }
                        else
                        {
                            senseDividerStatusBarTextBK = SegnalazioneJMSDisabled;
                        }
                    }
                }
            }
            if (ComboIndexIsSetted == false)
            {
                // The last fallback is the service used last. Only a resulting SelectedIndex above
                // -1 counts as a pick.
                senseComboServizi.SelectedValue = ServizioSelectedValueLastServiceUsed;
                if (senseComboServizi.SelectedIndex > -1)
                {
                    ServizioSelectedInd = senseComboServizi.SelectedIndex;
                    ComboIndexIsSetted = true;
                }
            }

            if (ComboIndexIsSetted == true)
            {
                // SelectedValue holds the service's index in ClassConnection.ElencoServizi, as
                // assigned by PopulateCombo.
                ServizioSelected = ClassConnection.ElencoServizi[int.Parse(senseComboServizi.SelectedValue.ToString())];
                ServiceID = int.Parse(ClassConnection.ElencoServizi[int.Parse(senseComboServizi.SelectedValue.ToString())].Service_id);
                // Length limits: service 40 allows 8000 characters and service 1000 allows 360.
                // Any other service takes Maxlen from ElencoServiziDisp indexed by service id, or
                // null when that entry is missing.
                if (ServiceID == 40)
                {
                    CaratteriDisp = "8000";
                }
                else if (ServiceID == 1000)
                {
                    CaratteriDisp = "360";
                }
                else
                {
                    CaratteriDisp = (ClassConnection.ElencoServiziDisp[ServiceID] != null) ? ClassConnection.ElencoServiziDisp[ServiceID].Maxlen.ToString() : null;
                }

                // The icon path is Resources\ServiceIcons\<service id>.png beside the executing
                // assembly, falling back to 0.png. When neither file exists, DividerThumb stays
                // null and the status bar gets no icon.
                if (ClassConnection.gHideImages != "1")
                {
                    //Cambio Simbolo Divider
                    string thumbFilename = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    thumbFilename = thumbFilename + "\\Resources\\ServiceIcons\\" + ServiceID.ToString() + ".png";
                    if (System.IO.File.Exists(thumbFilename) == false)
                    {
                        thumbFilename = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        thumbFilename = thumbFilename + "\\Resources\\ServiceIcons\\0.png";
                        if (System.IO.File.Exists(thumbFilename) == false)
                        {
                            DividerThumb = null;
                        }
                        else
                        {
                            DividerThumb = new Bitmap(thumbFilename);
                        }
                    }
                    else
                    {
                        DividerThumb = new Bitmap(thumbFilename);
                    }
                }

                // The chosen combo position is kept in senseComboServiziBK.
                senseComboServiziBK = senseComboServizi.SelectedIndex;
            }
        }

        /// <summary>
        /// Reloads both service lists from XML, then walks ClassConnection.ElencoServizi up to its
        /// first null entry. Each entry that is not disabled, has an account name and, for a
        /// multicontact, matches one of its account ids is added with Value set to its index.
        /// </summary>
        private void PopulateCombo()
        {
            ClassConnection.GetServiziFromXML();
            ClassConnection.GetServiziDispFromXML();
            int Ind = 0;
            while (ClassConnection.ElencoServizi[Ind] != null)
            {
                SensePanelComboItem.Item item = new SensePanelComboItem.Item();
                item.Text = ClassConnection.ElencoServizi[Ind].Account_name;
                item.Value = Ind;
                item.Tag = "Tag " + Ind.ToString();
                bool AddToTheList = false;
                if (isMulticontact == true)
                {
                    for (int i = 0; i < ClassConnection.MultiContacts[MultiContact_IdxArray].CountServices; i++)
                    {
                        // A service qualifies for a multicontact when its Account_id, compared as
                        // text, equals the account id of any of the multicontact's services.
                        if (ClassConnection.MultiContacts[MultiContact_IdxArray].Services[i].Account_id.ToString() == ClassConnection.ElencoServizi[Ind].Account_id)
                        {
                            AddToTheList = true;
                        }
                    }
                }
                else
                {
                    AddToTheList = true;
                }
                if (ClassConnection.ElencoServizi[Ind].IsDisabled != "1" & ClassConnection.ElencoServizi[Ind].Account_name != string.Empty & AddToTheList == true)
                {
                    senseComboServizi.Items.Add(item);
                    // Records which added service matches the address-book entry and which one was
                    // used last. Services left out of the combo can never match.
                    if (IndexRubricaJack > -1)
                    {
                        if (ClassConnection.ElencoServizi[Ind].Account_id == ClassConnection.RubricaJack[IndexRubricaJack].account_id_servizio)
                        {
                            ServizioSelectedValueRubrica = Ind;
                        }
                    }
                    if (ClassConnection.ElencoServizi[Ind].Account_id == ClassGlobalClass.LastServiceUsed)
                    {
                        ServizioSelectedValueLastServiceUsed = Ind;
                    }
                }

                Ind++;
            }
        }

        /// <summary>
        /// Stores the new choice in fields, saves it as the last used service unless this is a
        /// multicontact, sets the length limit, swaps the status bar icon and recounts the
        /// characters.
        /// </summary>
        private void senseComboServizi_OnSelectedIndexChanged(object Sender, int Index)
        {
            SensePanelComboItem self = Sender as SensePanelComboItem;
            // ServizioSelectedInd is the position in the combo, while SelectedValue indexes
            // ElencoServizi. The two differ whenever services are filtered out.
            ServizioSelectedInd = int.Parse(self.SelectedIndex.ToString());
            ServizioSelected = ClassConnection.ElencoServizi[int.Parse(self.SelectedValue.ToString())];
            ServiceID = int.Parse(ClassConnection.ElencoServizi[int.Parse(self.SelectedValue.ToString())].Service_id);
            if (isMulticontact == false)
            {
                ClassGlobalClass.LastServiceUsed = ClassConnection.ElencoServizi[int.Parse(self.SelectedValue.ToString())].Account_id;
                ClassGlobalClass.SaveLastServiceUsed();
            }

            if (ServiceID == 40)
            {
                CaratteriDisp = "8000";
            }
            else if (ServiceID == 1000)
            {
                CaratteriDisp = "360";
            }
            else
            {
                if (ClassConnection.ElencoServiziDisp[ServiceID] != null)
                {
                    CaratteriDisp = ClassConnection.ElencoServiziDisp[ServiceID].Maxlen.ToString();
                }
                else
                {
                    CaratteriDisp = null;
                }
            }

            if (ClassConnection.gHideImages != "1")
            {
                // The previous icon is disposed before a new Bitmap is loaded from the same path
                // rules as in CreateComboServizi.
                if (senseDividerStatusBar.Thumbnail != null)
                {
                    senseDividerStatusBar.Thumbnail.Dispose();
                }
                //Cambio Simbolo Divider
                string thumbFilename = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                thumbFilename = thumbFilename + "\\Resources\\ServiceIcons\\" + ServiceID.ToString() + ".png";
                if (System.IO.File.Exists(thumbFilename) == false)
                {
                    thumbFilename = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    thumbFilename = thumbFilename + "\\Resources\\ServiceIcons\\0.png";
                    if (System.IO.File.Exists(thumbFilename) == false)
                    {
                        senseDividerStatusBar.Thumbnail = null;
                    }
                    else
                    {
                        senseDividerStatusBar.Thumbnail = new Bitmap(thumbFilename);
                    }
                }
                else
                {
                    senseDividerStatusBar.Thumbnail = new Bitmap(thumbFilename);
                }
            }
            countChar();
        }

        /// <summary>
        /// Creates the multiline editor, which accepts neither Return nor Tab and holds up to 32767
        /// characters. It is filled with the saved draft or the placeholder, is a third of the form
        /// height tall and is added last in the input area.
        /// </summary>
        private void CreatesenseMessage()
        {
            senseMessage = new SensePanelTextboxItem();
            senseMessage.AcceptsReturn = false;
            senseMessage.AcceptsTab = false;
            senseMessage.HideSelection = true;
            senseMessage.MaxLength = 32767;
            senseMessage.Multiline = true;
            senseMessage.Name = "senseMessage";
            senseMessage.PasswordChar = '\0';
            senseMessage.ReadOnly = false;
            senseMessage.TextAlign = HorizontalAlignment.Left; // Default Left.
            senseMessage.WordWrap = true;
            // An empty saved draft, which AddMsgToConversazione sets after a send, leaves the
            // editor empty rather than showing the placeholder.
            if (senseMessageTextBK == InitMsgText)
            {
                senseMessage.Text = InitMsgText;
            }
            else
            {
                senseMessage.Text = senseMessageTextBK;
            }

            senseMessage.Height = this.Height / 3;
            senseMessage.GotFocus += new EventHandler(senseMessage_GotFocus);
            senseMessage.LostFocus += new EventHandler(senseMessage_LostFocus);
            senseMessage.TextChanged += new EventHandler(senseMessage_TextChanged);


            senseList.AddItem(senseMessage);
        }

        private void senseMessage_TextChanged(object sender, EventArgs e)
        {
            countChar();
        }

        /// <summary>
        /// With a known limit, writes " length/max" to the status bar and adds the tap-to-send hint
        /// when the editor holds a real message. For example, 42 characters with a limit of 160
        /// give " 42/160" plus the hint, and the placeholder gives " 0/160". With no limit and a
        /// chosen service it asks for the services to be refreshed; with no service it leaves the
        /// text alone.
        /// </summary>
        private void countChar()
        {
            if (CaratteriDisp != null)
            {
                if (senseMessage.Text != InitMsgText)
                {
                    int TestoCampoDispMax = int.Parse(CaratteriDisp);
                    senseDividerStatusBar.SecondaryText = " " + senseMessage.TextLength.ToString() + "/" + TestoCampoDispMax;
                }
                else
                {
                    int TestoCampoDispMax = int.Parse(CaratteriDisp);
                    senseDividerStatusBar.SecondaryText = " 0/" + TestoCampoDispMax;
                }
                string TestoDividerStatusBar = "     Premere QUI per inviare!";
                // Text that is only " - " plus the signature, the placeholder or nothing counts as
                // no message, so the hint is dropped.
                if ((senseMessage.Text.Equals(" - " + ClassConnection.gTextFirma)) | (senseMessage.Text.Equals(InitMsgText) | (senseMessage.Text == string.Empty)))
                {
                    TestoDividerStatusBar = "";
                }
                senseDividerStatusBar.SecondaryText = senseDividerStatusBar.SecondaryText + TestoDividerStatusBar;
            }
            else
            {
                if (senseMessage.Text != InitMsgText && ServiceID > -1)
                {
                    senseDividerStatusBar.SecondaryText = "Aggiornare i servizi disponibili!";
                }
            }
        }

        /// <summary>
        /// Clears the placeholder. When automatic signatures are on and a signature exists, it
        /// appends " - " plus the signature once per form and puts the caret where the signature
        /// begins; for example, an empty box becomes " - Sig" with the caret at 0. Otherwise the
        /// caret goes to the end.
        /// </summary>
        private void senseMessage_GotFocus(object sender, EventArgs e)
        {
            if (senseMessage.Text == InitMsgText)
            {
                senseMessage.Text = "";
            }
            if (ClassConnection.gUseFirmaAnswerMsg == "1" && !ClassConnection.gTextFirma.Equals(""))
            {
                if (!senseMessage.Text.Contains(ClassConnection.gTextFirma) && !FirmaGiaInserita)
                {
                    senseMessage.Text = senseMessage.Text + " - " + ClassConnection.gTextFirma;;
                }
                if (senseMessage.Text.IndexOf(" - " + ClassConnection.gTextFirma) > -1)
                {
                    senseMessage.SelectionStart = senseMessage.Text.IndexOf(" - " + ClassConnection.gTextFirma);
                }
                else
                {
                    senseMessage.SelectionStart = senseMessage.Text.Length;
                }
                FirmaGiaInserita = true;
            }
            else
            {
                senseMessage.SelectionStart = senseMessage.Text.Length;
            }
        }

        /// <summary>
        /// Puts the placeholder back into an empty editor and closes the keyboard. When the
        /// keyboard closed because of a tap on the status bar, a real draft is sent.
        /// </summary>
        private void senseMessage_LostFocus(object sender, EventArgs e)
        {
            if (senseMessage.Text == "")
            {
                senseMessage.Text = InitMsgText;
            }
            senseMessage.SelectionStart = senseMessage.Text.Length;
            KeyBoard.Enabled = false;
            if (DividerClickPressed == true)
            {
                if (senseMessage.Text != InitMsgText & senseMessage.Text != string.Empty)
                {
                    ClassGlobalClass.FeedbackTattile();
                    // BeginInvoke queues InvioMessaggio, so it runs after this focus handler has
                    // returned.
                    this.BeginInvoke(new VoidDelegate(this.InvioMessaggio));
                }
                DividerClickPressed = false;
            }
        }

        /// <summary>
        /// Creates the status bar item that sits between the combo and the editor and sends the
        /// message when tapped. Its height is the default divided by 2.7 and rounded.
        /// </summary>
        private void CreatesenseDividerStatusBar()
        {
            //Serve a dividere il campo di testo con il form, noi lo utilizziamo come bottone invio
            senseDividerStatusBar = new SensePanelItem();
            senseDividerStatusBar.Height = (int)Math.Round(senseDividerStatusBar.Height / 2.7); //58 to 24
            senseDividerStatusBar.ButtonAnimation = false;
            senseDividerStatusBar.OnClick += new SensePanelItem.ClickEventHandler(senseDividerStatusBar_OnClick);
            // With no saved text, it shows a select-a-service prompt or nothing. With saved text,
            // the prompt is used only when no service is chosen and the saved text is not the JMS
            // warning.
            if (senseDividerStatusBarTextBK == null)
            {
                if (ServizioSelectedInd == -1)
                {
                    senseDividerStatusBar.SecondaryText = " Selezionare un Servizio...";
                }
                else
                {
                    senseDividerStatusBar.SecondaryText = "";
                }
            }
            else
            {
                if (ServizioSelectedInd == -1 & senseDividerStatusBarTextBK != SegnalazioneJMSDisabled)
                {
                    senseDividerStatusBar.SecondaryText = "Selezionare un Servizio...";
                }
                else
                {
                    senseDividerStatusBar.SecondaryText = senseDividerStatusBarTextBK;
                }
            }
            senseDividerStatusBar.ShowSeparator = false;
            if (DividerThumb != null)
            {
                // The bar gets its own copy of DividerThumb and the original is disposed, so each
                // loaded icon serves exactly one bar.
                senseDividerStatusBar.Thumbnail = new Bitmap(DividerThumb);
                DividerThumb.Dispose();
            }

            senseList.AddItem(senseDividerStatusBar);
        }

        /// <summary>
        /// Sends only when the editor holds a real draft, neither the placeholder nor empty.
        /// </summary>
        private void senseDividerStatusBar_OnClick(object Sender)
        {
            if (senseMessage.Text != InitMsgText & senseMessage.Text != string.Empty)
            {
                ClassGlobalClass.FeedbackTattile();
                InvioMessaggio();
            }
        }
        
        /// <summary>
        /// Copies a checkbox's On or Off state into DestToRemove at the checkbox's Index.
        /// </summary>
        private void Dest_OnStatusChanged(object Sender, ItemStatus Status)
        {
            SensePanelCheckboxItem self = Sender as SensePanelCheckboxItem;
            if (self.Status.Equals(ItemStatus.On))
            {
                DestToRemove[self.Index] = true;
            }
            else
            {
                DestToRemove[self.Index] = false;
            }
        }
#endregion

        #endregion

        #region Sip

        /// <summary>
        /// When the keyboard opens, the header is hidden and the list scrolls so the focused editor
        /// stays above the keyboard. When it closes, the header returns in portrait, the scroll is
        /// undone, and the last tap position may count as a press of the status bar.
        /// </summary>
        private void sip_EnabledChanged(object sender, EventArgs e)
        {
            if (KeyBoard.Enabled)
            {
                try
                {
                    // A failure reading VisibleDesktop is ignored and leaves the previous
                    // KeyboardPosY in place.
                    KeyboardPosY = KeyBoard.VisibleDesktop.Bottom;
                }
                catch (Exception)
                {
                }
                senseHeader.Hide();
                #region set scroll
                SenseListControl.ISenseListItem item = senseList.FocusedItem;
                Rectangle rect = item == null ? Rectangle.Empty : item.ClientRectangle;
                // The item rectangle is shifted by the list's top so it can be compared with the
                // height of the visible desktop.
                rect.Offset(0, senseList.Bounds.Top);

                if (item is SensePanelTextboxItem)
                {
                    // Is there enough space on the screen to fit the whole control? If not 
                    // then try to fit as much as possible of the control.
                    if (rect.Bottom > KeyBoard.VisibleDesktop.Height)
                    {
                        // Scrolls by how far the editor's bottom passes the visible area. For
                        // example, a bottom at 400 with 300 visible scrolls 100, and that amount
                        // is kept for undoing.
                        _sipOffset = Math.Abs(KeyBoard.VisibleDesktop.Height - rect.Bottom);
                        senseList.ScrollList(-_sipOffset);

                        senseList.Invalidate();
                    }
                }
                #endregion
            }
            else
            {
                // A tap whose Y falls in the band of status bar height directly above KeyboardPosY
                // minus the editor height marks DividerClickPressed. For example, a KeyboardPosY
                // of 200, an editor of 89 and a bar of 21 accept Y from 90 to 111.
                try {
                    if (senseDividerStatusBar != null)
                    {
                        int MouseX = 0;
                        int MouseY = 0;
                        MouseX = System.Windows.Forms.Control.MousePosition.X;
                        MouseY = System.Windows.Forms.Control.MousePosition.Y;
                        //Che sia premuto inT O Poco Piu Sotto
                        if (MouseY <= KeyboardPosY - senseMessage.Height && MouseY >= KeyboardPosY - senseMessage.Height - senseDividerStatusBar.Height)       
                        {
                            DividerClickPressed = true;
                        }
                    }
                }
                catch(Exception){}
                // The header shows again only in portrait and stays hidden in landscape.
                if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height < System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width) //Modalita Orizzontale
                {
                }
                else //Modalita Verticale
                {
                    senseHeader.Show(); 
                }
                // Undoes the scroll made when the keyboard opened, then resets the offset so it is
                // not applied twice.
                if (_sipOffset != 0)
                {
                    senseList.ScrollList(_sipOffset);
                    // Invalidate the visual representation of the list control so that the user interface
                    // isn't scrambled when the list is scrolled.
                    senseList.Invalidate();
                }
                _sipOffset = 0;

            }
        }

        #endregion

        #region Button

        /// <summary>
        /// Close raises FormConversazione_Closing, which can cancel it through CloseQuestion.
        /// </summary>
        private void menuIndietro_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Sends through the same path as a tap on the status bar.
        /// </summary>
        private void menuInvioMsg_Click(object sender, EventArgs e)
        {
            InvioMessaggio();
        }

        /// <summary>
        /// Sends the draft once CheckFieldForSend passes. It connects for every service except
        /// 1000, calls SendMsg, and turns the tab-separated reply into status text, a message box
        /// or an opened link. A successful send is appended to the thread by AddMsgToConversazione.
        /// </summary>
        private void InvioMessaggio()
        {
            if (CheckFieldForSend() == true)
            {
                senseMessageTextBK = senseMessage.Text;

                senseDividerStatusBar.SecondaryText = "Invio in corso...";
                senseList.Update();

                Cursor.Current = Cursors.WaitCursor;
                string ReturnValue = null;
                ClassMessaggio MsgSend = new ClassMessaggio();
                MsgSend.Sender = ContactSender;
                MsgSend.Number = ContactNumber;
                // Line breaks become spaces and double quotes become single quotes before sending,
                // so a two-line text containing a quoted word goes out as one line with single
                // quotes. The editor shows the same converted text.
                senseMessage.Text = senseMessage.Text.Replace('\r', ' ').Replace('\n', ' ').Replace('"', '\'');
                MsgSend.SMSText = senseMessage.Text;
                MsgSend.SMSTime = DateTime.Now;
                MsgSend.IsSentMsg = "1";
                MsgSend.Type = ServizioSelected.Account_name;

                // For a multicontact, the destination is the multicontact's number for the chosen
                // account id. A non-numeric account id leaves the destination empty.
                if (isMulticontact == true)
                {
                    MsgSend.Number = "";
                    if (ClassGlobalClass.IsNumeric(ServizioSelected.Account_id) == true)
                    {
                        MsgSend.Number = ClassConnection.MultiContacts[MultiContact_IdxArray].ReturnNumberForSend(int.Parse(ServizioSelected.Account_id));
                    }
                }

                //Connetto per invio
                if (ServizioSelected.Service_id != "1000")
                {
                    // Every service except 1000 is wrapped in ConnectInternet before SendMsg and
                    // DisconnectInternet after it.
                    ClassConnection.ConnectInternet();
                }
                ReturnValue = ClassConnection.SendMsg(MsgSend, ServizioSelected);
                if (ServizioSelected.Service_id != "1000")
                {
                    //Disconnetti da internet per evitare spreco traffico
                    ClassConnection.DisconnectInternet();
                }

                // A null reply counts as failure. Otherwise the reply is split on tabs: field 0
                // equal to "1" means success, field 1 carries a text, field 2 a queue count and
                // field 6 a version.
                if (ReturnValue != null)
                {
                    MsgSend.SMSText = senseMessage.Text;
                    Cursor.Current = Cursors.Default;
                    string[] SplitMsg = ReturnValue.Split('\t');

                    if (SplitMsg[0] == "1")
                    {
                        //Aggiorna Nominativo CONTATTO
                        ClassConnection.GetPosContactSelected(MsgSend.Sender);
                        // ContactIndex is read again by sender before the message is stored in the
                        // contact's list.
                        ContactIndex = ClassConnection.contactSelected;

                        if (ServizioSelected.Service_id == "1000")
                        {
                            MsgSend.IsSMSMessage = true;
                            // For service 1000 the message is flagged as an SMS and given the ID
                            // from ClassGlobalClass.LastSendMessageID.
                            MsgSend.MessageID = ClassGlobalClass.LastSendMessageID;
                        }

                        MsgSend.SMSTime.AddSeconds(-10);
                        AddMsgToConversazione(MsgSend);
                        string ErrorText = "Messaggio inviato!";
                        bool FindLink = false;
                        string link = null;
                        if (ServizioSelected.Service_id != "1000")
                        {
                            // Field 1 is scanned with the same URL pattern as the context menu.
                            // link ends up as the last match, and any match means the link is
                            // opened instead of field 1 being shown.
                            string sample = SplitMsg[1];
                            string strRegex = @"((www|(https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\)))+[\w\d:#@%/;$()~_?\+-=\\\.&]*)";
                            RegexOptions myRegexOptions = RegexOptions.IgnoreCase;

                            Regex myRegex = new Regex(strRegex, myRegexOptions);

                            MatchCollection mc = myRegex.Matches(sample);

                            foreach (Match m in mc)
                            {
                                link = m.Groups[1].Value;
                                if (link != "")
                                {
                                    FindLink = true;
                                }
                            }

                            if (FindLink == false)
                            {
                                senseDividerStatusBar.SecondaryText = SplitMsg[1];
                            }
                            if (SplitMsg.Count() >= 7)
                            {
                                if (SplitMsg[6] != string.Empty & SplitMsg[6] != null)
                                {
                                    // The version check strips dots and newlines and compares the
                                    // results as integers; for example, "1.2.3" gives 123 against
                                    // 120 for "1.2.0". A newer version is recorded only when none
                                    // is pending yet, and parse errors are ignored.
                                    string NuovaVersione = SplitMsg[6].Replace(".", "").Replace("\n", "");
                                    try
                                    {

                                        if (int.Parse(NuovaVersione) > int.Parse(ClassGlobalClass.VersioneJack.Replace(".", "")))
                                        {
                                            if (ClassGlobalClass.NewVersionDisponibile == null | ClassGlobalClass.NewVersionDisponibile == string.Empty)
                                            {
                                                ClassGlobalClass.NewVersionDisponibile = NuovaVersione;
                                                ClassGlobalClass.ShowNewVersionDisponibile = true;
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }

                            // Field 2, when present, must parse as an int. A positive value is
                            // appended to the report as the number of queued JMS, with singular
                            // wording for 1 and plural wording otherwise.
                            if (SplitMsg.GetUpperBound(0) >= 2)
                            {
                                if (int.Parse(SplitMsg[2]) > 0)
                                {
                                    if (int.Parse(SplitMsg[2]) == 1)
                                    {
                                        ErrorText = ErrorText + "\r\n E' presente " + int.Parse(SplitMsg[2]) + " JMS in coda";
                                    }
                                    else
                                    {
                                        ErrorText = ErrorText + "\r\n Sono presenti " + int.Parse(SplitMsg[2]) + " JMS in coda";
                                    }
                                }
                            }
                        }
                        else
                        {
                            senseDividerStatusBar.SecondaryText = ErrorText;
                        }

                        

                        // With a link, the status bar shows the success text and the link opens.
                        // Without one, a message box reports the result.
                        if (FindLink == true)
                        {
                            senseDividerStatusBar.SecondaryText = ErrorText;
                            if (link != null)
                            {
                                if (link.ToUpper().StartsWith("WWW"))
                                {
                                    link = "http://" + link;
                                }
                                Process.Start(link, "");
                            }
                        }
                        else
                        {
                            try
                            {
                                SenseMessageBoxTryCatch.MessageBox(ErrorText, ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // Failure text is field 0 itself for service 1000 and for "Errore
                        // connessione". Otherwise it is field 1, or a generic failure text when
                        // field 1 is missing or empty, followed by the queue count.
                        string ErrorText;
                        if (ServizioSelected.Service_id == "1000")
                        {
                            ErrorText = SplitMsg[0];
                            senseDividerStatusBar.SecondaryText = SplitMsg[0];
                        }
                        else if (SplitMsg[0] == "Errore connessione")
                        {
                            senseDividerStatusBar.SecondaryText = SplitMsg[0];
                            ErrorText = SplitMsg[0];
                        }
                        else
                        {
                            ErrorText = string.Empty;
                            try
                            {
                                senseDividerStatusBar.SecondaryText = SplitMsg[1];
                                ErrorText = SplitMsg[1];
                            }
                            catch
                            {

                            }
                            if (ErrorText == string.Empty | ErrorText == null)
                            {
                                ErrorText = "Invio non riuscito";
                                senseDividerStatusBar.SecondaryText = ErrorText;
                            }

                            if (SplitMsg.GetUpperBound(0) >= 2)
                            {
                                if (int.Parse(SplitMsg[2]) > 0)
                                {
                                    if (int.Parse(SplitMsg[2]) == 1)
                                    {
                                        ErrorText = ErrorText + "\r\n E' presente " + int.Parse(SplitMsg[2]) + " JMS in coda";
                                    }
                                    else
                                    {
                                        ErrorText = ErrorText + "\r\n Sono presenti " + int.Parse(SplitMsg[2]) + " JMS in coda";
                                    }
                                }
                            }
                        }
                        try
                        {
                            SenseMessageBoxTryCatch.MessageBox(ErrorText, ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    Cursor.Current = Cursors.Default;
                    senseDividerStatusBar.SecondaryText = "Invio non riuscito";
                    SenseMessageBoxTryCatch.MessageBox("Invio non riuscito", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                }
                // For a send that passed CheckFieldForSend, IsSending is cleared only here.
                IsSending = false;
            }
        }


        #region Gestione Check All

        /// <summary>
        /// Sets IsSending, then checks in order: a service is chosen, the contact number is
        /// non-empty, the text fits CaratteriDisp (skipped for service 1000), an empty text is
        /// confirmed and replaced by a space, and finally the send is confirmed unless
        /// gHideSendRequest is "1". Each false return clears IsSending; a true return leaves it set
        /// for InvioMessaggio.
        /// </summary>
        private bool CheckFieldForSend()
        {
            IsSending = true;
            if (ServizioSelected == null)
            {
                SenseMessageBoxTryCatch.MessageBox("Selezionare un servizio.",ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                IsSending = false;
                return false;
            }
            else if ((ContactNumber == string.Empty) | (ContactNumber == null))
            {
                SenseMessageBoxTryCatch.MessageBox("Il numero del contatto è vuoto, impossibile inviare!",ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                IsSending = false;
                return false;
            }
            else
            {
                if ((senseMessage.Text != InitMsgText) & (CaratteriDisp != null) & (ServiceID != 1000))
                {
                    // For example, a limit of 160 rejects a 161-character text and accepts one of
                    // 160.
                    if (int.Parse(CaratteriDisp) < senseMessage.Text.Length)
                    {
                        SenseMessageBoxTryCatch.MessageBox("Il messaggio è troppo lungo, impossibile inviare!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                        IsSending = false;
                        return false;
                    }
                }
                if ((senseMessage.Text == InitMsgText) | ((senseMessage.Text == string.Empty)))
                {
                    if (SenseMessageBoxTryCatch.MessageBox("Il testo del messaggio è vuoto, si desidera inviarlo comunque?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        senseMessage.Text = " ";
                        return true;
                    }
                    else
                    {
                        IsSending = false;
                        return false;
                    }
                }
                else
                {
                    // When gShowDestBeforeSend is "1", the confirmation names the contact and the
                    // number the message will go to.
                    if (ClassConnection.gShowDestBeforeSend == "1")
                    {
                        string SendTo = "";
                        string SendToTelNumber = ContactSender;
                        if (isMulticontact == true)
                        {
                            if (ClassGlobalClass.IsNumeric(ServizioSelected.Account_id) == true)
                            {
                                SendTo = ClassConnection.MultiContacts[MultiContact_IdxArray].ReturnNumberForSend(int.Parse(ServizioSelected.Account_id));
                            }
                        }
                        else
                        {
                            SendTo = ContactNumber;
                        }
                        if (ClassConnection.gHideSendRequest == "1")
                        {
                            return true;
                        }
                        if (SenseMessageBoxTryCatch.MessageBox("Inviare il messaggio a \r\n" + SendToTelNumber + " (" + SendTo + ") ?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            return true;
                        }
                        else
                        {
                            IsSending = false;
                            return false;
                        }
                    }
                    else
                    {
                        if (ClassConnection.gHideSendRequest == "1")
                        {
                            return true;
                        }
                        if (SenseMessageBoxTryCatch.MessageBox("Inviare il messaggio?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            return true;
                        }
                        else
                        {
                            IsSending = false;
                            return false;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Stores the sent message in the contact's message list, re-sorts the contacts and finds
        /// this one again. It then appends an item for the message, updates BackUpList and the
        /// spacer, and re-creates the combo, status bar and editor below the new item.
        /// </summary>
        private void AddMsgToConversazione(ClassMessaggio MsgSend)
        {
            string MsgType;
            // The type label depends on the service id: 40 and 1000 get fixed labels, every other
            // service its account name.
            if (ServizioSelected.Service_id == "40")
            {
                MsgType = "Servizio JMS";
            }
            else if (ServizioSelected.Service_id == "1000")
            {
                MsgType = "Servizio SMS";
            }
            else
            {
                MsgType = ServizioSelected.Account_name;
            }

            OutlookSession tempMyOutlook;
            tempMyOutlook = new OutlookSession();

            PropertyDescriptor tempMyprKey = TypeDescriptor.GetProperties(typeof(Contact))["FileAs"];

            //aggiornate SenderListMsg
            ClassConnection.SenderListMsg[ContactIndex].LastNumber = MsgSend.Number;
            ClassConnection.SenderListMsg[ContactIndex].Lastsender = MsgSend.Sender;
            ClassConnection.SenderListMsg[ContactIndex].LastSMSText = MsgSend.SMSText;
            ClassConnection.SenderListMsg[ContactIndex].LastSMSTime = MsgSend.SMSTime;

            // AddMessage returns the message's index in ElencoMessaggiJMS, which is stored in the
            // backup entry so that the message can be marked later.
            int MsgIndex = ClassConnection.SenderListMsg[ContactIndex].AddMessage(MsgType, "1", MsgSend.IsSMSMessage, "", MsgSend.MessageID);
            // Sorting can move the contact to another position, so ContactIndex is looked up again
            // straight away.
            ClassConnection.SortSenderListMsg();
            ClassConnection.GetPosContactSelected(MsgSend.Sender);
            ContactIndex = ClassConnection.contactSelected;

            // The three input items are removed so they can be re-created after the new message
            // item.
            senseList.RemoveItem(senseDividerStatusBar);
            senseList.RemoveItem(senseComboServizi);
            senseList.RemoveItem(senseMessage);
            string strCallText = MsgSend.SMSText;
            string strSMSTime = MsgSend.SMSTime.ToShortTimeString();
            string strSMSTimeType = strSMSTime + "   -   " + MsgSend.Type.ToString();

            string strContatto = "Me:";
            //Dichiarazione item
            SensePanelItemEx.HTCContactsStyle3 itmMsg = new HTCContactsStyle3();
            // itmMsg here is a local variable, so the itmMsg field still refers to the last
            // message loaded by CreateConversazione.
            itmMsg.PrimaryText = strContatto;
            itmMsg.PrimaryTextFontName = "Helvetica Neue OTS";
            itmMsg.PrimaryTextFontSize = 9;
            itmMsg.PrimaryTextFontStyle = FontStyle.Bold;

            // Empty or null text is shown as two spaces.
            if ((strCallText != null) & (strCallText != string.Empty))
            {
                itmMsg.SecondaryText = strCallText;
            }
            else
            {
                itmMsg.SecondaryText = "  ";
            }
            itmMsg.SecondaryTextFontName = "Helvetica Neue OTS";
            itmMsg.SecondaryTextFontSize = 9;
            itmMsg.SecondaryTextFontStyle = FontStyle.Regular;

            itmMsg.FooterText = strSMSTimeType;
            itmMsg.FooterTextFontName = "Helvetica Neue OTS";
            itmMsg.FooterTextFontSize = 7;
            itmMsg.FooterTextFontStyle = FontStyle.Regular;

            itmMsgHeight = itmMsgHeight + itmMsg.Height; //Sommo l'altezza di tutti gli itemMsg in oggetto!
            itmMsg.ButtonAnimation = true;
            itmMsg.Tag = MsgSend.Number; //Numero Contatto x Chiamata Diretta
            itmMsg.OnClick += new HTCContactsStyle3.OnClickEventHandler(itmMsg_OnClick); //Per gestire attivazione menu
            itmMsg.IThumbnailLeft = ClassConnection.ReturnIThumbUser(true);

            if (itmMsg.IThumbnailLeft == null)
            {
                itmMsg.IThumbnailLeft = ClassGlobalClass.IThumbnailAvatarContact();
            }
            itmMsg.PropertyTable = HTCContactsStyle3Options.ProcessProperties(itmMsg);
            senseList.AddItem(itmMsg);

            //Aggiornamento Backup messagi
            Array.Resize(ref BackUpList, BackUpList.GetUpperBound(0) + 2);
            // BackUpList grows by one slot, and the new entry takes the last slot.
            int BackUpXInd = BackUpList.GetUpperBound(0);
            BackUpList[BackUpXInd] = new ClassSenseBasePanelBK();
            BackUpList[BackUpXInd].PrimaryText = itmMsg.PrimaryText;
            BackUpList[BackUpXInd].PrimaryTextAlignment = itmMsg.PrimaryTextAlignment;
            BackUpList[BackUpXInd].PrimaryTextFontSize = itmMsg.PrimaryTextFontSize;
            BackUpList[BackUpXInd].PrimaryTextFontName = itmMsg.PrimaryTextFontName;
            BackUpList[BackUpXInd].PrimaryTextFontStyle = itmMsg.PrimaryTextFontStyle;
            BackUpList[BackUpXInd].PrimaryTextForeColor = itmMsg.PrimaryTextForeColor;
            BackUpList[BackUpXInd].SecondaryText = itmMsg.SecondaryText;
            BackUpList[BackUpXInd].SecondaryTextAlignment = itmMsg.SecondaryTextAlignment;
            BackUpList[BackUpXInd].SecondaryTextFontSize = itmMsg.SecondaryTextFontSize;
            BackUpList[BackUpXInd].SecondaryTextFontName = itmMsg.SecondaryTextFontName;
            BackUpList[BackUpXInd].SecondaryTextFontStyle = itmMsg.SecondaryTextFontStyle;
            BackUpList[BackUpXInd].SecondaryTextForeColor = itmMsg.SecondaryTextForeColor;
            BackUpList[BackUpXInd].FooterText = itmMsg.FooterText;
            BackUpList[BackUpXInd].FooterTextAlignment = itmMsg.FooterTextAlignment;
            BackUpList[BackUpXInd].FooterTextFontSize = itmMsg.FooterTextFontSize;
            BackUpList[BackUpXInd].FooterTextFontName = itmMsg.FooterTextFontName;
            BackUpList[BackUpXInd].FooterTextFontStyle = itmMsg.FooterTextFontStyle;
            BackUpList[BackUpXInd].FooterTextForeColor = itmMsg.FooterTextForeColor;
            BackUpList[BackUpXInd].Tag = itmMsg.Tag.ToString();
            BackUpList[BackUpXInd].Index = itmMsg.Index;
            BackUpList[BackUpXInd].iThumbnailLeft = itmMsg.IThumbnailLeft;
            BackUpList[BackUpXInd].IndexArrayElencoMessaggiJMS = MsgIndex;


            // The spacer shrinks by the new item's height and never goes below 1.
            if ((hiddenItem.Height - itmMsg.Height) > 0)
            {
                hiddenItem.Height = hiddenItem.Height - itmMsg.Height;
            }
            else
            {
                hiddenItem.Height = 1;
            }



            CreateComboServizi();
            this.CreatesenseDividerStatusBar();

            // Clearing the saved draft makes CreatesenseMessage start with an empty editor.
            senseMessageTextBK = "";
            
            this.CreatesenseMessage();

            // Move the list to see the last entry.
            senseList.ScrollIntoView(senseDividerStatusBar);

            StedySoft.SenseSDK.SIP.Enable(senseList.Handle);
            KeyBoard.EnabledChanged -= new System.EventHandler(this.sip_EnabledChanged);
            KeyBoard.EnabledChanged += new System.EventHandler(this.sip_EnabledChanged);
            // Sets ClassGlobalClass.RefreshMessaggi after the thread has been updated.
            ClassGlobalClass.RefreshMessaggi = true;

            tempMyOutlook.Dispose();
        }
        
        #region Menu Item
        /// <summary>
        /// Appends " - " plus the signature unless the text already contains it. The placeholder is
        /// replaced rather than kept in front of the signature.
        /// </summary>
        private void menuAggiungiFirma_Click(object sender, EventArgs e)
        {
            if (!senseMessage.Text.Contains(ClassConnection.gTextFirma))
            {
                if (senseMessage.Text == InitMsgText)
                {
                    senseMessage.Text = " - "+ ClassConnection.gTextFirma;
                }
                else
                {
                    senseMessage.Text = senseMessage.Text + " - " + ClassConnection.gTextFirma;
                }
            }
        }
        #endregion

        #region Multicontact
        /// <summary>
        /// Passes dialog mode 2 and this contact's name and number through ClassGlobalClass,
        /// disables soft input and shows FormSelectMultiContatto modally. LoadControls adds this
        /// menu item only for conversations that are not multicontacts.
        /// </summary>
        private void menuItemAddToMultiContatto_Click(object sender, EventArgs e)
        {
            ClassGlobalClass.ModalitàDialog = 2;
            ClassGlobalClass.ContactSender = ContactSender;
            ClassGlobalClass.ContactNumber = ContactNumber;

            StedySoft.SenseSDK.SIP.Disable();
            FormSelectMultiContatto frmAddMulticontatto = new FormSelectMultiContatto();
            WinCE.Dialogs.ShowDialog(frmAddMulticontatto, this);
            frmAddMulticontatto.Dispose();
        }
        #endregion
        #endregion

    }
}
