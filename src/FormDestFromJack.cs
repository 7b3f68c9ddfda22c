/*
 * Shows a picker of address-book entries that ClassConnection.GetRubricaFromXML loads into
 * ClassConnection.RubricaJack, with one list item per entry whose Name is not null. Tapping an
 * item copies its name and number into ClassGlobalClass.NewDestName and NewDestNumber and closes
 * the form. The "Indietro" menu sets both to empty strings before closing. On close, Closing
 * disposes the shared thumbnail and clears the list, and Closed then disposes the list control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using StedySoft.SenseSDK;

namespace BriteLin
{ 
    public class FormDestFromJack : System.Windows.Forms.Form
    {
        #region Designer
        private StedySoft.SenseSDK.SenseListControl senseList;
        private StedySoft.SenseSDK.SenseHeaderControl senseHeader;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuIndietro;
        private Microsoft.WindowsCE.Forms.InputPanel inputDestFromJack;
        #endregion
        #region "Dispose"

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
            this.inputDestFromJack = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.SuspendLayout();

            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuIndietro);
            // 
            // menuIndietro

            this.menuIndietro.Text = "Indietro";
            this.menuIndietro.Click += new System.EventHandler(this.menuIndietro_Click);

            // 
            // FormDestFromJack
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormDestFromJack";
            this.Text = "FormDestFromJack";
            this.Closed += new System.EventHandler(this.FormDestFromJack_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormDestFromJack_Closing);
            this.ResumeLayout(false);

        }
        #endregion
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// One bitmap is loaded per form instance and set as the thumbnail of every item; IsVga()
        /// picks the VGA or QVGA resource. It is disposed in FormDestFromJack_Closing, so nothing
        /// may draw items after that.
        /// </summary>
        private Image GenericContactImage = ClassGlobalClass.GetBitmapFromResoucesPath(ClassGlobalClass.IsVga() ? "contact_vga" : "contact_qvga");
     
        public FormDestFromJack()
        {
            InitializeComponent();
            // This overwrites the title that InitializeComponent set to the form name.
            this.Text = ClassGlobalClass.DialogTitle;
            // The list and header are built here, after InitializeComponent, because they are not
            // part of the designer setup.
            InitializeControls();
        }

        private void InitializeControls()
        {
            this.senseList = new StedySoft.SenseSDK.SenseListControl();
            this.senseList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this.senseList);
            this.senseHeader = new StedySoft.SenseSDK.SenseHeaderControl();
            this.senseHeader.Text = "Seleziona Destinatario";
            this.senseHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.Controls.Add(this.senseHeader);

            // The list is filled only when loading succeeds; otherwise the form shows just the
            // header and an empty list.
            if (ClassConnection.GetRubricaFromXML())
            {
                // GetUpperBound(0) is the last valid index, so the bound is inclusive. Entries
                // with a null Name are skipped, but Index keeps the array position. For example,
                // if entry 1 is null, the items carry indices 0 and 2.
                for (int i = 0; i <= ClassConnection.RubricaJack.GetUpperBound(0); i++)
                {
                    if (ClassConnection.RubricaJack[i].Name != null)
                    {
                        SensePanelItem itm = new SensePanelItem();
                        itm.PrimaryText = ClassConnection.RubricaJack[i].Name;
                        itm.SecondaryText = ClassConnection.RubricaJack[i].Number;
                        itm.Tag = "Tag " + i.ToString();
                        itm.Index = i;
                        // subscribe the OnClick event to listen for events
                        itm.OnClick += new SensePanelItem.ClickEventHandler(this.itm_OnClick);

                        //verifico se hide images
                        if (ClassConnection.gHideImages != "1")
                        {
                            // A thumbnail is set for any gHideImages value other than "1",
                            // including null.
                            itm.Thumbnail = GenericContactImage;
                        }
                        senseList.AddItem(itm);
                    }
                }

            }
        }
        // handle the OnClick event
        private void itm_OnClick(object Sender)
        {

            // PrimaryText and SecondaryText were filled from the entry's Name and Number, so they
            // are read back here as the chosen destination.
            SensePanelItem panel = Sender as SensePanelItem;
            ClassGlobalClass.NewDestName = panel.PrimaryText;
            ClassGlobalClass.NewDestNumber = panel.SecondaryText;

           // The keyboard is turned off and the input panel disposed before closing;
           // menuIndietro_Click runs the same sequence.
           SIP.Disable();
            inputDestFromJack.Dispose();
          this.Close();

        }

        private void menuIndietro_Click(object sender, EventArgs e)
        {
            ClassGlobalClass.NewDestName = string.Empty;
            ClassGlobalClass.NewDestNumber = string.Empty;
            SIP.Disable();
            inputDestFromJack.Dispose();
            this.Close();
            
        }

        private void FormDestFromJack_Closing(object sender, CancelEventArgs e)
        {
           
            // The list items still reference this image, so the list is cleared right after it is
            // disposed.
            if (GenericContactImage != null) { GenericContactImage.Dispose(); }
            senseList.Clear();
        }

        private void FormDestFromJack_Closed(object sender, EventArgs e)
        {
            // This runs after Closing has already cleared the items, so only the empty control is
            // disposed here.
            senseList.Dispose();
        }  
    }
}
