using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using StedySoft.SenseSDK;

namespace BriteLin
{
    public class FormSelectDest : System.Windows.Forms.Form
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
            // FormSelectDest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormSelectDest";
            this.Closed += new System.EventHandler(this.FormSelectDest_Closed);
            this.ResumeLayout(false);
        }
        #endregion

        public FormSelectDest()
        {
            InitializeComponent();
            this.Text = ClassGlobalClass.DialogTitle;
            ClassGlobalClass.NewDestName = string.Empty;
            ClassGlobalClass.NewDestNumber = string.Empty;
            InitializeControls();
        }

        private void InitializeControls()
        {
            this.senseList = new StedySoft.SenseSDK.SenseListControl();
            this.senseList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this.senseList);
            this.senseHeader = new StedySoft.SenseSDK.SenseHeaderControl();
            this.senseHeader.Text = "Aggiungi Destinatario";
            this.senseHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.Controls.Add(this.senseHeader);

            SensePanelItem itmRubrica = new SensePanelItem();
            itmRubrica.PrimaryText = "Dalla Rubrica di BriteLin";
            itmRubrica.SecondaryText = "I contatti della tua area personale";
            itmRubrica.OnClick += new SensePanelItem.ClickEventHandler(this.itmRubrica_OnClick);
            senseList.AddItem(itmRubrica);

            SensePanelItem itmMultiContatto = new SensePanelItem();
            itmMultiContatto.PrimaryText = "Da un Multicontatto";
            itmMultiContatto.SecondaryText = "Uno dei numeri di un multicontatto";
            itmMultiContatto.OnClick += new SensePanelItem.ClickEventHandler(this.itmMultiContatto_OnClick);
            senseList.AddItem(itmMultiContatto);
        }

        private void itmRubrica_OnClick(object Sender)
        {
            ApriSelezione(new FormDestFromJack());
        }

        private void itmMultiContatto_OnClick(object Sender)
        {
            ClassGlobalClass.ModalitàDialog = 1;
            ApriSelezione(new FormSelectMultiContatto());
        }

        // apre la selezione e chiude se ha restituito un destinatario
        private void ApriSelezione(Form Selezione)
        {
            ClassGlobalClass.FeedbackTattile();
            WinCE.Dialogs.ShowDialog(Selezione, this);
            Selezione.Dispose();
            if (ClassGlobalClass.NewDestName != string.Empty & ClassGlobalClass.NewDestNumber != string.Empty)
            {
                this.Close();
            }
        }

        private void menuIndietro_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormSelectDest_Closed(object sender, EventArgs e)
        {
            senseList.Dispose();
        }
    }
}
