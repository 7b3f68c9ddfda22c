using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Drawing;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using Microsoft.WindowsMobile.Status;
using StedySoft.SenseSDK;
using SensePanelItemEx;

namespace BriteLin
{
    public class FormMain : System.Windows.Forms.Form
    {
        #region Designer
        private StedySoft.SenseSDK.SenseListControl senseList;
        private StedySoft.SenseSDK.SenseHeaderControl senseHeader;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuNuovoMessaggio;
        private System.Windows.Forms.MenuItem menuMenu;
        private System.Windows.Forms.MenuItem menuScaricaJMS;
        private System.Windows.Forms.MenuItem menuImpostazioni;
        private System.Windows.Forms.MenuItem menuStatistiche;
        private System.Windows.Forms.MenuItem menuContattaAutore;
        private System.Windows.Forms.MenuItem menuInfo;
        private System.Windows.Forms.MenuItem menuEsci;
        private MessageInterceptor SMSInterceptor;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuNuovoMessaggio = new System.Windows.Forms.MenuItem();
            this.menuMenu = new System.Windows.Forms.MenuItem();
            this.menuScaricaJMS = new System.Windows.Forms.MenuItem();
            this.menuImpostazioni = new System.Windows.Forms.MenuItem();
            this.menuStatistiche = new System.Windows.Forms.MenuItem();
            this.menuContattaAutore = new System.Windows.Forms.MenuItem();
            this.menuInfo = new System.Windows.Forms.MenuItem();
            this.menuEsci = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuNuovoMessaggio);
            this.mainMenu1.MenuItems.Add(this.menuMenu);
            this.menuNuovoMessaggio.Text = "Nuovo Messaggio";
            this.menuNuovoMessaggio.Click += new System.EventHandler(this.menuNuovoMessaggio_Click);
            this.menuMenu.Text = "Menu";
            this.menuMenu.MenuItems.Add(this.menuScaricaJMS);
            this.menuMenu.MenuItems.Add(this.menuImpostazioni);
            this.menuMenu.MenuItems.Add(this.menuStatistiche);
            this.menuMenu.MenuItems.Add(this.menuContattaAutore);
            this.menuMenu.MenuItems.Add(this.menuInfo);
            this.menuMenu.MenuItems.Add(this.menuEsci);
            this.menuScaricaJMS.Text = "Scarica JMS";
            this.menuScaricaJMS.Click += new System.EventHandler(this.menuScaricaJMS_Click);
            this.menuImpostazioni.Text = "Impostazioni";
            this.menuImpostazioni.Click += new System.EventHandler(this.menuImpostazioni_Click);
            this.menuStatistiche.Text = "Statistiche";
            this.menuStatistiche.Click += new System.EventHandler(this.menuStatistiche_Click);
            this.menuContattaAutore.Text = "Contatta l'autore";
            this.menuContattaAutore.Click += new System.EventHandler(this.menuContattaAutore_Click);
            this.menuInfo.Text = "Info";
            this.menuInfo.Click += new System.EventHandler(this.menuInfo_Click);
            this.menuEsci.Text = "Esci";
            this.menuEsci.Click += new System.EventHandler(this.menuEsci_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormMain";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.Activated += new System.EventHandler(this.FormMain_Activated);
            this.Closed += new System.EventHandler(this.FormMain_Closed);
            this.ResumeLayout(false);
        }
        #endregion

        public FormMain()
        {
            InitializeComponent();
            this.Text = ClassGlobalClass.DialogTitle;
            this.senseList = new StedySoft.SenseSDK.SenseListControl();
            this.senseList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this.senseList);
            this.senseHeader = new StedySoft.SenseSDK.SenseHeaderControl();
            this.senseHeader.Text = "Messaggi";
            this.senseHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.Controls.Add(this.senseHeader);
        }

        #region Avvio
        private void FormMain_Load(object sender, EventArgs e)
        {
            string User;
            string Password;
            MostraSplash();
            ClassConnection.GetAccountXML(out User, out Password);
            if (User == string.Empty)
            {
                SenseSplashAbout.Close();
                FormFirstStart FirstStart = new FormFirstStart();
                WinCE.Dialogs.ShowDialog(FirstStart, this);
                FirstStart.Dispose();
                ClassConnection.GetAccountXML(out User, out Password);
                if (User == string.Empty)
                {
                    this.Close();
                    return;
                }
                MostraSplash();
            }
            ClassConnection.GetFirmaXML();
            ClassConnection.GetRubricaFromXML();
            ClassConnection.LoadMessaggi();
            CaricaElenco();
            SenseSplashAbout.Close();

            ClassConnection._PhoneIncomingCall.Changed += new ChangeEventHandler(PhoneIncomingCall_Changed);
            SMSInterceptor = new MessageInterceptor();
            SMSInterceptor.MessageReceived += new MessageInterceptorEventHandler(SMSInterceptor_MessageReceived);
        }

        private void FormMain_Closed(object sender, EventArgs e)
        {
            ClassConnection._PhoneIncomingCall.Changed -= new ChangeEventHandler(PhoneIncomingCall_Changed);
            if (SMSInterceptor != null)
            {
                SMSInterceptor.Dispose();
            }
        }

        // la splash e' modale: gira su un suo thread fino a SenseSplashAbout.Close()
        private void MostraSplash()
        {
            new Thread(new ThreadStart(delegate { SenseSplashAbout.Show(); })).Start();
            for (int i = 0; i < 100 && !SplashVisibile(); i++)
            {
                Thread.Sleep(50);
            }
        }

        private static bool SplashVisibile()
        {
            foreach (Form Aperta in Application.OpenForms)
            {
                if (Aperta.Name == "SenseAboutBox")
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Elenco conversazioni
        private void CaricaElenco()
        {
            senseList.Clear();
            OutlookSession MyOutlook = new OutlookSession();
            PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(Contact))["FileAs"];
            IImage imgContactThumb = null;
            if (ClassConnection.gHideImages != "1")
            {
                imgContactThumb = ClassGlobalClass.IThumbnailGenericContact();
            }

            for (int i = ClassConnection.SenderListMsg.GetUpperBound(0); i >= 0; i--)
            {
                ClassSenderList Sender = ClassConnection.SenderListMsg[i];
                if (Sender == null || Sender.Lastsender == null)
                {
                    continue;
                }
                HTCContactsStyle4 senseItemConvers = new HTCContactsStyle4();
                senseItemConvers.PrimaryText = Sender.ContactName + " (" + Sender.CountMsg + ")";
                string OraMsg;
                if (Sender.LastSMSTime.Date == DateTime.Today)
                {
                    OraMsg = Sender.LastSMSTime.ToShortTimeString();
                }
                else if (Sender.LastSMSTime.Date == DateTime.Today.AddDays(-1))
                {
                    OraMsg = "Ieri";
                }
                else
                {
                    OraMsg = Sender.LastSMSTime.ToString("dd/MM");
                }
                senseItemConvers.Index = i;
                senseItemConvers.Tag = i.ToString();
                senseItemConvers.OnClick += new HTCContactsStyle4.OnClickEventHandler(senseItemConvers_OnClick);

                if (ClassConnection.gHideImages != "1")
                {
                    senseItemConvers.iThumbnailLeft = imgContactThumb;
                    if (Sender.MultiContact_IdxArray >= 0)
                    {
                        IImage imgMultiContact = ClassConnection.MultiContacts[Sender.MultiContact_IdxArray].ReturnIThumbImage();
                        if (imgMultiContact != null)
                        {
                            senseItemConvers.iThumbnailLeft = imgMultiContact;
                        }
                    }
                    else
                    {
                        int PosAtList = MyOutlook.Contacts.Items.Find(pd, Sender.ContactName);
                        if (PosAtList != -1)
                        {
                            try
                            {
                                Contact contactic = new Contact(MyOutlook.Contacts.Items[PosAtList].ItemId);
                                IImage imgContactPhoto = null;
                                MemoryStream stream1 = new MemoryStream();
                                contactic.Picture.Save(stream1, System.Drawing.Imaging.ImageFormat.Bmp);
                                ImagingFactory.GetImaging().CreateImageFromBuffer(stream1.GetBuffer(), (uint)stream1.Length, 0, out imgContactPhoto);
                                imgContactPhoto.GetThumbnail(ClassGlobalClass.IsVga() ? 65u : 35u, ClassGlobalClass.IsVga() ? 65u : 35u, out imgContactPhoto);
                                senseItemConvers.iThumbnailLeft = imgContactPhoto;
                                contactic.Dispose();
                                stream1.Dispose();
                            }
                            catch { }
                        }
                    }
                }

                if (Sender.LastSMSText != null && Sender.LastSMSText != string.Empty)
                {
                    senseItemConvers.SecondaryText = Sender.LastSMSText.Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
                }
                else
                {
                    senseItemConvers.SecondaryText = "  ";
                }
                senseItemConvers.SecondaryTextFontSize = 7;
                senseItemConvers.SecondaryTextForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
                senseItemConvers.SecondaryColumn2Text = OraMsg;
                senseItemConvers.SecondaryColumn2TextForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
                senseItemConvers.SecondaryColumn2TextAlignment = StringAlignment.Far;
                senseItemConvers.SecondaryColumn2TextFontSize = 7;
                senseItemConvers.SecondaryColumn2TextWidth = (ClassGlobalClass.IsVga()) ? 80 : 40;
                senseItemConvers.PropertyTable = HTCContactsStyle4Options.ProcessProperties(senseItemConvers);

                Sender.IThumbByFormMessaggi = senseItemConvers.iThumbnailLeft;
                senseList.AddItem(senseItemConvers);
            }
            MyOutlook.Dispose();
        }

        private void senseItemConvers_OnClick(object sender)
        {
            ClassGlobalClass.FeedbackTattile();
            ClassConnection.contactSelected = int.Parse(((HTCContactsStyle4)sender).Tag.ToString());
            ApriForm(new FormConversazione());
        }

        // ricostruisce l'elenco quando un'altra parte del programma lo chiede
        private void AggiornaElenco()
        {
            if (ClassGlobalClass.RefreshMessaggi || ClassConnection.NewJMSDownloaded || !ClassConnection.SenderListMsgLoaded)
            {
                if (!ClassConnection.SenderListMsgLoaded)
                {
                    ClassConnection.LoadMessaggi();
                }
                ClassGlobalClass.RefreshMessaggi = false;
                ClassConnection.NewJMSDownloaded = false;
                CaricaElenco();
            }
        }

        private void FormMain_Activated(object sender, EventArgs e)
        {
            AggiornaElenco();
            if (ClassGlobalClass.ShowNewVersionDisponibile)
            {
                ClassGlobalClass.ShowNewVersionDisponibile = false;
                SenseMessageBoxTryCatch.MessageBox("E' disponibile la nuova versione " + ClassGlobalClass.NewVersionDisponibile + " di BriteLin!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
        }
        #endregion

        #region Eventi del telefono
        private void PhoneIncomingCall_Changed(object sender, ChangeEventArgs args)
        {
            ClassConnection._PhoneIncomingCall_Changed(sender, args);
            AggiornaElenco();
        }

        private void SMSInterceptor_MessageReceived(object sender, MessageInterceptorEventArgs e)
        {
            if (ClassConnection.gCheckNewSMSOption != "1")
            {
                return;
            }
            ClassConnection.GetSMS(true);
            ClassGlobalClass.RefreshMessaggi = true;
            AggiornaElenco();
        }
        #endregion

        #region Menu
        private void ApriForm(Form Dialogo)
        {
            WinCE.Dialogs.ShowDialog(Dialogo, this);
            Dialogo.Dispose();
            FormMain_Activated(this, EventArgs.Empty); // di ritorno all'elenco

        }

        private void menuNuovoMessaggio_Click(object sender, EventArgs e)
        {
            ApriForm(new FormNewMessage());
        }

        private void menuScaricaJMS_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            string Risultato = ClassConnection.GetNewJMS();
            Cursor.Current = Cursors.Default;
            SenseMessageBoxTryCatch.MessageBox(Risultato, ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            if (Risultato != "Errore connessione" && Risultato != "Nessun nuovo JMS scaricato!")
            {
                ClassConnection.NewJMSDownloaded = true;
                AggiornaElenco();
            }
        }

        private void menuImpostazioni_Click(object sender, EventArgs e)
        {
            ApriForm(new FormImpostazioni());
        }

        private void menuStatistiche_Click(object sender, EventArgs e)
        {
            ApriForm(new FormStatistiche());
        }

        private void menuContattaAutore_Click(object sender, EventArgs e)
        {
            ClassGlobalClass.ContattaAutore = true;
            ApriForm(new FormNewMessage());
            ClassGlobalClass.ContattaAutore = false;
        }

        private void menuInfo_Click(object sender, EventArgs e)
        {
            SenseAboutBox.Show();
        }

        private void menuEsci_Click(object sender, EventArgs e)
        {
            if (ClassConnection.gMinimizeOption == "1")
            {
                this.WindowState = FormWindowState.Minimized;
            }
            else
            {
                Application.Exit();
            }
        }
        #endregion
    }
}
