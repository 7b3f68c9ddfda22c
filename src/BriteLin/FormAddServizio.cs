/*
 * Lets the user pick an available service and then fill in its account fields to add it, as a
 * two-step dialog built on one SenseSDK list control. StepDialog tracks the step. Step 1
 * (LoadServiziDisp) lists the services from ClassConnection under a search box whose filtering
 * (Ricerca) waits until typing has paused. Step 2 (LoadAddServizio) clears the same list and
 * rebuilds it as an edit form for the clicked entry, and the Aggiungi menu saves it through
 * ClassConnection.AddServizio. The form refuses to close until Exit is set, and the input-panel
 * handler scrolls the list so a focused textbox stays above the soft keyboard.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using StedySoft.SenseSDK;
using SenseListControl = StedySoft.SenseSDK.SenseListControl;


namespace BriteLin
{
    /// <summary>
    /// Summary description for FormAddServizio.
    /// </summary>
    public class FormAddServizio : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        /// <summary>
        /// Soft input panel created in InitializeComponent; its EnabledChanged event drives the
        /// scroll adjustment in sip_EnabledChanged.
        /// </summary>
        private Microsoft.WindowsCE.Forms.InputPanel KeyBoard;
        /// <summary>
        /// The single list control that both steps clear and refill, so list indexes depend on
        /// which step last loaded it.
        /// </summary>
        private SenseListControl senseList;
        private SenseHeaderControl senseHeader;
        /// <summary>
        /// Reused for every service row built in LoadServiziDisp, so afterwards it refers only to
        /// the last row added; FormServiziDisp_Closed disposes that one.
        /// </summary>
        private SensePanelItem senseItemServizioDisp;
        private SensePanelTextboxItem SearchBox;
        private SensePanelTextboxItem senseTextboxNomeServ;
        private SensePanelTextboxItem senseTextboxDato1;
        private SensePanelTextboxItem senseTextboxDato2;
        private SensePanelTextboxItem senseTextboxDato3;
        private SensePanelTextboxItem senseTextboxDato4;
        private SensePanelTextboxItem senseTextboxNomeOrig;
        private SensePanelTextboxItem senseTextboxMaxLen;
        private SensePanelTextboxItem senseTextboxDesc;

        /// <summary>
        /// Copies of the textboxes' starting text, captured in LoadAddServizio right after each
        /// textbox is created.
        /// </summary>
        private string TextboxNomeServBK;
        private string TextboxDato1BK;
        private string TextboxDato2BK;
        private string TextboxDato3BK;
        private string TextboxDato4BK;
        private ItemStatus isDisabledBK;
        private bool CheckboxChanged;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Snapshot of the service rows built on the first load (text, tag, thumbnail and source
        /// index), used to rebuild step 1 without reading the XML again.
        /// </summary>
        private ClassSenseBasePanelBK[] BackUpList = new ClassSenseBasePanelBK[1];
        /// <summary>
        /// Chooses in LoadServiziDisp between reading services from ClassConnection and rebuilding
        /// the rows from BackUpList.
        /// </summary>
        private bool FirstStart = true;
        /// <summary>
        /// 1 while the service list is shown, 2 while the add form is shown; menuIndietro_Click
        /// branches on it.
        /// </summary>
        private int StepDialog;

        /// <summary>
        /// Debounce timer for the search box: keystrokes restart it and Tempo_Tick decides when
        /// enough idle time has passed.
        /// </summary>
        private System.Windows.Forms.Timer Tempo = new System.Windows.Forms.Timer();
        private DateTime lastChange = DateTime.Now;
        private bool textChanged = false;
        /// <summary>
        /// Serialises the search-box handler and the timer tick around lastChange and textChanged.
        /// </summary>
        private object lockObject = new object();
        private bool SearchInProgress;
        /// <summary>
        /// Index into ClassConnection.ElencoServiziDisp of the clicked service, parsed back from
        /// the row's Tag.
        /// </summary>
        private int ServizioSelected;
        /// <summary>
        /// Gate read by FormServiziDisp_Closing: only the back menu on step 1 and a completed add
        /// set it, so other close requests are cancelled.
        /// </summary>
        private bool Exit = false;
        /// <summary>
        /// Pixels the list was scrolled up when the keyboard appeared, so the same amount can be
        /// scrolled back when it hides.
        /// </summary>
        private int _sipOffset = 0;

        public FormAddServizio()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must run after InitializeComponent, because LoadServiziDisp subscribes to KeyBoard,
            // which the designer code creates.
            InitializeControls();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // KeyBoard was created with the components container, so disposing the container
            // releases it as well.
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
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.KeyBoard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);

            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);

            this.menuItem1.Text = "Indietro";
            this.menuItem1.Click += new System.EventHandler(this.menuIndietro_Click);

            this.menuItem2.Text = "";
            this.menuItem2.Enabled = false;
            this.menuItem2.Click += new System.EventHandler(this.menuAggiungi_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormAddServizio";
            this.Text = "FormAddServizio";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormServiziDisp_Closing);
            this.Closed += new System.EventHandler(this.FormServiziDisp_Closed);

            this.ResumeLayout(false);

        }
        #endregion

        #region Initialization

        /// <summary>
        /// Adds the full-size list and the title header, then opens the dialog on step 1.
        /// </summary>
        private void InitializeControls()
        {
            this.senseList = new StedySoft.SenseSDK.SenseListControl();
            this.senseList.Dock = DockStyle.Fill;
            this.Controls.Add(this.senseList);
            this.senseHeader = new StedySoft.SenseSDK.SenseHeaderControl();
            this.senseHeader.Text = "Aggiunta nuovo servizio";
            this.senseHeader.Dock = DockStyle.Top;
            this.Controls.Add(this.senseHeader);

            StepDialog = 1;
            LoadServiziDisp();
        }

        #endregion
        
        #region SenseListSections Methods

        /// <summary>
        /// Builds step 1: the search box goes at list index 0 and a divider at index 1, ahead of
        /// one row per service, which is why Ricerca starts scanning at index 2.
        /// </summary>
        private void LoadServiziDisp()
        {
            Cursor.Current = Cursors.WaitCursor;
            this.senseList.Clear();

            SearchBox = new SensePanelTextboxItem();
            SearchBox.LabelText = "Cerca Servizio:";
            SearchBox.TextChanged += new System.EventHandler(this.SearchBox_TextChanged); 
            this.senseList.AddItem(SearchBox);

            SensePanelDividerItem senseDividerItem1 = new SensePanelDividerItem();
            senseDividerItem1.Text = "Seleziona servizio da aggiungere:";
            this.senseList.AddItem(senseDividerItem1);

            if (FirstStart)
            {
                BackUpList = new ClassSenseBasePanelBK[1];
                int IndexBackUp = 0;

                // Both collections are loaded here: ElencoServizi is later checked for duplicate
                // names and ElencoServiziDisp supplies these rows.
                ClassConnection.GetServiziFromXML();
                ClassConnection.GetServiziDispFromXML();

                for (int i = 0; i < ClassConnection.ElencoServiziDisp.GetUpperBound(0); i++)
                {
                    if (ClassConnection.ElencoServiziDisp[i] != null)
                    {
                        if (ClassConnection.ElencoServiziDisp[i].Name != null)
                        {
                            senseItemServizioDisp = new SensePanelItem();
                            senseItemServizioDisp.PrimaryText = ClassConnection.ElencoServiziDisp[i].Name;
                            // The row keeps its array index as a string;
                            // senseItemServizioDisp_OnClick parses it back into ServizioSelected.
                            senseItemServizioDisp.Tag = i.ToString();
                            senseItemServizioDisp.OnClick += new SensePanelItem.ClickEventHandler(this.senseItemServizioDisp_OnClick); 
                            // Icons are loaded unless the gHideImages setting is "1".
                            if (ClassConnection.gHideImages != "1")
                            {
                                string NomeFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                // The icon is looked up beside the executable by provider id; for
                                // example, Provider_id "12" gives Resources\ServiceIcons\12.png,
                                // falling back to 0.png and then to no thumbnail.
                                NomeFile = NomeFile + "\\Resources\\ServiceIcons\\" + ClassConnection.ElencoServiziDisp[i].Provider_id + ".png";
                                if (!File.Exists(NomeFile))
                                {
                                    NomeFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                    NomeFile = NomeFile + "\\Resources\\ServiceIcons\\0" + ".png";
                                    if (!File.Exists(NomeFile))
                                    {
                                        senseItemServizioDisp.Thumbnail = null;
                                    }
                                    else
                                    {
                                        senseItemServizioDisp.Thumbnail = new System.Drawing.Bitmap(NomeFile);
                                    }
                                }
                                else
                                {
                                    senseItemServizioDisp.Thumbnail = new System.Drawing.Bitmap(NomeFile);
                                }
                            }
                            this.senseList.AddItem(senseItemServizioDisp);
                            // Grows the array one slot ahead of the entry being written, so after
                            // n services it has length n+1 with a null last slot.
                            Array.Resize(ref BackUpList, IndexBackUp + 2);
                            BackUpList[IndexBackUp] = new ClassSenseBasePanelBK();
                            BackUpList[IndexBackUp].PrimaryText = senseItemServizioDisp.PrimaryText;
                            BackUpList[IndexBackUp].SecondaryText = senseItemServizioDisp.SecondaryText;
                            BackUpList[IndexBackUp].Tag = senseItemServizioDisp.Tag.ToString();
                            BackUpList[IndexBackUp].Index = senseItemServizioDisp.Index;
                            BackUpList[IndexBackUp].Thumbnail = senseItemServizioDisp.Thumbnail;
                            // Remembers the position in ElencoServiziDisp that this backup row
                            // came from.
                            BackUpList[IndexBackUp].IndexArrayElencoMessaggiJMS = i;
                            IndexBackUp++;
                        }
                    }
                }

                // Drops the spare trailing slot left by the grow-ahead resize; for example, three
                // services give length 4 with [3] null, trimmed to length 3, and no services give
                // an empty array.
                if (BackUpList[BackUpList.GetUpperBound(0)] == null)
                {
                    Array.Resize(ref BackUpList, BackUpList.GetUpperBound(0)); 
                }
            }
            else //Ho già caricato la lista ed esco dalla finestra di aggiunta/modifica. Devo resettare la lista ai valori originali ricaricandola dal backup
            {
                // Rebuilds rows only from the stored text, tag and thumbnail, with no file or XML
                // access.
                for (int i = 0; i < BackUpList.GetUpperBound(0); i++)
                {
                    senseItemServizioDisp = new SensePanelItem();

                    senseItemServizioDisp.PrimaryText = BackUpList[i].PrimaryText;
                    senseItemServizioDisp.Tag = BackUpList[i].Tag;

                    senseItemServizioDisp.OnClick += new SensePanelItem.ClickEventHandler(this.senseItemServizioDisp_OnClick); 
                    senseItemServizioDisp.Thumbnail = BackUpList[i].Thumbnail;

                    this.senseList.AddItem(senseItemServizioDisp);
                }
            }

            Cursor.Current = Cursors.Default;            
            // Registers the list with the SenseSDK SIP helper, which sip_EnabledChanged depends
            // on.
            StedySoft.SenseSDK.SIP.Enable(this.senseList.Handle);
            // Removing before adding keeps one subscription, since this runs again each time step
            // 1 or step 2 is loaded.
            KeyBoard.EnabledChanged -= new System.EventHandler(sip_EnabledChanged);
            KeyBoard.EnabledChanged += new System.EventHandler(sip_EnabledChanged);
        }

        /// <summary>
        /// Builds step 2 for ServizioSelected: an editable name, up to four data fields labelled by
        /// the service, and a read-only information block.
        /// </summary>
        private void LoadAddServizio()
        {
            this.senseList.Clear();

            // Turns the right soft key into the Aggiungi command, which stays enabled until the
            // back menu returns to step 1.
            this.menuItem2.Text = "Aggiungi";
            this.menuItem2.Enabled = true;

            SensePanelDividerItem senseDividerItem1 = new SensePanelDividerItem();
            senseDividerItem1.Text = "Aggiungi Servizio";
            this.senseList.AddItem(senseDividerItem1);

            //Nome Servizio
            this.senseTextboxNomeServ = new SensePanelTextboxItem();
            this.senseTextboxNomeServ.LabelText = "Nome Servizio";
            // The account name starts as the service name; menuAggiungi_Click rejects it if it is
            // empty or already used.
            this.senseTextboxNomeServ.Text = ClassConnection.ElencoServiziDisp[ServizioSelected].Name;
            TextboxNomeServBK = senseTextboxNomeServ.Text;
            this.senseList.AddItem(senseTextboxNomeServ);

            // True only when the selected entry is null, in which case the data fields get generic
            // labels and the information block is skipped.
            bool VisibileOption;
            //Campo Dato1
            if (ClassConnection.ElencoServiziDisp[ServizioSelected] == null) //Errore………non dovrebbe mai succedere questo caso
            {
                VisibileOption = true;
            }
            else
            {
                VisibileOption = false;
            }

            this.senseTextboxDato1 = new SensePanelTextboxItem();
            TextboxDato1BK = senseTextboxDato1.Text;
            this.senseList.AddItem(senseTextboxDato1);
            if (VisibileOption)
            {
                this.senseTextboxDato1.LabelText = "dato 1";
            }
            else
            {
                this.senseTextboxDato1.LabelText = ClassConnection.ElencoServiziDisp[ServizioSelected].P1;
                // A field whose label (P1 to P4) is empty or null is hidden, so services declare
                // how many data fields they use through these labels.
                if (this.senseTextboxDato1.LabelText == string.Empty | this.senseTextboxDato1.LabelText == null)
                {
                    this.senseTextboxDato1.Visible = false;
                }
            }

            //Campo dato2
            this.senseTextboxDato2 = new SensePanelTextboxItem();
            // The second data field is shown masked.
            this.senseTextboxDato2.PasswordChar = '*';
            TextboxDato2BK = senseTextboxDato2.Text;
            this.senseList.AddItem(senseTextboxDato2);
            if (VisibileOption)
            {
                this.senseTextboxDato2.LabelText = "dato 2";
            }
            else
            {
                this.senseTextboxDato2.LabelText = ClassConnection.ElencoServiziDisp[ServizioSelected].P2;
                if (this.senseTextboxDato2.LabelText == string.Empty | this.senseTextboxDato2.LabelText == null)
                {
                    this.senseTextboxDato2.Visible = false;
                }
            }

            //Campo dato3
            this.senseTextboxDato3 = new StedySoft.SenseSDK.SensePanelTextboxItem();
            TextboxDato3BK = senseTextboxDato3.Text;
            this.senseList.AddItem(senseTextboxDato3);
            if (VisibileOption)
            {
                this.senseTextboxDato3.LabelText = "dato 3";
            }
            else
            {
                this.senseTextboxDato3.LabelText = ClassConnection.ElencoServiziDisp[ServizioSelected].P3;
                if (this.senseTextboxDato3.LabelText == string.Empty | this.senseTextboxDato3.LabelText == null)
                {
                    this.senseTextboxDato3.Visible = false;
                }
            }

            //Campo Dato4
            this.senseTextboxDato4 = new StedySoft.SenseSDK.SensePanelTextboxItem();
            TextboxDato4BK = senseTextboxDato4.Text;
            this.senseList.AddItem(senseTextboxDato4);
            if (VisibileOption)
            {
                this.senseTextboxDato4.LabelText = "dato 4";
            }
            else
            {
                this.senseTextboxDato4.LabelText = ClassConnection.ElencoServiziDisp[ServizioSelected].P4;
                if (this.senseTextboxDato4.LabelText == string.Empty | this.senseTextboxDato4.LabelText == null)
                {
                    this.senseTextboxDato4.Visible = false;
                }
            }

            // The read-only name, maximum length and description are shown for every provider
            // except id "40".
            if (!VisibileOption & ClassConnection.ElencoServiziDisp[ServizioSelected].Provider_id != "40")
            {
                //Nome Originale servizio
                this.senseTextboxNomeOrig = new StedySoft.SenseSDK.SensePanelTextboxItem();
                this.senseTextboxNomeOrig.LabelText = "Nome Originale servizio:";
                this.senseTextboxNomeOrig.Text = ClassConnection.ElencoServiziDisp[ServizioSelected].Name;
                this.senseTextboxNomeOrig.ReadOnly = true;
                this.senseList.AddItem(senseTextboxNomeOrig);

                //Campo maxlen
                this.senseTextboxMaxLen = new StedySoft.SenseSDK.SensePanelTextboxItem();
                this.senseTextboxMaxLen.LabelText = "Lunghezza massima messaggio:";
                this.senseTextboxMaxLen.Text = ClassConnection.ElencoServiziDisp[ServizioSelected].Maxlen;
                this.senseTextboxMaxLen.ReadOnly = true;
                this.senseList.AddItem(senseTextboxMaxLen);

                //Campo descrizione
                this.senseTextboxDesc = new StedySoft.SenseSDK.SensePanelTextboxItem();
                this.senseTextboxDesc.LabelText = "Descrizione servizio:";
                this.senseTextboxDesc.Text = ClassConnection.ElencoServiziDisp[ServizioSelected].Desc;
                this.senseTextboxDesc.Multiline = true;
                this.senseTextboxDesc.WordWrap = true;
                this.senseTextboxDesc.ScrollBars = ScrollBars.Vertical;
                this.senseTextboxDesc.ReadOnly = true;
                // Makes the description box 2.1 times its default height, rounded; for example, 40
                // pixels becomes 84.
                this.senseTextboxDesc.Height = (int)Math.Round(this.senseTextboxDesc.Height * 2.1d);
                this.senseList.AddItem(senseTextboxDesc);
            }

            StedySoft.SenseSDK.SIP.Enable(this.senseList.Handle);
            KeyBoard.EnabledChanged -= new System.EventHandler(sip_EnabledChanged);
            KeyBoard.EnabledChanged += new System.EventHandler(sip_EnabledChanged);
        }

        #endregion

        #region Searchbox Methods

        /// <summary>
        /// Restarts the debounce timer and stamps the time of the last keystroke; the actual
        /// filtering happens in Tempo_Tick.
        /// </summary>
        private void SearchBox_TextChanged(object sender, EventArgs e)
        {
            lock (lockObject)
            {
                if (!Tempo.Enabled) //Se il timer non è attivo lo avvio
                {
                    // A 1 ms interval makes the timer tick as often as the message loop allows,
                    // and the two-second idle check lives in Tempo_Tick.
                    Tempo.Interval = 1;
                    Tempo.Tick += new System.EventHandler(Tempo_Tick);
                    Tempo.Enabled = true;
                }
                else //Se il timer è attivo lo riporto a 0 secondi, si ricomincia ad avviare il countdown
                {
                    Tempo.Enabled = false;
                    Tempo.Interval = 1;
                    Tempo.Tick += new System.EventHandler(Tempo_Tick);
                    Tempo.Enabled = true;
                }
                lastChange = DateTime.Now;
                textChanged = true;
            }
        }

        private void Tempo_Tick(object sender, EventArgs e)
        {
            lock (lockObject)
            {
                // Filters only once the text has been idle for more than two seconds; clearing
                // textChanged makes later ticks do nothing until the next edit. For example,
                // keystrokes at 0 s and 1.5 s trigger one search at the first tick after 3.5 s.
                if (textChanged && DateTime.Now > lastChange.AddSeconds(2))
                {
                    textChanged = false;
                    Ricerca();
                    lastChange = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Shows rows whose PrimaryText contains the search text, ignoring case, and hides the
        /// rest; empty search text shows every row.
        /// </summary>
        private void Ricerca()
        {
            string SearchValue;

            try
            {
                // If the search box can't be read (for example after the list was cleared), the
                // search is abandoned.
                SearchValue = SearchBox.Text;
            }
            catch
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;

            // Index 0 is the search box and index 1 the divider, so scanning starts at 2.
            int i = 2; //Viene saltato il primo oggetto ch'è la textbox
            SensePanelItem sensePanelItem1 = new SensePanelItem();

            while (i < this.senseList.Count)
            {
                try
                {
                    // Items that aren't SensePanelItem make the cast throw, and the empty catch
                    // leaves them untouched.
                    sensePanelItem1 = (SensePanelItem)this.senseList[i];
                    if (sensePanelItem1.PrimaryText.ToUpper().Contains(SearchValue.ToUpper()) | SearchValue == string.Empty)
                    {
                        this.senseList[i].Visible = true;
                    }
                    else
                    {
                        this.senseList[i].Visible = false;
                    }
                }
                catch
                {
                }
                i++;
            }
            // Moves the caret back to the end of the search text after filtering.
            SearchBox.SelectionStart = SearchBox.Text.Length; 
            Cursor.Current = Cursors.Default;
        }

        #endregion

        #region Contact List Click Event

        /// <summary>
        /// Moves to step 2 for the clicked service, using the index stored in its Tag.
        /// </summary>
        private void senseItemServizioDisp_OnClick(object Sender)
        {
            StepDialog = 2;
            SensePanelItem Item = Sender as SensePanelItem;
            ServizioSelected = int.Parse(Item.Tag.ToString());
            LoadAddServizio();
        }

        #endregion

        /// <summary>
        /// On step 1 the back key closes the form; on step 2 it rebuilds the service list and hides
        /// the Aggiungi command again.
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
                StepDialog = 1;
                LoadServiziDisp();
                this.menuItem2.Text = "";
                this.menuItem2.Enabled = false;
            }
        }

        /// <summary>
        /// Adds the service only after three checks: the name is non-empty, the user confirms, and
        /// no existing service already has this Account_name (exact, case-sensitive match).
        /// </summary>
        private void menuAggiungi_Click(object sender, System.EventArgs e)
        {
            if (senseTextboxNomeServ.Text == string.Empty | senseTextboxNomeServ.Text == null)
            {
                SenseMessageBoxTryCatch.MessageBox("Il nome del servizio non può essere nullo!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
            }
            else 
            {
                if (SenseMessageBoxTryCatch.MessageBox("Si è sicuri di voler aggiungere questo servizio?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }

                //Controllo che il nome non sia già esistente in altri servizi
                foreach(ClassServizio i in ClassConnection.ElencoServizi)
                {
                    if(i != null)
                    {
                        if(i.Account_name == senseTextboxNomeServ.Text)
                        {
                            SenseMessageBoxTryCatch.MessageBox("Esiste già un servizio con questo nome!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
                            return;
                        }
                    }
                }

                // The new record takes the provider id as Service_id, and the text of all four
                // data fields, including hidden ones.
                ClassServizio ElemntAdd = new ClassServizio();
                ElemntAdd.Service_id = ClassConnection.ElencoServiziDisp[ServizioSelected].Provider_id;
                ElemntAdd.Account_name = senseTextboxNomeServ.Text;
                ElemntAdd.Data1 = this.senseTextboxDato1.Text;
                ElemntAdd.Data2 = this.senseTextboxDato2.Text; 
                ElemntAdd.Data3 = this.senseTextboxDato3.Text;
                ElemntAdd.Data4 = this.senseTextboxDato4.Text;

                ClassConnection.AddServizio(ElemntAdd);
                Exit = true;
                // Flag for other code to reload its service list after this form closes.
                ClassGlobalClass.RefreshServiziDialog = true;
                this.Close();
            }
        }

        /// <summary>
        /// Cancels any close not started through Exit; otherwise it scrolls to the top and empties
        /// the list before the form goes away.
        /// </summary>
        private void FormServiziDisp_Closing(object sender, CancelEventArgs e)
        {
            if (Exit == false)
            {
                e.Cancel = true;
            }
            else
            {
                this.senseList.ScrollIntoView(this.senseList[0]);
                this.senseList.Clear();
            }
        }

        /// <summary>
        /// Disposes the controls this form created in code, plus the input panel and the search
        /// timer.
        /// </summary>
        private void FormServiziDisp_Closed(object sender, EventArgs e)
        {
            this.senseList.Dispose();
            if (this.senseHeader != null) 
            {
                this.senseHeader.Dispose();
            }
            if (this.senseItemServizioDisp != null) 
            {
                this.senseItemServizioDisp.Dispose();
            }
            this.KeyBoard.Dispose();
            this.Tempo.Dispose();
        }

        /// <summary>
        /// When the keyboard shows, checks whether the focused textbox's bottom edge (list-relative
        /// bounds shifted by the list's top) falls below the visible desktop, and scrolls up by the
        /// overlap; for example, bottom 500 and visible height 320 scroll the list 180 pixels up,
        /// and those 180 are scrolled back when the keyboard hides.
        /// </summary>
        private void sip_EnabledChanged(object sender, EventArgs e)
        {
            //requires the SenseListControl to have been registered with the SIP via the "SIP" class.

            if (KeyBoard.Enabled)
            {
                SenseListControl.ISenseListItem edit = senseList.FocusedItem;
                // With no focused item the empty rectangle gives a bottom near the list top, so no
                // scrolling happens.
                Rectangle rect = edit == null ? Rectangle.Empty : edit.ClientRectangle;
                rect.Offset(0, this.senseList.Bounds.Top);
                if (edit is SensePanelTextboxItem)
                {
                    if (rect.Bottom > KeyBoard.VisibleDesktop.Height)
                    {
                        _sipOffset = Math.Abs(KeyBoard.VisibleDesktop.Height - rect.Bottom);
                        senseList.ScrollList(-_sipOffset);
                        this.senseList.Invalidate();
                    }
                }
            }
            else
            {
                if (!_sipOffset.Equals(0))
                {
                    senseList.ScrollList(_sipOffset);
                    this.senseList.Invalidate();
                }
                // Reset so that a later hide without a matching show doesn't scroll the list
                // again.
                _sipOffset = 0;
            } 
        }
    }
}
