/*
 * Shows and edits one configured messaging service: the entry of ClassConnection.ElencoServizi at
 * index ClassConnection.servizioSelected, laid out as a touch list of labelled text boxes and a
 * checkbox. The constructor builds the controls from that entry and from ElencoServiziDisp, and
 * stores each starting value in a backup field. When the form closes, CloseQuestion compares the
 * controls with those backups and, if the user confirms, SaveServizio writes the in-memory entry,
 * an optional remote editService command and the matching node in config\Services.xml. Deleting
 * removes that node instead, reloads the service list and sets ServizioDeleted so the close no
 * longer asks to save.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.IO;
using StedySoft.SenseSDK;

namespace BriteLin
{
	/// <summary>
	/// Form per la modifica di un servizio
	/// </summary>
	public class FormServizio : System.Windows.Forms.Form
	{
		/// <summary>
		/// Controls built in code by InitializeControls. senseTextboxNomeOrig is created only for
		/// services found in ElencoServiziDisp, and senseTextboxMaxLen and senseTextboxDesc only on
		/// the paths that add them, so these can stay null.
		/// </summary>
		private SenseListControl senseList;
		private SenseHeaderControl senseHeader;
		private SensePanelCheckboxItem senseCheckIsdisabled;
		private SensePanelTextboxItem senseTextboxNomeServ;
		private SensePanelTextboxItem senseTextboxDato1;
		private SensePanelTextboxItem senseTextboxDato2;
		private SensePanelTextboxItem senseTextboxDato3;
		private SensePanelTextboxItem senseTextboxDato4;
		private SensePanelTextboxItem senseTextboxNomeOrig;
		private SensePanelTextboxItem senseTextboxMaxLen;
		private SensePanelTextboxItem senseTextboxDesc;

		/// <summary>
		/// Text values captured when the form opens. CloseQuestion compares the current text boxes
		/// against them to decide whether to offer a save.
		/// </summary>
		private string TextboxNomeServBK;
		private string TextboxDato1BK;
		private string TextboxDato2BK;
		private string TextboxDato3BK;
		private string TextboxDato4BK;
		/// <summary>
		/// Starting checkbox state. Unchecked stands for IsDisabled "1" and Checked for any other
		/// value, so this also decides whether the edit boxes start disabled.
		/// </summary>
		private ItemStatus isDisabledBK;
		/// <summary>
		/// True while the checkbox differs from its starting state. Toggling it back resets it to
		/// false, so a double toggle does not count as a change.
		/// </summary>
		private bool CheckboxChanged;
		/// <summary>
		/// Set only after a successful delete, so the Closing handler skips the save prompt for a
		/// service that no longer exists.
		/// </summary>
		private bool ServizioDeleted;

		private MainMenu mainMenu1;
		private MenuItem menuItem1;
		private MenuItem menuItemElimina;
		/// <summary>
		/// Soft input panel. Its EnabledChanged event drives the list scrolling in
		/// sip_EnabledChanged.
		/// </summary>
		private Microsoft.WindowsCE.Forms.InputPanel KeyBoard;					// sip
		/// <summary>
		/// Pixels the list was scrolled up when the input panel opened, kept so the same amount can
		/// be scrolled back when it closes. It is zero when no scroll was applied.
		/// </summary>
		private int _sipOffset = 0;
		
		/// <summary>
		///	Costruitore
		/// </summary>
		public FormServizio()
		{
			// InitializeComponent must run first, because InitializeControls uses menuItemElimina
			// and KeyBoard, which are created there.
			InitializeComponent();
			this.Text = ClassGlobalClass.DialogTitle;
			InitializeControls();
		}

		//****************************************************************************
		// Come da nome, inizializzazione controlli e centratura sul display
		//****************************************************************************
		private void InitializeControls()
		{
			// initialize the main list
			senseList = new SenseListControl();
			// The list fills the client area. The header is added after it with DockStyle.Top, so
			// the header takes the top strip and the list fills what is left below it.
			senseList.Dock = DockStyle.Fill;
			Controls.Add(senseList);

			//check di Jack servizio predefinito? non si puo' eliminare
			if (ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Service_id == "40" | ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Service_id == "1000")
			{
				// The entries with Service_id "40" and "1000" get their own fixed descriptions
				// further down, and the delete menu is greyed out for both.
				menuItemElimina.Enabled = false;
			}
			
			// initialize and add the header
			senseHeader = new SenseHeaderControl();
			senseHeader.Text = "Gestione Servizi";
			senseHeader.Dock = DockStyle.Top;
			Controls.Add(senseHeader);

			// section header
			SensePanelDividerItem itemSection1 = new SensePanelDividerItem();
			itemSection1.Text = "Modifica Servizio";
			senseList.AddItem(itemSection1);

			// senseCheckIsdisabled
			senseCheckIsdisabled = new SensePanelCheckboxItem();
			senseCheckIsdisabled.PrimaryText = "Disabilita Servizio";
			// The checkbox is inverted relative to the stored flag. For example, IsDisabled "1"
			// shows Unchecked and "" shows Checked, and SaveServizio maps Unchecked back to "1".
			if (ClassConnection.ElencoServizi[ClassConnection.servizioSelected].IsDisabled == "1")
			{
				senseCheckIsdisabled.Status = ItemStatus.Unchecked;
				isDisabledBK = ItemStatus.Unchecked;
			}
			else
			{
				senseCheckIsdisabled.Status = ItemStatus.Checked;
				isDisabledBK = ItemStatus.Checked;
			}
			senseCheckIsdisabled.OnStatusChanged += new StedySoft.SenseSDK.SensePanelCheckboxItem.StatusEventHandler(senseCheckIsdisabled_OnStatusChanged);
			senseList.AddItem(senseCheckIsdisabled);
			//check Jack servizio predefinito? non si puo' disabilitare
			if (ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Service_id == "40")
			{
				// For id "40" the checkbox stays visible but cannot be toggled. Id "1000" can
				// still be toggled.
				senseCheckIsdisabled.Enabled = false;
			}

			// senseTextboxNomeServ
			senseTextboxNomeServ = new SensePanelTextboxItem();
			senseTextboxNomeServ.LabelText = "Nome Servizio";
			senseTextboxNomeServ.Text = ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Account_name;
			TextboxNomeServBK = senseTextboxNomeServ.Text; //salvo dato vecchio
			senseList.AddItem(senseTextboxNomeServ);
			
			// senseTextboxDato1
			int i = System.Int32.Parse(ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Service_id);
			bool inexistent;
			// A null slot means the service has no catalogue entry. Each data box then gets a
			// generic label such as "dato 1" and stays visible.
			if (ClassConnection.ElencoServiziDisp[i] == null)
			{
				inexistent = true;
			}
			else
			{
				inexistent = false;
			}
			senseTextboxDato1 = new SensePanelTextboxItem();
			senseTextboxDato1.Text = ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Data1Decode;
			TextboxDato1BK = senseTextboxDato1.Text; //salvo dato vecchio
			senseList.AddItem(senseTextboxDato1);
			if (inexistent)
			{
				senseTextboxDato1.LabelText = "dato 1";
			}
			else
			{
				senseTextboxDato1.LabelText = ClassConnection.ElencoServiziDisp[i].P1;
				// An empty or null parameter label in the catalogue hides the box, so only the
				// fields the service defines are shown.
				if (senseTextboxDato1.LabelText == string.Empty || senseTextboxDato1.LabelText == null) 
				{
					//se e' vuoto nascondo
					senseTextboxDato1.Visible = false;
				}
			}

			// senseTextboxDato2
			senseTextboxDato2 = new SensePanelTextboxItem();
			senseTextboxDato2.Text = ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Data2Decode;
			// The second data field is masked on screen; its real text is still what gets compared
			// and saved.
			senseTextboxDato2.PasswordChar = '*';
			TextboxDato2BK = senseTextboxDato2.Text; //salvo dato vecchio
			senseList.AddItem(senseTextboxDato2);
			if (inexistent)
			{
				senseTextboxDato2.LabelText = "dato 2";
			}
			else
			{
				senseTextboxDato2.LabelText = ClassConnection.ElencoServiziDisp[i].P2;
				if (senseTextboxDato2.LabelText == string.Empty || senseTextboxDato2.LabelText == null) 
				{
					//se e' vuoto nascondo
					senseTextboxDato2.Visible = false;
				}
			}

			// senseTextboxDato3
			senseTextboxDato3 = new SensePanelTextboxItem();
			senseTextboxDato3.Text = ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Data3Decode;
			TextboxDato3BK = senseTextboxDato3.Text; //salvo dato vecchio
			senseList.AddItem(senseTextboxDato3);
			if (inexistent)
			{
				senseTextboxDato3.LabelText = "dato 3";
			}
			else
			{
				senseTextboxDato3.LabelText = ClassConnection.ElencoServiziDisp[i].P3;
				if (senseTextboxDato3.LabelText == string.Empty || senseTextboxDato3.LabelText == null) 
				{
					//se e' vuoto nascondo
					senseTextboxDato3.Visible = false;
				}
			}

			// senseTextboxDato4
			senseTextboxDato4 = new SensePanelTextboxItem();
			senseTextboxDato4.Text = ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Data4Decode;
			TextboxDato4BK = senseTextboxDato4.Text; //salvo dato vecchio
			senseList.AddItem(senseTextboxDato4);
			if (inexistent)
			{
				senseTextboxDato4.LabelText = "dato 4";
			}
			else
			{
				senseTextboxDato4.LabelText = ClassConnection.ElencoServiziDisp[i].P4;
				if (senseTextboxDato4.LabelText == string.Empty || senseTextboxDato4.LabelText == null) 
				{
					//se e' vuoto nascondo
					senseTextboxDato4.Visible = false;
				}
			}

			//info servizio se esiste nell'elenco disponibili
			if (!inexistent && ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Service_id != "40")
			{
				// section header
				SensePanelDividerItem itemSection2 = new SensePanelDividerItem();
				itemSection2.Text = "Descrizione Servizio";
				senseList.AddItem(itemSection2);

				// senseTextboxNomeOrig
				senseTextboxNomeOrig = new SensePanelTextboxItem();
				senseTextboxNomeOrig.LabelText = "Nome Originale servizio:";
				senseTextboxNomeOrig.Text = ClassConnection.ElencoServiziDisp[i].Name;
				senseTextboxNomeOrig.ReadOnly = true;
				senseList.AddItem(senseTextboxNomeOrig);

				// senseTextboxMaxLen
				senseTextboxMaxLen = new SensePanelTextboxItem();
				senseTextboxMaxLen.LabelText = "Lunghezza massima messaggio:";
				senseTextboxMaxLen.Text = ClassConnection.ElencoServiziDisp[i].Maxlen;
				senseTextboxMaxLen.ReadOnly = true;
				senseList.AddItem(senseTextboxMaxLen);

				// senseTextboxDesc
				senseTextboxDesc = new SensePanelTextboxItem();
				senseTextboxDesc.LabelText = "Descrizione servizio:";
				senseTextboxDesc.Text = ClassConnection.ElencoServiziDisp[i].Desc;
				senseTextboxDesc.Multiline = true;
				senseTextboxDesc.WordWrap = true;
				senseTextboxDesc.ScrollBars = ScrollBars.Vertical;
				senseTextboxDesc.ReadOnly = true;
				// The description box is made about twice as tall. For example, a height of 40
				// becomes Math.Round(84.0) = 84.
				senseTextboxDesc.Height = (int)Math.Round(senseTextboxDesc.Height * 2.1);
				senseList.AddItem(senseTextboxDesc);

			}
			else if (ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Service_id == "40")
			{
				//Jack predefinito

				// senseTextboxMaxLen
				senseTextboxMaxLen = new SensePanelTextboxItem();
				senseTextboxMaxLen.LabelText = "Lunghezza massima messaggio:";
				senseTextboxMaxLen.Text = "8000";
				senseTextboxMaxLen.ReadOnly = true;
				senseList.AddItem(senseTextboxMaxLen);

				// senseTextboxDesc
				senseTextboxDesc = new SensePanelTextboxItem();
				senseTextboxDesc.LabelText = "Descrizione servizio:";
				senseTextboxDesc.Text = "Invia messaggi gratuiti ad utenti di BriteLin.";
				senseTextboxDesc.Multiline = true;
				senseTextboxDesc.WordWrap = true;
				senseTextboxDesc.ScrollBars = ScrollBars.Vertical;
				senseTextboxDesc.ReadOnly = true;
				senseTextboxDesc.Height = (int)Math.Round(senseTextboxDesc.Height * 2.1);
				senseList.AddItem(senseTextboxDesc);

				// For this built-in entry, all four data boxes are hidden and the name is
				// read-only. Only the disable checkbox can change, and that one is itself disabled
				// for "40".
				senseTextboxDato1.Visible = false;
				senseTextboxDato2.Visible = false;
				senseTextboxDato3.Visible = false;
				senseTextboxDato4.Visible = false;
				senseTextboxNomeServ.ReadOnly = true;
			
			}
			else if (ClassConnection.ElencoServizi[ClassConnection.servizioSelected].Service_id == "1000")
			{
				//Jack SVUOTA predefinito

				// senseTextboxMaxLen
				senseTextboxMaxLen = new SensePanelTextboxItem();
				senseTextboxMaxLen.LabelText = "Lunghezza massima messaggio:";
				senseTextboxMaxLen.Text = "360";
				senseTextboxMaxLen.ReadOnly = true;
				senseList.AddItem(senseTextboxMaxLen);

				// senseTextboxDesc
				senseTextboxDesc = new SensePanelTextboxItem();
				senseTextboxDesc.LabelText = "Descrizione servizio:";
				senseTextboxDesc.Text = "Permette di inviare normali SMS utilizzando la SIM del telefono";
				senseTextboxDesc.Multiline = true;
				senseTextboxDesc.WordWrap = true;
				senseTextboxDesc.ScrollBars = ScrollBars.Vertical;
				senseTextboxDesc.ReadOnly = true;
				senseTextboxDesc.Height = (int)Math.Round(senseTextboxDesc.Height * 2.1);
				senseList.AddItem(senseTextboxDesc);

				// The same lock-down as for "40": data boxes hidden and name read-only. Here the
				// checkbox stays enabled, so disabling is the only edit possible.
				senseTextboxDato1.Visible = false;
				senseTextboxDato2.Visible = false;
				senseTextboxDato3.Visible = false;
				senseTextboxDato4.Visible = false;
				senseTextboxNomeServ.ReadOnly = true;
			}

			// abilitazione edit se il servizio non e' disabilitato
			if (isDisabledBK == ItemStatus.Unchecked)
			{
				senseTextboxNomeServ.Enabled = false;
				senseTextboxDato1.Enabled = false;
				senseTextboxDato2.Enabled = false;
				senseTextboxDato3.Enabled = false;
				senseTextboxDato4.Enabled = false;
			}

			// The handler is attached last, after all items exist, so sip_EnabledChanged can read
			// senseList.FocusedItem.
			SIP.Enable(senseList.Handle);
			KeyBoard.EnabledChanged += new EventHandler(sip_EnabledChanged);
		}

		private void sip_EnabledChanged(object sender, EventArgs e)
		{
			// When the panel opens, the focused item's rectangle is moved into form coordinates by
			// adding the list's top. If it then extends below the area the panel leaves visible,
			// the list is scrolled up by the overlap. For example, with Bottom 400 and
			// VisibleDesktop.Height 300, _sipOffset becomes 100 and the list scrolls by -100.
			if (KeyBoard.Enabled)
			{
				SenseListControl.ISenseListItem item = senseList.FocusedItem;
				// With no focused item the empty rectangle is used. It fails the textbox test
				// below, so no scroll happens.
				Rectangle r = item == null ? Rectangle.Empty : item.ClientRectangle;
				r.Offset(0, senseList.Bounds.Top);

				if (item is SensePanelTextboxItem)
				{
					if (r.Bottom > KeyBoard.VisibleDesktop.Height)
					{
						_sipOffset = Math.Abs(KeyBoard.VisibleDesktop.Height - r.Bottom);

						senseList.ScrollList(-_sipOffset);
						senseList.Invalidate();
					}
				}
			}
			else
			{
				// When the panel closes, the recorded offset is scrolled back and then cleared, so
				// repeated open/close cycles do not drift the list.
				if (!_sipOffset.Equals(0))
				{
					senseList.ScrollList(_sipOffset);
					senseList.Invalidate();
				}

				_sipOffset = 0;
			}
		}


		/// <summary>
		///	Checkbox modificata
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="Status"></param>
		private void senseCheckIsdisabled_OnStatusChanged(object Sender, ItemStatus Status)
		{
			// Comparing with the starting state rather than just flagging any event means the
			// checkbox only counts as changed when it currently differs.
			if (Status != isDisabledBK)
			{
				this.CheckboxChanged = true;
			}
			else
			{
				this.CheckboxChanged = false;
			}
			// The same Unchecked-means-disabled mapping as at startup: the name and data boxes are
			// locked while the service is marked disabled.
			if (Status == ItemStatus.Unchecked)
			{
				senseTextboxNomeServ.Enabled = false;
				senseTextboxDato1.Enabled = false;
				senseTextboxDato2.Enabled = false;
				senseTextboxDato3.Enabled = false;
				senseTextboxDato4.Enabled = false;
			}
			else
			{
				senseTextboxNomeServ.Enabled = true;
				senseTextboxDato1.Enabled = true;
				senseTextboxDato2.Enabled = true;
				senseTextboxDato3.Enabled = true;
				senseTextboxDato4.Enabled = true;
			}
		}

		/// <summary>
		///	evento pulsante indietro
		/// </summary>
		private void menuIndietro_Click(object sender, System.EventArgs e)
		{
			// The input panel is hidden before closing. Its EnabledChanged event runs
			// sip_EnabledChanged, which undoes any scroll while the list still exists.
			KeyBoard.Enabled = false;
			this.Close();
		}

		//evento elimina
		private void menuItemElimina_Click(object sender, EventArgs e)
		{
			// The local delete runs only on Yes. A second, optional prompt also deletes the
			// service remotely.
			if (SenseMessageBoxTryCatch.MessageBox("Sei sicuro di voler eliminare questo servizio?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
			{

				//recupero selezionato
				int xmlsel = ClassConnection.servizioSelected;

				string s_param, s_result;
				try
				{
					// The remote deletion is offered only when Account_id parses to a number above
					// 200. A parse failure or a failure in SendCommand is swallowed by the empty
					// catch, so the local removal below still runs.
					if (int.Parse(ClassConnection.ElencoServizi[xmlsel].Account_id) > 200)
					{
						if (SenseMessageBoxTryCatch.MessageBox("Vuoi eliminarlo anche dalla tua area personale?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
						{
							Cursor.Current = Cursors.WaitCursor;
							s_param = "ids=" + ClassConnection.ElencoServizi[xmlsel].Account_id;
							s_result = ClassConnection.SendCommand("delService", "csv", true, null, s_param);
							Cursor.Current = Cursors.Default;
						}
					}
				}
				catch (Exception)
				{
				}
				//xml path
				XmlDocument xmlDoc = new XmlDocument();
				// The configuration file sits in a config folder next to the executing assembly.
				string curFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				curFile = curFile + @"\config\Services.xml";
				xmlDoc.Load(curFile);

				//xml fetch
				XmlNode nodeFather = xmlDoc.LastChild;
				int i=0;
				bool bfound=false;
				XmlNode nodeSelected = nodeFather.SelectSingleNode("service");
				while(i< nodeFather.ChildNodes.Count && !bfound)
				{
					nodeSelected = nodeFather.ChildNodes.Item(i);
					if (nodeSelected.Attributes[0].InnerXml == ClassConnection.ElencoServizi[xmlsel].XmlPos)
					{
						bfound = true;
					}
					i++;
				}

				if (bfound)
				{
					nodeFather.RemoveChild(nodeSelected);
				}

				// The file is saved whether or not a node was removed. Without a match it is
				// written back with the same content.
				xmlDoc.Save(curFile);

				if (bfound)
				{
					Cursor.Current = Cursors.WaitCursor;
					// The service list is reloaded from the updated file, and RefreshServiziDialog
					// is raised so other views can rebuild from it.
					ClassConnection.GetServiziFromXML();
					ClassGlobalClass.RefreshServiziDialog = true;
					Cursor.Current = Cursors.Default;
					SenseMessageBoxTryCatch.MessageBox("Servizio Eliminato!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
					ServizioDeleted = true;
					this.Close();
				}
				else
				{
					SenseMessageBoxTryCatch.MessageBox("Il servizio non è stato trovato nel file dei Servizi configurati.", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
				}
			
			}
		}

		//eventi al momento della chiusura del form
		private void CloseQuestion()
		{
			// A save is offered if any text box differs from its backup or the checkbox has
			// changed, and never after a delete. This check does not depend on the IsDisabled
			// value, so an unchanged form closes silently.
			if ((senseTextboxNomeServ.Text != TextboxNomeServBK || 
				senseTextboxDato1.Text != TextboxDato1BK ||
				senseTextboxDato2.Text != TextboxDato2BK ||
				senseTextboxDato3.Text != TextboxDato3BK ||
				senseTextboxDato4.Text != TextboxDato4BK ||
				CheckboxChanged
				) && !ServizioDeleted)
			{
				if (SenseMessageBoxTryCatch.MessageBox("Vuoi salvare le modifiche?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					//salvo i dati sul phone
					SaveServizio();
					//svuoto la lista
					senseList.Clear();
				}
			}
		}
		//salvataggio dati modificati
		private void SaveServizio()
		{
			//base 64 decodificatore
			ClassBase64 myClassBase64 = new ClassBase64();

			//qui salva le modifiche sul servizio
			int servizio = ClassConnection.servizioSelected;

			// The in-memory entry keeps both the plain text (DataNDecode) and the Base64 form
			// (DataN) of each data field. Both are refreshed so later code reading either one sees
			// the new value.
			ClassConnection.ElencoServizi[servizio].Account_name = senseTextboxNomeServ.Text;
			ClassConnection.ElencoServizi[servizio].Data1Decode = senseTextboxDato1.Text;
			ClassConnection.ElencoServizi[servizio].Data1 = myClassBase64.Encode(senseTextboxDato1.Text);
			ClassConnection.ElencoServizi[servizio].Data2Decode = senseTextboxDato2.Text;
			ClassConnection.ElencoServizi[servizio].Data2 = myClassBase64.Encode(senseTextboxDato2.Text);
			ClassConnection.ElencoServizi[servizio].Data3Decode = senseTextboxDato3.Text;
			ClassConnection.ElencoServizi[servizio].Data3 = myClassBase64.Encode(senseTextboxDato3.Text);
			ClassConnection.ElencoServizi[servizio].Data4Decode = senseTextboxDato4.Text;
			ClassConnection.ElencoServizi[servizio].Data4 = myClassBase64.Encode(senseTextboxDato4.Text);
			// Unchecked maps back to IsDisabled "1", and anything else to "". For ids "40" and
			// "1000" the matching global flag is also set and the account settings are rewritten
			// through SetAccountXML.
			if (senseCheckIsdisabled.Status == ItemStatus.Unchecked)
			{
				ClassConnection.ElencoServizi[servizio].IsDisabled = "1";
				if (ClassConnection.ElencoServizi[servizio].Service_id == "40")
				{
					ClassConnection.gJMSDisabled = "1";
					ClassConnection.SetAccountXML(ClassConnection.gUser, ClassConnection.gPassword);
				}
				if (ClassConnection.ElencoServizi[servizio].Service_id == "1000")
				{
					ClassConnection.gSMSDisabled = "1";
					ClassConnection.SetAccountXML(ClassConnection.gUser, ClassConnection.gPassword);
				}

			}
			else
			{
				ClassConnection.ElencoServizi[servizio].IsDisabled = "";
				if (ClassConnection.ElencoServizi[servizio].Service_id == "40")
				{
					ClassConnection.gJMSDisabled = string.Empty;
					ClassConnection.SetAccountXML(ClassConnection.gUser, ClassConnection.gPassword);
				}
				if (ClassConnection.ElencoServizi[servizio].Service_id == "1000")
				{
					ClassConnection.gSMSDisabled = string.Empty;
					ClassConnection.SetAccountXML(ClassConnection.gUser, ClassConnection.gPassword);
				}
			}
			//se il servizio non e' jack predefinito - se si ignoro
			if (ClassConnection.ElencoServizi[servizio].Service_id != "40" && ClassConnection.ElencoServizi[servizio].Service_id != "1000")
			{
			
			//se il servizio e' attivo - effettuo la modifica sul myaccount
			string s_param, s_result;
			try
			{
				// The same rule as for deleting: a remote update is offered only for an Account_id
				// above 200, and any exception is swallowed before the local file is updated. The
				// remote parameters carry plain, URI-escaped text, not Base64.
				if (int.Parse(ClassConnection.ElencoServizi[servizio].Account_id) > 200)
				{
					if (
						SenseMessageBoxTryCatch.MessageBox("Vuoi aggiornare il servizio anche sulla tua area personale?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						Cursor.Current = Cursors.WaitCursor;
						s_param = "service_id=" + ClassConnection.ElencoServizi[servizio].Service_id + "&account_name=" + Uri.EscapeDataString(senseTextboxNomeServ.Text) + "&data_1=" + Uri.EscapeDataString(senseTextboxDato1.Text) + "&data_2=" + Uri.EscapeDataString(senseTextboxDato2.Text) + "&data_3=" + Uri.EscapeDataString(senseTextboxDato3.Text) + "&data_4=" + Uri.EscapeDataString(senseTextboxDato4.Text) + "&id=" + ClassConnection.ElencoServizi[servizio].Account_id;
						s_result = ClassConnection.SendCommand("editService", "csv", true, null, s_param);
						Cursor.Current = Cursors.Default;
					}
				}
			}
			catch (Exception)
			{
			}
			//xml path
			XmlDocument xmlDoc = new XmlDocument();
			string curFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			curFile = curFile + @"\config\Services.xml";
			xmlDoc.Load(curFile);

			//xml fetch
			XmlNode nodeFather = xmlDoc.LastChild;
			int i=0;
			bool bfound=false;
			// The same XmlPos search as in menuItemElimina_Click, against a freshly loaded copy of
			// the file.
			XmlNode nodeSelected = nodeFather.SelectSingleNode("service");
			while(i< nodeFather.ChildNodes.Count && !bfound)
			{
				nodeSelected = nodeFather.ChildNodes.Item(i);
				if (nodeSelected.Attributes[0].InnerXml == ClassConnection.ElencoServizi[servizio].XmlPos)
				{
					bfound = true;
				}
				i++;
			}

			if (bfound)
			{
				// Attributes are addressed by position: 2 is the account name, 3 to 6 are the
				// Base64 data fields and 7 is the disabled flag. This relies on the attribute
				// order in each service node.
				nodeSelected.Attributes[2].Value = senseTextboxNomeServ.Text;
				nodeSelected.Attributes[3].InnerXml = myClassBase64.Encode(senseTextboxDato1.Text);
				nodeSelected.Attributes[4].InnerXml = myClassBase64.Encode(senseTextboxDato2.Text);
				nodeSelected.Attributes[5].InnerXml = myClassBase64.Encode(senseTextboxDato3.Text);
				nodeSelected.Attributes[6].InnerXml = myClassBase64.Encode(senseTextboxDato4.Text);
				// Nodes with only seven attributes get a "disabled" attribute appended, which
				// becomes index 7. The file stores "1" or "0" while the in-memory entry uses "1"
				// or "".
				if (nodeSelected.Attributes.Count == 7)
				{
					XmlAttribute attr1 = xmlDoc.CreateAttribute("disabled");
					nodeSelected.Attributes.Append(attr1);
				}
				if (senseCheckIsdisabled.Status == ItemStatus.Unchecked)
				{
					nodeSelected.Attributes[7].InnerXml = "1" ;
				}
				else
				{
					nodeSelected.Attributes[7].InnerXml = "0" ;
				}
			}

			xmlDoc.Save(curFile);
			}
		}

		//evento chiusura form, chiede se vuole salvare!
		private void FormServizio_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The prompt runs before the form closes, while the text boxes still hold the user's
			// edits.
			CloseQuestion();
		}
		private void FormServizio_Closed(object sender, System.EventArgs e)
		{
			// Runs after the form has closed: the list, the input panel hook set up with
			// SIP.Enable and the InputPanel are released.
			senseList.Dispose();
			SIP.Disable();
			KeyBoard.Dispose(); 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components holds the InputPanel created in InitializeComponent, so it is
				// disposed here as well as in FormServizio_Closed.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private System.ComponentModel.IContainer components = null; 
		/// <summary>
		/// Creates the menu, the input panel and the form layout, and wires the Closing and Closed
		/// handlers. It has to run before InitializeControls, as noted in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemElimina = new System.Windows.Forms.MenuItem();
			this.KeyBoard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.SuspendLayout();
			//
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItemElimina);
			//
			// menuItem1
			// 
			this.menuItem1.Text = "Indietro";
			this.menuItem1.Click += new System.EventHandler(this.menuIndietro_Click);
			//
			// menuItemElimina
			// 
			this.menuItemElimina.Text = "Elimina servizio";
			this.menuItemElimina.Click +=new EventHandler (this.menuItemElimina_Click);
			//
			// FormServizio
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(480, 536);
			this.Location = new System.Drawing.Point(0, 52);
			this.Menu = this.mainMenu1;
			this.Name = "FormServizio";			
			this.Text = "FormServizio";			
			this.Closed += new System.EventHandler (this.FormServizio_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormServizio_Closing);
			this.ResumeLayout(false);
		}
	}
}
