using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using StedySoft.SenseSDK;

namespace BriteLin
{
    public class FormMultiContacts : System.Windows.Forms.Form
    {
        #region Designer
        private StedySoft.SenseSDK.SenseListControl senseList;
        private StedySoft.SenseSDK.SenseHeaderControl senseHeader;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuIndietro;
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
            this.menuIndietro = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuIndietro);
            // 
            // menuIndietro
            // 
            this.menuIndietro.Text = "Indietro";
            this.menuIndietro.Click += new System.EventHandler(this.menuIndietro_Click);
            // 
            // FormMultiContacts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormMultiContacts";
            this.Closed += new System.EventHandler(this.FormMultiContacts_Closed);
            this.ResumeLayout(false);
        }
        #endregion

        public FormMultiContacts()
        {
            InitializeComponent();
            this.Text = ClassGlobalClass.DialogTitle;
            this.senseList = new StedySoft.SenseSDK.SenseListControl();
            this.senseList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this.senseList);
            this.senseHeader = new StedySoft.SenseSDK.SenseHeaderControl();
            this.senseHeader.Text = "Gestione Multicontatti";
            this.senseHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.Controls.Add(this.senseHeader);
            if (!ClassConnection.multiContactsLoaded)
            {
                ClassConnection.GetMultiContactsFromXML();
            }
            LoadMultiContacts();
        }

        private void LoadMultiContacts()
        {
            senseList.Clear();

            SensePanelItem itmNuovo = new SensePanelItem();
            itmNuovo.PrimaryText = "Nuovo Multicontatto";
            itmNuovo.SecondaryText = "Un contatto con più numeri";
            itmNuovo.Tag = "-1";
            if (ClassConnection.gHideImages != "1")
            {
                itmNuovo.IThumbnail = ClassGlobalClass.IThumbnailNewButton();
            }
            itmNuovo.OnClick += new SensePanelItem.ClickEventHandler(this.itm_OnClick);
            senseList.AddItem(itmNuovo);

            for (int i = 0; i <= ClassConnection.MultiContacts.GetUpperBound(0); i++)
            {
                if (ClassConnection.MultiContacts[i] != null)
                {
                    SensePanelItem itm = new SensePanelItem();
                    itm.PrimaryText = ClassConnection.MultiContacts[i].name;
                    itm.SecondaryText = ClassConnection.MultiContacts[i].CountContacts.ToString() + " contatti associati";
                    itm.Tag = i.ToString();
                    if (ClassConnection.gHideImages != "1")
                    {
                        itm.IThumbnail = ClassConnection.MultiContacts[i].ReturnIThumbImage();
                    }
                    itm.OnClick += new SensePanelItem.ClickEventHandler(this.itm_OnClick);
                    senseList.AddItem(itm);
                }
            }
        }

        private void itm_OnClick(object Sender)
        {
            ClassGlobalClass.FeedbackTattile();
            SensePanelItem itm = Sender as SensePanelItem;
            ClassConnection.multiContactSelected = int.Parse(itm.Tag.ToString());
            ClassGlobalClass.NewMultiUser = ClassConnection.multiContactSelected < 0;

            FormGestMultiUser GestMultiUser = new FormGestMultiUser();
            WinCE.Dialogs.ShowDialog(GestMultiUser, this);
            GestMultiUser.Dispose();

            if (!ClassConnection.multiContactsLoaded)
            {
                ClassConnection.GetMultiContactsFromXML();
                ClassGlobalClass.ClearIImageMultiContacts();
                LoadMultiContacts();
            }
        }

        private void menuIndietro_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormMultiContacts_Closed(object sender, EventArgs e)
        {
            senseList.Dispose();
        }
    }
}
