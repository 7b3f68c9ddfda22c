/*
 * Runs a compose screen where the user picks recipients, chooses a sending service from a combo
 * and types text, then sends it to each recipient through ClassConnection.SendMsg. The constructor
 * builds the menu and input panel, then InitializeControls stacks items in a SenseListControl: a
 * spacer, recipient checkbox items, the service combo, a status divider and the text box. Adding a
 * recipient removes and recreates the combo, divider and text box so they stay below the new
 * recipient, carrying their state across in the fields ending in BK. CaratteriDisp, set whenever a
 * service is chosen, drives the character counter and the length check before sending. Sending
 * starts from the menu, from a tap on the divider, or from a divider tap detected when the soft
 * keyboard closes; a successful send sets bCloseAfterSend so closing skips the confirmation.
 */
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using StedySoft.SenseSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace BriteLin
{
	public class FormNewMessage : Form
	{
		/// <summary>
		/// Height of the most recently added recipient item; the spacer shrinks or grows by this
		/// amount as recipients are added or removed.
		/// </summary>
		private int itmDestHeight;

		/// <summary>
		/// Spacer height computed at load, before any recipient is subtracted; removing recipients
		/// never grows the spacer past this value.
		/// </summary>
		private int hiddenItemInitHeight;

		private int BarHeight;

		private int SenseSize;

		/// <summary>
		/// Text to place in the text box whenever it is created: the forwarded text, the
		/// placeholder, or the text typed before the controls were rebuilt.
		/// </summary>
		private string senseMessageTextBK;

		/// <summary>
		/// Status text carried across a rebuild; null means none was saved. CreateComboServizi can
		/// also set it to SegnalazioneJMSDisabled.
		/// </summary>
		private string senseDividerStatusBarTextBK;

		private int senseComboServiziBK;

		/// <summary>
		/// Placeholder shown in an empty text box; every check compares the text against it so the
		/// placeholder counts as no message.
		/// </summary>
		public static string InitMsgText = "Toccare per comporre il Testo..";

		public static string SegnalazioneJMSDisabled = "Attivare il servizio JMS per rispondere!";

		/// <summary>
		/// Maximum message length kept as a string; null when no limit is known for the service, in
		/// which case countChar shows a warning and CheckFieldForSend skips the length check.
		/// </summary>
		private string CaratteriDisp;

		private IContainer NewMessageComponents = null;

		private ClassServizio ServizioSelected;

		/// <summary>
		/// Removal flags indexed by the list position of each checked recipient item;
		/// menuRemoveDest scans positions 99 down to 1.
		/// </summary>
		private bool[] DestToRemove = new bool[100];

		private int DestIndex = 1;

		/// <summary>
		/// Position of the selected entry inside the combo, or -1 when nothing is selected.
		/// </summary>
		private int ServizioSelectedInd = -1;

		/// <summary>
		/// Value of the user's last pick, which is an index into ClassConnection.ElencoServizi;
		/// when set, it takes priority when the combo is rebuilt.
		/// </summary>
		private int ServizioSelectedValue = -1;

		private bool formLoaded;

		private MainMenu mainMenu1;

		private MenuItem menuItem1;

		private InputPanel KeyBoard;

		private MenuItem menuItem2;

		private MenuItem menuItem3;

		private MenuItem menuRemoveDest;

		private MenuItem menuItem5;

		private MenuItem menuItem6;

		private IContainer components = null;

		private Image DividerThumb = null;

		/// <summary>
		/// Index into ElencoServizi of the service whose account matches the recipient's
		/// address-book entry, or -1.
		/// </summary>
		private int ServizioSelectedValueRubrica = -1;

		private int IndexRubricaJack = -1;

		/// <summary>
		/// Index into ElencoServizi of the service whose account equals
		/// ClassGlobalClass.LastServiceUsed, or -1.
		/// </summary>
		private int ServizioSelectedValueLastServiceUsed = -1;

		/// <summary>
		/// Service_id of the service the user picked in the combo; it stays -1 until the selection
		/// handler runs.
		/// </summary>
		private int ServiceID = -1;

		/// <summary>
		/// Recipients stored as "name§number" strings; InvioMessaggio splits each one on § to get
		/// the name and the number.
		/// </summary>
		private ArrayList DestArray = new ArrayList();

		/// <summary>
		/// Recipient strings whose checkbox is on; menuRemoveDest removes these from DestArray.
		/// </summary>
		private ArrayList DestToRemoveArray = new ArrayList();

		private SenseHeaderControl senseHeader;

		private SenseButtonControl senseAggiungiDest;

		private SenseListControl senseList;

		private SensePanelComboItem senseComboServizi;

		private SensePanelTextboxItem senseMessage;

		private SensePanelItem senseDividerStatusBar;

		/// <summary>
		/// Spacer item kept at the top of the list. Its height fills the unused space so the
		/// compose controls sit at the bottom, and it shrinks by one item height per recipient.
		/// </summary>
		private SensePanelItem hiddenItem;

		/// <summary>
		/// Once true, focusing the text box no longer appends the signature.
		/// </summary>
		private bool FirmaGiaInserita;

		/// <summary>
		/// Bottom of the visible desktop taken when the keyboard opened; used to locate the divider
		/// when the keyboard closes.
		/// </summary>
		private int KeyboardPosY;

		/// <summary>
		/// Set by sip_EnabledChanged when the keyboard closed from a tap inside the divider band;
		/// senseMessage_LostFocus then sends the message and clears it.
		/// </summary>
		private bool DividerClickPressed;

		/// <summary>
		/// True only after a successful send, so FormNewMessage_Closing closes without asking.
		/// </summary>
		private bool bCloseAfterSend;

		/// <summary>
		/// Disposes the NewMessageComponents container only on an explicit dispose, then lets the
		/// base form release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.NewMessageComponents != null)
			{
				this.NewMessageComponents.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the soft-key menu: the left key closes the form and the right key opens a submenu
		/// with send, remove recipients, a disabled template item and add signature. It also wires
		/// the Closed, Closing and Resize events. InitializeControls later overrides the scaling
		/// and size set here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.mainMenu1 = new MainMenu();
			this.menuItem1 = new MenuItem();
			this.menuItem2 = new MenuItem();
			this.menuItem3 = new MenuItem();
			this.menuRemoveDest = new MenuItem();
			this.menuItem5 = new MenuItem();
			this.menuItem6 = new MenuItem();
			this.KeyBoard = new InputPanel(this.components);
			base.SuspendLayout();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = "Indietro";
			this.menuItem1.Click += new EventHandler(this.menuIndietro_Click);
			this.menuItem2.MenuItems.Add(this.menuItem3);
			this.menuItem2.MenuItems.Add(this.menuRemoveDest);
			this.menuItem2.MenuItems.Add(this.menuItem5);
			this.menuItem2.MenuItems.Add(this.menuItem6);
			this.menuItem2.Text = "Menu";
			this.menuItem3.Text = "Invia";
			this.menuItem3.Click += new EventHandler(this.menuInvioMsg_Click);
			this.menuRemoveDest.Text = "Elimina Destinatari";
			this.menuRemoveDest.Click += new EventHandler(this.menuRemoveDest_Click);
			this.menuItem5.Text = "Aggiungi Modello";
			this.menuItem5.Enabled = false;
			this.menuItem6.Text = "Aggiungi Firma";
			this.menuItem6.Click += new EventHandler(this.aggiungiFirma_Click);
			base.AutoScaleDimensions = new SizeF(192f, 192f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			base.ClientSize = new Size(480, 536);
			base.Location = new Point(0, 52);
			base.Menu = this.mainMenu1;
			base.Name = "FormNewMessage";
			this.Text = "FormNewMessage";
			base.Closed += new EventHandler(this.FormNewMessage_Closed);
			base.Closing += new CancelEventHandler(this.FormNewMessage_Closing);
			base.Resize += new EventHandler(this.FormNewMessage_Resize);
			base.ResumeLayout(false);
		}

		private void FormNewMessage_Resize(object sender, EventArgs e)
		{
			// Resize can fire during construction, before senseMessage exists, so the guard waits
			// until InitializeControls has finished. At a height of 536, for example, the text box
			// becomes 536/3-4 = 174.
			if (this.formLoaded)
			{
				this.senseMessage.Height = base.Height / 3 - 4;
				this.SenseSize = base.Height;
			}
		}

		private void FormNewMessage_Closing(object sender, CancelEventArgs e)
		{
            bool bChiudi = false;
            // After a successful send the form closes straight away; in every other case
            // CloseQuestion decides, and a false result cancels the close.
            if (this.bCloseAfterSend) {
                bChiudi = true;

            } else {

                this.CloseQuestion(out bChiudi);
            }
			if (!bChiudi)
			{
				e.Cancel = true;
			}
		}

		private void CloseQuestion(out bool Result)
		{
			// The question is asked only when real text was typed. With the placeholder or an
			// empty box the form closes at once.
			if (this.senseMessage.Text != FormNewMessage.InitMsgText & this.senseMessage.Text != string.Empty)
			{
				if (SenseMessageBoxTryCatch.MessageBox("Vuoi uscire senza inviare il messaggio?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
				{
					// On either closing path the keyboard is turned off, the SIP is disabled, the
					// input panel is disposed and the list is emptied before Closing lets the form
					// go.
					this.KeyBoard.Enabled = false;
					SIP.Disable();
					this.KeyBoard.Dispose();
					this.senseList.Clear();
					Result = true;
				}
				else
				{
					Result = false;
				}
			}
			else
			{
				this.KeyBoard.Enabled = false;
				SIP.Disable();
				this.KeyBoard.Dispose();
				this.senseList.Clear();
				Result = true;
			}
		}

		public FormNewMessage()
		{
			this.InitializeComponent();
			this.InitializeControls();
			this.Text = ClassGlobalClass.DialogTitle;
		}

		/// <summary>
		/// Lays out the list in order: spacer, optional fixed recipient, combo, divider and text
		/// box. The control order matters because each AddItem appends to the end of the list.
		/// </summary>
		private void InitializeControls()
		{
			Cursor.Current = Cursors.WaitCursor;
			// Resets scaling to 96 dpi and the client size to 240x268, replacing the values set by
			// InitializeComponent; later height calculations use this size.
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.ClientSize = new Size(240, 268);
			base.ControlBox = false;
			base.ResumeLayout(false);
			this.senseList = new SenseListControl();
			this.senseList.Dock = DockStyle.Fill;
			base.Controls.Add(this.senseList);
			this.BarHeight = SystemInformation.MenuHeight;
			this.SenseSize = base.Height;
			this.senseAggiungiDest = new SenseButtonControl();
			this.senseAggiungiDest.Text = "Aggiungi Destinatario";
			this.senseAggiungiDest.Height /= 3;
			this.senseAggiungiDest.Click += new EventHandler(this.senseAggiungiDest_OnClick);
			this.senseAggiungiDest.Dock = DockStyle.Top;
			base.Controls.Add(this.senseAggiungiDest);
			this.hiddenItem = new SensePanelItem();
			this.hiddenItem.ButtonAnimation = false;
			// Added first so the spacer stays at the top, above every recipient.
			this.senseList.AddItem(this.hiddenItem);
			// In this mode the single fixed recipient is added directly and the add button is
			// disabled. Its name and number also go into the globals so CreateComboServizi can
			// look the number up in the address book.
			if (ClassGlobalClass.ContattaAutore)
			{
				this.senseAggiungiDest.Enabled = false;
				SensePanelCheckboxItem sensePanelCheckboxItem = new SensePanelCheckboxItem();
				sensePanelCheckboxItem.PrimaryText = "Melvedex - Autore del programma";
				sensePanelCheckboxItem.SecondaryText = "5550100042";
				ClassGlobalClass.NewDestName = sensePanelCheckboxItem.PrimaryText;
				ClassGlobalClass.NewDestNumber = sensePanelCheckboxItem.SecondaryText;
				sensePanelCheckboxItem.Height = 60;
				this.itmDestHeight = sensePanelCheckboxItem.Height;
				sensePanelCheckboxItem.OnStatusChanged += new SensePanelCheckboxItem.StatusEventHandler(this.Dest_OnStatusChanged);
				this.DestArray.Add(sensePanelCheckboxItem.PrimaryText + "§" + sensePanelCheckboxItem.SecondaryText);
				this.senseList.AddItem(sensePanelCheckboxItem);
			}
			else
			{
				// Empty globals make CreateComboServizi skip the address-book lookup and the
				// number-prefix rule.
				ClassGlobalClass.NewDestName = string.Empty;
				ClassGlobalClass.NewDestNumber = string.Empty;
			}
			if (ClassGlobalClass.IsForwardMessage)
			{
				this.senseMessageTextBK = ClassGlobalClass.ForwardMessageText;
			}
			else
			{
				this.senseMessageTextBK = FormNewMessage.InitMsgText;
			}
			// The order is required. CreateComboServizi sets ServizioSelectedInd, DividerThumb and
			// possibly senseDividerStatusBarTextBK, which the divider reads. countChar then needs
			// both the divider and the text box to exist.
			this.CreateComboServizi();
			this.CreatesenseDividerStatusBar();
			this.CreatesenseMessage();
			this.countChar();
			// The spacer takes whatever height is left. For example, with a form height of 268 and
			// the other four items summing to 174, the spacer is 94.
			this.hiddenItem.Height = base.Height - this.senseAggiungiDest.Height - this.senseComboServizi.Height - this.senseMessage.Height - this.senseDividerStatusBar.Height;
			this.hiddenItemInitHeight = this.hiddenItem.Height;
			if (ClassGlobalClass.ContattaAutore)
			{
				// Makes room for the fixed recipient, but never lets the spacer fall below a
				// height of 1.
				if (this.hiddenItem.Height - this.itmDestHeight > 0)
				{
					this.hiddenItem.Height -= this.itmDestHeight;
				}
				else
				{
					this.hiddenItem.Height = 1;
				}
			}
			// Scrolls so the divider and text box at the bottom are visible.
			this.senseList.ScrollIntoView(this.senseDividerStatusBar);
			this.senseList.ScrollList(this.senseList.Height);
			// Without a configured signature the Add Signature menu item stays disabled.
			if (ClassConnection.gTextFirma.Equals(""))
			{
				this.menuItem6.Enabled = false;
			}
			SIP.Enable(this.senseList.Handle);
			// From here on, opening and closing the keyboard runs sip_EnabledChanged, which
			// scrolls the list and detects divider taps.
			this.KeyBoard.EnabledChanged += new EventHandler(this.sip_EnabledChanged);
			this.formLoaded = true;
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Creates and appends the combo, then picks the initial service by priority. The order is:
		/// the user's earlier pick by value, then the saved combo position, then the address-book
		/// service, then the only entry, then the number-prefix rule, then the last service used. A
		/// chosen service sets ServizioSelected, CaratteriDisp and the divider icon.
		/// </summary>
		private void CreateComboServizi()
		{
			this.senseComboServizi = new SensePanelComboItem();
			this.senseComboServizi.Name = "senseComboServizi";
			this.senseComboServizi.OnSelectedIndexChanged += new SensePanelComboItem.SelectedIndexChangedEventHandler(this.senseComboServizi_OnSelectedIndexChanged);
			this.senseComboServizi.ShowSeparator = false;
			// Shrinks the default height; for example, 56 / 1.4 = 40.
			this.senseComboServizi.Height = (int)Math.Round(this.senseComboServizi.Height / 1.4);
			this.senseList.AddItem(this.senseComboServizi);
			if (ClassGlobalClass.NewDestName != string.Empty & ClassGlobalClass.NewDestNumber != string.Empty)
			{
				int IndexRubrica;
				// The match is stored so PopulateCombo can find the service linked to this
				// contact.
				if (ClassConnection.SearchContactInRubricaJack(ClassGlobalClass.NewDestNumber, out IndexRubrica))
				{
					this.IndexRubricaJack = IndexRubrica;
				}
			}
			// PopulateCombo fills the combo and sets ServizioSelectedValueRubrica and
			// ServizioSelectedValueLastServiceUsed, which the branches below depend on.
			this.PopulateCombo();
			bool bServizioSelezionato = false;
			if (this.ServizioSelectedValue > -1)
			{
				// Restores the user's earlier pick by value, then reads back its current position
				// because positions can change when services are filtered.
				this.senseComboServizi.Index = this.ServizioSelectedInd;
				this.senseComboServizi.SelectedValue = this.ServizioSelectedValue;
				this.ServizioSelectedInd = this.senseComboServizi.SelectedIndex;
				bServizioSelezionato = true;
			}
			else
			{
				if (this.ServizioSelectedInd > -1)
				{
					this.senseComboServizi.Index = this.ServizioSelectedInd;
					this.senseComboServizi.SelectedIndex = this.ServizioSelectedInd;
					bServizioSelezionato = true;
				}
				else
				{
					if (this.ServizioSelectedValueRubrica > -1)
					{
						this.senseComboServizi.SelectedValue = this.ServizioSelectedValueRubrica;
						this.ServizioSelectedInd = this.senseComboServizi.SelectedIndex;
						bServizioSelezionato = true;
					}
					else
					{
						// A combo with exactly one entry selects that entry automatically.
						if (this.senseComboServizi.Items.Count == 1)
						{
							this.ServizioSelectedInd = 0;
							this.senseComboServizi.Index = this.ServizioSelectedInd;
							this.senseComboServizi.SelectedIndex = this.ServizioSelectedInd;
							bServizioSelezionato = true;
						}
					}
				}
			}
			if (!bServizioSelezionato)
			{
				// For a recipient whose normalized number starts with "555", the rule tries combo
				// value 0. If that value is not in the combo, the warning text is stored instead
				// for the divider to show.
				if (ClassGlobalClass.NewDestNumber != string.Empty)
				{
					if (ClassGlobalClass.UniformPhoneNumber(ClassGlobalClass.NewDestNumber).Substring(0, 3) == "555")
					{
						this.senseComboServizi.SelectedValue = 0;
						if (this.senseComboServizi.SelectedIndex > -1)
						{
							this.ServizioSelectedInd = this.senseComboServizi.SelectedIndex;
							bServizioSelezionato = true;
						}
						else
						{
							this.senseDividerStatusBarTextBK = FormNewMessage.SegnalazioneJMSDisabled;
						}
					}
				}
			}
			if (!bServizioSelezionato)
			{
				// Last fallback: the service used most recently. If it is not in the combo either,
				// nothing is selected and the divider asks the user to choose.
				this.senseComboServizi.SelectedValue = this.ServizioSelectedValueLastServiceUsed;
				if (this.senseComboServizi.SelectedIndex > -1)
				{
					this.ServizioSelectedInd = this.senseComboServizi.SelectedIndex;
					bServizioSelezionato = true;
				}
			}
			if (bServizioSelezionato)
			{
				// SelectedValue is an index into ElencoServizi, not a combo position.
				this.ServizioSelected = ClassConnection.ElencoServizi[int.Parse(this.senseComboServizi.SelectedValue.ToString())];
				int ServiceId = int.Parse(ClassConnection.ElencoServizi[int.Parse(this.senseComboServizi.SelectedValue.ToString())].Service_id);
				// Services 40 and 1000 get fixed limits of 8000 and 360. Every other service takes
				// Maxlen from ElencoServiziDisp, or null when it has no entry there.
				if (ServiceId == 40)
				{
					this.CaratteriDisp = "8000";
				}
				else
				{
					if (ServiceId == 1000)
					{
						this.CaratteriDisp = "360";
					}
					else
					{
						this.CaratteriDisp = ((ClassConnection.ElencoServiziDisp[ServiceId] != null) ? ClassConnection.ElencoServiziDisp[ServiceId].Maxlen.ToString() : null);
					}
				}
				// The icon comes from Resources\ServiceIcons\<id>.png next to the executable, with
				// 0.png as the fallback and no icon if neither exists. It is kept in DividerThumb
				// because the divider is created afterwards.
				if (ClassConnection.gHideImages != "1")
				{
					string IconPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					IconPath = IconPath + "\\Resources\\ServiceIcons\\" + ServiceId.ToString() + ".png";
					if (!File.Exists(IconPath))
					{
						IconPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
						IconPath += "\\Resources\\ServiceIcons\\0.png";
						this.DividerThumb = (File.Exists(IconPath) ? new Bitmap(IconPath) : null);
					}
					else
					{
						this.DividerThumb = new Bitmap(IconPath);
					}
				}
				this.senseComboServiziBK = this.senseComboServizi.SelectedIndex;
			}
		}

		/// <summary>
		/// Reloads both service lists from XML on every call, so each rebuild reflects the current
		/// files.
		/// </summary>
		private void PopulateCombo()
		{
			ClassConnection.GetServiziFromXML();
			ClassConnection.GetServiziDispFromXML();
			// In this mode the combo holds one service built from gUser and gPassword. It has
			// Service_id 40, combo value 0, is selected at position 0 and gets the 8000 limit.
			if (ClassGlobalClass.ContattaAutore)
			{
				this.senseComboServizi.Items.Clear();
				ClassBase64 classBase = new ClassBase64();
				ClassServizio classServizio = new ClassServizio();
				classServizio.Index = 0;
				classServizio.Account_id = "40";
				classServizio.Service_id = "40";
				classServizio.Account_name = "Servizio JMS";
				classServizio.Data1 = classBase.Encode(ClassConnection.gUser);
				classServizio.Data1Decode = ClassConnection.gUser;
				classServizio.Data2 = classBase.Encode(ClassConnection.gPassword);
				classServizio.Data2Decode = ClassConnection.gPassword;
				SensePanelComboItem.Item item = new SensePanelComboItem.Item();
				item.Text = classServizio.Account_name;
				item.Value = 0;
				item.Tag = "Tag 0";
				this.senseComboServizi.Items.Add(item);
				this.ServizioSelectedInd = 0;
				this.ServizioSelected = classServizio;
				this.CaratteriDisp = "8000";
			}
			else
			{
				// Scans ElencoServizi until the first null slot. Each item's Value is the array
				// index, so skipped entries leave gaps: with entries 0, 1 and 2 and entry 1
				// disabled, combo positions 0 and 1 hold values 0 and 2. This is why both position
				// and value are tracked.
				int i = 0;
				while (ClassConnection.ElencoServizi[i] != null)
				{
					SensePanelComboItem.Item item = new SensePanelComboItem.Item();
					item.Text = ClassConnection.ElencoServizi[i].Account_name;
					item.Value = i;
					item.Tag = "Tag " + i.ToString();
					if (ClassConnection.ElencoServizi[i].IsDisabled != "1" & ClassConnection.ElencoServizi[i].Account_name != string.Empty)
					{
						this.senseComboServizi.Items.Add(item);
						// If several enabled services match, the later one wins for both the
						// address-book choice and the last-used choice.
						if (this.IndexRubricaJack > -1)
						{
							if (ClassConnection.ElencoServizi[i].Account_id == ClassConnection.RubricaJack[this.IndexRubricaJack].account_id_servizio)
							{
								this.ServizioSelectedValueRubrica = i;
							}
						}
						if (ClassConnection.ElencoServizi[i].Account_id == ClassGlobalClass.LastServiceUsed)
						{
							this.ServizioSelectedValueLastServiceUsed = i;
						}
					}
					i++;
				}
			}
		}

		/// <summary>
		/// Runs on every user selection. It records the pick by value, updates ServizioSelected and
		/// ServiceID, saves the account as the last service used, recomputes the limit with the
		/// same rules as CreateComboServizi, swaps the divider icon and refreshes the counter.
		/// </summary>
		private void senseComboServizi_OnSelectedIndexChanged(object Sender, int Index)
		{
			SensePanelComboItem sensePanelComboItem = Sender as SensePanelComboItem;
			this.ServizioSelectedValue = int.Parse(sensePanelComboItem.SelectedValue.ToString());
			this.ServizioSelected = ClassConnection.ElencoServizi[int.Parse(sensePanelComboItem.SelectedValue.ToString())];
			this.ServiceID = int.Parse(ClassConnection.ElencoServizi[int.Parse(sensePanelComboItem.SelectedValue.ToString())].Service_id);
			ClassGlobalClass.LastServiceUsed = ClassConnection.ElencoServizi[int.Parse(sensePanelComboItem.SelectedValue.ToString())].Account_id;
			ClassGlobalClass.SaveLastServiceUsed();
			if (this.ServiceID == 40)
			{
				this.CaratteriDisp = "8000";
			}
			else
			{
				if (this.ServiceID == 1000)
				{
					this.CaratteriDisp = "360";
				}
				else
				{
					this.CaratteriDisp = ((ClassConnection.ElencoServiziDisp[this.ServiceID] != null) ? ClassConnection.ElencoServiziDisp[this.ServiceID].Maxlen.ToString() : null);
				}
			}
			if (ClassConnection.gHideImages != "1")
			{
				// The old bitmap is disposed before a new one replaces it.
				if (this.senseDividerStatusBar.Thumbnail != null)
				{
					this.senseDividerStatusBar.Thumbnail.Dispose();
				}
				string IconPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				IconPath = IconPath + "\\Resources\\ServiceIcons\\" + this.ServiceID.ToString() + ".png";
				if (!File.Exists(IconPath))
				{
					IconPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					IconPath += "\\Resources\\ServiceIcons\\0.png";
					this.senseDividerStatusBar.Thumbnail = (File.Exists(IconPath) ? new Bitmap(IconPath) : null);
				}
				else
				{
					this.senseDividerStatusBar.Thumbnail = new Bitmap(IconPath);
				}
			}
			this.countChar();
		}

		/// <summary>
		/// Builds the text box from senseMessageTextBK, so a rebuild keeps the typed text. Its
		/// height is a third of the form.
		/// </summary>
		private void CreatesenseMessage()
		{
			this.senseMessage = new SensePanelTextboxItem();
			this.senseMessage.AcceptsReturn = false;
			this.senseMessage.AcceptsTab = false;
			this.senseMessage.HideSelection = true;
			this.senseMessage.MaxLength = 32767;
			this.senseMessage.Multiline = true;
			this.senseMessage.Name = "senseMessage";
			this.senseMessage.PasswordChar = '\0';
			this.senseMessage.ReadOnly = false;
			this.senseMessage.TextAlign = HorizontalAlignment.Left;
			this.senseMessage.WordWrap = true;
			if (this.senseMessageTextBK == FormNewMessage.InitMsgText)
			{
				this.senseMessage.Text = FormNewMessage.InitMsgText;
			}
			else
			{
				this.senseMessage.Text = this.senseMessageTextBK;
			}
			if (ClassGlobalClass.IsForwardMessage)
			{
                // When a forwarded message gets the signature here, FirmaGiaInserita stops
                // senseMessage_GotFocus from adding it again.
                if (ClassConnection.gUseFirmaForwardMsg == "1" && !ClassConnection.gTextFirma.Equals("")) {
                    this.senseMessage.Text = this.senseMessage.Text + " - " + ClassConnection.gTextFirma;
                    this.FirmaGiaInserita = true;
                }
			}
			this.senseMessage.Height = base.Height / 3;
			this.senseMessage.GotFocus += new EventHandler(this.senseMessage_GotFocus);
			this.senseMessage.LostFocus += new EventHandler(this.senseMessage_LostFocus);
			this.senseMessage.TextChanged += new EventHandler(this.senseMessage_TextChanged);
			this.senseList.AddItem(this.senseMessage);
		}

		private void senseMessage_TextChanged(object sender, EventArgs e)
		{
			this.countChar();
		}

		/// <summary>
		/// Writes the "typed/max" counter into the divider. For example, with a limit of 360 and 12
		/// characters typed, the text is " 12/360     Premere QUI per inviare!", while the
		/// placeholder shows " 0/360".
		/// </summary>
		private void countChar()
		{
			if (this.CaratteriDisp != null)
			{
				int CaratteriMax;
				if (this.senseMessage.Text != FormNewMessage.InitMsgText)
				{
					CaratteriMax = int.Parse(this.CaratteriDisp);
					this.senseDividerStatusBar.SecondaryText = " " + this.senseMessage.TextLength.ToString() + "/" + CaratteriMax;
				}
				else
				{
					CaratteriMax = int.Parse(this.CaratteriDisp);
					this.senseDividerStatusBar.SecondaryText = " 0/" + CaratteriMax;
				}
				string Invito = "     Premere QUI per inviare!";
				// The send prompt is dropped when the box holds only the signature, the
				// placeholder or nothing.
				if (this.senseMessage.Text.Equals(" - " + ClassConnection.gTextFirma) | this.senseMessage.Text.Equals(FormNewMessage.InitMsgText) | this.senseMessage.Text == string.Empty)
				{
					Invito = "";
				}
				this.senseDividerStatusBar.SecondaryText += Invito;
			}
			else
			{
				// With no known limit, the update warning appears only after the user has picked a
				// service and typed something.
				if (this.senseMessage.Text != FormNewMessage.InitMsgText & this.ServiceID > -1)
				{
					this.senseDividerStatusBar.SecondaryText = "Aggiornare i servizi disponibili!";
				}
			}
		}

		/// <summary>
		/// Clears the placeholder. With the new-message signature setting on, it appends " -
		/// signature" once and puts the caret before it, so text typed into an empty box goes ahead
		/// of the signature; otherwise the caret goes to the end.
		/// </summary>
		private void senseMessage_GotFocus(object sender, EventArgs e)
		{
			if (this.senseMessage.Text == FormNewMessage.InitMsgText)
			{
				this.senseMessage.Text = "";
			}
			if (ClassConnection.gUseFirmaNewMsg == "1" && !ClassConnection.gTextFirma.Equals(""))
			{
				if (!this.senseMessage.Text.Contains(ClassConnection.gTextFirma) & !this.FirmaGiaInserita)
				{
					this.senseMessage.Text = this.senseMessage.Text + " - " + ClassConnection.gTextFirma;
				}
				if (this.senseMessage.Text.IndexOf(" - " + ClassConnection.gTextFirma) > -1 & !this.FirmaGiaInserita)
				{
					this.senseMessage.SelectionStart = this.senseMessage.Text.IndexOf(" - " + ClassConnection.gTextFirma);
				}
				else
				{
					this.senseMessage.SelectionStart = this.senseMessage.Text.Length;
				}
				this.FirmaGiaInserita = true;
			}
			else
			{
				this.senseMessage.SelectionStart = this.senseMessage.Text.Length;
			}
		}

		/// <summary>
		/// Puts the placeholder back in an empty box and hides the keyboard.
		/// </summary>
		private void senseMessage_LostFocus(object sender, EventArgs e)
		{
			if (this.senseMessage.Text == "")
			{
				this.senseMessage.Text = FormNewMessage.InitMsgText;
			}
			this.senseMessage.SelectionStart = this.senseMessage.Text.Length;
			this.KeyBoard.Enabled = false;
			// DividerClickPressed is set only in sip_EnabledChanged when the keyboard closes.
			// BeginInvoke queues InvioMessaggio to run after the current focus handling returns.
			if (this.DividerClickPressed)
			{
				if (this.senseMessage.Text != FormNewMessage.InitMsgText & this.senseMessage.Text != string.Empty)
				{
					ClassGlobalClass.FeedbackTattile();
					base.BeginInvoke(new FormNewMessage.VoidDelegate(this.InvioMessaggio));
				}
				this.DividerClickPressed = false;
			}
		}

		/// <summary>
		/// Builds the status divider at 1/2.7 of its default height. Its text comes from the saved
		/// status, the JMS warning or a prompt to choose a service.
		/// </summary>
		private void CreatesenseDividerStatusBar()
		{
			this.senseDividerStatusBar = new SensePanelItem();
			this.senseDividerStatusBar.Height = (int)Math.Round(this.senseDividerStatusBar.Height / 2.7);
			this.senseDividerStatusBar.ButtonAnimation = false;
			this.senseDividerStatusBar.OnClick += new SensePanelItem.ClickEventHandler(this.senseDividerStatusBar_OnClick);
			if (this.senseDividerStatusBarTextBK == null)
			{
				if (this.ServizioSelectedInd == -1)
				{
					this.senseDividerStatusBar.SecondaryText = " Selezionare un Servizio...";
				}
				else
				{
					this.senseDividerStatusBar.SecondaryText = "";
				}
			}
			else
			{
				if (this.ServizioSelectedInd == -1 & this.senseDividerStatusBarTextBK != FormNewMessage.SegnalazioneJMSDisabled)
				{
					this.senseDividerStatusBar.SecondaryText = "Selezionare un Servizio...";
				}
				else
				{
					this.senseDividerStatusBar.SecondaryText = this.senseDividerStatusBarTextBK;
				}
			}
			this.senseDividerStatusBar.ShowSeparator = false;
			// The icon is copied into the divider and the source bitmap disposed, so the divider
			// owns its own copy.
			if (this.DividerThumb != null)
			{
				this.senseDividerStatusBar.Thumbnail = new Bitmap(this.DividerThumb);
				this.DividerThumb.Dispose();
			}
			this.senseList.AddItem(this.senseDividerStatusBar);
		}

		/// <summary>
		/// A tap on the divider sends only when real text is present.
		/// </summary>
		private void senseDividerStatusBar_OnClick(object Sender)
		{
			if (this.senseMessage.Text != FormNewMessage.InitMsgText & this.senseMessage.Text != string.Empty)
			{
				ClassGlobalClass.FeedbackTattile();
				this.InvioMessaggio();
			}
		}

		/// <summary>
		/// Shows the recipient picker modally and reads the result back from NewDestName and
		/// NewDestNumber; both must be non-empty to add a recipient.
		/// </summary>
		private void senseAggiungiDest_OnClick(object Sender, EventArgs e)
		{
			FormSelectDest formSelectDest = new FormSelectDest();
			WinCE.Dialogs.ShowDialog(formSelectDest, this);
			formSelectDest.Dispose();
			if (ClassGlobalClass.NewDestName != string.Empty & ClassGlobalClass.NewDestNumber != string.Empty)
			{
				// Saves the text, status and combo position, then removes the three compose items
				// so the new recipient is appended above them.
				this.senseMessageTextBK = this.senseMessage.Text;
				this.senseDividerStatusBarTextBK = this.senseDividerStatusBar.SecondaryText;
				this.senseComboServiziBK = (int)this.senseComboServizi.SelectedIndex;
				this.senseList.RemoveItem(this.senseDividerStatusBar);
				this.senseList.RemoveItem(this.senseComboServizi);
				this.senseList.RemoveItem(this.senseMessage);
				SensePanelCheckboxItem sensePanelCheckboxItem = new SensePanelCheckboxItem();
				sensePanelCheckboxItem.PrimaryText = ClassGlobalClass.NewDestName;
				sensePanelCheckboxItem.SecondaryText = ClassGlobalClass.NewDestNumber;
				sensePanelCheckboxItem.Height = 60;
				this.itmDestHeight = sensePanelCheckboxItem.Height;
				sensePanelCheckboxItem.OnStatusChanged += new SensePanelCheckboxItem.StatusEventHandler(this.Dest_OnStatusChanged);
				this.DestArray.Add(sensePanelCheckboxItem.PrimaryText + "§" + sensePanelCheckboxItem.SecondaryText);
				this.senseList.AddItem(sensePanelCheckboxItem);
				// Shrinks the spacer by the new item's height, with a floor of 1; for example, 94
				// - 60 leaves 34.
				if (this.hiddenItem.Height - sensePanelCheckboxItem.Height > 0)
				{
					this.hiddenItem.Height -= sensePanelCheckboxItem.Height;
				}
				else
				{
					this.hiddenItem.Height = 1;
				}
				this.CreateComboServizi();
				this.CreatesenseDividerStatusBar();
				this.CreatesenseMessage();
				if (this.ServizioSelectedInd > -1)
				{
					this.countChar();
				}
				// Restores the combo position saved before the rebuild.
				this.senseComboServizi.SelectedIndex = this.senseComboServiziBK;
				this.senseList.ScrollIntoView(this.senseDividerStatusBar);
				SIP.Enable(this.senseList.Handle);
				// Removing the handler before adding it keeps exactly one subscription after
				// repeated additions.
				this.KeyBoard.EnabledChanged -= new EventHandler(this.sip_EnabledChanged);
				this.KeyBoard.EnabledChanged += new EventHandler(this.sip_EnabledChanged);
			}
		}

		/// <summary>
		/// Tracks checkbox state per recipient: the list-position flag and the "name§number" string
		/// are both set when checked and cleared when unchecked.
		/// </summary>
		private void Dest_OnStatusChanged(object Sender, ItemStatus Status)
		{
			SensePanelCheckboxItem sensePanelCheckboxItem = Sender as SensePanelCheckboxItem;
			if (sensePanelCheckboxItem.Status.Equals(ItemStatus.On))
			{
				this.DestToRemove[sensePanelCheckboxItem.Index] = true;
				this.DestToRemoveArray.Add(sensePanelCheckboxItem.PrimaryText + "§" + sensePanelCheckboxItem.SecondaryText);
			}
			else
			{
				this.DestToRemove[sensePanelCheckboxItem.Index] = false;
				this.DestToRemoveArray.Remove(sensePanelCheckboxItem.PrimaryText + "§" + sensePanelCheckboxItem.SecondaryText);
			}
		}

		/// <summary>
		/// How far the list was scrolled to keep the text box above the keyboard; the scroll is
		/// reversed when the keyboard closes.
		/// </summary>
		private int _sipOffset = 0;

		/// <summary>
		/// When the keyboard opens, it hides the add button and scrolls the focused text box above
		/// the keyboard. When the keyboard closes, it checks whether the tap that closed it landed
		/// on the divider.
		/// </summary>
		private void sip_EnabledChanged(object sender, EventArgs e)
		{
			if (this.KeyBoard.Enabled)
			{
				try
				{
					this.KeyboardPosY = this.KeyBoard.VisibleDesktop.Bottom;
				}
				catch (Exception)
				{
				}
				this.senseAggiungiDest.Hide();
				SenseListControl.ISenseListItem focusedItem = this.senseList.FocusedItem;
				Rectangle clientRectangle = (focusedItem == null) ? Rectangle.Empty : focusedItem.ClientRectangle;
				// Shifts the item's rectangle into form coordinates. For example, a bottom of 300
				// against a visible height of 180 gives an upward scroll of 120.
				clientRectangle.Offset(0, this.senseList.Bounds.Top);
				if (focusedItem is SensePanelTextboxItem)
				{
					if (clientRectangle.Bottom > this.KeyBoard.VisibleDesktop.Height)
					{
						this._sipOffset = Math.Abs(this.KeyBoard.VisibleDesktop.Height - clientRectangle.Bottom);
						this.senseList.ScrollList(-this._sipOffset);
						this.senseList.Invalidate();
					}
				}
			}
			else
			{
				try
				{
					if (this.senseDividerStatusBar != null)
					{
						int x = Control.MousePosition.X;
						int y = Control.MousePosition.Y;
						// The divider sits right above the text box, which sits above the keyboard
						// edge. With KeyboardPosY 180, a text box height of 89 and a divider
						// height of 15, a y value from 76 to 91 counts as a divider tap.
						if (y <= this.KeyboardPosY - this.senseMessage.Height & y >= this.KeyboardPosY - this.senseMessage.Height - this.senseDividerStatusBar.Height)
						{
							this.DividerClickPressed = true;
						}
					}
				}
				catch (Exception)
				{
				}
				this.senseAggiungiDest.Show();
				if (!this._sipOffset.Equals(0))
				{
					// Undoes the earlier upward scroll, then resets the offset.
					this.senseList.ScrollList(this._sipOffset);
					this.senseList.Invalidate();
				}
				this._sipOffset = 0;
			}
		}

		private void menuIndietro_Click(object sender, EventArgs e)
		{
			// Clearing the flag makes FormNewMessage_Closing ask before discarding typed text.
			this.bCloseAfterSend = false;
			base.Close();
		}

		private void menuRemoveDest_Click(object sender, EventArgs e)
		{
			// Position 0 is always the spacer, so a count of 1 means there are no recipients.
			if (this.senseList.Count > 1)
			{
				if (SenseMessageBoxTryCatch.MessageBox("Rimuovere i destinatari selezionati?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
				{
					// Scanning from the highest position down means removing an item never shifts
					// the positions still waiting to be removed. Each removal returns
					// itmDestHeight to the spacer, capped at its initial height.
					for (int i = 99; i > 0; i--)
					{
						if (this.DestToRemove[i])
						{
							this.senseList.RemoveItem(i);
							if (this.hiddenItem.Height + this.itmDestHeight > this.hiddenItemInitHeight)
							{
								this.hiddenItem.Height = this.hiddenItemInitHeight;
							}
							else
							{
								this.hiddenItem.Height += this.itmDestHeight;
							}
						}
						this.DestToRemove[i] = false;
					}
					// The strings are removed afterwards from DestArray, so the send list matches
					// the visible items.
					foreach (string Dest in this.DestToRemoveArray)
					{
						this.DestArray.Remove(Dest);
					}
					this.DestToRemoveArray.Clear();
				}
			}
		}

		private void menuInvioMsg_Click(object sender, EventArgs e)
		{
			this.InvioMessaggio();
		}

		/// <summary>
		/// Sends the text to each recipient in turn. Each reply is a tab-separated string; field 0
		/// equal to "1" is treated as accepted, and field 1 holds the server text. A null reply
		/// stops the loop with a failure message, and recipients already sent are not rolled back.
		/// </summary>
		private void InvioMessaggio()
		{
			if (this.CheckFieldForSend())
			{
				this.senseDividerStatusBar.SecondaryText = "Invio in corso...";
				Cursor.Current = Cursors.WaitCursor;
				char[] separator = new char[]{'§'};
				// Line breaks become spaces and double quotes become single quotes before sending;
				// the text box shows the result.
				this.senseMessage.Text = this.senseMessage.Text.Replace('\r', ' ').Replace('\n', ' ').Replace('"', '\'');
				string Risposta = null;
				char[] TabSeparator = new char[]{'\t'};
				string[] Campi;
				string[] CampiRisposta = new string[3];
				bool bInviato = false;
				bool bLinkTrovato = false;
				string Link = null;
				if (this.ServizioSelected.Service_id != "1000")
				{
					// Every service except 1000 opens the internet connection once for the whole
					// loop and closes it afterwards or on abort.
					ClassConnection.ConnectInternet();
				}
				foreach (string Dest in this.DestArray)
				{
					ClassMessaggio messaggio = new ClassMessaggio();
					string[] DestCampi = Dest.Split(separator);
					messaggio.Sender = DestCampi[0];
					messaggio.Number = DestCampi[1];
					messaggio.SMSText = this.senseMessage.Text;
					messaggio.SMSTime = DateTime.Now.AddSeconds(-5.0);
					messaggio.IsSentMsg = "1";
					messaggio.Type = this.ServizioSelected.Account_name;
					Risposta = ClassConnection.SendMsg(messaggio, this.ServizioSelected);
					bool bSMSTelefono = false;
					if (this.ServizioSelected.Service_id == "1000")
					{
						bSMSTelefono = true;
					}
					else
					{
						ClassGlobalClass.LastSendMessageID = null;
					}
					if (Risposta == null)
					{
						if (this.ServizioSelected.Service_id != "1000")
						{
							ClassConnection.DisconnectInternet();
						}
						Cursor.Current = Cursors.Default;
						this.senseDividerStatusBar.SecondaryText = "Invio non riuscito";
						SenseMessageBoxTryCatch.MessageBox("Invio non riuscito", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
						return;
					}
					Campi = Risposta.Split(TabSeparator);
					// Only the last recipient's reply survives the loop, so the outcome shown
					// below reflects that reply.
					CampiRisposta = Campi;
					if (Campi[0] == "1")
					{
						messaggio.SMSTime.AddSeconds(-10.0);
						int SenderIdx;
						ClassConnection.GestSender(messaggio.SMSTime, messaggio.Sender, messaggio.Number, messaggio.SMSText, null, "1", this.ServizioSelected.Account_name, bSMSTelefono, ClassGlobalClass.LastSendMessageID, out SenderIdx, false);
						bInviato = true;
						if (this.ServizioSelected.Service_id != "1000")
						{
							// Captures URLs that start with www or one of the listed schemes. If
							// several are found, the last match is kept.
							string pattern = "((www|(https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\\\\\)))+[\\w\\d:#@%/;$()~_?\\+-=\\\\\\.&]*)";
							MatchCollection matchCollection = Regex.Matches(Campi[1], pattern, RegexOptions.IgnoreCase);
							foreach (Match match in matchCollection)
							{
								Link = match.Groups[1].Value;
								if (Link != "")
								{
									bLinkTrovato = true;
								}
							}
							if (Campi.Count<string>() >= 7)
							{
								if (Campi[6] != string.Empty & Campi[6] != null)
								{
									// The version is compared with dots removed. For example,
									// "2.1.0" becomes 210 and is compared with the current version
									// treated the same way; only the first newer version reported
									// is kept.
									string NuovaVersione = Campi[6].Replace(".", "").Replace("\n", "");
									try
									{
										if (int.Parse(NuovaVersione) > int.Parse(ClassGlobalClass.VersioneJack.Replace(".", "")))
										{
											if (ClassGlobalClass.NewVersionDisponibile == null | ClassGlobalClass.NewVersionDisponibile == string.Empty)
											{
												ClassGlobalClass.NewVersionDisponibile = NuovaVersione;
												ClassGlobalClass.ShowNewVersionDisponibile = true;
											}
										}
									}
									catch
									{
									}
								}
							}
						}
					}
				}
				if (this.ServizioSelected.Service_id != "1000")
				{
					ClassConnection.DisconnectInternet();
				}
				Cursor.Current = Cursors.Default;
				string Esito;
				// bInviato is true if any recipient was accepted. On success, the server text and
				// the queue count from field 2 are shown, unless a link was found, in which case
				// an http or https link is opened instead.
				if (bInviato)
				{
					Esito = "Messaggio inviato!";
					if (this.ServizioSelected.Service_id != "1000")
					{
						if (!bLinkTrovato)
						{
							this.senseDividerStatusBar.SecondaryText = CampiRisposta[1];
						}
						if (CampiRisposta[1] != null)
						{
							Esito = Esito + "\r\n" + CampiRisposta[1];
						}
						if (CampiRisposta.GetUpperBound(0) >= 2)
						{
							if (int.Parse(CampiRisposta[2]) > 0)
							{
								if (int.Parse(CampiRisposta[2]) == 1)
								{
									Esito = string.Concat(new object[]
									{
										Esito,
										"\r\n E' presente ",
										int.Parse(CampiRisposta[2]),
										" JMS in coda"
									});
								}
								else
								{
									Esito = string.Concat(new object[]
									{
										Esito,
										"\r\n Sono presenti ",
										int.Parse(CampiRisposta[2]),
										" JMS in coda"
									});
								}
							}
						}
					}
					else
					{
						this.senseDividerStatusBar.SecondaryText = Esito;
					}
					if (bLinkTrovato)
					{
						this.senseDividerStatusBar.SecondaryText = Esito;
						if (Link != null)
						{
							if (Link.ToUpper().StartsWith("WWW"))
							{
								Link = "http://" + Link;
							}
							if (FormNewMessage.IsWebLink(Link))
							{
								Process.Start(Link, "");
							}
						}
					}
					else
					{
						SenseMessageBoxTryCatch.MessageBox(Esito, ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
					}
					// Marks the close as intentional, flags the message list for refresh, releases
					// the keyboard and closes the form.
					this.bCloseAfterSend = true;
					ClassGlobalClass.RefreshMessaggi = true;
					ClassConnection.SortSenderListMsg();
					this.KeyBoard.Enabled = false;
					SIP.Disable();
					this.KeyBoard.Dispose();
					base.Close();
					return;
				}
				// On failure, service 1000 shows field 0. Other services show "Errore connessione"
				// as is, or otherwise field 1, falling back to a generic failure text when field 1
				// is missing or empty.
				if (this.ServizioSelected.Service_id == "1000")
				{
					Esito = CampiRisposta[0];
					this.senseDividerStatusBar.SecondaryText = CampiRisposta[0];
				}
				else
				{
					if (CampiRisposta[0] == "Errore connessione")
					{
						this.senseDividerStatusBar.SecondaryText = CampiRisposta[0];
						Esito = CampiRisposta[0];
					}
					else
					{
						Esito = string.Empty;
						try
						{
							this.senseDividerStatusBar.SecondaryText = CampiRisposta[1];
							Esito = CampiRisposta[1];
						}
						catch
						{
						}
						if (Esito == string.Empty | Esito == null)
						{
							Esito = "Invio non riuscito";
							this.senseDividerStatusBar.SecondaryText = Esito;
						}
						if (CampiRisposta.GetUpperBound(0) >= 2)
						{
							if (int.Parse(CampiRisposta[2]) > 0)
							{
								if (int.Parse(CampiRisposta[2]) == 1)
								{
									Esito = string.Concat(new object[]
									{
										Esito,
										"\r\n E' presente ",
										int.Parse(CampiRisposta[2]),
										" JMS in coda"
									});
								}
								else
								{
									Esito = string.Concat(new object[]
									{
										Esito,
										"\r\n Sono presenti ",
										int.Parse(CampiRisposta[2]),
										" JMS in coda"
									});
								}
							}
						}
					}
				}
				SenseMessageBoxTryCatch.MessageBox(Esito, ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Checks in order: a service is selected, at least one recipient exists, the length is
		/// within the limit, then asks for confirmation. For example, with a limit of 360, a
		/// 361-character text is refused; the length check is skipped for service 1000 and for an
		/// unknown limit.
		/// </summary>
		private bool CheckFieldForSend()
		{
			if (this.ServizioSelected == null)
			{
				SenseMessageBoxTryCatch.MessageBox("Selezionare un servizio.", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
				return false;
			}
			if (this.DestArray.Count == 0)
			{
				SenseMessageBoxTryCatch.MessageBox("Inserire un destinatario.", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
				return false;
			}
			if (this.senseMessage.Text != FormNewMessage.InitMsgText & this.CaratteriDisp != null & this.ServiceID != 1000)
			{
				if (int.Parse(this.CaratteriDisp) < this.senseMessage.Text.Length)
				{
					SenseMessageBoxTryCatch.MessageBox("Il messaggio è troppo lungo, impossibile inviare!", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);
					return false;
				}
			}
			if (this.senseMessage.Text == FormNewMessage.InitMsgText | this.senseMessage.Text == string.Empty)
			{
				if (SenseMessageBoxTryCatch.MessageBox("Il testo del messaggio è vuoto, si desidera inviarlo comunque?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
				{
					// An empty message the user agrees to send is replaced by a single space, so a
					// non-empty text is sent.
					this.senseMessage.Text = " ";
					return true;
				}
				return false;
			}
			else
			{
				// A setting of "1" skips the send confirmation.
				if (ClassConnection.gHideSendRequest == "1")
				{
					return true;
				}
				return SenseMessageBoxTryCatch.MessageBox("Inviare il messaggio?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes;
			}
		}

		private void aggiungiFirma_Click(object sender, EventArgs e)
		{
			// Appends " - signature" only when the text does not already contain it.
			if (!this.senseMessage.Text.Contains(ClassConnection.gTextFirma))
			{
				this.senseMessage.Text = this.senseMessage.Text + " - " + ClassConnection.gTextFirma;
			}
		}

		private void FormNewMessage_Closed(object sender, EventArgs e)
		{
			this.senseList.Dispose();
		}

		/// <summary>
		/// Only absolute http or https URIs pass; a malformed string returns false. This guards
		/// Process.Start in InvioMessaggio.
		/// </summary>
		private static bool IsWebLink(string link)
		{
			try
			{
				Uri uri = new Uri(link);
				return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
			}
			catch (UriFormatException)
			{
				return false;
			}
		}

		/// <summary>
		/// Used with BeginInvoke to queue InvioMessaggio from senseMessage_LostFocus.
		/// </summary>
		private delegate void VoidDelegate();
	}
}
