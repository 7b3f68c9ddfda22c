/*
 * Builds a Windows Mobile dialog that works in one of two modes, taken from
 * ClassGlobalClass.ModalitàDialog. In mode 1 it lists the saved multicontatti with their contacts,
 * and choosing a contact stores its name and number in ClassGlobalClass. In mode 2 it attaches the
 * current sender either to a new multicontatto, defined by a name, a picture and a set of response
 * services, or to an existing one, optionally choosing which member answers each service. Contacts
 * and service links are kept as '§'-separated strings in ArrayLists and passed to
 * ClassConnection.SaveMultiContact. The fields Exit, SubLevel and the text of the single menu item
 * together decide whether the back menu closes the form, saves, or steps up one list level.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Microsoft.WindowsCE.Forms;
using Microsoft.Drawing;
using System.Reflection;
using System.IO;
using Microsoft.WindowsMobile.PocketOutlook;
using StedySoft.SenseSDK;

namespace BriteLin
{
    public class FormSelectMultiContatto : System.Windows.Forms.Form
    {
        /// <summary>
        /// When true, menuIndietro_Click skips the question about saving a new multicontatto and
        /// just returns to the parent level.
        /// </summary>
        public bool bSave = false;

        private SenseListControl senseList;
        private SenseListControl SenseListChooseServices;
        private SenseHeaderControl senseHeader;
        private SensePanelMoreItem senseItem;
        private SensePanelMoreItem senseItemNewMulti;
        private SensePanelItem senseItemChild;
        private SensePanelTextboxItem senseName;
        private SensePanelButtonItem senseSalva;
        private SensePanelDividerItem SenseThumbDivider;
        private SensePanelMoreItem senseThumb;
        private SensePanelDividerItem SenseDivider;
        private SensePanelCheckboxItem senseServizioRisp;
        private SensePanelComboItem SenseComboContactXServizi;
        private SensePanelItemEx.HTCContactsStyle4 senseItemEx;
        /// <summary>
        /// Copied from ClassGlobalClass in the constructor: 1 builds the selection list, 2 builds
        /// the "add to" list with the new-multicontatto subtree. The header shows the "add" title
        /// for any value other than 1.
        /// </summary>
        private int ModalitàDialog;
        /// <summary>
        /// Current nesting depth in senseList, raised by OnShowItemChildren and lowered by
        /// OnHideItemChildren; 0 means the top-level list is visible.
        /// </summary>
        private int SubLevel = 0;
        /// <summary>
        /// Depth at which the "NEW" item's children were opened, or -1 when the user is not inside
        /// the new-multicontatto subtree; menuIndietro_Click uses it to decide whether to offer
        /// saving.
        /// </summary>
        private int NewMultiContactLevel = -1;
        /// <summary>
        /// Index into ClassConnection.MultiContacts of the multicontatto waiting to be saved once
        /// the service-choice list is confirmed; menuIndietro_Click sets it to -1 after saving.
        /// </summary>
        private int MultiContactPos_ToSave;
        /// <summary>
        /// Gatekeeper for closing: the Closing handler cancels while it is false, and
        /// menuIndietro_Click closes only when it is true and otherwise navigates or saves.
        /// </summary>
        private bool Exit = true;
        /// <summary>
        /// Members of a new multicontatto as "name§number§" strings; the constructor seeds it with
        /// the current sender, and this list also drives the contact-picture lookup.
        /// </summary>
        private System.Collections.ArrayList NewContactXmulticontattoArray = new ArrayList();
        /// <summary>
        /// Service links chosen for a new multicontatto, one "accountId§contactName§contactNumber"
        /// string per checked service.
        /// </summary>
        private System.Collections.ArrayList NewServiziRispostaArray = new ArrayList();
        /// <summary>
        /// Working list of members of the existing multicontatto being edited, as
        /// "name§phone§HourCorr" strings; the current sender is appended as "name§number§".
        /// </summary>
        private System.Collections.ArrayList ContactsXmulticontatto = new ArrayList();
        /// <summary>
        /// Working list of service links of the existing multicontatto,
        /// "accountId§contactName§contactNumber", edited by the combo boxes of the service-choice
        /// list.
        /// </summary>
        private System.Collections.ArrayList ServiziRisposta = new ArrayList();
        /// <summary>
        /// Lists filled straight from ClassConnection.MultiContacts by
        /// PopulateArrayContactsANDServices before they are handed to CopyArrayListFromTo together
        /// with the working lists.
        /// </summary>
        private System.Collections.ArrayList ContactsXmulticontattoBK = new ArrayList();
        private System.Collections.ArrayList ServiziRispostaBK = new ArrayList();
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private InputPanel KeyBoard;
        /// <summary>
        /// Pixels the list was scrolled up to keep a textbox above the soft keyboard, kept so the
        /// same amount can be scrolled back when the keyboard hides.
        /// </summary>
        private int _sipOffset = 0;
        private IContainer components = null;

        public FormSelectMultiContatto()
        {
            // The mode must be read before InitializeControls, which branches on it.
            ModalitàDialog = ClassGlobalClass.ModalitàDialog;
            // Trailing '§' keeps the string splittable into name and number with an empty third
            // field, matching the format of the other contact strings.
            NewContactXmulticontattoArray.Add(ClassGlobalClass.ContactSender + "§" +ClassGlobalClass.ContactNumber + "§");
            // InitializeComponent must run first because InitializeControls subscribes to KeyBoard
            // and the menu logic relies on menuItem1, both created there.
            InitializeComponent();
            InitializeControls();
        }

        /// <summary>
        /// Builds the whole UI in one pass: the main list and header, in mode 2 the
        /// new-multicontatto subtree (name, picture picker fed by contact photos and image files,
        /// response-service checkboxes), then one entry per existing multicontatto, and finally the
        /// soft-keyboard hookup. It reads ClassConnection data loaded from XML, so it loads
        /// services and multicontatti first when needed.
        /// </summary>
        private void InitializeControls()
        {
            // Loading contact pictures and XML can take time, so the wait cursor stays on until
            // the lists are built.
            Cursor.Current = Cursors.WaitCursor;

            bool LoadGlobalConfig = false;

            //lista multicontatto
            senseList = new SenseListControl();
            // Show and hide of child levels is tracked so SubLevel, NewMultiContactLevel and Exit
            // stay in step with what the user sees.
            senseList.Dock = DockStyle.Fill;
            senseList.OnShowItemChildren += new SenseListControl.ShowItemChildrenHandler(senseList_OnShowItemChildren);
            senseList.OnHideItemChildren += new SenseListControl.HideItemChildrenHandler(senseList_OnHideItemChildren);
            Controls.Add(senseList);

            //titolo
            senseHeader = new SenseHeaderControl();
            if (ModalitàDialog == 1)
                senseHeader.Text = "Seleziona Multicontatto";
            else
                senseHeader.Text = "Aggiungi a Multicontatto";
            senseHeader.Dock = DockStyle.Top;
            Controls.Add(senseHeader);

            //nuovo multicontatto
            if (ModalitàDialog == 2)
            {
                // Expandable item whose children form the editor for a new multicontatto; its
                // "NEW" tag is how senseList_OnShowItemChildren recognises entry into this
                // subtree.
                senseItemNewMulti = new SensePanelMoreItem();
                senseItemNewMulti.PrimaryText = "Aggiungi a nuovo Multicontatto";
                senseItemNewMulti.Tag = "NEW";
                senseItemNewMulti.IThumbnail = ClassGlobalClass.IThumbnailNewButton();
                senseList.AddItem(senseItemNewMulti);

                //nome multicontatto
                senseName = new SensePanelTextboxItem();
                senseName.LabelText = "Nome:";
                senseItemNewMulti.Children.Add(senseName);

                //immagine multicontatto
                SenseThumbDivider = new SensePanelDividerItem();
                SenseThumbDivider.Text = "Immagine multicontatto";
                senseItemNewMulti.Children.Add(SenseThumbDivider);

                // Its PrimaryText is later passed as the thumbnail argument of SaveMultiContact,
                // so whatever text it shows at save time is what gets stored, including this
                // initial text if no picture was chosen.
                senseThumb = new SensePanelMoreItem();
                senseThumb.IThumbnail = ClassGlobalClass.IThumbnailGenericContact();
                senseThumb.PrimaryText = "Nessuna immagine associata";
                senseItemNewMulti.Children.Add(senseThumb);

                SenseDivider = new SensePanelDividerItem();
                SenseDivider.Text = "Immagini Contatti";
                senseThumb.Children.Add(SenseDivider);

                // Set once at least one Outlook contact picture is added, so the placeholder "no
                // image" row is shown only when none were found.
                bool GetFromContacts = false;
                OutlookSession session = new OutlookSession();
                // Contacts are looked up by their FileAs property, so a sender name matches only
                // if it equals a contact's FileAs text exactly.
                PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(Contact))["FileAs"];
                foreach (string ContactArray in NewContactXmulticontattoArray)
                {
                     // Only the name part before the first '§' is used for the lookup; Find
                     // returns -1 when no contact matches.
                     string[] ContactArraySplit = ContactArray.Split('§');
                     string CurContatto = ContactArraySplit[0];
                     int iAddressContact = session.Contacts.Items.Find(pd, CurContatto);
                     if (iAddressContact != -1)
                     {
                          ItemId cid = session.Contacts.Items[iAddressContact].ItemId;
                          try
                          {
                               Contact contato = new Contact(cid);
                               Microsoft.Drawing.IImage Thumbnail_Src = null;
                               // The picture is written as a BMP into memory and handed to the
                               // imaging factory; Length is passed separately because GetBuffer
                               // can return a buffer larger than the data written.
                               MemoryStream stream = new MemoryStream();
                               contato.Picture.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                               ImagingFactory.GetImaging().CreateImageFromBuffer(stream.GetBuffer(), (uint)stream.Length, BufferDisposalFlag.BufferDisposalFlagNone, out Thumbnail_Src);
                               if (Thumbnail_Src != null)
                               {
                                   senseItemChild = new SensePanelItem();
                                   senseItemChild.PrimaryText = CurContatto;
                                   senseItemChild.OnClick += new SensePanelItem.ClickEventHandler(senseThumbItem_OnClick);
                                   // VGA screens get 65x65 thumbnails and others 35x35; the same
                                   // sizes are used for file images and for the chosen picture in
                                   // senseThumbItem_OnClick.
                                   if (ClassGlobalClass.IsVga())
                                   {
                                       Thumbnail_Src.GetThumbnail(65, 65, out Thumbnail_Src);
                                       senseItemChild.IThumbnail = Thumbnail_Src;
                                   }
                                   else
                                   {
                                       Thumbnail_Src.GetThumbnail(35, 35, out Thumbnail_Src);
                                       senseItemChild.IThumbnail = Thumbnail_Src;
                                   }
                                   senseThumb.Children.Add(senseItemChild);
                                   GetFromContacts = true;
                               }
                               contato.Dispose();
                               stream.Dispose();
                          }
                          catch { }
                     }
                }
                session.Dispose();
                if (!GetFromContacts)
                {
                    senseItemChild = new SensePanelItem();
                    senseItemChild.PrimaryText = "Nessuna immagine trovata";
                    senseThumb.Children.Add(senseItemChild);
                }

                SenseDivider = new SensePanelDividerItem();
                SenseDivider.Text = "Immagini da File";
                senseThumb.Children.Add(SenseDivider);

                bool GetSomethingFromThumb = false;
                // Image files are read from Resources\ContactPictures beside the executable; the
                // folder is created when missing so GetFiles finds an empty folder instead of
                // failing.
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                path += "\\Resources\\ContactPictures\\";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Each pattern is queried separately, so files appear grouped by type in the order
                // jpg, png, gif, bmp.
                string[] strSelectedImageExt = new string[] { "*.jpg", "*.png", "*.gif", "*.bmp" };
                foreach (string strImageExt in strSelectedImageExt)
                {
                    string[] files = Directory.GetFiles(path, strImageExt);
                    foreach (string file in files)
                    {
                        //percorso thumbnail
                        senseItemChild = new SensePanelItem();
                        // Only the file name is shown: for example
                        // "...\Resources\ContactPictures\foto.jpg" becomes "foto.jpg", and this
                        // text is what ends up in senseThumb when the item is picked.
                        senseItemChild.PrimaryText = file.Replace(path, "");
                        senseItemChild.OnClick += new SensePanelItem.ClickEventHandler(senseThumbItem_OnClick);
                        Microsoft.Drawing.IImage Thumbnail_Src = null;
                        ImagingFactory.GetImaging().CreateImageFromFile(file, out Thumbnail_Src);
                        if (ClassGlobalClass.IsVga())
                        {
                            Thumbnail_Src.GetThumbnail(65, 65, out Thumbnail_Src);
                            senseItemChild.IThumbnail = Thumbnail_Src;
                        }
                        else
                        {
                            Thumbnail_Src.GetThumbnail(35, 35, out Thumbnail_Src);
                            senseItemChild.IThumbnail = Thumbnail_Src;
                        }
                        senseThumb.Children.Add(senseItemChild);
                        GetSomethingFromThumb = true;
                    }
                }
                if (!GetSomethingFromThumb)
                {
                    senseItemChild = new SensePanelItem();
                    senseItemChild.PrimaryText = "Nessuna immagine trovata";
                    senseThumb.Children.Add(senseItemChild);
                }

                //layout di risposta del servizio
                senseServizioRisp = new SensePanelCheckboxItem();

                //leggo dal file xml
                if (!LoadGlobalConfig)
                {
                    // Fills ClassConnection.ElencoServizi, which the loop below reads.
                    ClassConnection.GetServiziFromXML();
                    LoadGlobalConfig = true;
                }

                SenseDivider = new SensePanelDividerItem();
                SenseDivider.Text = "Servizi di risposta da associare al contatto";
                senseItemNewMulti.Children.Add(SenseDivider);

                int a = 0;
                if (LoadGlobalConfig == false)
                {
                    SensePanelItem senseItemNoServices;
                    senseItemNoServices = new SensePanelItem();
                    senseItemNoServices.PrimaryText = "Impossibile caricare i servizi";
                    senseItemNewMulti.Children.Add(senseItemNoServices);
                }
                else
                {
                    // The loop walks ElencoServizi until the first null entry, so the array must
                    // hold a null after the last service.
                    while (ClassConnection.ElencoServizi[a] != null)
                    {
                        // Services marked disabled ("1") or without an account name get no
                        // checkbox.
                        if (ClassConnection.ElencoServizi[a].IsDisabled != "1" & ClassConnection.ElencoServizi[a].Account_name != string.Empty)
                        {
                            senseServizioRisp = new SensePanelCheckboxItem();
                            senseServizioRisp.PrimaryText = ClassConnection.ElencoServizi[a].Account_name;
                            // The account id in Tag is what the status handler records in
                            // NewServiziRispostaArray.
                            senseServizioRisp.Tag = ClassConnection.ElencoServizi[a].Account_id;
                            senseServizioRisp.OnStatusChanged += new SensePanelCheckboxItem.StatusEventHandler(senseServizioRisp_OnStatusChanged);
                            senseItemNewMulti.Children.Add(senseServizioRisp);
                        }
                        a++;
                    }
                }
            }

            //leggo dal file xml
            if (!ClassConnection.multiContactsLoaded)
            {
                // Multicontatti are read from XML only when not already loaded; SalvaMultiContatto
                // clears the flag so the next opening rereads the saved data.
                ClassConnection.GetMultiContactsFromXML();
            }

            //multicontatti esistenti
            Microsoft.Drawing.IImage Thumbnail;
            if (ClassConnection.multiContactsLoaded)
            {
                int i = 0;
                // GetUpperBound is inclusive, so every slot is visited and null slots are skipped.
                while (i <= ClassConnection.MultiContacts.GetUpperBound(0))
                {
                    if (ClassConnection.MultiContacts[i] != null)
                    {
                        if (ModalitàDialog == 1)
                        {
                            // In selection mode only named multicontatti are listed; each becomes
                            // an expandable item whose children are its contacts.
                            if (ClassConnection.MultiContacts[i].name != null)
                            {
                                senseItem = new SensePanelMoreItem();
                                senseItem.PrimaryText = ClassConnection.MultiContacts[i].name;
                                // Exactly one member gets the singular text; any other count, 0
                                // included, gets the plural, e.g. "3 contatti associati".
                                if (ClassConnection.MultiContacts[i].CountContacts == 1)
                                {
                                    senseItem.SecondaryText = ClassConnection.MultiContacts[i].CountContacts.ToString() + " contatto associato";
                                }
                                else
                                {
                                    senseItem.SecondaryText = ClassConnection.MultiContacts[i].CountContacts.ToString() + " contatti associati";
                                }
                                // The index is stored as text so click handlers can parse it back
                                // to reach ClassConnection.MultiContacts[i].
                                senseItem.Tag = i.ToString();
                                senseItem.Index = i;
                                // Pictures are loaded unless the global gHideImages setting is
                                // "1"; a multicontatto without its own picture gets the generic
                                // contact image.
                                if (ClassConnection.gHideImages != "1")
                                {
                                    Thumbnail = ClassConnection.MultiContacts[i].ReturnIThumbImage();
                                    if (Thumbnail != null)
                                    {
                                        senseItem.IThumbnail = Thumbnail;
                                        Thumbnail = null;
                                    }
                                    else
                                    {
                                        senseItem.IThumbnail = ClassGlobalClass.IThumbnailGenericContact();
                                    }
                                }

                                // The Tag round trip yields i again; null member slots are
                                // skipped, and clicking a member goes to senseItemChild_OnClick.
                                foreach (ClassContattoMC Item in ClassConnection.MultiContacts[int.Parse(senseItem.Tag.ToString())].Contacts)
                                {
                                    if (Item != null)
                                    {
                                        senseItemChild = new SensePanelItem();
                                        senseItemChild.PrimaryText = Item.name;
                                        senseItemChild.SecondaryText = Item.phone;
                                        senseItemChild.OnClick += new SensePanelItem.ClickEventHandler(senseItemChild_OnClick);
                                        senseItem.Children.Add(senseItemChild);
                                    }
                                }
                                senseList.AddItem(senseItem);
                            }
                        }
                        else if (ModalitàDialog == 2)
                        {
                            // In mode 2 each existing multicontatto is a plain clickable row, not
                            // an expandable one, and its picture is loaded regardless of
                            // gHideImages.
                            senseItemChild = new SensePanelItem();
                            senseItemChild.PrimaryText = ClassConnection.MultiContacts[i].name;
                            if (ClassConnection.MultiContacts[i].CountContacts == 1)
                            {
                                senseItemChild.SecondaryText = ClassConnection.MultiContacts[i].CountContacts.ToString() + " contatto associato";
                            }
                            else
                            {
                                senseItemChild.SecondaryText = ClassConnection.MultiContacts[i].CountContacts.ToString() + " contatti associati";
                            }
                            // Clicking the row starts the "add current sender" flow in
                            // senseMultiContact_OnClick, which reads the index from Tag.
                            senseItemChild.OnClick += new SensePanelItem.ClickEventHandler(senseMultiContact_OnClick);
                            senseItemChild.Tag = i.ToString();
                            Thumbnail = ClassConnection.MultiContacts[i].ReturnIThumbImage();
                            if (Thumbnail != null)
                            {
                                senseItemChild.IThumbnail = Thumbnail;
                                Thumbnail = null;
                            }
                            else
                            {
                                senseItemChild.IThumbnail = ClassGlobalClass.IThumbnailGenericContact();
                            }
                            senseList.AddItem(senseItemChild);
                        }
                    }
                    i++;
                }
            }
            // The SIP call keeps the keyboard button usable on the list, and the EnabledChanged
            // handler scrolls the list when the keyboard covers a focused textbox.
            Cursor.Current = Cursors.Default;

            //evita la visualizzazione della barra
            SIP.Enable(senseList.Handle);

            //ridimenziona la lista in base alla tastiera a comparsa
            KeyBoard.EnabledChanged += new EventHandler(sip_EnabledChanged);
        }

        /// <summary>
        /// A checkbox that is not On means the service was unchecked, so the matching link is
        /// removed; turning it On adds a link between the service and the current sender.
        /// </summary>
        private void senseServizioRisp_OnStatusChanged(object Sender, ItemStatus Status)
        {
            SensePanelCheckboxItem senseServizioRisp = Sender as SensePanelCheckboxItem;
            bool bStatus;
            if (Status != ItemStatus.On)
            {
                bStatus = true;
            }
            else
            {
                bStatus = false;
            }
            this.GestCheckNewServiziRispostaArray(senseServizioRisp.Tag.ToString(), ClassGlobalClass.ContactSender, ClassGlobalClass.ContactNumber, bStatus);
        }

        /// <summary>
        /// Keeps NewServiziRispostaArray in step with the checkboxes. Removal deletes the first
        /// entry whose account id and contact name both match; adding appends without checking for
        /// an existing entry. The result is true in every case.
        /// </summary>
        private bool GestCheckNewServiziRispostaArray(string Account_Id, string ContactName, string ContactNumber, bool Remove)
        {
            int a = 0;
            if (Remove)
            {
                foreach (string ServiceArray in NewServiziRispostaArray)
                {
                     // Returning right after RemoveAt means the foreach never advances past a
                     // changed list, which ArrayList enumerators reject.
                     if (ServiceArray.Split('§')[0] == Account_Id && ServiceArray.Split('§')[1] == ContactName)
                     {
                         NewServiziRispostaArray.RemoveAt(a);
                         return true;
                     }
                    a++;
                }
            }
            else
            {
                NewServiziRispostaArray.Add(Account_Id + "§" + ContactName + "§" + ContactNumber);
            }
            return true;
        }

        /// <summary>
        /// The combo's Name carries the service account id, and each entry holds a contact name in
        /// Text and its phone in Tag, so the chosen entry maps directly to a service link.
        /// </summary>
        private void SenseComboContactXServizi_OnSelectedIndexChanged(object Sender, int Index)
        {
            SensePanelComboItem senseComboContactXServizi = Sender as SensePanelComboItem;
            string account_id = senseComboContactXServizi.Name;
            string ContactName = senseComboContactXServizi.Items[senseComboContactXServizi.SelectedIndex].Text;
            string ContactNumber = (senseComboContactXServizi.Items[senseComboContactXServizi.SelectedIndex].Tag).ToString();
            this.GestServiziRispostaArray(account_id, ContactName, ContactNumber);
        }

        /// <summary>
        /// Sets the contact answering a service in ServiziRisposta: the first entry with the same
        /// account id is replaced, or removed when the name is empty (the blank first combo entry).
        /// If no entry exists, the triple is appended as given.
        /// </summary>
        private bool GestServiziRispostaArray(string Account_Id, string ContactName, string ContactNumber)
        {
            int a = 0;
            foreach (string ServiceArray in ServiziRisposta)
            {
                 if (ServiceArray.Split('§')[0] == Account_Id)
                 {
                     if (ContactName != null && ContactName != string.Empty)
                     {
                         // Assigning through the indexer also changes the list, so the early
                         // return below is what keeps the foreach valid.
                         ServiziRisposta[a] = Account_Id + "§" + ContactName + "§" + ContactNumber;
                     }
                     else
                     {
                         ServiziRisposta.RemoveAt(a);
                     }
                     return true;
                 }
                a++;
            }
            ServiziRisposta.Add(Account_Id + "§" + ContactName + "§" + ContactNumber);
            return true;
        }

        /// <summary>
        /// Fills the combo currently held in SenseComboContactXServizi, so the caller must assign
        /// the new combo to that field before calling. A blank first entry lets the user remove the
        /// link for this service.
        /// </summary>
        private void PopulateComboContatti(string Account_Id)
        {
            SensePanelComboItem.Item NewItem = new SensePanelComboItem.Item();
            NewItem.Text = "";
            NewItem.Tag = "";
            SenseComboContactXServizi.Items.Add(NewItem);

            foreach (string ContactArray in ContactsXmulticontatto)
            {
                 // Members whose name part is empty are left out; each remaining one contributes
                 // its name as text and its phone as tag.
                 if ((ContactArray.Split('§')[0] != null) && (ContactArray.Split('§')[0] != string.Empty))
                 {
                    NewItem = new SensePanelComboItem.Item();
                    NewItem.Text = ContactArray.Split('§')[0];
                    NewItem.Tag = ContactArray.Split('§')[1];
                    SenseComboContactXServizi.Items.Add(NewItem);
                 }
            }

            // Preselects the contact already linked to this service; if several entries share the
            // account id, the last one decides the selection.
            if ((Account_Id != null) && (Account_Id != string.Empty))
            {
                foreach (string ServiceArray in ServiziRisposta)
                {
                    if (ServiceArray.Split('§')[0] == Account_Id)
                    {
                        SenseComboContactXServizi.SelectedText = ServiceArray.Split('§')[1];
                    }
                }
            }
        }
 
        /// <summary>
        /// Loads one existing multicontatto into the working lists: members become
        /// "name§phone§HourCorr" and each service with a non-zero account id becomes
        /// "accountId§name§phone" of its answering member. Items are appended to the BK lists,
        /// which are then passed with the working lists to CopyArrayListFromTo.
        /// </summary>
        private void PopulateArrayContactsANDServices(int MultiContactSelected)
        {
            int i = 0;
            // Only the first CountContacts slots are read, and slots without a name are skipped.
            while (i < ClassConnection.MultiContacts[MultiContactSelected].CountContacts)
            {
                if (ClassConnection.MultiContacts[MultiContactSelected].Contacts[i].name != null)
                {
                    ContactsXmulticontattoBK.Add(ClassConnection.MultiContacts[MultiContactSelected].Contacts[i].name + "§" + ClassConnection.MultiContacts[MultiContactSelected].Contacts[i].phone + "§" + ClassConnection.MultiContacts[MultiContactSelected].Contacts[i].HourCorr);
                }
                i++;
            }
            ClassGlobalClass.CopyArrayListFromTo(ContactsXmulticontattoBK, ContactsXmulticontatto);

            int Contact_id;
            i = 0;
            while (i < ClassConnection.MultiContacts[MultiContactSelected].CountServices)
            {
                if (ClassConnection.MultiContacts[MultiContactSelected].Services[i].Account_id != 0)
                {
                    Contact_id = ClassConnection.MultiContacts[MultiContactSelected].Services[i].Contact_id;
                    // Contact_id counts members from 1, so Contact_id 3 refers to Contacts[2].
                    ServiziRispostaBK.Add(ClassConnection.MultiContacts[MultiContactSelected].Services[i].Account_id.ToString() + "§" + ClassConnection.MultiContacts[MultiContactSelected].Contacts[Contact_id - 1].name + "§" + ClassConnection.MultiContacts[MultiContactSelected].Contacts[Contact_id - 1].phone);
                }
                i++;
            }
            ClassGlobalClass.CopyArrayListFromTo(ServiziRispostaBK, ServiziRisposta);
        }

        /// <summary>
        /// Copies the chosen picture, rescaled to the screen's thumbnail size, onto senseThumb, and
        /// takes over its text (contact name or file name), which is what gets saved as the picture
        /// reference. ShowParent returns from the picker to the new-multicontatto editor.
        /// </summary>
        private void senseThumbItem_OnClick(object Sender)
        {
            SensePanelItem senseItemChild = Sender as SensePanelItem;
            Microsoft.Drawing.IImage Thumbnail_Src;
            if (ClassGlobalClass.IsVga())
            {
                senseItemChild.IThumbnail.GetThumbnail(65, 65, out Thumbnail_Src);
                senseThumb.IThumbnail = Thumbnail_Src;
            }
            else
            {
                senseItemChild.IThumbnail.GetThumbnail(35, 35, out Thumbnail_Src);
                senseThumb.IThumbnail = Thumbnail_Src;
            }
            senseThumb.PrimaryText = senseItemChild.PrimaryText;
            senseList.ShowParent();
        }

        /// <summary>
        /// Adds the current sender to an existing multicontatto. After confirmation the form stops
        /// closing, the multicontatto's members and services are loaded and the sender appended.
        /// The sender can then either pick answering contacts per service on a second list saved
        /// from the menu, or have the multicontatto saved and the form closed at once.
        /// </summary>
        private void senseMultiContact_OnClick(object Sender)
        {
            SensePanelItem senseItemChild = Sender as SensePanelItem;
            bool LoadGlobalConfig = false;


            if (SenseMessageBoxTryCatch.MessageBox("Vuoi associare " + ClassGlobalClass.ContactSender + " al Multicontatto " + senseItemChild.PrimaryText + "?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Keeps the Closing handler from closing the form while the association is in
                // progress.
                Exit = false;
                PopulateArrayContactsANDServices(int.Parse(senseItemChild.Tag.ToString()));
                // The trailing '§' gives the new member an empty third field, matching the
                // "name§phone§HourCorr" format of loaded members.
                ContactsXmulticontatto.Add(ClassGlobalClass.ContactSender + "§" + ClassGlobalClass.ContactNumber + "§");
                if (SenseMessageBoxTryCatch.MessageBox("Vuoi associare " + ClassGlobalClass.ContactSender + " ad uno dei servizi di risposta?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // The service-choice list is a separate control docked over senseList and
                    // brought to front, so senseList and its contents stay untouched underneath.
                    SenseListChooseServices = new SenseListControl();
                    SenseListChooseServices.Dock = DockStyle.Fill;
                    Controls.Add(SenseListChooseServices);
                    if (LoadGlobalConfig == false)
                    {
                        ClassConnection.GetServiziFromXML();
                        LoadGlobalConfig = true;
                    }

                    SenseDivider = new SensePanelDividerItem();
                    SenseDivider.Text = "Scegli il contatto da associare al Servizio";
                    SenseListChooseServices.AddItem(SenseDivider);

                    int a = 0;
                    if (LoadGlobalConfig == false)
                    {
                        SensePanelItem senseItemNoServices = new SensePanelItem();
                        senseItemNoServices.PrimaryText = "Impossibile caricare i servizi";
                        SenseListChooseServices.AddItem(senseItemNoServices);
                    }
                    else
                    {
                        while (ClassConnection.ElencoServizi[a] != null)
                        {
                            if (ClassConnection.ElencoServizi[a].IsDisabled != "1" & ClassConnection.ElencoServizi[a].Account_name != string.Empty)
                            {
                                SensePanelItem senseItemServiceChild = new SensePanelItem();
                                senseItemServiceChild.PrimaryText = ClassConnection.ElencoServizi[a].Account_name;
                                senseItemServiceChild.SecondaryText = "Contatto:";
                                senseItemServiceChild.ShowSeparator = false;
                                // Row heights are scaled down to fit a label, combo and divider
                                // per service, e.g. a 60-pixel label becomes 56 with /1.07, a
                                // 60-pixel combo 40 with /1.5 and a 60-pixel divider 34 with
                                // /1.77.
                                senseItemServiceChild.Height = (int)Math.Round(senseItemServiceChild.Height / 1.07);
                                SenseListChooseServices.AddItem(senseItemServiceChild);

                                SenseComboContactXServizi = new SensePanelComboItem();
                                // The account id goes into Name because the selection handler
                                // reads it from there; the field is set before
                                // PopulateComboContatti, which fills whichever combo the field
                                // holds.
                                SenseComboContactXServizi.Name = ClassConnection.ElencoServizi[a].Account_id;
                                SenseComboContactXServizi.OnSelectedIndexChanged += new SensePanelComboItem.SelectedIndexChangedEventHandler(SenseComboContactXServizi_OnSelectedIndexChanged);
                                SenseComboContactXServizi.Height = (int)Math.Round(SenseComboContactXServizi.Height / 1.5);
                                SenseListChooseServices.AddItem(SenseComboContactXServizi);
                                this.PopulateComboContatti(ClassConnection.ElencoServizi[a].Account_id);

                                SenseDivider = new SensePanelDividerItem();
                                SenseDivider.Height = (int)Math.Round(SenseDivider.Height / 1.77);
                                SenseListChooseServices.AddItem(SenseDivider);
                            }
                            a++;
                        }
                    }
                    SenseListChooseServices.BringToFront();
                    SenseListChooseServices.Show();
                    // Changing the menu text to "Salva" switches menuIndietro_Click from
                    // navigation to saving this multicontatto.
                    menuItem1.Text = "Salva";

                    //salvataggio da fare
                    MultiContactPos_ToSave = int.Parse(senseItemChild.Tag.ToString());
                }
                else
                {
                    // Without service changes the updated member list is saved right away with the
                    // loaded service links.
                    this.SalvaMultiContatto(false, int.Parse(senseItemChild.Tag.ToString()));
                    Exit = true;
                    senseList.Clear();
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Selection mode: picking a member with both a name and a phone stores them as the new
        /// destination and closes the form; a row missing either value does nothing.
        /// </summary>
        private void senseItemChild_OnClick(object Sender)
        {
            SensePanelItem senseItemChild = Sender as SensePanelItem;
            if ((senseItemChild.PrimaryText != null) && (senseItemChild.PrimaryText != string.Empty) &&
                (senseItemChild.SecondaryText != null) && (senseItemChild.SecondaryText != string.Empty))
            {
                ClassGlobalClass.NewDestName = senseItemChild.PrimaryText;
                ClassGlobalClass.NewDestNumber = senseItemChild.SecondaryText;
                senseList.Clear();
                Exit = true;
                this.Close();
            }
        }

        /// <summary>
        /// Returning to the top level (depth 0) allows the back menu and Closing to close the form
        /// again.
        /// </summary>
        private void senseList_OnHideItemChildren(SenseListControl.ISenseListItem Sender)
        {
            SubLevel--;
            if (SubLevel == 0)
                Exit = true;
        }

        /// <summary>
        /// Tracks depth and whether the user is inside the new-multicontatto subtree. Opening "NEW"
        /// records its depth in NewMultiContactLevel; opening anything deeper keeps it, and opening
        /// anything else at the same or a higher level resets it to -1. For example, "NEW" opened
        /// at depth 1 sets 1; the picture picker at depth 2 keeps 1 because 2 &gt; 1.
        /// </summary>
        private void senseList_OnShowItemChildren(SenseListControl.ISenseListItem Sender)
        {
            Exit = false;
            SubLevel++;
            bool ResetMultiContactLevel = true;
            if (NewMultiContactLevel > -1 & SubLevel > NewMultiContactLevel)
            {
                ResetMultiContactLevel = false;
            }
            try
            {
                SensePanelMoreItem item = Sender as SensePanelMoreItem;
                // Sender may not be a SensePanelMoreItem or may have no Tag; the resulting
                // exception lands in the catch, which applies the same reset rule as a non-NEW
                // item.
                if (item.Tag.ToString() == "NEW")
                {
                    NewMultiContactLevel = SubLevel;
                }
                else
                {
                    if (ResetMultiContactLevel)
                        NewMultiContactLevel = -1;
                }
            }
            catch
            {
                if (ResetMultiContactLevel)
                    NewMultiContactLevel = -1;
            }

            //memorizzo selezione se associo a un multicontatto
            if (SubLevel == 1 & ModalitàDialog == 2 & NewMultiContactLevel == -1)
            {
                // In mode 2, opening a top-level item outside the new subtree loads that
                // multicontatto into the working lists; any failure to read its index is ignored.
                try
                {
                    SensePanelMoreItem item = Sender as SensePanelMoreItem;
                    PopulateArrayContactsANDServices(int.Parse(item.Tag.ToString()));
                }
                catch { }
            }
        }

        void item_OnClick(object Sender)
        {
            SensePanelItem item = Sender as SensePanelItem;
            ClassConnection.multiContactSelected = int.Parse(item.Tag.ToString());

            if (!ClassConnection.multiContactsLoaded)
            {
                ClassGlobalClass.ClearIImageMultiContacts();
            }
        }

        /// <summary>
        /// Back/save menu handler with three cases: at the top level it closes; in "Salva" mode it
        /// saves the pending multicontatto, drops the service-choice list and closes; otherwise it
        /// steps up one level, first offering to save when leaving the new-multicontatto editor
        /// with a name typed.
        /// </summary>
        private void menuIndietro_Click(object sender, EventArgs e)
        {
            if (Exit)
            {
                senseList.Clear();
                this.Close();
            }
            else
            {
                if (menuItem1.Text == "Salva")
                {
                    menuItem1.Text = "Indietro";
                    // A pending index of -1 means there is nothing valid to save, so an error
                    // message is shown instead.
                    if (MultiContactPos_ToSave > -1)
                    {
                        this.SalvaMultiContatto(false, MultiContactPos_ToSave);
                        MultiContactPos_ToSave = -1;
                    }
                    else
                    {
                        SenseMessageBoxTryCatch.MessageBox("Errore nel salvataggio!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                    }

                    // The service-choice list is scrolled, cleared and disposed before closing;
                    // menuItem1 already reads "Indietro" again.
                    SenseListChooseServices.ScrollIntoView(senseList[0]);
                    SenseListChooseServices.Clear();
                    SenseListChooseServices.Dispose();

                    Exit = true;
                    senseList.Clear();
                    this.Close();
                }
                else
                {
                    if (NewMultiContactLevel > -1)
                    {
                        // The save prompt appears only when a name has been typed and bSave is not
                        // set; otherwise the user just returns to the parent level.
                        if (senseName.Text != string.Empty & senseName.Text != null && !bSave)
                        {
                            if (SenseMessageBoxTryCatch.MessageBox("Vuoi salvare il nuovo multicontatto?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                // A new multicontatto needs at least one checked response service;
                                // without one the message is shown and the form stays open on the
                                // editor.
                                if (NewServiziRispostaArray.Count == 0)
                                {
                                    SenseMessageBoxTryCatch.MessageBox("Devi associare almeno un servizio di risposta per poter comunicare con il contatto!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                                }
                                else
                                {
                                    this.SalvaMultiContatto(true, -1);
                                    Exit = true;
                                    senseList.Clear();
                                    this.Close();
                                }
                            }
                            else
                            {
                                senseList.ShowParent();
                            }
                        }
                        else
                        {
                            senseList.ShowParent();
                        }
                    }
                    else
                    {
                        senseList.ShowParent();
                    }
                }
            }
        }

        /// <summary>
        /// Cancels any close request while Exit is false, such as during an association in progress
        /// or inside a sublevel; when closing is allowed the list is scrolled to its first item and
        /// cleared.
        /// </summary>
        private void FormSelectMultiContatto_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!Exit)
            {
                e.Cancel = true;
            }
            else
            {
                senseList.ScrollIntoView(senseList[0]);
                senseList.Clear();
            }
        }

        #region Dispose
        /// <summary>
        /// Releases the Sense controls held in fields once the form has closed; the null checks
        /// cover fields that are created only in mode 2 or not at all.
        /// </summary>
        private void FormSelectMultiContatto_Closed(object sender, EventArgs e)
        {
            senseList.Dispose();
            if (senseHeader != null)
                senseHeader.Dispose();
            if (senseItem != null)
                senseItem.Dispose();
            if (senseItemChild != null)
                senseItemChild.Dispose();
            if (senseItemEx != null)
                senseItemEx.Dispose();
            if (senseItemNewMulti != null)
                senseItemNewMulti.Dispose();
            if (senseName != null)
                senseName.Dispose();
            if (senseSalva != null)
                senseSalva.Dispose();
            if (senseServizioRisp != null)
                senseServizioRisp.Dispose();
            if (senseThumb != null)
                senseThumb.Dispose();
            if (SenseComboContactXServizi != null)
                SenseComboContactXServizi.Dispose();
            if (SenseDivider != null)
                SenseDivider.Dispose();
            if (SenseThumbDivider != null)
                SenseThumbDivider.Dispose();
        }
        #endregion

        /// <summary>
        /// Saves either a new multicontatto (id -1, name and picture text from the editor, the
        /// current sender as the only member, the checked services) or an existing one with its id,
        /// name and picture kept and the working member and service lists. Clearing the loaded
        /// flags makes later readers reload from XML. Returns true in every case.
        /// </summary>
        private bool SalvaMultiContatto(bool NewMultiContact, int MultiContact_Pos)
        {
            if (NewMultiContact)
            {
                ClassConnection.SaveMultiContact(-1, senseName.Text, senseThumb.PrimaryText, NewContactXmulticontattoArray, NewServiziRispostaArray);
            }
            else
            {
                int MultiContact_id = ClassConnection.MultiContacts[MultiContact_Pos].MultiContact_id;
                ClassConnection.SaveMultiContact(MultiContact_id, ClassConnection.MultiContacts[MultiContact_Pos].name, ClassConnection.MultiContacts[MultiContact_Pos].Thumb, ContactsXmulticontatto, ServiziRisposta);
            }
            SenseMessageBoxTryCatch.MessageBox("Salvataggio effettuato!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            ClassConnection.multiContactsLoaded = false;
            ClassConnection.SenderListMsgLoaded = false;
            return true;
        }

        /// <summary>
        /// Keeps a focused textbox visible above the soft keyboard. The item's rectangle is shifted
        /// by the list's top to compare with the visible desktop height: for example a list top of
        /// 26 and item bottom of 270 give 296, and with 240 visible the list scrolls up 56 pixels.
        /// When the keyboard hides, the stored offset is scrolled back.
        /// </summary>
        private void sip_EnabledChanged(object sender, EventArgs e)
        {
            if (KeyBoard.Enabled)
            {
                //eseguo l'azione solo se selezione lo smstext
                StedySoft.SenseSDK.SenseListControl.ISenseListItem Selected = senseList.FocusedItem;
                // With nothing focused an empty rectangle is used; the type check below then skips
                // scrolling.
                Rectangle r = Selected == null ? Rectangle.Empty : Selected.ClientRectangle;
                r.Offset(0, senseList.Bounds.Top);
                if (Selected is SensePanelTextboxItem)
                {
                    if (r.Bottom > this.KeyBoard.VisibleDesktop.Height)
                    {
                        _sipOffset = Math.Abs(this.KeyBoard.VisibleDesktop.Height - r.Bottom);
                        senseList.ScrollList(-_sipOffset);
                        senseList.Invalidate();
                    }
                }
            }
            else
            {
                //reimposto lo schermo ma solo se c'è stato un cambiamento
                if (!_sipOffset.Equals(0))
                {
                    // Scrolling back by the same amount undoes the earlier shift, and the offset
                    // is reset so a later hide does nothing.
                    senseList.ScrollList(_sipOffset);
                    senseList.Invalidate();
                }
                _sipOffset = 0;
            }
        }

        /// <summary>
        /// The components container owns the InputPanel, so disposing it here also releases the
        /// keyboard object.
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
        /// Creates the menu with its single item, whose text doubles as the mode flag for
        /// menuIndietro_Click, the InputPanel used for keyboard resizing, and the Closing and
        /// Closed handlers; InitializeControls depends on all of these.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.Menu = this.mainMenu1;
            this.KeyBoard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "FormSelectMultiContatto";
            this.Closed += new System.EventHandler(this.FormSelectMultiContatto_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormSelectMultiContatto_Closing);
            this.AutoScroll = true;
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.menuItem1.Text = "Indietro";
            this.menuItem1.Click += new System.EventHandler(this.menuIndietro_Click);
        }
    }
}
