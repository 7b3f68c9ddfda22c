/*
 * Lets the user edit or delete the address-book entry at index
 * ClassConnection.contattoJackSelected of ClassConnection.RubricaJack. InitializeControls fills
 * two text boxes from that entry and keeps copies of their starting values; when the form closes,
 * CloseQuestion compares the boxes against those copies, asks whether to save, validates the input
 * and then calls SaveContatto. Saving and deleting both follow the same pattern: for entries whose
 * Id parses above 200 the user may also send the change to the server, and then config\Abook.xml
 * beside the executable is loaded, changed and saved again. The keyboard handler scrolls the list
 * so the focused text box stays visible.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using StedySoft.SenseSDK;
using System.IO;
using System.Reflection;
using System.Xml;

namespace BriteLin
{
    public class FormContattoJack : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private Microsoft.WindowsCE.Forms.InputPanel KeyBoard;
        private System.Windows.Forms.MenuItem menuIndietro;
        private MenuItem menuItemElimina;
        /// <summary>
        /// Pixels the list was scrolled up to clear the input panel, so hiding the panel can scroll
        /// back by the same amount; 0 means no shift is pending.
        /// </summary>
        private int _sipOffset = 0;
        private SenseListControl senseList;
        private SenseHeaderControl senseHeader;
        private SensePanelTextboxItem senseTextboxName;
        private SensePanelTextboxItem senseTextboxNumber;
        /// <summary>
        /// Name and number as loaded when the form opened; CloseQuestion treats any difference from
        /// these as an unsaved edit.
        /// </summary>
        private string TextboxNameBK, TextboxNumberBK;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.KeyBoard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.menuIndietro = new System.Windows.Forms.MenuItem();
            this.menuItemElimina = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuIndietro);
            this.mainMenu1.MenuItems.Add(this.menuItemElimina);
            // 
            // menuIndietro
            // 
            this.menuIndietro.Text = "Indietro";
            this.menuIndietro.Click += new System.EventHandler(this.menuIndietro_Click);
            // 
            // menuItemElimina
            // 
            this.menuItemElimina.Text = "Elimina contatto";
            this.menuItemElimina.Click += new System.EventHandler(this.menuItemElimina_Click);
            // 
            // FormContattoJack
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormContattoJack";
            this.Text = "FormContattoJack";
            this.Closed += new System.EventHandler(this.FormContattoJack_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormContattoJack_Closing);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;

        public FormContattoJack()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Replaces the designer title with the shared dialog title.
            this.Text = ClassGlobalClass.DialogTitle;
            InitializeControls();

        }

        private void InitializeControls()
        {
            senseList = new SenseListControl();
            senseList.Dock = DockStyle.Fill;
            this.Controls.Add(senseList);
            
            // 
            //Sense Header
            //
            senseHeader = new SenseHeaderControl();
            senseHeader.Text = "Gestione Rubrica";
            senseHeader.Dock = DockStyle.Top;
            this.Controls.Add(senseHeader);
            //
            //Aggiungo il Divider
            SensePanelDividerItem SensePanelDivider = new SensePanelDividerItem();
            SensePanelDivider.Text = "Modifica Contatto";
            senseList.AddItem(SensePanelDivider);

            //
            // FIELD Nome Contatto
            //
            senseTextboxName = new SensePanelTextboxItem();
            senseTextboxName.LabelText = "Nome Contatto";
            // contattoJackSelected must already hold a valid index into RubricaJack before this
            // form is constructed.
            senseTextboxName.Text = ClassConnection.RubricaJack[ClassConnection.contattoJackSelected].Name;
            TextboxNameBK = senseTextboxName.Text;
            senseList.AddItem(senseTextboxName);
            //
            // FIELD Numero Contatto
            //
            senseTextboxNumber = new SensePanelTextboxItem();
            senseTextboxNumber.LabelText = "Numero Contatto";
            senseTextboxNumber.Text = ClassConnection.RubricaJack[ClassConnection.contattoJackSelected].Number;
            TextboxNumberBK = senseTextboxNumber.Text;
            senseList.AddItem(senseTextboxNumber);
            //Immediate Activation Tastiera Virtuale
            SIP.Enable(senseList.Handle);

            this.KeyBoard.EnabledChanged += new EventHandler(this.sip_EnabledChanged);
        }

        # region SIP Scrolling

        //Scrolling con SIP
        private void sip_EnabledChanged(object sender, EventArgs e)
        {
            //riporto la visuale della tastiera a 0
            if (KeyBoard.Enabled)
            {
                // With no focused item the rectangle stays empty, and the type test below is false
                // for null, so nothing scrolls.
                SenseListControl.ISenseListItem it = senseList.FocusedItem;
                Rectangle r = it == null ? Rectangle.Empty : it.ClientRectangle;
                r.Offset(0, senseList.Bounds.Top);

                if (it is SensePanelTextboxItem)
                {
                    // Example: if the visible desktop is 300 px high and the box's bottom is at
                    // 420, the offset is 120, the list scrolls by -120, and hiding the panel later
                    // scrolls it back by +120.
                    if (r.Bottom > KeyBoard.VisibleDesktop.Height)
                    {
                        _sipOffset = System.Math.Abs(KeyBoard.VisibleDesktop.Height - r.Bottom);
                        senseList.ScrollList(-_sipOffset);
                        senseList.Invalidate();
                    }
                }
            }
            else
            {
                // Undoes only a scroll that was actually made, then clears the offset so a second
                // hide does nothing.
                if (!_sipOffset.Equals(0))
                {
                    senseList.ScrollList(_sipOffset);
                    senseList.Invalidate();
                }
                _sipOffset = 0;
            }
        }
        #endregion

        private void menuIndietro_Click(object sender, EventArgs e)
        {
            // If the panel is showing, turning it off raises EnabledChanged, which restores the
            // list position before the form closes.
            KeyBoard.Enabled = false;
            this.Close();
        }

        private void menuItemElimina_Click(object sender, EventArgs e)
        {
            if (SenseMessageBoxTryCatch.MessageBox("Sei sicuro di voler eliminare questo contatto?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                int contatto = ClassConnection.contattoJackSelected;
                try
                {
                    // Only entries whose Id parses above 200 offer the server-side delete, for
                    // example "201" but not "150". A non-numeric Id makes int.Parse throw, and the
                    // empty catch skips the server step. The local XML removal below runs in every
                    // case.
                    if (int.Parse(ClassConnection.RubricaJack[contatto].Id) > 200) //se e' il jack
                    {
                        if (SenseMessageBoxTryCatch.MessageBox("Vuoi eliminarlo anche dalla tua area personale?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            //send the command to the server
                            string URI = "ids=" + ClassConnection.RubricaJack[contatto].Id;
                            string result = ClassConnection.SendCommand("delAbook", "csv", true, null, URI);
                            Cursor.Current = Cursors.Default;
                        }
                    }
                }
                catch (Exception)
                {
                }
                //aggiorno localmente l'xml
                XmlDocument doc = new XmlDocument();
                string localDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                localDir += "\\config\\Abook.xml";
                doc.Load(localDir);
                // The document's last child is taken as the element that holds one child per
                // contact.
                XmlNode list = doc.LastChild;

                int i = 0;
                bool trovato = false;
                // This starting value is replaced inside the loop. It only matters when the list
                // is empty, and then trovato stays false, so it is never removed.
                XmlNode doomedNode = list.SelectSingleNode("abook");
                // Linear search for the first child whose first attribute equals the contact's Id.
                // The loop stops on the first match; i still increments, but doomedNode keeps the
                // matching node.
                while (i < list.ChildNodes.Count && !trovato)
                {
                    doomedNode = list.ChildNodes.Item(i);
                    if (doomedNode.Attributes[0].InnerXml == ClassConnection.RubricaJack[contatto].Id)
                    {
                        trovato = true;
                    }
                    i++;
                }
                if (trovato)
                {
                    list.RemoveChild(doomedNode);
                }
                // The file is written back even when no node matched.
                doc.Save(localDir);
                //Refresh rubrica e chiudo form
                if (trovato)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // Rebuilds the in-memory list from the updated XML and sets the shared refresh
                    // flag.
                    ClassConnection.GetRubricaFromXML();
                    ClassGlobalClass.RefreshRubricaDialog = true;
                    Cursor.Current = Cursors.Default;
                    SenseMessageBoxTryCatch.MessageBox("Contatto eliminato!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                    // Resetting the copies to the current text makes CloseQuestion see no edits,
                    // so closing a deleted contact does not offer to save it.
                    TextboxNameBK = senseTextboxName.Text;
                    TextboxNumberBK = senseTextboxNumber.Text;
                    this.Close();
                }
                else{
                    SenseMessageBoxTryCatch.MessageBox("Il contatto non è stato trovato nella rubrica locale.", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                }
            }
        }

        private void FormContattoJack_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Keeps the form open when CloseQuestion returns false, that is, when a save was
            // requested but the input failed validation.
            e.Cancel = !CloseQuestion();
        }

        /// <summary>
        /// Runs only after Closing was not cancelled; it releases the list, the SIP handling and
        /// the input panel.
        /// </summary>
        private void FormContattoJack_Closed(object sender, EventArgs e)
        {
            this.senseList.Dispose();
            SIP.Disable();
            this.KeyBoard.Dispose();
        }

        private bool CloseQuestion()
        {
            // True if either field differs from its starting value. Because the non-short-circuit
            // | is used, both comparisons are always evaluated. Answering No closes without
            // saving.
            if (senseTextboxName.Text != TextboxNameBK | senseTextboxNumber.Text != TextboxNumberBK)
            {
                if (SenseMessageBoxTryCatch.MessageBox("Vuoi salvare le modifiche?",ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    if (senseTextboxName.Text == string.Empty)
                    {
                        SenseMessageBoxTryCatch.MessageBox("Il nome non può essere vuoto!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                        return false;
                    }

                    if (senseTextboxNumber.Text == string.Empty)
                    {
                        SenseMessageBoxTryCatch.MessageBox("Il numero non può essere vuoto!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                        return false;
                    }
                    // A one- or two-character number is rejected; three characters pass.
                    if (senseTextboxNumber.Text.Length < 3)
                    {
                        SenseMessageBoxTryCatch.MessageBox("Il numero deve essere superiore a 3 cifre!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                        return false;
                    }

                    SaveContatto();
                    // The list is emptied before the Closed handler disposes it.
                    senseList.Clear();
                    return true;
                }
            }
            return true;	
        }

        private void SaveContatto()
        {
            int contatto = ClassConnection.contattoJackSelected;
            // The in-memory entry is updated first, so the server request below already carries
            // the new name and number.
            ClassConnection.RubricaJack[contatto].Name = senseTextboxName.Text;
            ClassConnection.RubricaJack[contatto].Number = senseTextboxNumber.Text;

            try
            {
                // Same Id > 200 rule as for deletion. A parse or send exception is swallowed, and
                // the local XML update still runs.
                if (int.Parse(ClassConnection.RubricaJack[contatto].Id) > 200) //e' un contatto jack
                {
                    if (SenseMessageBoxTryCatch.MessageBox("Vuoi aggiornare il contatto anche sulla tua area personale?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        //send the command to the server
                        string URI = "id=" + ClassConnection.RubricaJack[contatto].Id + "&contact_name=" + Uri.EscapeDataString(ClassConnection.RubricaJack[contatto].Name) + "&contact_number=" + Uri.EscapeDataString(ClassConnection.RubricaJack[contatto].Number);
                        string result = ClassConnection.SendCommand("editAbook", "csv", true, null, URI);
                        Cursor.Current = Cursors.Default;
                    }
                }
            }
            catch (Exception){
            }

            //aggiorno localmente l'xml
            XmlDocument doc = new XmlDocument();
            string localDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            localDir += "\\config\\Abook.xml";
            doc.Load(localDir);
            XmlNode list = doc.LastChild;

            int i = 0;
            bool trovato = false;
            XmlNode doomedNode = list.SelectSingleNode("Abook");
            while (i < list.ChildNodes.Count && !trovato)
            {
                doomedNode = list.ChildNodes.Item(i);
                // Unlike deletion, which matches on Id, this search matches the first attribute
                // against the entry's XmlPos.
                if (doomedNode.Attributes[0].InnerXml == ClassConnection.RubricaJack[contatto].XmlPos)
                {
                    trovato = true;
                }
                i++;
            }
            if (trovato)
            {
                // Attributes are addressed by position: index 1 takes the name and index 2 the
                // number. If no node matched, the in-memory entry is still changed but the file
                // content is not.
                doomedNode.Attributes[1].Value = senseTextboxName.Text;
                doomedNode.Attributes[2].Value = senseTextboxNumber.Text;
            }
            doc.Save(localDir);
        }
    }
}
