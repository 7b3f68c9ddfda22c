/*
 * Lists every image file in the application's Resources\ContactPictures folder as a tappable row
 * with a thumbnail. A tap records the file name in ClassConnection.gUserThumb, clears
 * ClassConnection.IThumbUser and closes the form. The folder is created when missing, so an empty
 * list is shown rather than an error. Closing scrolls back to the first row and clears the list,
 * and Closed disposes it.
 */
namespace BriteLin
{
	using Microsoft.Drawing;
	using System;
	using System.IO;
	using System.Reflection;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class FormSelectThumbXUser : System.Windows.Forms.Form
	{
		#region Codice generato da Progettazione Windows Form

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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Annulla";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// FormSelectThumbXUser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(480, 536);
			this.Location = new System.Drawing.Point(0, 52);
			this.Menu = this.mainMenu1;
			this.Name = "FormSelectThumbXUser";
			this.Text = "FormSelectThumbXUser";
			this.Closed += new System.EventHandler(this.FormSelectThumbXUser_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormSelectThumbXUser_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private StedySoft.SenseSDK.SenseListControl senseList = null;
		private StedySoft.SenseSDK.SenseHeaderControl senseHeader = null;
		/// <summary>
		/// Holds only the most recently built row; the click handler uses the sender instead.
		/// </summary>
		private StedySoft.SenseSDK.SensePanelItem senseItem = null;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FormSelectThumbXUser()
		{
			InitializeComponent();
			this.Text = ClassGlobalClass.DialogTitle;
			InitializeControls();
		}

		private void InitializeControls()
		{
			senseList = new StedySoft.SenseSDK.SenseListControl();
			senseList.Dock = DockStyle.Fill;
			this.Controls.Add(senseList);

			senseHeader = new StedySoft.SenseSDK.SenseHeaderControl();
			senseHeader.Text = "Seleziona immagine";
			senseHeader.Dock = DockStyle.Top;
			this.Controls.Add(senseHeader);

			string path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Resources\\ContactPictures\\";
			if(System.IO.Directory.Exists(path) == false)
			{
				System.IO.Directory.CreateDirectory(path);
			}

			// GetFiles runs once per pattern, so rows are grouped by extension in this order.
			string[] patterns = new string[] {"*.jpg","*.png","*.gif","*.bmp"};


			foreach(string pattern in patterns)
			{
				string[] files = System.IO.Directory.GetFiles(path, pattern);
				foreach(string file in files)
				{
					senseItem = new StedySoft.SenseSDK.SensePanelItem();
					// The path ends in a backslash, so removing it leaves just the file name:
					// "...\ContactPictures\me.png" becomes "me.png".
					senseItem.PrimaryText = file.Replace(path,"");
					senseItem.OnClick += new StedySoft.SenseSDK.SensePanelItem.ClickEventHandler(senseThumbItem_OnClick);
				
					Microsoft.Drawing.IImage image;
					Microsoft.Drawing.ImagingFactory.GetImaging().CreateImageFromFile(file, out image);
					// GetThumbnail overwrites image with the thumbnail, so the full-size image is
					// kept here and released once the thumbnail exists.
					Microsoft.Drawing.IImage imageFull = image;

					// Thumbnails are 65x65 on VGA screens and 35x35 otherwise.
					if (ClassGlobalClass.IsVga())
					{
						image.GetThumbnail(65, 65, out image);
						senseItem.IThumbnail = image;
					}
					else
					{
						image.GetThumbnail(35, 35, out image);
						senseItem.IThumbnail = image;
					}
					StedySoft.SenseSDK.DrawingCE.SenseAPIs.SenseImage.ReleaseIImage(imageFull);

					senseList.AddItem(senseItem);
				}
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void senseThumbItem_OnClick(object Sender)
		{
			StedySoft.SenseSDK.SensePanelItem senseItem = Sender as StedySoft.SenseSDK.SensePanelItem;
			ClassConnection.gUserThumb = senseItem.PrimaryText;
			ClassConnection.IThumbUser = null;
			this.Close();
		}

		private void FormSelectThumbXUser_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The guard avoids reading senseList[0] when the folder had no images.
			if (senseList.Count > 0)
			{
				senseList.ScrollIntoView(senseList[0]);
			}
			senseList.Clear();
		}

		private void FormSelectThumbXUser_Closed(object sender, System.EventArgs e)
		{
		    senseList.Dispose();
		}
	}
}
