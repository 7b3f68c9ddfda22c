/*
 * Edits the message signature: three checkboxes choose whether it applies to new messages, replies
 * and forwards, and a multiline text box holds the text. InitializeControls fills them from
 * ClassConnection globals and copies the loaded values into the public firma* fields, which
 * menuIndietro_Click later compares against to detect unsaved edits. SalvaFirma writes the
 * checkbox states as "1"/"0" and the text back to those globals, then persists them with
 * ClassConnection.SetFirmaXML, sets bSave and closes on success. Focusing the text box enables the
 * InputPanel, and sip_EnabledChanged scrolls the list so the keyboard does not cover the box, then
 * scrolls it back when the keyboard goes away.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using StedySoft.SenseSDK;


namespace BriteLin
{
    public class FormGestioneFirma : System.Windows.Forms.Form
    {
        #region Senseform Designer

        private StedySoft.SenseSDK.SenseListControl senseList;
        private StedySoft.SenseSDK.SenseHeaderControl senseHeader;
        private StedySoft.SenseSDK.SensePanelCheckboxItem checkNewMessage;
        private StedySoft.SenseSDK.SensePanelCheckboxItem checkRispondi;
        private StedySoft.SenseSDK.SensePanelCheckboxItem checkInoltra;
        private StedySoft.SenseSDK.SensePanelTextboxItem textBoxFirma;
        #endregion
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private Microsoft.WindowsCE.Forms.InputPanel KeyBoard;

        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// These fields hold the state loaded at startup and are not updated on save;
        /// menuIndietro_Click compares them with the live controls to decide whether to ask about
        /// saving.
        /// </summary>
        public StedySoft.SenseSDK.ItemStatus firmaNewMessage = ItemStatus.Off;
        public StedySoft.SenseSDK.ItemStatus firmaInoltra = ItemStatus.Off;
        public StedySoft.SenseSDK.ItemStatus firmaReply = ItemStatus.Off;
        public string firmaTesto = "";

        /// <summary>
        /// This is set only after SetFirmaXML succeeds; once it is true, menuIndietro_Click no
        /// longer prompts.
        /// </summary>
        public bool bSave = false;

        /// <summary>
        /// This placeholder counts as no signature, both when saving and when detecting changes.
        /// </summary>
        private string txtInitFirma = "Toccare per inserire la firma...";
        /// <summary>
        /// This holds how many pixels the list was scrolled up to clear the keyboard, or 0 when no
        /// such scroll is active.
        /// </summary>
        int _sipOffset = 0;


        
        public FormGestioneFirma()
        {
            InitializeComponent();
            // InitializeControls attaches a handler to KeyBoard, so it must run after
            // InitializeComponent has created the InputPanel.
            InitializeControls();
        }


        private void InitializeControls()
        {
            this.senseList = new StedySoft.SenseSDK.SenseListControl();
            this.senseList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this.senseList);

            this.senseHeader = new StedySoft.SenseSDK.SenseHeaderControl();
            this.senseHeader.Text = "Gestione Firma";
            this.senseHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.Controls.Add(this.senseHeader);

            //Check
            this.checkNewMessage = new StedySoft.SenseSDK.SensePanelCheckboxItem();
            this.checkNewMessage.PrimaryText = "Nuovo Messaggio";
            this.checkNewMessage.Height = 60;
            this.senseList.AddItem(this.checkNewMessage);

            this.checkRispondi = new StedySoft.SenseSDK.SensePanelCheckboxItem();
            this.checkRispondi.PrimaryText = "Rispondi";
            this.checkRispondi.Height = 60;
            this.senseList.AddItem(this.checkRispondi);

            this.checkInoltra = new StedySoft.SenseSDK.SensePanelCheckboxItem();
            this.checkInoltra.PrimaryText = "Inoltra";
            this.checkInoltra.Height = 60;
            this.senseList.AddItem(this.checkInoltra);

            //Textbox
            this.textBoxFirma = new StedySoft.SenseSDK.SensePanelTextboxItem();
            this.textBoxFirma.AcceptsReturn = false;
            this.textBoxFirma.AcceptsTab = false;
            this.textBoxFirma.HideSelection = true;
            this.textBoxFirma.MaxLength = 32767;
            this.textBoxFirma.Multiline = true;
            // The placeholder stays unless a saved signature replaces it below.
            this.textBoxFirma.Text = txtInitFirma;
            this.textBoxFirma.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.textBoxFirma.WordWrap = true;
            this.textBoxFirma.GotFocus += new System.EventHandler(this.senseText_GotFocus);
            this.senseList.AddItem(this.textBoxFirma);


            //Carico firma 

            if (ClassConnection.gTextFirma != null && ClassConnection.gTextFirma != string.Empty)
            {
                // The checkbox flags are restored only when saved text exists; with empty saved
                // text, all three stay Off even if a flag is "1".
                this.textBoxFirma.Text = ClassConnection.gTextFirma;

                // With no saved text, firmaTesto stays "", and the box shows the placeholder.
                firmaTesto = ClassConnection.gTextFirma;
                if (ClassConnection.gUseFirmaNewMsg == "1")
                {
                    this.checkNewMessage.Status = StedySoft.SenseSDK.ItemStatus.On;
                    firmaNewMessage = ItemStatus.On;
                }
                if (ClassConnection.gUseFirmaAnswerMsg == "1")
                {
                    this.checkRispondi.Status = StedySoft.SenseSDK.ItemStatus.On;
                    firmaReply = ItemStatus.On;

                }
                if (ClassConnection.gUseFirmaForwardMsg == "1")
                {
                    this.checkInoltra.Status = StedySoft.SenseSDK.ItemStatus.On;
                    firmaInoltra = ItemStatus.On;
                }
            }


            #region Keyboard
            // Abilito la tastiera Soft
            StedySoft.SenseSDK.SIP.Enable(this.senseList.Handle);
            // senseText_GotFocus enables KeyBoard, which raises this event; disabling raises it
            // again so the scroll can be undone.
            KeyBoard.EnabledChanged += new System.EventHandler(this.sip_EnabledChanged);

            #endregion

        }


        private void sip_EnabledChanged(object sender, EventArgs e)
        {
            if (KeyBoard.Enabled)
            {
                SenseListControl.ISenseListItem item = senseList.FocusedItem;
                // A null focused item yields an empty rectangle, so the textbox test below fails.
                // Rectangle is a struct, so Offset shifts only this local copy by the list's top.
                Rectangle itemBounds = item == null ? Rectangle.Empty : item.ClientRectangle;
                itemBounds.Offset(0, senseList.Bounds.Top);

                if (item is SensePanelTextboxItem)
                {
                    // For example, with a VisibleDesktop height of 300 and an item bottom of 420,
                    // the offset is 120 and the list scrolls by -120, lifting the box above the
                    // keyboard.
                    if (itemBounds.Bottom > KeyBoard.VisibleDesktop.Height)
                    {
                        _sipOffset = Math.Abs(KeyBoard.VisibleDesktop.Height - itemBounds.Bottom);
                        senseList.ScrollList(-_sipOffset);
                        senseList.Invalidate();
                    }
                }
            }
            else
            {
                // When the keyboard hides, the list scrolls back by the stored amount, and the
                // offset is reset so a repeated event does nothing.
                if (!_sipOffset.Equals(0))
                {
                    senseList.ScrollList(_sipOffset);
                    senseList.Invalidate();
                }
                _sipOffset = 0;
            }

        }

        public void SalvaFirma()
        {
            // SIP is turned off before any message box appears; menu handlers also turn it off
            // before calling here.
            StedySoft.SenseSDK.SIP.Disable();

            if (this.checkNewMessage.Status.Equals(StedySoft.SenseSDK.ItemStatus.On))
            {
                ClassConnection.gUseFirmaNewMsg = "1";

            }
            else
            {
                ClassConnection.gUseFirmaNewMsg = "0";

            }


            if (this.checkRispondi.Status.Equals(StedySoft.SenseSDK.ItemStatus.On))
            {
                ClassConnection.gUseFirmaAnswerMsg = "1";

            }
            else
            {
                ClassConnection.gUseFirmaAnswerMsg = "0";

            }

            if (this.checkInoltra.Status.Equals(StedySoft.SenseSDK.ItemStatus.On))
            {
                ClassConnection.gUseFirmaForwardMsg = "1";

            }
            else
            {
                ClassConnection.gUseFirmaForwardMsg = "0";

            }

            // An untouched placeholder is saved as an empty signature. At next load that empty
            // text also leaves every checkbox Off.
            if (this.textBoxFirma.Text == txtInitFirma)
            {
                ClassConnection.gTextFirma = "";

            }
            else
            {
                ClassConnection.gTextFirma = textBoxFirma.Text;

            }



            // On failure the form stays open and bSave is unchanged, so the caller can see that
            // nothing was saved.
            if (ClassConnection.SetFirmaXML())
            {
                SenseMessageBoxTryCatch.MessageBox("Salvataggio eseguito correttamente!", ClassGlobalClass.DialogTitle, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
                bSave = true;
                this.Close();
            }
            else
            {
                SenseMessageBoxTryCatch.MessageBox("Errore nel salvataggio della firma!", ClassGlobalClass.DialogTitle, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);

            }

        }


        private void menuSalva_Click(object sender, EventArgs e)
        {

            StedySoft.SenseSDK.SIP.Disable();
            SalvaFirma();
        }


        private void menuIndietro_Click(object sender, EventArgs e)
        {
            StedySoft.SenseSDK.SIP.Disable();


            // Text counts as changed only when it differs from the snapshot and is not the
            // placeholder. For example, with no saved signature, firmaTesto is "" and an untouched
            // box holds the placeholder, so there is no change. Any checkbox differing from its
            // snapshot counts as a change.
            if ((firmaTesto != textBoxFirma.Text && textBoxFirma.Text != txtInitFirma) || firmaInoltra != checkInoltra.Status || firmaNewMessage != checkNewMessage.Status
                || firmaReply != checkRispondi.Status)
            {

                if (bSave == false)
                {
                    if (SenseMessageBoxTryCatch.MessageBox("Vuoi salvare le modifiche?", ClassGlobalClass.DialogTitle, StedySoft.SenseSDK.SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                    {

                        SalvaFirma();
                        // If the save failed, returning keeps the form open with the edits intact;
                        // answering No falls through and closes without saving.
                        if (bSave == false)
                        {
                            return;
                        }
                    }
                }
            }
            // The list is emptied before the form closes.
            this.senseList.Clear();
            this.Close();



        }


        private void senseText_GotFocus(object sender, System.EventArgs e)
        {
            // Enabling the panel shows the keyboard and fires sip_EnabledChanged, which handles
            // the scrolling.
            KeyBoard.Enabled = true;
        }

        #region "Designer"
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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.components = new System.ComponentModel.Container();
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
            this.menuItem2.Click += new System.EventHandler(this.menuSalva_Click);
            // 
            // FormGestioneFirma
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormGestioneFirma";
            this.Text = "FormGestioneFirma";
            this.ResumeLayout(false);

        }
        #endregion

    }
}
