/*
 * Shows the user's services in a list on a form and lets the user add one, open one, or download
 * services. InitializeControls builds a header and a list: a fixed first entry for adding a
 * service, then one entry per loaded service, with the entry's array index kept in its Tag. Adding
 * or opening a service runs a modal dialog. When the shared flag
 * ClassGlobalClass.RefreshServiziDialog is true after the dialog returns, the whole list is
 * rebuilt; otherwise the opened item is updated in place. The two download menu commands turn the
 * returned string into a message and rebuild the list on success.
 */
using System.Drawing;
using System.Windows.Forms;
using StedySoft.SenseSDK;

namespace BriteLin
{
    public class FormImpoServizi : System.Windows.Forms.Form
    {
        /// <summary>
        /// Filled by InitializeControls and created anew after an add, after a refresh request, or
        /// after a successful download.
        /// </summary>
        private SenseListControl senseList;
        /// <summary>
        /// Header with the fixed section title, recreated together with the list on each rebuild.
        /// </summary>
        SenseHeaderControl senseHeader;
        SensePanelButtonItem senseAddServizio;
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        /// <summary>
        /// This menu entry does the same as the first list entry, since both call AddServizio.
        /// </summary>
        private MenuItem menuItemAggiungiServizio;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public FormImpoServizi()
	{
        Cursor.Current = Cursors.WaitCursor;
	//
	// Required for Windows Form Designer support
	//
        InitializeComponent();
        // The title from ClassGlobalClass.DialogTitle replaces the designer's placeholder text,
        // and the wait cursor stays on while InitializeControls loads the services from XML.
        this.Text = ClassGlobalClass.DialogTitle;
        InitializeControls();
        Cursor.Current = Cursors.Default;
	}

        /// <summary>
        /// Each call creates a new list and header and adds them to Controls, so the rebuild paths
        /// dispose the old pair before calling it again.
        /// </summary>
        private void InitializeControls()
        {
            this.senseList = new SenseListControl();
            this.senseList.Dock = DockStyle.Fill;
            Controls.Add(this.senseList);

            this.senseHeader = new SenseHeaderControl();
            this.senseHeader.Text = "Gestione Servizi";
            this.senseHeader.Dock = DockStyle.Top;
            Controls.Add(this.senseHeader);

            SensePanelItem newServizi = new SensePanelItem();
            newServizi.PrimaryText = "Aggiungi nuovo servizio";
            // Picks the bitmap by screen class: the vga resource when IsVga is true, otherwise the
            // qvga one.
            newServizi.Thumbnail = ClassGlobalClass.GetBitmapFromResoucesPath(ClassGlobalClass.IsVga() ? "vga_NewSMS" : "qvga_NewSMS");
            newServizi.OnClick += new SensePanelItem.ClickEventHandler(AddServizio_OnClick);
            this.senseList.AddItem(newServizi);
            
            // Both service lists are reloaded from XML on every build, so a rebuild shows whatever
            // the dialogs or downloads have saved.
            ClassConnection.GetServiziFromXML();
            ClassConnection.GetServiziDispFromXML();
            // Walks ElencoServizi up to the first null slot. Entries with a null Account_name are
            // skipped but still use up an index, so item indices follow array positions, not
            // display positions.
            for (int i = 0; ClassConnection.ElencoServizi[i] != null; i++)
            {
                if (ClassConnection.ElencoServizi[i].Account_name != null)
                {
                    SensePanelItem item = new SensePanelItem();
                    item.PrimaryText = ClassConnection.ElencoServizi[i].Account_name;
                    if (ClassConnection.ElencoServizi[i].IsDisabled == "1")
                    {
                        item.SecondaryText = "Disabilitato";
                    }
                    // The array position is stored as text and parsed back by itm_OnClick; for
                    // example, the entry at ElencoServizi[3] gets Tag "3".
                    item.Tag = i.ToString();
                    item.Index = i;
                    item.OnClick += new SensePanelItem.ClickEventHandler(itm_OnClick);

                    // A gHideImages value of "1" leaves every service item without a thumbnail.
                    if (ClassConnection.gHideImages != "1")
                    {
                        string path = System.IO.Path.GetDirectoryName(
                                 System.Reflection.Assembly.GetExecutingAssembly().Location);
                        // For a Service_id of 12 this looks for Resources\ServiceIcons\12.png in
                        // the executable's folder. If that file is missing it falls back to 0.png,
                        // and if neither exists the item gets no thumbnail.
                        path = path + "\\Resources\\ServiceIcons\\" + ClassConnection.ElencoServizi[i].Service_id + ".png";
                        if (!System.IO.File.Exists(path))
                        {
                            path = System.IO.Path.GetDirectoryName(
                                 System.Reflection.Assembly.GetExecutingAssembly().Location);
                            path = path + "\\Resources\\ServiceIcons\\0.png";
                            if (!System.IO.File.Exists(path))
                            {
                                item.Thumbnail = null;
                            }
                            else
                            {
                                item.Thumbnail = new Bitmap(path);
                            }
                        }
                        else
                        {
                            item.Thumbnail = new Bitmap(path);
                        }

                    }
                    this.senseList.AddItem(item);
                }
            }
        }

        private void AddServizio_OnClick(object Sender)
        {
            AddServizio();
        }

        private void menuItemAggiungiServizio_Click(object sender, System.EventArgs e)
        {
            AddServizio(); 
        }

        /// <summary>
        /// The refresh flag and the pending new service are cleared before the add dialog opens, so
        /// a stale true value left from earlier does not trigger a rebuild.
        /// </summary>
        private void AddServizio()
        {
            ClassGlobalClass.RefreshServiziDialog = false;
            ClassGlobalClass.NewServizio = null;
            FormAddServizio FormAddServizi = new FormAddServizio();
            WinCE.Dialogs.ShowDialog(FormAddServizi, this);
            FormAddServizi.Dispose();

            if (ClassGlobalClass.RefreshServiziDialog == true)
            {
                // The old list and header are disposed and InitializeControls creates new ones.
                // The flag is then reset so the next dialog starts with false.
                this.senseList.Clear();
                this.senseList.Dispose();
                this.senseHeader.Dispose();
                this.senseList.Update();
                this.InitializeControls();
                this.senseList.Update();
                ClassGlobalClass.RefreshServiziDialog = false;
                this.Text = ClassGlobalClass.DialogTitle;
            }
        }

        /// <summary>
        /// Opens the detail dialog for the clicked entry, first setting
        /// ClassConnection.servizioSelected to the array index parsed from the item's Tag.
        /// </summary>
        private void itm_OnClick(object Sender)
        {
            SensePanelItem pi = Sender as SensePanelItem;
            ClassConnection.servizioSelected = int.Parse(pi.Tag.ToString());
            FormServizio FormServizi = new FormServizio();
            WinCE.Dialogs.ShowDialog(FormServizi, this);
            FormServizi.Dispose();
            if (ClassGlobalClass.RefreshServiziDialog == true)
            {
                this.senseList.Clear();
                this.senseList.Dispose();
                this.senseHeader.Dispose();
                this.senseList.Update();
                this.InitializeControls();
                this.senseList.Update();
                ClassGlobalClass.RefreshServiziDialog = false;
                this.Text = ClassGlobalClass.DialogTitle;
            }
            else
            {
                // With no rebuild, only the clicked item is patched. An empty name shows a
                // placeholder, a changed name is copied over, and the secondary text is set to the
                // disabled label or cleared.
                if (ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Account_name == "")
                {
                    pi.PrimaryText = "Nessun nome associato al servizio";
                }
                else
                {
                    if (ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Account_name != pi.PrimaryText)
                    {
                        pi.PrimaryText = ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Account_name;
                    }
                }
                if (ClassConnection.ElencoServizi[ClassConnection.servizioSelected].IsDisabled == "1")
                {
                    pi.SecondaryText = "Disabilitato";
                }
                else
                {
                    pi.SecondaryText = "";
                }
            }
        }
   
        private void menuIndietro_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The response is matched exactly: "error\t1\n" means wrong user data, "Errore
        /// connessione" means no network, an empty string means bad data, and any other value
        /// counts as success.
        /// </summary>
        private void menuDownloadServ_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            string response = ClassConnection.DownloadServizi();
            Cursor.Current = Cursors.Default;
            if (response == "error\t1\n")
            {
                SenseMessageBoxTryCatch.MessageBox("Dati utente errati!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
            else if (response == "Errore connessione")
            {
                SenseMessageBoxTryCatch.MessageBox("Connessione alla rete non disponibile!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
            else if (response == string.Empty)
            {
                SenseMessageBoxTryCatch.MessageBox("Errore nei dati.", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
            else
            {
                // On success the list is rebuilt, which reloads the XML files.
                this.senseList.Clear();
                this.senseList.Dispose();
                this.senseHeader.Dispose();
                this.senseList.Update();
                this.InitializeControls();
                this.senseList.Update();
                SenseMessageBoxTryCatch.MessageBox("I tuoi servizi sono stati scaricati correttamente!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Follows the same flow as menuDownloadServ_Click for the available services. Success also
        /// rebuilds the list, since InitializeControls reloads both XML files.
        /// </summary>
        private void menuDownloadServDisp_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            string response = ClassConnection.DownloadServiziDisp();
            Cursor.Current = Cursors.Default;
            if (response == "error\t1\n")
            {
                SenseMessageBoxTryCatch.MessageBox("Dati utente errati!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
            else if (response == "Errore connessione")
            {
                SenseMessageBoxTryCatch.MessageBox("Connessione alla rete non disponibile!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
            else if (response == string.Empty)
            {
                SenseMessageBoxTryCatch.MessageBox("Errore nei dati", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
            else
            {
                this.senseList.Clear();
                this.senseList.Dispose();
                this.senseHeader.Dispose();
                this.senseList.Update();
                this.InitializeControls();
                this.senseList.Update();
                SenseMessageBoxTryCatch.MessageBox("Servizi Disponibili scaricati correttamente!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
        }


        private void FormImpoServizi_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The first entry always exists because InitializeControls adds the add-service item
            // first. The list is scrolled back to it and then emptied before the form goes away.
            this.senseList.ScrollIntoView(senseList[0]);
            this.senseList.Clear();
        }

        private void FormImpoServizi_Closed(object sender, System.EventArgs e)
        {
            // Runs after Closing has cleared the list.
            this.senseList.Dispose();
        }
  
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is released here; the list created in code is disposed
            // by the Closed handler.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemAggiungiServizio = new System.Windows.Forms.MenuItem();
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
            this.menuItem2.MenuItems.Add(this.menuItemAggiungiServizio);
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.MenuItems.Add(this.menuItem4);
            this.menuItem2.Text = "Menu";
            // 
            // menuItemAggiungiServizio
            // 
            this.menuItemAggiungiServizio.Text = "Aggiungi nuovo servizio";
            this.menuItemAggiungiServizio.Click += new System.EventHandler(this.menuItemAggiungiServizio_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "Scarica i miei Servizi";
            this.menuItem3.Click += new System.EventHandler(this.menuDownloadServ_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "Scarica Servizi Disponibili";
            this.menuItem4.Click += new System.EventHandler(this.menuDownloadServDisp_Click);
            // 
            // FormImpoServizi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormImpoServizi";
            this.Text = "FormImpoServizi";
            this.Closed += new System.EventHandler(this.FormImpoServizi_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormImpoServizi_Closing);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
