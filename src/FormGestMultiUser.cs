/*
 * Edits one multi-contact: its name, its picture, the phone contacts grouped under it, and which
 * of those contacts answers for each response service. The edits live in ArrayLists of '§'-joined
 * strings: name§phone§hour-correction for contacts and accountId§contactName§contactPhone for
 * services. Each list has a backup copy taken at load. Every screen is drawn by clearing and
 * refilling one Sense list, and DialogStep records which screen is showing. GestMenuItems, the
 * Back menu and the Closing handler all branch on DialogStep, and most screens return home by
 * calling LoadMultiUser again. Closing from the home screen runs SalvaMultiContatto, which
 * compares the working copies with the backups and asks before saving through ClassConnection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

using Microsoft.Win32;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Forms;

using Microsoft.WindowsMobile;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsCE.Forms;
using StedySoft.SenseSDK;
using System.Collections;

namespace BriteLin {
    /// <summary>
    /// The form is used one screen at a time: the fields below carry the state between screens,
    /// because each screen's list items are thrown away whenever senseList is cleared.
    /// </summary>
    public class FormGestMultiUser : Form {
        #region variables
        SenseListControl senseList;
        SenseHeaderControl senseHeader;
        SensePanelItem senseItem;
        SensePanelTextboxItem senseName;
        SensePanelDividerItem SenseThumbDivider;
        SensePanelItem senseThumb;
        SensePanelItem SenseContact;
        SensePanelComboItem SenseComboContactXServizi;
        SensePanelDividerItem SenseDivider;
        SensePanelButtonItem SensePanelSelectFromTel;
        SensePanelButtonItem SensePanelSelectFromConversations;
        SensePanelButtonItem SensePanelSelectFromJack;
        SensePanelTextboxItem SensePanelInsertNumber;
        SensePanelTextboxItem SensePanelInsertContactName;
        SensePanelItem SenseItemContactJack;
        SensePanelTextboxItem SenseNameContact;
        SensePanelTextboxItem SenseNumberContact;
        SensePanelTextboxItem SenseCorrOraContact;
        /// <summary>
        /// Placeholder instance only; LoadSelectContact replaces it with a fresh item for every
        /// conversation row it adds.
        /// </summary>
        SensePanelItemEx.HTCContactsStyle4 senseItemConvers = new SensePanelItemEx.HTCContactsStyle4();
        /// <summary>
        /// Position in ContactsXmulticontatto of the contact opened in the editor screen; the Back
        /// handler writes the edited string back at this index.
        /// </summary>
        int ContactSelectedInd;
        /// <summary>
        /// Current screen: 1 home, 2 choose contact source, 3 pick a contact, 4 pick a picture, 5
        /// edit one contact, 6 assign contacts to response services. It must be set before
        /// GestMenuItems runs, which reads it.
        /// </summary>
        int DialogStep;
        /// <summary>
        /// Contact source chosen on screen 2: 1 conversation senders, 2 phone contacts dialog, 3
        /// the XML address book from ClassConnection.GetRubricaFromXML.
        /// </summary>
        int ContactTypeSelect;
        /// <summary>
        /// The whole joined string of the contact shown in the editor; deleting it calls
        /// ArrayList.Remove, which removes the first equal entry.
        /// </summary>
        string ContactSelected;
        /// <summary>
        /// Set to true after the first call to ClassConnection.GetServiziFromXML, so the service
        /// list is read at most once per form instance.
        /// </summary>
        bool ArrayServiziLoaded;
        /// <summary>
        /// Working list of contacts, one "name§phone§hourCorrection" string each; every screen
        /// reads and edits this copy.
        /// </summary>
        ArrayList ContactsXmulticontatto = new ArrayList();
        /// <summary>
        /// Snapshot taken at load and never edited; SalvaMultiContatto compares it with the working
        /// list to detect changes.
        /// </summary>
        ArrayList ContactsXmulticontattoBK = new ArrayList();
        /// <summary>
        /// Name, number and hour correction shown when the editor screen opened; Back compares the
        /// textboxes against them to decide whether to rewrite the entry.
        /// </summary>
        string SenseNameContactBK = "";
        string SenseNumberContactBK = "";
        string SenseCorrOraContactBK = "";
        /// <summary>
        /// Name and picture text captured just before leaving the home screen, so LoadMultiUser can
        /// restore them when it rebuilds the list.
        /// </summary>
        string senseNameTextBK;
        string senseThumbTextBK;
        /// <summary>
        /// Name and picture text right after the first home screen was drawn; the baseline
        /// SalvaMultiContatto uses to spot edits.
        /// </summary>
        string senseNameTextOrig;
        string senseThumbTextOrig;
        string menuSalvaBK;
        string menuAssociaNewContactBK;
        string menuEliminaContattiBK;
        /// <summary>
        /// True when ClassGlobalClass.NewMultiUser was set; changes the header, disables the
        /// delete-multicontact menu item and seeds the baselines on first load.
        /// </summary>
        bool NewUser;
        /// <summary>
        /// Either an image file name under Resources\ContactPictures (recognised by its extension)
        /// or the FileAs name of a phone contact whose picture is shown.
        /// </summary>
        string ThumbSelected;
        /// <summary>
        /// Generic contact bitmap used as the thumbnail for address-book rows; disposed in Closing
        /// once the form is allowed to close.
        /// </summary>
        Image GenericContactImage = ClassGlobalClass.GetBitmapFromResoucesPath(ClassGlobalClass.IsVga() ? "contact_vga" : "contact_qvga");
        /// <summary>
        /// False during the first LoadMultiUser call made from InitializeControls and true
        /// afterwards, so the new-user seeding runs only once.
        /// </summary>
        bool formLoaded;
        /// <summary>
        /// Key of the edited multicontact, passed to ClassConnection.SaveMultiContact and
        /// ClassConnection.EliminaMultiContact.
        /// </summary>
        int MultiContact_id;
        /// <summary>
        /// Working list of service assignments, one "accountId§contactName§contactPhone" string
        /// each; ServiziRispostaBK is its load-time snapshot for change detection.
        /// </summary>
        ArrayList ServiziRisposta = new ArrayList();
        ArrayList ServiziRispostaBK = new ArrayList();
        /// <summary>
        /// Set after a successful delete so that the save check run while closing skips the change
        /// prompt.
        /// </summary>
        bool MultiContattoDeleted;
        /// <summary>
        /// Suffix appended to the picture text when the picture file is missing; SalvaMultiContatto
        /// strips it before saving.
        /// </summary>
        string stringFileNotFound = " <- File non trovato";
        /// <summary>
        /// Pixels the list was scrolled up to keep a focused textbox above the soft keyboard; the
        /// same amount is scrolled back when the keyboard closes.
        /// </summary>
        private int _sipOffset = 0;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuIndietro;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuSubItem1;
        private System.Windows.Forms.MenuItem menuSubItem2;
        private System.Windows.Forms.MenuItem menuSubItem3;
        private Microsoft.WindowsCE.Forms.InputPanel KeyboardGestUser;
        #endregion

        /// <summary>
        /// InitializeComponent must run first, because InitializeControls reads the designer menu
        /// item texts and hooks the KeyboardGestUser input panel.
        /// </summary>
        public FormGestMultiUser() {

            InitializeComponent();
            // Replaces the designer caption with the application's shared dialog title.
            this.Text = ClassGlobalClass.DialogTitle;
            InitializeControls();

        }

        /// <summary>
        /// Builds the list and header controls, loads the selected multicontact's data from
        /// ClassConnection into the fields, and draws the home screen.
        /// </summary>
        void InitializeControls() {
            //General
            senseList = new SenseListControl();
            senseList.Dock = DockStyle.Fill;
            // The handler always cancels, so list items never expand child rows.
            senseList.OnBeforeShowItemChildren += new SenseListControl.BeforeShowItemChildrenHandler(senseList_OnBeforeShowItemChildren);
            this.Controls.Add(senseList);

            #region gestione POPULATE MULTICONTACT
            if (ClassGlobalClass.NewMultiUser) {
                NewUser = true;
            }
            else {
                NewUser = false;
            }

            // A negative index means no existing multicontact was chosen. The name and picture
            // stay null, both lists stay empty and MultiContact_id stays 0.
            if (ClassConnection.multiContactSelected >= 0) {
                senseNameTextBK = ClassConnection.MultiContacts[ClassConnection.multiContactSelected].name;
                ThumbSelected = ClassConnection.MultiContacts[ClassConnection.multiContactSelected].Thumb;
                MultiContact_id = ClassConnection.MultiContacts[ClassConnection.multiContactSelected].MultiContact_id;
                senseThumbTextBK = ThumbSelected;

                // Fills the backup and working lists for contacts and services before
                // LoadMultiUser, which draws the contact rows from the working list.
                PopulateArrayContactsANDServices(ClassConnection.multiContactSelected);
            }
            #endregion

            senseHeader = new SenseHeaderControl();
            senseHeader.Dock = DockStyle.Top;
            this.Controls.Add(senseHeader);

            //fa i backup del titolo menu
            menuSalvaBK = this.menuSubItem1.Text;
            menuAssociaNewContactBK = this.menuSubItem2.Text;
            menuEliminaContattiBK = this.menuSubItem3.Text;

            // The baselines are taken after LoadMultiUser, because for a new multicontact it sets
            // senseNameTextBK to "" and senseThumbTextBK to the text shown. A new record with no
            // picture thus gets "Nessuna immagine associata" as its baseline, and closing without
            // edits asks nothing.
            LoadMultiUser();
            senseNameTextOrig = senseNameTextBK;
            senseThumbTextOrig = senseThumbTextBK;

            formLoaded = true;

        }

        /// <summary>
        /// Converts the selected ClassConnection.MultiContacts entry into the '§'-joined backup
        /// lists, then copies each backup into its working list.
        /// </summary>
        private void PopulateArrayContactsANDServices(int MultiContactSelected) {
            //carica i contatti del multicontatto
            int i = 0;
            // Contacts whose name is null are skipped, so only filled slots up to CountContacts
            // become entries.
            while (i < ClassConnection.MultiContacts[MultiContactSelected].CountContacts) {
                if (ClassConnection.MultiContacts[MultiContactSelected].Contacts[i].name != null) {
                    ContactsXmulticontattoBK.Add(ClassConnection.MultiContacts[MultiContactSelected].Contacts[i].name + "§" + ClassConnection.MultiContacts[MultiContactSelected].Contacts[i].phone + "§" + ClassConnection.MultiContacts[MultiContactSelected].Contacts[i].HourCorr);
                }
                i += 1;
            }
            // The working list starts equal to the backup, so ArrayListIsDifferent reports no
            // change until the user edits something.
            ClassGlobalClass.CopyArrayListFromTo(ContactsXmulticontattoBK, ContactsXmulticontatto);

            //carica i servizi di risposta del multicontatto
            int Contact_id;
            i = 0;
            while (i < ClassConnection.MultiContacts[MultiContactSelected].CountServices) {
                // A service with Account_id 0 counts as empty and is skipped.
                if (ClassConnection.MultiContacts[MultiContactSelected].Services[i].Account_id != 0) {
                    // Contact_id is 1-based: a service with Contact_id 1 takes the name and phone
                    // of Contacts[0].
                    Contact_id = ClassConnection.MultiContacts[MultiContactSelected].Services[i].Contact_id;
                    ServiziRispostaBK.Add(ClassConnection.MultiContacts[MultiContactSelected].Services[i].Account_id.ToString() + "§" + ClassConnection.MultiContacts[MultiContactSelected].Contacts[Contact_id - 1].name + "§" + ClassConnection.MultiContacts[MultiContactSelected].Contacts[Contact_id - 1].phone);
                }
                i += 1;
            }
            ClassGlobalClass.CopyArrayListFromTo(ServiziRispostaBK, ServiziRisposta);
        }

        #region First screen definition
        /// <summary>
        /// Rebuilds the home screen from the fields each time the form returns to step 1; the
        /// earlier items are cleared and created again.
        /// </summary>
        private void LoadMultiUser() {

            senseList.Clear();
            // DialogStep must be 1 before GestMenuItems runs, because it selects the Salva,
            // Associa and Elimina menu set from it.
            DialogStep = 1;
            GestMenuItems();

            if (NewUser) {
                senseHeader.Text = "Nuovo Multicontatto";
            }
            else {
                senseHeader.Text = "Gestione MultiContatto";
            }

            //Popola group-info
            senseName = new SensePanelTextboxItem();
            senseName.LabelText = "Nome:";
            // Restores the name typed before the form moved to another screen.
            if (senseNameTextBK != null) {
                senseName.Text = senseNameTextBK;
            }
            senseList.AddItem(senseName);

            SenseThumbDivider = new SensePanelDividerItem();
            SenseThumbDivider.Text = "Immagine multicontatto";
            senseList.AddItem(SenseThumbDivider);

            senseThumb = new SensePanelItem();
            bool NotFileThumb = false;

            // The picture is resolved by case-insensitive extension: .jpg, .png, .gif or .bmp
            // means a file in Resources\ContactPictures beside the executable, and anything else
            // means a phone contact's FileAs name.
            if (ThumbSelected != null) {
                if (ThumbSelected.ToLower().Contains(".jpg") | ThumbSelected.ToLower().Contains(".png") | ThumbSelected.ToLower().Contains(".gif") | ThumbSelected.ToLower().Contains(".bmp")) {
                    string myTempPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    myTempPath = myTempPath + "\\Resources\\ContactPictures\\" + ThumbSelected;
                    // A missing file leaves the thumbnail empty and marks the row text with the
                    // not-found suffix further down.
                    if (!System.IO.File.Exists(myTempPath)) {
                        NotFileThumb = true;
                    }
                    else {
                        Microsoft.Drawing.IImage Thumb;
                        Microsoft.Drawing.ImagingFactory.GetImaging().CreateImageFromFile(myTempPath, out Thumb);
                        // Thumbnails are 65×65 on VGA screens and 35×35 otherwise, here and in
                        // every other picture row of this form.
                        if (ClassGlobalClass.IsVga()) {
                            Thumb.GetThumbnail(65, 65, out Thumb);
                            senseThumb.IThumbnail = Thumb;
                        }
                        else {
                            Thumb.GetThumbnail(35, 35, out Thumb);
                            senseThumb.IThumbnail = Thumb;
                        }
                    }
                }
                else {
                    // Looks up the phone contact by FileAs; the index is -1 when no contact
                    // matches.
                    Microsoft.WindowsMobile.PocketOutlook.OutlookSession oSession = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession();
                    PropertyDescriptor propDesc = TypeDescriptor.GetProperties(typeof(Microsoft.WindowsMobile.PocketOutlook.Contact))["FileAs"];
                    int index = oSession.Contacts.Items.Find(propDesc, ThumbSelected);
                    if (index != -1) {
                        Microsoft.WindowsMobile.PocketOutlook.ItemId TmpContact = oSession.Contacts.Items[index].ItemId;

                        try {
                            Microsoft.WindowsMobile.PocketOutlook.Contact oContact = new Microsoft.WindowsMobile.PocketOutlook.Contact(TmpContact);
                            Microsoft.Drawing.IImage image = null;
                            System.IO.MemoryStream _SMSList2 = new System.IO.MemoryStream();
                            // The contact picture is written as BMP into memory and decoded from
                            // that buffer; passing Length limits decoding to the bytes actually
                            // written, since GetBuffer can return a larger array.
                            oContact.Picture.Save(_SMSList2, System.Drawing.Imaging.ImageFormat.Bmp);
                            Microsoft.Drawing.ImagingFactory.GetImaging().CreateImageFromBuffer(_SMSList2.GetBuffer(), (uint)_SMSList2.Length, Microsoft.Drawing.BufferDisposalFlag.None, out image);
                            if (image != null) {
                                senseThumb.PrimaryText = ThumbSelected;
                                if (ClassGlobalClass.IsVga()) {
                                    image.GetThumbnail(65, 65, out image);
                                    senseThumb.IThumbnail = image;
                                }
                                else {
                                    image.GetThumbnail(35, 35, out image);
                                    senseThumb.IThumbnail = image;
                                }
                            }
                        }
                        catch { }
                    }
                    oSession.Dispose();
                }
            }
            else {
                // With no picture chosen, the generic contact thumbnail is shown.
                senseThumb.IThumbnail = ClassGlobalClass.IThumbnailGenericContact();
            }

            // A chosen picture always wins. After picking "foto.png" on screen 4, ThumbSelected is
            // "foto.png" and is shown whatever text was saved before leaving home.
            if (senseThumbTextBK != null) {
                if (ThumbSelected != null) {
                    senseThumb.PrimaryText = ThumbSelected;
                }
                else {
                    senseThumb.PrimaryText = senseThumbTextBK;
                }
            }
            else {
                senseThumb.PrimaryText = "Nessuna immagine associata";
            }

            // The suffix makes a missing file visible to the user; SalvaMultiContatto removes it
            // again before saving.
            if (NotFileThumb) {
                senseThumb.PrimaryText = senseThumb.PrimaryText + stringFileNotFound;
            }

            // Runs only on the first draw of a new multicontact, giving it an empty name and the
            // displayed picture text as its baseline values.
            if (!formLoaded & NewUser) {
                senseNameTextBK = "";
                senseThumbTextBK = senseThumb.PrimaryText;
            }
            senseThumb.OnClick += new SensePanelItem.ClickEventHandler(senseThumb_OnClick);
            senseList.AddItem(senseThumb);

            // When the global setting gHideImages is "1", the whole picture section is hidden but
            // still built.
            if (ClassConnection.gHideImages == "1") {
                SenseThumbDivider.Visible = false;
                senseThumb.Visible = false;
            }

            SenseDivider = new SensePanelDividerItem();
            SenseDivider.Text = "Contatti associati";
            senseList.AddItem(SenseDivider);

            SensePanelButtonItem senseAddContact = new SensePanelButtonItem();
            senseAddContact.Text = "Associa un nuovo contatto..";
            senseAddContact.OnClick += new SensePanelButtonItem.ClickEventHandler(senseAddContact_OnClick);
            // Shrinks the button height by the ratio 1.4; a default of 70 pixels becomes 50.
            senseAddContact.Height = (int)Math.Round((0.0 + senseAddContact.Height) / 1.4);
            senseList.AddItem(senseAddContact);

            char[] charSeparatorsMsg = new char[] { '§' };
            string[] ContacttMsg;

            // Each contact row shows the name and phone from the first two parts; the hour
            // correction is only visible in the editor screen.
            foreach (String Contact in ContactsXmulticontatto) {
                SenseContact = new SensePanelItem();
                ContacttMsg = Contact.Split(charSeparatorsMsg);
                SenseContact.PrimaryText = ContacttMsg[0];
                SenseContact.SecondaryText = ContacttMsg[1];
                // Tapping a row opens the editor, which finds the entry again by matching these
                // two displayed texts.
                SenseContact.OnClick += new SensePanelItem.ClickEventHandler(SenseContact_OnClick);
                senseList.AddItem(SenseContact);
            }

            SenseDivider = new SensePanelDividerItem();
            SenseDivider.Text = "Servizi associati";
            senseList.AddItem(SenseDivider);

            SensePanelButtonItem senseGestServRisp = new SensePanelButtonItem();
            senseGestServRisp.Text = "Gestisci servizi di risposta..";
            senseGestServRisp.OnClick += new SensePanelButtonItem.ClickEventHandler(senseGestServRisp_OnClick);
            senseGestServRisp.Height = (int)Math.Round((0.0 + senseGestServRisp.Height) / 1.4);
            senseList.AddItem(senseGestServRisp);

            #region gestione tastiera
            // Disabling and then re-enabling the soft keyboard on the new list's handle re-targets
            // it after the rebuild.
            SIP.Disable();
            SIP.Enable(senseList.Handle);
            // Removing before adding keeps exactly one subscription, even though this block runs
            // on every rebuild; delegates compare equal by target and method.
            this.KeyboardGestUser.EnabledChanged -= new System.EventHandler(this.KeyboardGestUser_EnabledChanged);
            this.KeyboardGestUser.EnabledChanged += new System.EventHandler(this.KeyboardGestUser_EnabledChanged);
            #endregion

        }

        /// <summary>
        /// Opens screen 6, listing every enabled, named service with a combo for choosing which
        /// associated contact answers for it.
        /// </summary>
        private void senseGestServRisp_OnClick(object Sender) {
            // Saves the current name and picture text so LoadMultiUser can restore them when Back
            // returns home.
            senseNameTextBK = senseName.Text;
            senseThumbTextBK = senseThumb.PrimaryText;

            if (senseName.Text != null & senseName.Text != string.Empty) {
                senseHeader.Text = "Servizi di risp. per " + senseName.Text;
            }
            else {
                senseHeader.Text = "Servizi di risposta";
            }

            senseList.Clear();
            DialogStep = 6;
            // Screen 6 disables the Options menu, so Back is the only way out.
            GestMenuItems();

            if (ArrayServiziLoaded == false) {
                ClassConnection.GetServiziFromXML();
                ArrayServiziLoaded = true;
            }


            if (ArrayServiziLoaded == false) {
                SensePanelItem SenseNoServiziDisp = new SensePanelItem();
                SenseNoServiziDisp.PrimaryText = "Impossibile caricare i servizi";
                senseList.AddItem(SenseNoServiziDisp);

            }
            else {
                SenseDivider = new SensePanelDividerItem();
                SenseDivider.Height = (int)Math.Round((0.0 + SenseDivider.Height) / 1.77);
                senseList.AddItem(SenseDivider);

                int i = 0;
                // Walks ElencoServizi from index 0 and stops at the first null entry.
                while (ClassConnection.ElencoServizi[i] != null) {
                    // A service is listed only when IsDisabled is not "1" and Account_name is not
                    // empty.
                    if (ClassConnection.ElencoServizi[i].IsDisabled != "1" & ClassConnection.ElencoServizi[i].Account_name != string.Empty) {
                        SensePanelItem SenseServiceName = new SensePanelItem();
                        SenseServiceName.PrimaryText = ClassConnection.ElencoServizi[i].Account_name;
                        SenseServiceName.SecondaryText = "Contatto:";
                        SenseServiceName.ShowSeparator = false;
                        SenseServiceName.Height = (int)Math.Round((0.0 + SenseServiceName.Height) / 1.07);
                        senseList.AddItem(SenseServiceName);

                        SenseComboContactXServizi = new SensePanelComboItem();
                        // The combo's Name carries the service's Account_id, which the selection
                        // handler reads to know which service changed.
                        SenseComboContactXServizi.Name = ClassConnection.ElencoServizi[i].Account_id;
                        SenseComboContactXServizi.OnSelectedIndexChanged += new SensePanelComboItem.SelectedIndexChangedEventHandler(SenseComboContactXServizi_OnSelectedIndexChanged);
                        SenseComboContactXServizi.Height = (int)Math.Round((0.0 + SenseComboContactXServizi.Height) / 1.5);
                        senseList.AddItem(SenseComboContactXServizi);

                        // PopulateComboContatti fills the combo through the
                        // SenseComboContactXServizi field, so the field must already point at the
                        // combo just added.
                        PopulateComboContatti(ClassConnection.ElencoServizi[i].Account_id);

                        SenseDivider = new SensePanelDividerItem();
                        SenseDivider.Height = (int)Math.Round((0.0 + SenseDivider.Height) / 1.77);
                        senseList.AddItem(SenseDivider);

                    }
                    // Adds one; the unary plus has no effect.
                    i += +1;
                }
            }

        }
        #endregion

        #region SENSE SERVIZI RISPOSTA
        #region combo, array and populate
        /// <summary>
        /// Reads the service id from the combo's Name and the contact's name and phone from the
        /// selected item's Text and Tag. Choosing the blank first item passes an empty name, which
        /// removes the assignment.
        /// </summary>
        void SenseComboContactXServizi_OnSelectedIndexChanged(object Sender, int Index) {
            SensePanelComboItem SenseComboContactXServizi = Sender as SensePanelComboItem;
            string Account_Id = SenseComboContactXServizi.Name;
            string ContactName = SenseComboContactXServizi.Items[SenseComboContactXServizi.SelectedIndex].Text;
            string ContactNumber = SenseComboContactXServizi.Items[SenseComboContactXServizi.SelectedIndex].Tag.ToString();
            GestServiziRispostaArray(Account_Id, ContactName, ContactNumber);
        }

        /// <summary>
        /// Updates the first assignment for the given account, deletes it when the name is empty,
        /// or appends a new one; always returns true.
        /// </summary>
        private bool GestServiziRispostaArray(string Account_Id, string ContactName, string ContactNumber) {
            //tabella ArrayListServiziRisposta esiste già di default
            char[] charSeparatorsMsg = new char[] { '§' };
            string[] ContacttMsg;

            int i = 0;
            foreach (String myString in ServiziRisposta) {
                ContacttMsg = myString.Split(charSeparatorsMsg);
                // The method returns right after changing the list, because continuing a foreach
                // over an ArrayList after it was modified throws.
                if (ContacttMsg[0] == Account_Id) {
                    if (ContactName != null & ContactName != string.Empty) {
                        ServiziRisposta[i] = Account_Id + "§" + ContactName + "§" + ContactNumber;
                    }
                    else {
                        ServiziRisposta.RemoveAt(i);
                    }
                    return true;
                }
                i += 1;
            }
            // Reached only when no entry has this account. The append happens even with an empty
            // name, so account "7" and a blank choice give "7§§".
            ServiziRisposta.Add(Account_Id + "§" + ContactName + "§" + ContactNumber);
            return true;
        }

        /// <summary>
        /// Fills the current combo with a blank item plus one item per named contact, then
        /// preselects the contact already assigned to this account.
        /// </summary>
        private void PopulateComboContatti(string Account_Id) {
            //popole Contatti Associati
            SensePanelComboItem.Item item = new SensePanelComboItem.Item();
            // The blank first item lets the user clear a service's assignment.
            item.Text = "";
            item.Tag = "";
            SenseComboContactXServizi.Items.Add(item);

            char[] charSeparatorsMsg = new char[] { '§' };
            string[] ContacttMsg;

            //carica i contatti nella combo
            foreach (String Contact in ContactsXmulticontatto) {
                ContacttMsg = Contact.Split(charSeparatorsMsg);
                if (ContacttMsg[0] != null & ContacttMsg[0] != string.Empty) {
                    item = new SensePanelComboItem.Item();
                    item.Text = ContacttMsg[0];
                    // The Tag stores the phone number, which the selection handler writes into the
                    // service entry.
                    item.Tag = ContacttMsg[1];
                    SenseComboContactXServizi.Items.Add(item);
                }
            }

            if (Account_Id != null & Account_Id != string.Empty) {
                foreach (String myString in ServiziRisposta) {
                    ContacttMsg = myString.Split(charSeparatorsMsg);
                    if (ContacttMsg[0] == Account_Id) {
                        // The selection is made by display text, so it is the contact name that
                        // must match a combo item.
                        SenseComboContactXServizi.SelectedText = ContacttMsg[1];
                    }
                }
            }
        }
        #endregion
        #endregion

        #region SENSE CONTACTS

        /// <summary>
        /// Opens screen 5, the editor for the tapped contact: it finds the contact's working entry
        /// and shows its name, number and hour correction in textboxes.
        /// </summary>
        private void SenseContact_OnClick(object Sender) {
            senseNameTextBK = senseName.Text;
            senseThumbTextBK = senseThumb.PrimaryText;

            if (senseName.Text != null & senseName.Text != string.Empty) {
                senseHeader.Text = "Contatto ass. a " + senseName.Text;
            }
            else {
                senseHeader.Text = "Contatto associato";
            }

            senseList.Clear();
            DialogStep = 5;
            GestMenuItems();

            SensePanelItem SenseClickedItem = Sender as SensePanelItem;

            //Get parameters from the LIST                                                                       
            char[] charSeparatorsMsg = new char[] { '§' };
            string[] ContacttMsg;
            foreach (String myString in ContactsXmulticontatto) {
                ContacttMsg = myString.Split(charSeparatorsMsg);
                // Matches the tapped row by name and phone. IndexOf then returns the first equal
                // string, so with duplicate entries the edit position is the first copy.
                if ((ContacttMsg[0] == SenseClickedItem.PrimaryText) & (ContacttMsg[1] == SenseClickedItem.SecondaryText)) {
                    ContactSelectedInd = ContactsXmulticontatto.IndexOf(myString);
                    ContactSelected = myString;
                    SenseNameContactBK = ContacttMsg[0];
                    SenseNumberContactBK = ContacttMsg[1];
                    // An entry split into at least three parts carries an hour correction. Entries
                    // built by this form always have three parts, the last one possibly empty.
                    if (ContacttMsg.GetUpperBound(0) > 1) {
                        SenseCorrOraContactBK = ContacttMsg[2];
                    }
                }
            }

            SenseNameContact = new SensePanelTextboxItem();
            SenseNameContact.LabelText = "Nome Contatto";
            SenseNameContact.Text = SenseNameContactBK;
            senseList.AddItem(SenseNameContact);

            SenseNumberContact = new SensePanelTextboxItem();
            SenseNumberContact.LabelText = "Numero Contatto";
            SenseNumberContact.Text = SenseNumberContactBK;
            senseList.AddItem(SenseNumberContact);

            SenseCorrOraContact = new SensePanelTextboxItem();
            SenseCorrOraContact.LabelText = "Correzione ora messaggi";
            SenseCorrOraContact.Text = SenseCorrOraContactBK;
            senseList.AddItem(SenseCorrOraContact);

            #region gestione tastiera
            // Same keyboard re-targeting as on the home screen, so the new textboxes get the soft
            // keyboard and the scroll handling.
            SIP.Disable();
            SIP.Enable(senseList.Handle);
            this.KeyboardGestUser.EnabledChanged -= new System.EventHandler(this.KeyboardGestUser_EnabledChanged);
            this.KeyboardGestUser.EnabledChanged += new System.EventHandler(this.KeyboardGestUser_EnabledChanged);
            #endregion
        }

        /// <summary>
        /// Saves the home screen texts first, because LoadChoiceTypeContact clears the list that
        /// holds them.
        /// </summary>
        private void senseAddContact_OnClick(object Sender) {
            senseNameTextBK = senseName.Text;
            senseThumbTextBK = senseThumb.PrimaryText;

            LoadChoiceTypeContact();
        }

        #endregion

        #region gestione menu
        /// <summary>
        /// Clears the Options submenu and creates new items for the current step, so handlers from
        /// earlier screens go away with the discarded items.
        /// </summary>
        private void GestMenuItems() {
            menuItem2.MenuItems.Clear();
            if (DialogStep == 1) {
                //HOME MULTICONTATTI
                menuItem2.Enabled = true;
                menuSubItem1 = new MenuItem();
                menuSubItem2 = new MenuItem();
                menuSubItem3 = new MenuItem();
                menuItem2.MenuItems.Add(menuSubItem1);
                menuItem2.MenuItems.Add(menuSubItem2);
                menuItem2.MenuItems.Add(menuSubItem3);
                menuSubItem1.Text = "Salva";
                menuSubItem1.Click += new System.EventHandler(this.menuSalva_Click);
                menuSubItem2.Text = "Associa un nuovo Contatto";
                menuSubItem2.Click += new System.EventHandler(this.menuAssociaNewContact_Click);
                menuSubItem3.Text = "Elimina il Multicontatto";
                menuSubItem3.Click += new System.EventHandler(this.menuEliminaMultiContatto_Click);

                // A multicontact not yet saved cannot be deleted, so its delete item is disabled.
                if (NewUser) {
                    menuSubItem3.Enabled = false;
                }

            }
            else if (DialogStep == 2) {
                //GESTIONE CONTATTO PERSONALIZZATO
                menuItem2.Enabled = true;
                // On the contact-source screen the only item stores the custom contact typed into
                // the two textboxes; menuAssociaNewContact_Click handles that when DialogStep is
                // 2.
                menuSubItem2 = new MenuItem();
                menuItem2.MenuItems.Add(menuSubItem2);
                menuSubItem2.Text = "Salva contatto personalizzato";
                menuSubItem2.Click += new System.EventHandler(this.menuAssociaNewContact_Click);
            }
            else if (DialogStep == 3) {
                //SELEZIONE VARIE
                menuItem2.Enabled = false;
            }
            else if (DialogStep == 4) {
                //GESTIONE VARIE
                menuItem2.Enabled = true;
                // On the picture screen, Salva goes through menuSalva_Click, which returns home
                // before closing.
                menuSubItem1 = new MenuItem();
                menuItem2.MenuItems.Add(menuSubItem1);
                menuSubItem1.Text = "Salva";
                menuSubItem1.Click += new System.EventHandler(this.menuSalva_Click);
            }
            else if (DialogStep == 5) {
                //GESTIONE CONTATTO ASSOCIATO
                menuItem2.Enabled = true;
                menuSubItem3 = new MenuItem();
                menuItem2.MenuItems.Add(menuSubItem3);
                menuSubItem3.Text = "Elimina contatto";
                menuSubItem3.Click += new System.EventHandler(this.menuEliminaContatti_Click);
            }
            else if (DialogStep == 6) {
                //GESTIONE SERVIZI DI RISPOSTA
                menuItem2.Enabled = false;
            }
        }

        /// <summary>
        /// Back closes the form on the home screen and returns home from every other screen. From
        /// the contact editor it first checks the fields and writes back any change.
        /// </summary>
        private void menuIndietro_Click(object sender, EventArgs e) {
            if (DialogStep == 1) {
                //HOME
                this.Close();
            }
            else if (DialogStep == 5) {
                //GESTIONE CONTATTO ASSOCIATO
                if (SenseNameContact.Text == null | SenseNameContact.Text == string.Empty) {
                    if (SenseNumberContact.Text == null | SenseNumberContact.Text == string.Empty) {
                        SenseMessageBoxTryCatch.MessageBox("Il contatto non puo essere vuoto!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                    }
                    else {
                        SenseNameContact.Text = SenseNumberContact.Text;
                    }
                }

                if (SenseNameContact.Text != null & SenseNameContact.Text != string.Empty) {
                    // The entry is rewritten only if one of the three fields differs from its
                    // value when the editor opened; the non-short-circuit operator evaluates all
                    // three comparisons.
                    if (SenseNameContact.Text != SenseNameContactBK | SenseNumberContact.Text != SenseNumberContactBK | SenseCorrOraContact.Text != SenseCorrOraContactBK) {
                        // Stores the three fields joined again, keeping the entry at the same
                        // index.
                        ContactsXmulticontatto[ContactSelectedInd] = SenseNameContact.Text + "§" + SenseNumberContact.Text + "§" + SenseCorrOraContact.Text;
                    }
                    LoadMultiUser();
                }

            }
            else if (DialogStep == 6) {
                LoadMultiUser();
            }
            else {
                LoadMultiUser();
            }
        }

        /// <summary>
        /// The form can close only from step 1, so on the picture screen the home screen is rebuilt
        /// first and DialogStep becomes 1. Closing then runs SalvaMultiContatto.
        /// </summary>
        private void menuSalva_Click(object sender, EventArgs e) {
            if (DialogStep == 4) {
                LoadMultiUser();
            }
            this.Close();
        }

        /// <summary>
        /// Returns true to let the form close and false to keep it open. It asks to save only when
        /// services, contacts, the name or the picture text differ from their load-time values.
        /// </summary>
        private bool SalvaMultiContatto() {
            // After a delete, nothing is saved. The cached multi-contact and sender lists are
            // marked as not loaded, and closing is allowed.
            if (MultiContattoDeleted) {
                ClassConnection.multiContactsLoaded = false;
                ClassConnection.SenderListMsgLoaded = false;
                return true;
            }
            else {
                if (ClassGlobalClass.ArrayListIsDifferent(ServiziRisposta, ServiziRispostaBK) |
                    ClassGlobalClass.ArrayListIsDifferent(ContactsXmulticontatto, ContactsXmulticontattoBK) |
                    senseName.Text != senseNameTextOrig |
                    senseThumb.PrimaryText != senseThumbTextOrig) {

                    // Answering No discards all edits and still lets the form close.
                    if (SenseMessageBoxTryCatch.MessageBox("Vuoi salvare le modifiche?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes) {
                        // A missing name or an empty service list blocks saving and closing with a
                        // message.
                        if (senseName.Text == null | senseName.Text == string.Empty) {
                            SenseMessageBoxTryCatch.MessageBox("Il nome del multicontatto non può essere nullo.", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                            return false;
                        }
                        else if (ServiziRisposta.Count == 0) {
                            SenseMessageBoxTryCatch.MessageBox("Non è possibile salvare un multicontatto senza servizi di risposta!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                            return false;
                        }
                        else {
                            // With exactly one assignment, its account id and contact name must
                            // both be present: "7§§" is rejected.
                            if (ServiziRisposta.Count == 1) {
                                char[] charSeparatorsMsg = new char[] { '§' };
                                string[] ThisServiceMsg = ServiziRisposta[0].ToString().Split(charSeparatorsMsg);
                                if (ThisServiceMsg[0] == null | ThisServiceMsg[0] == string.Empty | ThisServiceMsg[1] == null | ThisServiceMsg[1] == string.Empty) {
                                    SenseMessageBoxTryCatch.MessageBox("Non è possibile salvare un multicontatto senza servizi di risposta!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                                    return false;
                                }
                            }

                            // Strips the not-found marker so only the stored picture name is
                            // saved.
                            if (senseThumb.PrimaryText.Contains(stringFileNotFound)) {
                                senseThumb.PrimaryText = senseThumb.PrimaryText.Replace(stringFileNotFound, "");
                            }

                            ClassConnection.SaveMultiContact(MultiContact_id, senseName.Text, senseThumb.PrimaryText, ContactsXmulticontatto, ServiziRisposta);
                            SenseMessageBoxTryCatch.MessageBox("Salvataggio effettuato!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);

                            // Clearing these flags makes later code reload the lists;
                            // LoadSelectContact, for one, calls LoadMessaggi again when
                            // SenderListMsgLoaded is false.
                            ClassConnection.multiContactsLoaded = false;
                            ClassConnection.SenderListMsgLoaded = false;

                            return true;
                        }
                    }
                    else {
                        return true;
                    }
                }
                else {
                    return true;
                }
            }
        }

        /// <summary>
        /// On the contact-source screen this stores the typed custom contact; from the home screen
        /// it opens the contact-source screen.
        /// </summary>
        private void menuAssociaNewContact_Click(object sender, EventArgs e) {
            if (DialogStep == 2) {
                if ((SensePanelInsertNumber.Text != null) & (SensePanelInsertNumber.Text != string.Empty)) {
                    // Numbers shorter than three characters are refused: "12" is rejected and
                    // "123" is accepted.
                    if (SensePanelInsertNumber.Text.Length < 3) {
                        SenseMessageBoxTryCatch.MessageBox("Il numero deve essere superiore a 3 cifre!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                    }
                    else {
                        string name_tmp;
                        // The name defaults to the number when the name box is left empty.
                        if (SensePanelInsertContactName.Text != null & SensePanelInsertContactName.Text != string.Empty) {
                            name_tmp = SensePanelInsertContactName.Text;
                        }
                        else {
                            name_tmp = SensePanelInsertNumber.Text;
                        }

                        int idx = 0;
                        bool trovato = false;
                        // Checks each non-null entry of ClassConnection.MultiContacts with
                        // SearchContact and stops at the first hit, whose name is reported to the
                        // user.
                        while (idx <= ClassConnection.MultiContacts.GetUpperBound(0) & trovato == false) {
                            string nomeMulticontatto = "";
                            if (ClassConnection.MultiContacts[idx] != null && ClassConnection.MultiContacts[idx].SearchContact(name_tmp, SensePanelInsertNumber.Text, out nomeMulticontatto)) {
                                trovato = true;
                                SenseMessageBoxTryCatch.MessageBox("Il numero inserito esiste già in un multicontatto!\n" + ClassConnection.MultiContacts[idx].name, ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                            }
                            idx += 1;
                        }
                        // A duplicate is not added, but the home screen is shown in either case.
                        if (!trovato) {
                            AddContactToArray(name_tmp, SensePanelInsertNumber.Text);
                        }
                        SIP.Disable();
                        LoadMultiUser();
                    }
                }
                else {
                    SenseMessageBoxTryCatch.MessageBox("Inserire il numero da salvare.", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                }
            }
            else {
                senseNameTextBK = senseName.Text;
                senseThumbTextBK = senseThumb.PrimaryText;

                LoadChoiceTypeContact();
            }
        }

        /// <summary>
        /// On the contact-source screen this adds a name-only entry; a null number joins as empty,
        /// giving "name§§". On the editor screen it removes the open contact after confirmation.
        /// </summary>
        private void menuEliminaContatti_Click(object sender, EventArgs e) {
            if (DialogStep == 2) {
                if ((SensePanelInsertContactName.Text != null) & (SensePanelInsertContactName.Text != string.Empty)) {
                    AddContactToArray(SensePanelInsertContactName.Text, null);
                    SIP.Disable();
                    LoadMultiUser();
                }
                else {
                    SenseMessageBoxTryCatch.MessageBox("Inserire il nome da salvare.", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                }
            }
            else if (DialogStep == 5) {
                if (SenseMessageBoxTryCatch.MessageBox("Rimuovere questo contatto dal multicontatto?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes) {
                    // Only the contact entry is removed from the working list, after which the
                    // home screen is rebuilt.
                    ContactsXmulticontatto.Remove(ContactSelected);
                    LoadMultiUser();
                }
            }
        }

        /// <summary>
        /// Deletes the stored multicontact after confirmation. The prompt uses the name saved when
        /// home was last left, and a successful delete closes the form without the save prompt.
        /// </summary>
        private void menuEliminaMultiContatto_Click(object sender, EventArgs e) {

            if (SenseMessageBoxTryCatch.MessageBox("Sei sicuro di voler eliminare il Multicontatto " + senseNameTextBK + "?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes) {
                if (ClassConnection.EliminaMultiContact(MultiContact_id)) {
                    SenseMessageBoxTryCatch.MessageBox("Cancellazione effettuata!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                    MultiContattoDeleted = true;
                    this.Close();
                }
                else {
                    SenseMessageBoxTryCatch.MessageBox("Errore, Cancellazione non riuscita!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo);
                }
            }
        }
        #endregion

        #region GESTIONE NEW CONTACT
        /// <summary>
        /// Shows screen 2: three buttons for choosing where the contact comes from, plus textboxes
        /// for typing a custom contact.
        /// </summary>
        private void LoadChoiceTypeContact() {
            senseList.Clear();
            DialogStep = 2;
            GestMenuItems();
            senseHeader.Text = "Seleziona tipo di contatto";

            SensePanelSelectFromConversations = new SensePanelButtonItem();
            SensePanelSelectFromConversations.Text = "Dall'elenco conversazioni";
            SensePanelSelectFromConversations.OnClick += new SensePanelButtonItem.ClickEventHandler(SensePanelSelectFromConversations_OnClick);
            // Each source button is shrunk by the ratio 1.37; a height of 70 becomes 51.
            SensePanelSelectFromConversations.Height = (int)Math.Round((0.0 + SensePanelSelectFromConversations.Height) / 1.37);
            senseList.AddItem(SensePanelSelectFromConversations);

            SensePanelSelectFromTel = new SensePanelButtonItem();
            SensePanelSelectFromTel.Text = "Da Rubrica del Telefono";
            SensePanelSelectFromTel.OnClick += new SensePanelButtonItem.ClickEventHandler(SensePanelSelectFromTel_OnClick);
            SensePanelSelectFromTel.Height = (int)Math.Round((0.0 + SensePanelSelectFromTel.Height) / 1.37);
            senseList.AddItem(SensePanelSelectFromTel);

            SensePanelSelectFromJack = new SensePanelButtonItem();
            SensePanelSelectFromJack.Text = "Da Rubrica di Jack";
            SensePanelSelectFromJack.OnClick += new SensePanelButtonItem.ClickEventHandler(SensePanelSelectFromJack_OnClick);
            SensePanelSelectFromJack.Height = (int)Math.Round((0.0 + SensePanelSelectFromJack.Height) / 1.37);
            senseList.AddItem(SensePanelSelectFromJack);

            SensePanelDividerItem SenseCustomContact = new SensePanelDividerItem();
            SenseCustomContact.Text = "Contatto personalizzato";
            senseList.AddItem(SenseCustomContact);
            // The textboxes are created anew each time, so text typed on an earlier visit is not
            // kept.
            SensePanelInsertContactName = new SensePanelTextboxItem();
            SensePanelInsertContactName.LabelText = "Nome contatto";
            senseList.AddItem(SensePanelInsertContactName);
            SensePanelInsertNumber = new SensePanelTextboxItem();
            SensePanelInsertNumber.LabelText = "Numero contatto";
            senseList.AddItem(SensePanelInsertNumber);

            #region gestione tastiera
            SIP.Disable();
            SIP.Enable(senseList.Handle);
            this.KeyboardGestUser.EnabledChanged -= new System.EventHandler(this.KeyboardGestUser_EnabledChanged);
            this.KeyboardGestUser.EnabledChanged += new System.EventHandler(this.KeyboardGestUser_EnabledChanged);
            #endregion
        }

        /// <summary>
        /// Each source button only records its code before LoadSelectContact builds the matching
        /// picker.
        /// </summary>
        private void SensePanelSelectFromConversations_OnClick(object Sender) {
            ContactTypeSelect = 1;
            LoadSelectContact();
        }

        private void SensePanelSelectFromTel_OnClick(object Sender) {
            ContactTypeSelect = 2;
            LoadSelectContact();
        }

        private void SensePanelSelectFromJack_OnClick(object Sender) {
            ContactTypeSelect = 3;
            LoadSelectContact();
        }

        /// <summary>
        /// Shows screen 3 with candidates from the chosen source, or runs the system contact
        /// chooser; the wait cursor covers the loading.
        /// </summary>
        private void LoadSelectContact() {
            senseList.Clear();
            DialogStep = 3;
            GestMenuItems();
            Cursor.Current = Cursors.WaitCursor;
            senseHeader.Text = "Seleziona contatto";

            if (ContactTypeSelect == 1) {
                bool showSenseList = false;
                // Conversation senders are loaded on demand; if LoadMessaggi fails, the screen
                // stays empty.
                if (ClassConnection.SenderListMsgLoaded == false) {
                    if (ClassConnection.LoadMessaggi()) {
                        showSenseList = true;
                    }
                }
                else {
                    showSenseList = true;
                }

                if (showSenseList) {
                    // If the last slot of SenderListMsg is null, the shared array is shortened by
                    // one: an upper bound of 9 resizes it to 9 elements, dropping index 9. Only
                    // that one trailing slot is checked.
                    int loopSender = ClassConnection.SenderListMsg.GetUpperBound(0);
                    if (loopSender > -1) {
                        if (ClassConnection.SenderListMsg[ClassConnection.SenderListMsg.GetUpperBound(0)] == null) {
                            Array.Resize(ref ClassConnection.SenderListMsg, ClassConnection.SenderListMsg.GetUpperBound(0));
                        }
                    }
                    loopSender = ClassConnection.SenderListMsg.GetUpperBound(0);
                    Microsoft.WindowsMobile.PocketOutlook.OutlookSession oSession = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession();
                    PropertyDescriptor propDesc = TypeDescriptor.GetProperties(typeof(Microsoft.WindowsMobile.PocketOutlook.Contact))["FileAs"];
                    Microsoft.Drawing.IImage image;
                    image = ClassGlobalClass.IThumbnailGenericContact();
                    #region Populate by message
                    // Walks the senders from last to first. Only senders with a Lastsender and a
                    // negative MultiContact_IdxArray get a row.
                    while (loopSender >= 0) {
                        if (ClassConnection.SenderListMsg[loopSender].Lastsender != null & ClassConnection.SenderListMsg[loopSender].MultiContact_IdxArray < 0) {
                            senseItemConvers = new SensePanelItemEx.HTCContactsStyle4();
                            // The row title is the contact name followed by the message count in
                            // brackets.
                            senseItemConvers.PrimaryText = ClassConnection.SenderListMsg[loopSender].ContactName + " (" + ClassConnection.SenderListMsg[loopSender].CountMsg + ")";
                            string lastSMSTime;

                            // Today's messages show the short time, yesterday's show "Ieri", and
                            // older ones show day/month, so a message of 5 March shows "05/03".
                            if (ClassConnection.SenderListMsg[loopSender].LastSMSTime.Date == DateTime.Today) {
                                lastSMSTime = ClassConnection.SenderListMsg[loopSender].LastSMSTime.ToShortTimeString();
                            }
                            else if (ClassConnection.SenderListMsg[loopSender].LastSMSTime.Date == DateTime.Today.AddDays(-1)) {
                                lastSMSTime = "Ieri";
                            }
                            else {
                                lastSMSTime = ClassConnection.SenderListMsg[loopSender].LastSMSTime.ToString("dd/MM");
                            }
                            string lastSMSText = ClassConnection.SenderListMsg[loopSender].LastSMSText;
                            senseItemConvers.Index = loopSender;
                            // The Tag keeps the sender's array index as text; the click handler
                            // parses it back to read the name and number.
                            senseItemConvers.Tag = loopSender.ToString();
                            senseItemConvers.OnClick += new SensePanelItemEx.HTCContactsStyle4.OnClickEventHandler(senseItemConvers_OnClick);
                            // Every row starts with the generic thumbnail and gets the phone
                            // contact's picture when a FileAs match is found.
                            senseItemConvers.iThumbnailLeft = image;
                            int position = oSession.Contacts.Items.Find(propDesc, ClassConnection.SenderListMsg[loopSender].ContactName);
                            if (position != -1) {
                                Microsoft.WindowsMobile.PocketOutlook.ItemId TmpContact = oSession.Contacts.Items[position].ItemId;

                                try {
                                    Microsoft.WindowsMobile.PocketOutlook.Contact oContact = new Microsoft.WindowsMobile.PocketOutlook.Contact(TmpContact);
                                    Microsoft.Drawing.IImage image_tmp = null;

                                    System.IO.MemoryStream _SMSList2 = new System.IO.MemoryStream();
                                    oContact.Picture.Save(_SMSList2, System.Drawing.Imaging.ImageFormat.Bmp);
                                    Microsoft.Drawing.ImagingFactory.GetImaging().CreateImageFromBuffer(_SMSList2.GetBuffer(), (uint)_SMSList2.Length, Microsoft.Drawing.BufferDisposalFlag.None, out image_tmp);

                                    if (image_tmp != null) {
                                        if (ClassGlobalClass.IsVga()) {
                                            image_tmp.GetThumbnail(65, 65, out image_tmp);
                                        }
                                        else {
                                            image_tmp.GetThumbnail(35, 35, out image_tmp);
                                        }
                                        senseItemConvers.iThumbnailLeft = image_tmp;
                                        image_tmp = null;
                                    }
                                    oContact.Dispose();
                                }
                                catch { }
                            }

                            if (lastSMSText != null & lastSMSText != string.Empty) {
                                // Decodes the XML entities; "&amp;" is replaced last, so
                                // "&amp;lt;" becomes "&lt;" and not "<".
                                senseItemConvers.SecondaryText = lastSMSText.Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
                            }
                            else {
                                // An empty message gets a two-space placeholder as its secondary
                                // text.
                                senseItemConvers.SecondaryText = "  ";
                            }

                            senseItemConvers.SecondaryTextFontSize = 7.0f;
                            senseItemConvers.SecondaryTextForeColor = Color.FromArgb(75, 75, 75);

                            senseItemConvers.SecondaryColumn2Text = lastSMSTime;
                            senseItemConvers.SecondaryColumn2TextForeColor = Color.FromArgb(75, 75, 75);
                            senseItemConvers.SecondaryColumn2TextAlignment = StringAlignment.Far;
                            senseItemConvers.SecondaryColumn2TextFontSize = 7.0f;
                            // The time column is 80 pixels wide on VGA and 40 otherwise.
                            senseItemConvers.SecondaryColumn2TextWidth = ClassGlobalClass.IsVga() ? 80 : 40;
                            senseItemConvers.PropertyTable = SensePanelItemEx.HTCContactsStyle4Options.ProcessProperties(senseItemConvers);
                            // Stores the thumbnail chosen for this row back into the shared sender
                            // entry.
                            ClassConnection.SenderListMsg[loopSender].IThumbByFormMessaggi = senseItemConvers.iThumbnailLeft;
                            senseList.AddItem(senseItemConvers);
                        }
                        loopSender -= 1;
                    }
                    #endregion
                    oSession.Dispose();
                    image = null;
                }

            }
            else if (ContactTypeSelect == 2) {
                // Source 2 opens the system contact chooser, which requires the contact to have a
                // phone number. OK adds the contact's FileAs with the chosen number and returns
                // home; cancel returns to the source screen.
                SIP.Disable();
                ChooseContactDialog myChooseContactDialog = new ChooseContactDialog();
                myChooseContactDialog.ChooseContactOnly = false;
                myChooseContactDialog.RequiredProperties = new ContactProperty[1] { ContactProperty.AllPhone };
                DialogResult Result = myChooseContactDialog.ShowDialog();
                if (Result == DialogResult.OK) {
                    Microsoft.WindowsMobile.PocketOutlook.Contact gettedContact = myChooseContactDialog.SelectedContact;
                    AddContactToArray(gettedContact.FileAs, myChooseContactDialog.SelectedPropertyValue);
                    myChooseContactDialog.Dispose();
                    SIP.Disable();
                    LoadMultiUser();
                }
                else {
                    myChooseContactDialog.Dispose();
                    SIP.Disable();
                    LoadChoiceTypeContact();
                }
            }
            else if (ContactTypeSelect == 3) {
                // Source 3 lists the XML address book; if GetRubricaFromXML fails, the screen
                // stays empty.
                this.GenericContactImage = ClassGlobalClass.GetBitmapFromResoucesPath(ClassGlobalClass.IsVga() ? "contact_vga" : "contact_qvga");
                if (ClassConnection.GetRubricaFromXML()) {
                    int i = 0;
                    while (i <= ClassConnection.RubricaJack.GetUpperBound(0)) {
                        // Rows are added only for entries that have a name; each row shows the
                        // name and number and uses the generic bitmap.
                        if (ClassConnection.RubricaJack[i].Name != null) {
                            SenseItemContactJack = new SensePanelItem();
                            SenseItemContactJack.PrimaryText = ClassConnection.RubricaJack[i].Name;
                            SenseItemContactJack.SecondaryText = ClassConnection.RubricaJack[i].Number;
                            SenseItemContactJack.Tag = "Tag " + i.ToString();
                            SenseItemContactJack.Index = i;
                            SenseItemContactJack.OnClick += new SensePanelItem.ClickEventHandler(SenseItemContactJack_OnClick);
                            SenseItemContactJack.Thumbnail = GenericContactImage;
                            senseList.AddItem(SenseItemContactJack);
                        }
                        i += 1;
                    }
                }
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Adds the tapped sender's name and number, read from SenderListMsg at the index stored in
        /// the row's Tag, then returns home.
        /// </summary>
        private void senseItemConvers_OnClick(object Sender) {
            SensePanelItemEx.HTCContactsStyle4 SenseClickedItem = Sender as SensePanelItemEx.HTCContactsStyle4;
            int SenderListIdx = Int32.Parse(SenseClickedItem.Tag.ToString());
            AddContactToArray(ClassConnection.SenderListMsg[SenderListIdx].ContactName, ClassConnection.SenderListMsg[SenderListIdx].ContactNumber);
            LoadMultiUser();
        }

        /// <summary>
        /// Address-book rows carry the name and number in their texts, so they are read back from
        /// the row.
        /// </summary>
        private void SenseItemContactJack_OnClick(object Sender) {
            SensePanelItem SenseClickedItem = Sender as SensePanelItem;
            AddContactToArray(SenseClickedItem.PrimaryText, SenseClickedItem.SecondaryText);
            LoadMultiUser();
        }

        /// <summary>
        /// The trailing separator leaves the hour correction empty: ("Ufficio", "0212345") becomes
        /// "Ufficio§0212345§", so the entry always splits into three parts.
        /// </summary>
        private void AddContactToArray(string name, string number) {
            ContactsXmulticontatto.Add(name + "§" + number + "§");
        }
        #endregion

        #region GESTIONE THUMBNAILS
        /// <summary>
        /// Saves the home screen texts before the picture screen clears the list.
        /// </summary>
        private void senseThumb_OnClick(object Sender) {
            senseNameTextBK = senseName.Text;
            senseThumbTextBK = senseThumb.PrimaryText;

            LoadSelectThumb();
        }

        /// <summary>
        /// Shows screen 4 with two sections: pictures of phone contacts in this multicontact,
        /// matched by FileAs, and image files in Resources\ContactPictures. Tapping a row stores
        /// its text as the chosen picture.
        /// </summary>
        private void LoadSelectThumb() {
            senseList.Clear();
            DialogStep = 4;
            GestMenuItems();
            senseHeader.Text = "Seleziona immagine";

            SenseDivider = new SensePanelDividerItem();
            SenseDivider.Text = "Immagini Contatti";
            senseList.AddItem(SenseDivider);

            #region Populate by Contact Images
            bool ImagineTrovata = false;
            Microsoft.WindowsMobile.PocketOutlook.OutlookSession oSession = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession();
            PropertyDescriptor propDesc = TypeDescriptor.GetProperties(typeof(Microsoft.WindowsMobile.PocketOutlook.Contact))["FileAs"];
            char[] charSeparatorsMsg = new char[] { '§' };
            string[] ArrayContactMultiContact;
            string ArrayContactName;
            int index;
            foreach (String ThisContact in ContactsXmulticontatto) {
                ArrayContactMultiContact = ThisContact.Split(charSeparatorsMsg);
                ArrayContactName = ArrayContactMultiContact[0];

                // Only contacts whose stored name equals a phone contact's FileAs can offer a
                // picture.
                index = oSession.Contacts.Items.Find(propDesc, ArrayContactName);
                if (index != -1) {
                    Microsoft.WindowsMobile.PocketOutlook.ItemId TmpContact = oSession.Contacts.Items[index].ItemId;

                    try {
                        Microsoft.WindowsMobile.PocketOutlook.Contact oContact = new Microsoft.WindowsMobile.PocketOutlook.Contact(TmpContact);
                        Microsoft.Drawing.IImage image = null;
                        System.IO.MemoryStream _SMSList2 = new System.IO.MemoryStream();
                        oContact.Picture.Save(_SMSList2, System.Drawing.Imaging.ImageFormat.Bmp);
                        Microsoft.Drawing.ImagingFactory.GetImaging().CreateImageFromBuffer(_SMSList2.GetBuffer(), (uint)_SMSList2.Length, Microsoft.Drawing.BufferDisposalFlag.None, out image);

                        if (image != null) {
                            senseItem = new SensePanelItem();
                            senseItem.PrimaryText = ArrayContactName;
                            senseItem.OnClick += new SensePanelItem.ClickEventHandler(senseThumbItem_OnClick);
                            if (ClassGlobalClass.IsVga()) {
                                image.GetThumbnail(65, 65, out image);
                                senseItem.IThumbnail = image;
                            }
                            else {
                                image.GetThumbnail(35, 35, out image);
                                senseItem.IThumbnail = image;
                            }
                            senseList.AddItem(senseItem);
                            // Set only when at least one picture decoded, so the placeholder row
                            // below appears when none did.
                            ImagineTrovata = true;
                        }
                    }
                    catch { }
                }
            }
            oSession.Dispose();
            if (ImagineTrovata == false) {
                senseItem = new SensePanelItem();
                senseItem.PrimaryText = "Nessuna immagine trovata";
                senseList.AddItem(senseItem);
            }
            #endregion

            SenseDivider = new SensePanelDividerItem();
            SenseDivider.Text = "Immagini da File";
            senseList.AddItem(SenseDivider);

            #region Populate by Xml resources location
            bool ImagineTrovata2 = false;
            string ReadFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            ReadFilePath = ReadFilePath + "\\Resources\\ContactPictures\\";
            // The pictures folder is created if absent, so GetFiles never fails for a missing
            // folder.
            if (!System.IO.Directory.Exists(ReadFilePath)) {
                System.IO.Directory.CreateDirectory(ReadFilePath);
            }
            string[] filters = { "*.jpg", "*.png", "*.gif", "*.bmp" };
            // Each extension is searched in turn, so rows come grouped as jpg, png, gif, then bmp
            // files.
            foreach (string filter in filters) {
                string[] ImageFilesFounded = System.IO.Directory.GetFiles(ReadFilePath, filter);
                foreach (string ImageFile in ImageFilesFounded) {
                    senseItem = new SensePanelItem();
                    // Removing the folder prefix leaves the bare file name,
                    // "...\ContactPictures\a.png" becoming "a.png", which LoadMultiUser recognises
                    // by its extension.
                    senseItem.PrimaryText = ImageFile.Replace(ReadFilePath, "");
                    senseItem.OnClick += new SensePanelItem.ClickEventHandler(senseThumbItem_OnClick);
                    Microsoft.Drawing.IImage Thumb;
                    Microsoft.Drawing.ImagingFactory.GetImaging().CreateImageFromFile(ImageFile, out Thumb);
                    if (ClassGlobalClass.IsVga()) {
                        Thumb.GetThumbnail(65, 65, out Thumb);
                        senseItem.IThumbnail = Thumb;
                    }
                    else {
                        Thumb.GetThumbnail(35, 35, out Thumb);
                        senseItem.IThumbnail = Thumb;
                    }
                    senseList.AddItem(senseItem);
                    ImagineTrovata2 = true;
                }
            }
            if (ImagineTrovata2 == false) {
                senseItem = new SensePanelItem();
                senseItem.PrimaryText = "Nessuna immagine trovata";
                senseList.AddItem(senseItem);
            }
            #endregion
        }

        /// <summary>
        /// Stores the tapped row's text as the picture: a file name for file rows, a contact name
        /// for contact rows. LoadMultiUser tells them apart by extension.
        /// </summary>
        void senseThumbItem_OnClick(object Sender) {
            SensePanelItem SenseClickedItem = Sender as SensePanelItem;
            ThumbSelected = SenseClickedItem.PrimaryText;
            LoadMultiUser();
        }
        #endregion

        /// <summary>
        /// Any close attempt on an inner screen is cancelled. On the home screen SalvaMultiContatto
        /// decides: true closes and releases the generic image and the list items, false keeps the
        /// form open.
        /// </summary>
        private void FormGestMultiUser_Closing(object sender, CancelEventArgs e) {
            if (DialogStep > 1) {
                e.Cancel = true;
            }
            else {
                if (SalvaMultiContatto()) {
                    if (GenericContactImage != null) {
                        GenericContactImage.Dispose();
                    }
                    this.senseList.Clear();
                }
                else {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// When the soft keyboard opens over a focused textbox, scrolls the list up by the overlap,
        /// and scrolls back by the same amount when it closes.
        /// </summary>
        private void KeyboardGestUser_EnabledChanged(object sender, EventArgs e) {
            if (KeyboardGestUser.Enabled) {
                SenseListControl.ISenseListItem item = senseList.FocusedItem;
                if (item != null) {
                    Rectangle itemCR = item.ClientRectangle;

                    // Translate item's rectangle coords from client to screen
                    itemCR.Offset(0, senseList.Bounds.Top);

                    if (item is SensePanelTextboxItem) {
                        if (itemCR.Bottom > KeyboardGestUser.VisibleDesktop.Height) {
                            // The item's bottom is below the visible height here, so the offset is
                            // the overlap: a bottom of 400 with 300 visible gives 100, and the
                            // list scrolls by -100.
                            _sipOffset = Math.Abs(KeyboardGestUser.VisibleDesktop.Height - itemCR.Bottom);
                            senseList.ScrollList(-_sipOffset);
                            senseList.Invalidate();
                        }
                    }
                }
            }
            else {
                // Undoes the earlier scroll only if one happened, then resets the offset so the
                // next opening starts from zero.
                if (!_sipOffset.Equals(0)) {
                    senseList.ScrollList(_sipOffset);
                    senseList.Invalidate();
                }
                _sipOffset = 0;
            }
        }

        /// <summary>
        /// Releases the list, turns off the soft keyboard and disposes the input panel once the
        /// form has closed.
        /// </summary>
        private void FormGestMultiUser_Closed(object sender, EventArgs e) {
            senseList.Dispose();
            SIP.Disable();
            KeyboardGestUser.Dispose();
        }

        /// <summary>
        /// Runs for every item and always cancels, so no list item ever shows child rows.
        /// </summary>
        void senseList_OnBeforeShowItemChildren(SenseListControl.ISenseListItem Sender, ref bool Cancel) {
            Cancel = true;
        }

        /// <summary>
        /// Disposes the designer container, which owns the KeyboardGestUser input panel.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer setup of the Back and Options menus and of the input panel. The three Options
        /// sub-items built here are replaced by GestMenuItems during the first LoadMultiUser, after
        /// their texts are recorded.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuIndietro = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuSubItem1 = new System.Windows.Forms.MenuItem();
            this.menuSubItem2 = new System.Windows.Forms.MenuItem();
            this.menuSubItem3 = new System.Windows.Forms.MenuItem();
            this.KeyboardGestUser = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuIndietro);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuIndietro
            // 
            this.menuIndietro.Text = "Indietro";
            this.menuIndietro.Click += new System.EventHandler(this.menuIndietro_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.MenuItems.Add(this.menuSubItem1);
            this.menuItem2.MenuItems.Add(this.menuSubItem2);
            this.menuItem2.MenuItems.Add(this.menuSubItem3);
            this.menuItem2.Text = "Opzioni";
            // 
            // menuSubItem1
            // 
            this.menuSubItem1.Text = "Salva";
            this.menuSubItem1.Click += new System.EventHandler(this.menuSalva_Click);
            // 
            // menuSubItem2
            // 
            this.menuSubItem2.Text = "Associa un nuovo Contatto";
            this.menuSubItem2.Click += new System.EventHandler(this.menuAssociaNewContact_Click);
            // 
            // menuSubItem3
            // 
            this.menuSubItem3.Text = "Elimina Contatti selezionati";
            this.menuSubItem3.Click += new System.EventHandler(this.menuEliminaContatti_Click);
            // 
            // FormGestMultiUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormGestMultiUser";
            this.Text = "FormGestMultiUser";
            this.Closed += new System.EventHandler(this.FormGestMultiUser_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormGestMultiUser_Closing);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
