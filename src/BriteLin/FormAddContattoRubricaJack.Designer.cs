namespace BriteLin
{
    partial class FormAddContattoRubricaJack
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private StedySoft.SenseSDK.SenseListControl senseList;
        private StedySoft.SenseSDK.SenseHeaderControl senseHeader;


        private StedySoft.SenseSDK.SensePanelItem senseItemServizioDisp;
        private StedySoft.SenseSDK.SensePanelTextboxItem SearchBox;

        private StedySoft.SenseSDK.SensePanelTextboxItem senseTextboxNomeServ;
        private StedySoft.SenseSDK.SensePanelTextboxItem senseTextboxDato1;
        private StedySoft.SenseSDK.SensePanelTextboxItem senseTextboxDato2;
        private StedySoft.SenseSDK.SensePanelTextboxItem senseTextboxDato3;
        private StedySoft.SenseSDK.SensePanelTextboxItem senseTextboxDato4;
        private StedySoft.SenseSDK.SensePanelTextboxItem senseTextboxNomeOrig;
        private StedySoft.SenseSDK.SensePanelTextboxItem senseTextboxMaxLen;
        private StedySoft.SenseSDK.SensePanelTextboxItem senseTextboxDesc;

        private string TextboxNomeServBK;
        private string TextboxDato1BK;
        private string TextboxDato2BK;
        private string TextboxDato3BK;
        private string TextboxDato4BK;

        private string SenseNameContactBK = "";
        private string SenseNumberContactBK = "";
        private string SenseCorrOraContactBK = "";

        private StedySoft.SenseSDK.ItemStatus isDisabledBK;

        private bool CheckboxChanged;

        private ClassSenseBasePanelBK[] BackUpList = new ClassSenseBasePanelBK[1];

        private bool FirstStart = true;

        private StedySoft.SenseSDK.SensePanelButtonItem SensePanelSelectFromTel;
        private StedySoft.SenseSDK.SensePanelButtonItem SensePanelSelectFromConversations;
        private StedySoft.SenseSDK.SensePanelTextboxItem SensePanelInsertNumber;
        private StedySoft.SenseSDK.SensePanelTextboxItem SensePanelInsertContactName;

        private SensePanelItemEx.HTCContactsStyle4 senseItemConvers;

        private StedySoft.SenseSDK.SensePanelTextboxItem SenseNameContact;
        private StedySoft.SenseSDK.SensePanelTextboxItem SenseNumberContact;
        private StedySoft.SenseSDK.SensePanelTextboxItem SenseCorrOraContact;

        private int ContactSelectedInd;
        private int ContactTypeSelect;
        private string ContactSelected;
        private int StepDialog;
        private bool Exit;

        private int _sipOffset = 0;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private Microsoft.WindowsCE.Forms.InputPanel KeyBoard;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione schermo

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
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
            this.menuItem2.Text = "";
            this.menuItem2.Enabled = false;
            // 
            // FormAddContattoRubricaJack
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormAddContattoRubricaJack";
            this.Text = "FormAddContattoRubricaJack";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormAddContattoRubricaJack_Closing);
            this.Closed += new System.EventHandler(this.FormAddContattoRubricaJack_Closed);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
