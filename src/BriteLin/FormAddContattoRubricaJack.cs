/*
 * Runs a two-step dialog that adds a name and number to the custom address book kept in
 * ClassConnection.RubricaJack. Step one offers three sources: the conversation list, the phone's
 * contacts, or a name and number typed by hand. Step two shows the chosen source. StepDialog
 * records which step is on screen so the back menu either returns to step one or closes the form.
 * The Exit flag must be set before Close, because the Closing handler cancels the close otherwise.
 * A keyboard handler scrolls the list so a focused textbox is not hidden by the on-screen
 * keyboard.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using StedySoft.SenseSDK;
using System.IO;
using Microsoft.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Forms;

namespace BriteLin
{
    public partial class FormAddContattoRubricaJack : Form
    {
        public FormAddContattoRubricaJack()
        {
            // The designer components come first because InitializeControls uses menuItem2 and
            // KeyBoard, which it creates.
            InitializeComponent();
            InitializeControls();
        }

        /// <summary>
        /// InitializeControls
        /// </summary>
        private void InitializeControls()
        {
            // The list is added before the header. WinForms lays out later-added docked controls
            // first, so the header takes the top strip and the Fill list gets only the space below
            // it.
            this.senseList = new SenseListControl();
            this.senseList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this.senseList);

            this.senseHeader = new SenseHeaderControl();
            this.senseHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.Controls.Add(this.senseHeader);

            // The form always opens on step one.
            LoadChoiceTypeContact();
        }

        /// <summary>
        /// LoadChoiceTypeContact
        /// </summary>
        private void LoadChoiceTypeContact()
        {
            // Each visit to step one clears the list and builds every item again. Anything typed
            // into the textboxes earlier is therefore lost.
            senseList.Clear();

            StepDialog = 1;

            this.menuItem2.Enabled = true;
            menuItem2.Text = "Salva contatto personalizzato";
            // This method runs again every time the user comes back from step two. Removing the
            // handler before adding it keeps exactly one subscription, so one tap saves once.
            this.menuItem2.Click -= new System.EventHandler(this.menuAssociaNewContact_Click);
            this.menuItem2.Click += new System.EventHandler(this.menuAssociaNewContact_Click);

            senseHeader.Text = "Seleziona tipo di contatto";

            SensePanelSelectFromConversations = new SensePanelButtonItem();
            SensePanelSelectFromConversations.Text = "Dall'elenco conversazioni";
            SensePanelSelectFromConversations.OnClick += new SensePanelButtonItem.ClickEventHandler(SensePanelSelectFromConversations_OnClick);
            // Shrinks the default button height by a factor of 1.37. For example, a height of 60
            // becomes round(43.8) = 44.
            SensePanelSelectFromConversations.Height = (int)Math.Round(SensePanelSelectFromConversations.Height / 1.37);
            senseList.AddItem(SensePanelSelectFromConversations);

            SensePanelSelectFromTel = new SensePanelButtonItem();
            SensePanelSelectFromTel.Text = "Da Rubrica del Telefono";
            SensePanelSelectFromTel.OnClick += new SensePanelButtonItem.ClickEventHandler(SensePanelSelectFromTel_OnClick);
            SensePanelSelectFromTel.Height = (int)Math.Round(SensePanelSelectFromTel.Height / 1.37);
            senseList.AddItem(SensePanelSelectFromTel);

            SensePanelDividerItem senseDividerGenericContact = new SensePanelDividerItem();
            senseDividerGenericContact.Text = "Contatto personalizzato";
            senseList.AddItem(senseDividerGenericContact);

            // menuAssociaNewContact_Click reads these two textboxes when the user saves a
            // hand-typed contact.
            SensePanelInsertContactName = new SensePanelTextboxItem();
            SensePanelInsertContactName.LabelText = "Nome contatto";
            senseList.AddItem(SensePanelInsertContactName);

            SensePanelInsertNumber = new SensePanelTextboxItem();
            SensePanelInsertNumber.LabelText = "Numero contatto";
            senseList.AddItem(SensePanelInsertNumber);

            // The keyboard is disabled and then enabled again for the list's handle, which rebinds
            // it to the newly built list.
            StedySoft.SenseSDK.SIP.Disable();
            StedySoft.SenseSDK.SIP.Enable(senseList.Handle);

            //GESTIONE TASTIERA
            KeyBoard.EnabledChanged -= new EventHandler(sip_EnabledChanged);
            // Uses the same remove-then-add pattern as the menu handler, so repeated visits to
            // step one do not stack keyboard handlers.
            KeyBoard.EnabledChanged += new EventHandler(sip_EnabledChanged);
        }

        /// <summary>
        /// LoadSelectContact
        /// </summary>
        private void LoadSelectContact()
        {
            senseList.Clear();
            StepDialog = 2;

            // Step two has no save action, so the menu item is disabled and blanked.
            this.menuItem2.Enabled = false;
            this.menuItem2.Text = "";

            Cursor.Current = Cursors.WaitCursor;
            senseHeader.Text = "Seleziona contatto";

            // ContactTypeSelect is set by the two step-one buttons. The value 1 means the
            // conversation list and 2 means the phone contacts.
            if (ContactTypeSelect == 1)
            {
                Boolean SubLoaded = false;
                // Messages are loaded only once. If LoadMessaggi returns false, SubLoaded stays
                // false and step two shows an empty list.
                if (!ClassConnection.SenderListMsgLoaded)
                {
                    if (ClassConnection.LoadMessaggi())
                    {
                        SubLoaded = true;
                    }
                }
                else { SubLoaded = true; }

                if (SubLoaded)
                {

                    Int32 i;
                    //Ultimo elemento
                   
                    if (ClassConnection.SenderListMsg.GetUpperBound(0) != -1)
                    {
                        // If the last slot is null, the array loses that slot. GetUpperBound gives
                        // the last index, so a length-5 array (upper bound 4) is resized to 4
                        // elements. Only one trailing null is removed.
                        if (ClassConnection.SenderListMsg[ClassConnection.SenderListMsg.GetUpperBound(0)] == null)
                        {
                            Array.Resize(ref ClassConnection.SenderListMsg, ClassConnection.SenderListMsg.GetUpperBound(0));
                        }
                    }

                    // The loop runs from the last index down to 0, so rows appear in reverse array
                    // order. An empty array gives -1, and the loop never runs.
                    i = ClassConnection.SenderListMsg.GetUpperBound(0);
                    OutlookSession MyOutlook = new OutlookSession();

                    // This descriptor lets Find match the Outlook FileAs field against each
                    // conversation's ContactName.
                    PropertyDescriptor pd = TypeDescriptor.GetProperties
                         (typeof(Contact))["FileAs"];

                    IImage imgContactThumb = null;
                    if (ClassConnection.gHideImages != "1")
                    {
                        // One generic thumbnail is shared by every row. It stays on any row whose
                        // contact photo is not found or not loaded.
                        imgContactThumb = ClassGlobalClass.IThumbnailGenericContact();
                    }

                    while (i >= 0)
                    {
                        // Entries with a null Lastsender are skipped, and so are entries whose
                        // MultiContact_IdxArray is 0 or more.
                        if (ClassConnection.SenderListMsg[i].Lastsender != null && ClassConnection.SenderListMsg[i].MultiContact_IdxArray < 0)
                        {
                            senseItemConvers = new SensePanelItemEx.HTCContactsStyle4();
                            senseItemConvers.PrimaryText = ClassConnection.SenderListMsg[i].ContactName + " (" + ClassConnection.SenderListMsg[i].CountMsg + ")";
                            string OraMsg;
                            // The date label shows the short time for today, "Ieri" for yesterday,
                            // and day/month for anything older.
                            if (ClassConnection.SenderListMsg[i].LastSMSTime.Date == DateTime.Today)
                            {
                                OraMsg = ClassConnection.SenderListMsg[i].LastSMSTime.ToShortTimeString();
                            }
                            else
                            {
                                if (ClassConnection.SenderListMsg[i].LastSMSTime.Date == DateTime.Today.AddDays(-1))
                                {
                                    OraMsg = "Ieri";
                                }
                                else
                                {
                                    OraMsg = ClassConnection.SenderListMsg[i].LastSMSTime.ToString("dd/MM");
                                }
                            }
                            string StrContiene = ClassConnection.SenderListMsg[i].LastSMSText;
                            senseItemConvers.Index = i;
                            // The Tag carries the array index as text. senseItemConvers_OnClick
                            // parses it back to read the entry's name and number.
                            senseItemConvers.Tag = i.ToString();
                            senseItemConvers.OnClick += new SensePanelItemEx.HTCContactsStyle4.OnClickEventHandler(senseItemConvers_OnClick);

                            if (ClassConnection.gHideImages != "1")
                            {
                                senseItemConvers.iThumbnailLeft = imgContactThumb;
                            }


                            // Find returns the position of the first contact whose FileAs equals
                            // ContactName, or -1 if there is none.
                            int PosAtList = MyOutlook.Contacts.Items.Find(pd, ClassConnection.SenderListMsg[i].ContactName);
                            if (PosAtList != -1)
                            {
                                ItemId id = MyOutlook.Contacts.Items[PosAtList].ItemId;
                                try
                                {
                                    Contact contactic = new Contact(id);
                                    IImage imgContactPhoto = null;
                                    MemoryStream stream1 = new MemoryStream();
                                    if (ClassConnection.gHideImages != "1")
                                    {
                                        // The contact picture is written as a BMP into memory and
                                        // then decoded into an IImage from the stream's buffer.
                                        contactic.Picture.Save(stream1, System.Drawing.Imaging.ImageFormat.Bmp);
                                        ImagingFactory.GetImaging().CreateImageFromBuffer(stream1.GetBuffer(),
                                            (uint)stream1.Length, 0, out imgContactPhoto);
                                        if (imgContactPhoto != null)
                                        {
                                            // GetThumbnail overwrites imgContactPhoto through its
                                            // out parameter. This reference keeps the full-size
                                            // image so it can be released once the 65 or 35 pixel
                                            // thumbnail exists.
                                            IImage imgContactFull = imgContactPhoto;
                                            if (ClassGlobalClass.IsVga())
                                            {
                                                imgContactPhoto.GetThumbnail(65, 65, out imgContactPhoto);
                                            }
                                            else
                                            {
                                                imgContactPhoto.GetThumbnail(35, 35, out imgContactPhoto);
                                            }
                                            senseItemConvers.iThumbnailLeft = imgContactPhoto;
                                            imgContactPhoto = null;
                                            StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseImage.ReleaseIImage(imgContactFull);
                                        }
                                    }
                                    contactic.Dispose();
                                    stream1.Dispose();
                                }
                                catch { }
                            }

                            if (StrContiene != null && StrContiene != string.Empty)
                            {
                                // Decodes XML entities in the message preview. "&amp;" is decoded
                                // last so that "&amp;lt;" becomes "&lt;" and not "<".
                                senseItemConvers.SecondaryText = StrContiene.Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
                            }
                            else
                            {
                                // A row with no message text gets two spaces instead of an empty
                                // secondary line.
                                senseItemConvers.SecondaryText = "  ";
                            }
                            senseItemConvers.SecondaryTextFontSize = 7;
                            senseItemConvers.SecondaryTextForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
                            senseItemConvers.SecondaryColumn2Text = OraMsg;
                            senseItemConvers.SecondaryColumn2TextForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
                            senseItemConvers.SecondaryColumn2TextAlignment = StringAlignment.Far;
                            senseItemConvers.SecondaryColumn2TextFontSize = 7;
                            // The time column is 80 pixels wide on VGA screens and 40 otherwise.
                            senseItemConvers.SecondaryColumn2TextWidth = (ClassGlobalClass.IsVga()) ? 80 : 40;
                            // ProcessProperties reads the values set above, so this line must stay
                            // after every property assignment.
                            senseItemConvers.PropertyTable = SensePanelItemEx.HTCContactsStyle4Options.ProcessProperties(senseItemConvers);

                            // The thumbnail now shown, either the photo or the generic image, is
                            // stored back on the conversation entry.
                            ClassConnection.SenderListMsg[i].IThumbByFormMessaggi = senseItemConvers.iThumbnailLeft;
                            senseList.AddItem(senseItemConvers);
                        }
                        i--;
                    }
                    MyOutlook.Dispose();
                    imgContactThumb = null;
                }
            }
            else if (ContactTypeSelect == 2)
            {
                //SIP OFF
                StedySoft.SenseSDK.SIP.Disable();

                // The picker lists only contacts that have a phone property. SelectedPropertyValue
                // is the number the user picked.
                ChooseContactDialog dialog = new ChooseContactDialog();
                dialog.ChooseContactOnly = false;
                dialog.RequiredProperties = new ContactProperty[] { ContactProperty.AllPhone };

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Contact contact = dialog.SelectedContact;
                    // This uses the same validation path as the other two sources. If validation
                    // fails, the form stays on step two with an empty list.
                    AggiungiContatto(contact.FileAs, dialog.SelectedPropertyValue);
                }
                else
                {
                    //SIP OFF
                    StedySoft.SenseSDK.SIP.Disable();
                    // Cancelling the picker returns straight to step one.
                    LoadChoiceTypeContact();
                }
                dialog.Dispose();
            }


            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// In step one, Exit is set first so the Closing handler lets the form close. In step two,
        /// back simply rebuilds step one.
        /// </summary>
        private void menuIndietro_Click(object sender, EventArgs e)
        {
            if (StepDialog == 1)
            {
                Exit = true;
                this.Close();
            }
            else if (StepDialog == 2)
            {
                LoadChoiceTypeContact();
            }
        }

        /// <summary>
        /// Every source ends here. The checks run in order: empty name, empty number, short number,
        /// user confirmation, then duplicates. The first failure shows a message and returns with
        /// nothing added.
        /// </summary>
        private void AggiungiContatto(String name , String number)
        {
            if (name == "" | name == null)
            {
                SenseMessageBoxTryCatch.MessageBox("Il nome del contatto non può essere nullo!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                return;
            }
            if (number == "" | number == null)
            {
                SenseMessageBoxTryCatch.MessageBox("Il numero del contatto non può essere nullo!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                return;
            }
            // Numbers of one or two characters are rejected. A number of exactly three characters
            // passes.
            if (number.Length < 3)
            {
                SenseMessageBoxTryCatch.MessageBox("Il numero deve essere superiore a 3 cifre!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                return;
            }

            if (SenseMessageBoxTryCatch.MessageBox("Si è sicuri di voler aggiungere questo contatto?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }

            // The name must not match any existing entry exactly, with case counted. Numbers are
            // compared only after both pass through UniformPhoneNumber. Null entries in the book
            // are ignored.
            foreach (ClassContattoJack item in ClassConnection.RubricaJack)
            {
                if (item != null)
                {
                    if (item.Name == name)
                    {
                        SenseMessageBoxTryCatch.MessageBox("Esiste già un contatto con questo nome!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                        return;
                    }
                    if (ClassGlobalClass.UniformPhoneNumber(item.Number) == ClassGlobalClass.UniformPhoneNumber(number))
                    {
                        SenseMessageBoxTryCatch.MessageBox("Esiste già un contatto con questo numero!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                        return;
                    }
                }
            }

            // Exit is set before Close so the close is not cancelled. RefreshRubricaDialog is a
            // flag that another part of the program can read to reload the book.
            ClassConnection.AddContattoRubricaJack(new ClassContattoJack() { Name = name, Number = number });

            this.Exit = true;

            //SIP OFF
            StedySoft.SenseSDK.SIP.Disable();

            ClassGlobalClass.RefreshRubricaDialog = true;
            this.Close();
        }

        private void menuAssociaNewContact_Click(object sender, EventArgs e)
        {
            // The name and number are taken from the textboxes built in step one.
            AggiungiContatto(SensePanelInsertContactName.Text, SensePanelInsertNumber.Text);
        }



        private void SensePanelSelectFromConversations_OnClick(object Sender)
        {
            // The type must be set before LoadSelectContact, because that method branches on it.
            ContactTypeSelect = 1;
            LoadSelectContact();
        }

        private void SensePanelSelectFromTel_OnClick(object Sender)
        {
            ContactTypeSelect = 2;
            LoadSelectContact();
        }

        private void senseItemConvers_OnClick(object Sender)
        {
            SensePanelItemEx.HTCContactsStyle4 SenderByItem = Sender as SensePanelItemEx.HTCContactsStyle4;

            // The index comes from the Tag written when the row was built.
            int index = Int32.Parse(SenderByItem.Tag.ToString());
            AggiungiContatto(ClassConnection.SenderListMsg[index].ContactName, ClassConnection.SenderListMsg[index].ContactNumber);
        }



        private void FormAddContattoRubricaJack_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled unless Exit is set. Only the step-one back action and a
            // successful add set it.
            if (!Exit)
            {
                e.Cancel = true;
            }
            else
            {
                // Before closing, the list is scrolled back to its first item and then emptied.
                this.senseList.ScrollIntoView(this.senseList[0]);
                this.senseList.Clear();
            }
        }

        private void FormAddContattoRubricaJack_Closed(object sender, EventArgs e)
        {
            // Disposes the controls created in InitializeControls and the keyboard component.
            // senseItemServizioDisp is disposed only when it was created.
            senseList.Dispose();
            if (senseHeader != null)
            {
                senseHeader.Dispose();
            }
            if (senseItemServizioDisp != null)
            {
                senseItemServizioDisp.Dispose();
            }
            KeyBoard.Dispose();
        }

        /// <summary>
        /// When the keyboard opens, the focused item's rectangle is moved by the list's top edge so
        /// it is measured in form coordinates. For example, with a visible height of 200 and a
        /// textbox bottom at 260, the list scrolls up by 60 and stores that value. When the
        /// keyboard closes, the list scrolls back by the stored offset and the offset returns to 0.
        /// </summary>
        private void sip_EnabledChanged(object sender, EventArgs e)
        {
            if (KeyBoard.Enabled)
            {
                SenseListControl.ISenseListItem TestListItem = this.senseList.FocusedItem;
                // With no focused item the rectangle is empty and the item is not a textbox, so
                // nothing scrolls.
                Rectangle rect = TestListItem == null ? Rectangle.Empty : TestListItem.ClientRectangle;
                rect.Offset(0, this.senseList.Bounds.Top);

                if (TestListItem is SensePanelTextboxItem)
                {
                    if (rect.Bottom > KeyBoard.VisibleDesktop.Height)
                    {
                        _sipOffset = Math.Abs(KeyBoard.VisibleDesktop.Height - rect.Bottom);
                        this.senseList.ScrollList(-_sipOffset);
                        this.senseList.Invalidate();
                    }
                }
            }
            else
            {
                if (!_sipOffset.Equals(0))
                {
                    this.senseList.ScrollList(_sipOffset);
                    this.senseList.Invalidate();
                }
                _sipOffset = 0;
            }
        }
    }
}
