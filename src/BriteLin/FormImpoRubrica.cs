/*
 * Shows the address book entries held by ClassConnection as a tappable list, with a header and a
 * leading "add new contact" row, and rebuilds that list whenever a child dialog or a download
 * changes the data. InitializeControls creates and fills fresh header and list controls, so each
 * rebuild first clears and disposes the old ones and then calls it again. Tapping an entry stores
 * its array index in ClassConnection.contattoJackSelected before the detail dialog opens.
 * Afterwards the shared flag ClassGlobalClass.RefreshRubricaDialog decides between a full rebuild
 * and an in-place name update.
 */
namespace BriteLin
{
	using Microsoft.WindowsCE.Forms;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;



	public class FormImpoRubrica : System.Windows.Forms.Form
	{
		private StedySoft.SenseSDK.SenseListControl senseList = null;
		private StedySoft.SenseSDK.SenseHeaderControl senseHeader = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuDownloadRubrica;
		private System.Windows.Forms.MenuItem menuItemAggiungiContatto;

		/// <summary>
		/// One bitmap is shared as the thumbnail of every contact row, so each list build loads it
		/// once rather than once per row.
		/// </summary>
		private Image GenericContactImage = null;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FormImpoRubrica()
		{
			InitializeComponent();
			this.Text = ClassGlobalClass.DialogTitle;
			InitializeControls();
		}

		/// <summary>
		/// Called from the constructor and after every refresh, and each call adds new controls to
		/// the form, so callers dispose the previous list and header first.
		/// </summary>
		private void InitializeControls()
		{
			// On the first call the field is still null; on a rebuild the previously loaded bitmap
			// is released before it is replaced.
			if (GenericContactImage != null)
			{
				GenericContactImage.Dispose();
			}
			GenericContactImage = ClassGlobalClass.GetBitmapFromResoucesPath(ClassGlobalClass.IsVga() ? "contact_vga" : "contact_qvga");

			senseList = new StedySoft.SenseSDK.SenseListControl();
			senseList.Dock = DockStyle.Fill;
			this.Controls.Add(senseList);

			senseHeader = new StedySoft.SenseSDK.SenseHeaderControl();
			senseHeader.Text = "Gestione Rubrica";
			senseHeader.Dock = DockStyle.Top;
			this.Controls.Add(senseHeader);

			StedySoft.SenseSDK.SensePanelItem itm = new StedySoft.SenseSDK.SensePanelItem();
			itm.PrimaryText = "Aggiungi nuovo contatto";
			itm.Thumbnail = ClassGlobalClass.GetBitmapFromResoucesPath(ClassGlobalClass.IsVga() ? "vga_NewSMS" : "qvga_NewSMS");
			itm.OnClick += new StedySoft.SenseSDK.SensePanelItem.ClickEventHandler(AddContatto_OnClick);
			senseList.AddItem(itm);

			// Contacts are listed only when GetRubricaFromXML reports success; otherwise just the
			// add row is shown.
			if (ClassConnection.GetRubricaFromXML())
			{
				// GetUpperBound(0) is inclusive, hence <=: for a 10-slot array, i runs from 0 to
				// 9. Slots with a null Name are skipped but keep their index.
				for (int i = 0; i <= ClassConnection.RubricaJack.GetUpperBound(0); i++)
				{
					if (ClassConnection.RubricaJack[i].Name != null)
					{

						StedySoft.SenseSDK.SensePanelItem item = new StedySoft.SenseSDK.SensePanelItem();
						item.PrimaryText = ClassConnection.RubricaJack[i].Name;
						item.SecondaryText = ClassConnection.RubricaJack[i].Number;
						// The array position is stored as text and parsed back in itm_OnClick; the
						// row for RubricaJack[3] carries "3" even if earlier slots were skipped.
						item.Tag = i.ToString();
						item.OnClick += new StedySoft.SenseSDK.SensePanelItem.ClickEventHandler(itm_OnClick);
						// A value of "1" leaves the row without a thumbnail; any other value shows
						// the shared image.
						if(ClassConnection.gHideImages != "1")
						{
							item.Thumbnail = GenericContactImage;
						}
						senseList.AddItem(item);
					
					}
				}
			}
			
		}

		private void AddContatto_OnClick(object Sender)
		{
			AggiungiContatto();
		}

		private void menuItemAggiungiContatto_Click(object sender, EventArgs e)
		{
			AggiungiContatto();
		}

		/// <summary>
		/// Clears the shared contact fields and the refresh flag before the add dialog opens, so a
		/// leftover true flag cannot cause a rebuild. After the modal dialog returns, a true flag
		/// rebuilds the list and is reset.
		/// </summary>
		private void AggiungiContatto()
		{
			ClassGlobalClass.ContactNumber = null;
			ClassGlobalClass.ContactSender = null;
			ClassGlobalClass.RefreshRubricaDialog = false;

			FormAddContattoRubricaJack s = new FormAddContattoRubricaJack();
			WinCE.Dialogs.ShowDialog(s, this);
			s.Dispose();

			if (ClassGlobalClass.RefreshRubricaDialog == true)
			{
				senseList.Clear();
				senseList.Dispose();
				senseHeader.Dispose();
				senseList.Update();
				InitializeControls();
				senseList.Update();
				ClassGlobalClass.RefreshRubricaDialog = false;
				this.Text = ClassGlobalClass.DialogTitle;
			}
		}

		/// <summary>
		/// The tapped row's Tag gives the index into RubricaJack. After the dialog closes, a set
		/// refresh flag rebuilds everything; otherwise only this row's primary text is resynced
		/// with the array.
		/// </summary>
		private void itm_OnClick(object Sender)
		{
			StedySoft.SenseSDK.SensePanelItem itm = Sender as StedySoft.SenseSDK.SensePanelItem;
			int index = Int32.Parse(itm.Tag.ToString());
			ClassConnection.contattoJackSelected = index;

			FormContattoJack frmRubrica = new FormContattoJack();
			WinCE.Dialogs.ShowDialog(frmRubrica, this);
			frmRubrica.Dispose();

			if (ClassGlobalClass.RefreshRubricaDialog == true)
			{
				senseList.Clear();
				senseList.Dispose();
				senseHeader.Dispose();
				senseList.Update();
				InitializeControls();
				senseList.Update();
				ClassGlobalClass.RefreshRubricaDialog = false;
				this.Text = ClassGlobalClass.DialogTitle;
			}
			else
			{
				//Modifico il contatto nella variabile senseList
				if (ClassConnection.RubricaJack[index].Name == "")
				{
					// An empty name would leave a blank row, so placeholder text is shown instead.
					itm.PrimaryText = "Nessun nome associato al contatto";
				}
				else
				{
					// The row is updated only when the stored name differs from what it already
					// shows.
					if (ClassConnection.RubricaJack[index].Name != itm.PrimaryText)
					{
						itm.PrimaryText = ClassConnection.RubricaJack[index].Name;
					}
				}
			}
		}

		/// <summary>
		/// Releases the shared bitmap before closing; the Closing and Closed handlers then clear
		/// and dispose the list.
		/// </summary>
		private void menuIndietro_Click(object sender, EventArgs e)
		{
			if (GenericContactImage != null)
			{
				GenericContactImage.Dispose();
			}

			this.Close();
		}

		/// <summary>
		/// The wait cursor covers the blocking download. The result is compared with three failure
		/// values, and any other value counts as success and rebuilds the list from the reloaded
		/// XML.
		/// </summary>
		private void menuDownloadRubrica_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			string result = ClassConnection.DownloadRubrica();
			Cursor.Current = Cursors.Default;

			if (result == "error\t1\n")
			{
				SenseMessageBoxTryCatch.MessageBox("Dati inseriti errati!", ClassGlobalClass.DialogTitle, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
			}
			else if (result == "Errore connessione")
			{
				SenseMessageBoxTryCatch.MessageBox("Connessione alla rete non disponibile!", ClassGlobalClass.DialogTitle, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
			}
			else if (result == String.Empty)
			{
				SenseMessageBoxTryCatch.MessageBox("Errore nei dati", ClassGlobalClass.DialogTitle, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
			}
			else
			{
				SenseMessageBoxTryCatch.MessageBox("La tua rubrica è stata scaricata correttamente!", ClassGlobalClass.DialogTitle, StedySoft.SenseSDK.SenseMessageBoxButtons.OK);
				// The old list and header are disposed and the bitmap released before
				// InitializeControls builds replacements.
				senseList.Clear();
				senseList.Update();
				senseList.Dispose();
				if (GenericContactImage != null)
				{
					GenericContactImage.Dispose();
				}
				
				senseHeader.Dispose();
				InitializeControls();
				senseList.Update();
			}
		}

		/// <summary>
		/// Empties the list before the form closes; the Closed handler disposes it afterwards.
		/// </summary>
		private void FormImpoRubrica_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			senseList.Clear();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);

		}

		#region Codice generato da Progettazione Windows Form

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuDownloadRubrica = new System.Windows.Forms.MenuItem();
			this.menuItemAggiungiContatto = new System.Windows.Forms.MenuItem();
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
			this.menuItem2.MenuItems.Add(this.menuDownloadRubrica);
			this.menuItem2.Text = "Menu";
			// 
			// menuItemAggiungiContatto
			// 
			this.menuItemAggiungiContatto.Text = "Scarica la mia Rubrica";
			this.menuItemAggiungiContatto.Click += new System.EventHandler(this.menuItemAggiungiContatto_Click);
			// 
			// menuDownloadRubrica
			// 
			this.menuDownloadRubrica.Text = "Scarica la mia Rubrica";
			this.menuDownloadRubrica.Click += new System.EventHandler(this.menuDownloadRubrica_Click);
			// 
			// FormImpoRubrica
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(480, 536);
			this.Location = new System.Drawing.Point(0, 52);
			this.Menu = this.mainMenu1;
			this.Name = "FormImpoRubrica";
			this.Text = "FormRubrica";
			this.Closed += new System.EventHandler(this.FormImpoRubrica_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormImpoRubrica_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs after Closing has already emptied the list.
		/// </summary>
		private void FormImpoRubrica_Closed(object sender, System.EventArgs e)
		{
			senseList.Dispose();
		}

	} // end class FormImpoRubrica
} // end namespace BriteLin
