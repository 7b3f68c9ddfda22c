/*
 * Runs a settings hub form for a Windows CE device. Four image tiles with captions, plus a
 * soft-key menu, each open a sub-dialog modally: it is created, shown with
 * WinCE.Dialogs.ShowDialog with this form as owner, and disposed as soon as it returns. Tile
 * clicks call the tactile feedback helper first, while menu entries skip it. A sync entry asks for
 * confirmation and then shows the text returned by the connection class. On Resize, the tiles and
 * captions are placed from the screen bounds: one row for landscape, a 2x2 grid for portrait.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriteLin;
using StedySoft.SenseSDK;

// Questo componente utile alla possibilità di autoridimensionamento dell'interfaccia:
using Microsoft.WindowsCE.Forms;
using TelsaRa;

namespace BriteLin
{
    // Description:
    // Gestione delle impostazioni del programma
    // La prima operazione da fare è creare l'oggetto FormImpostazioni
    // quindi eseguire il dialogo impostando il parametro di ritorno, 
    // infine quando termina il dialogo conviene eliminare l'oggetto
    // istanziato per impedire che continui ad occupare spazio
    public class FormImpostazioni : Form
    {
        // Tastiera a comparsa, disattivata al ritorno dal dialogo "Generali":
        // Creato il 08/01/2012
        private Microsoft.WindowsCE.Forms.InputPanel KeyBoard;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private Label label2;
        private PictureBox pictureAccount;
        private PictureBox pictureRubrica;
        private Label label1;
        private PictureBox pictureBox1;
        private Label label3;
        private MenuItem menuItem2;
        private MenuItem menuItemUtente;
        private MenuItem menuItemRubrica;
        private MenuItem menuItemServizi;
        private Label label4;
        private MenuItem menuItemGestContatti;
        private MenuItem menuItemModelli;
        private MenuItem menuItemFirma;
        private MenuItem menuItemSync;
        private PictureBox pictureBoxGestContatti;
        private Label label5;

        /// <summary>
        /// Container passed to the InputPanel constructor, so disposing it in Dispose also releases
        /// the keyboard component.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FormImpostazioni()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which sets the caption to "FormImpostazioni" at its
            // end; swapping the order would leave that placeholder title.
            this.Text = ClassGlobalClass.DialogTitle;
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            // Bound to the "Indietro" soft key.
            this.Close();
        }

        //
        // Clicking the menu "Generali"
        //
        private void ClickAccount()
        {
            // Shared by the tile and the "Generali" menu entry. Dispose runs only after ShowDialog
            // returns, so the dialog instance must not be touched afterwards.
            FormImpoAccount ImpoAccount = new FormImpoAccount();
            WinCE.Dialogs.ShowDialog(ImpoAccount, this);
            ImpoAccount.Dispose();

            // Setting Enabled to false hides the input panel. Only this path does it; the other
            // dialogs leave the keyboard as they found it.
            KeyBoard.Enabled = false;
        }

        private void pictureAccount_Click(object sender, EventArgs e)
        {
            // Feedback comes only from the tile path; menuItemUtente_Click goes straight to
            // ClickAccount.
            ClassGlobalClass.FeedbackTattile();
            ClickAccount();
        }

        private void menuItemUtente_Click(object sender, EventArgs e)
        {
            ClickAccount();
        }

        //
        // Clicking the menu "Rubrica"
        //
        private void pictureRubrica_Click(object sender, EventArgs e)
        {
            ClassGlobalClass.FeedbackTattile();
            // Same create/show/dispose sequence as menuItemRubrica_Click, plus the feedback call,
            // so changes must be made in both places.
            FormImpoRubrica ImpoRubrica = new FormImpoRubrica();
            WinCE.Dialogs.ShowDialog(ImpoRubrica, this);
            ImpoRubrica.Dispose();
        }

        private void menuItemRubrica_Click(object sender, EventArgs e)
        {
            FormImpoRubrica ImpoRubrica = new FormImpoRubrica();
            WinCE.Dialogs.ShowDialog(ImpoRubrica, this);
            ImpoRubrica.Dispose();
        }

        //
        // Clicking the menu "Servizi"
        //
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            ClassGlobalClass.FeedbackTattile();
            FormImpoServizi ImpoServizi = new FormImpoServizi();
            WinCE.Dialogs.ShowDialog(ImpoServizi, this);
            ImpoServizi.Dispose();
        }

        private void menuItemServizi_Click(object sender, EventArgs e)
        {
            FormImpoServizi ImpoServizi = new FormImpoServizi();
            WinCE.Dialogs.ShowDialog(ImpoServizi, this);
            ImpoServizi.Dispose();
        }

        //
        // Clicking the menu "Gest. Contatti"
        //
        private void pictureBox2_Click(object sender, EventArgs e)
        {
            ClassGlobalClass.FeedbackTattile();
            FormMultiContacts MC = new FormMultiContacts();
            WinCE.Dialogs.ShowDialog(MC, this);
            MC.Dispose();

            // Called after the dialog is disposed, and in the same order on the menu path below.
            ClassGlobalClass.ClearIImageMultiContacts();
        }

        private void menuItemGestContatti_Click(object sender, EventArgs e)
        {
            FormMultiContacts MC = new FormMultiContacts();
            WinCE.Dialogs.ShowDialog(MC, this);
            MC.Dispose();

            ClassGlobalClass.ClearIImageMultiContacts();
        }
        
        private void menuItemSync_Click(object sender, EventArgs e)
        {
            // Only a Yes answer starts the sync. SyncMyBriteLin is called directly inside the
            // click handler, and its returned string is shown unchanged in an OK box once it
            // returns.
            if (SenseMessageBoxTryCatch.MessageBox("Verranno scaricati servizi e rubrica aggiornati dal sito di BriteLin eliminando quelli" +
                                                   " eventualmente esistenti. \n Continuare?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                string ritorno = ClassConnection.SyncMyBriteLin();
                SenseMessageBoxTryCatch.MessageBox(ritorno, ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.OK);   
            }
        }
        
        /// <summary>
        /// "Firma" has no tile; this menu entry is its only way in.
        /// </summary>
        private void menuItemFirma_Click(object sender, EventArgs e)
        {
            FormGestioneFirma Firma = new FormGestioneFirma();
            WinCE.Dialogs.ShowDialog(Firma, this);
            Firma.Dispose();
        }

        //
        // Per il ridimensionamento della form e degli oggetti in base alla dimensione dello schermo:
        // Se il device è portrait va bene un rettangolo, se è landscape va bene un quadrato
        // Creato il 08/01/2012
        //
        private void FormImpostazioni_Resize(object sender, EventArgs e)
        {
            // Uses the whole screen's bounds, not ClientSize, so the layout does not depend on the
            // form's current size or scroll state.
            int H = Screen.PrimaryScreen.Bounds.Height;
            int W = Screen.PrimaryScreen.Bounds.Width;
            int halfH = H / 2;
            int halfW = W / 2;
            // Column step for the landscape row and tile-centre offset for the portrait grid.
            int quarto = W / 4;
            
            if (W > H)
            {
                // Landscape example with W=640, H=480: size=128, quarto=160,
                // margin=(640-512)/5=25. Tiles land at x=25, 185, 345, 505 with y=240-128=112, and
                // captions sit at y=240 with height 32.
                int size = W / 5;

                // Lato quadrato (s x s)
                pictureAccount.Size = new System.Drawing.Size(size, size);
                pictureAccount.Location = new System.Drawing.Point((W - (size * 4)) / 5, halfH - size);

                label2.Size = new System.Drawing.Size(size, size / 4);
                label2.Location = new System.Drawing.Point((W - (size * 4)) / 5, halfH);

                // Adatto il quadrato
                pictureRubrica.Size = new System.Drawing.Size(size, size);
                pictureRubrica.Location = new System.Drawing.Point(((W - (size * 4)) / 5 + quarto), halfH - size);

                // This caption alone is 8 pixels wider than its tile.
                label1.Size = new System.Drawing.Size(size + 8, size / 4);
                label1.Location = new System.Drawing.Point(((W - (size * 4)) / 5 + quarto), halfH);

                // Adatto il secondo quadrato
                pictureBox1.Size = new System.Drawing.Size(size, size);
                pictureBox1.Location = new System.Drawing.Point((W - (size * 4)) / 5 + quarto * 2, halfH - size);

                label3.Size = new System.Drawing.Size(size, size / 4);
                label3.Location = new System.Drawing.Point((W - (size * 4)) / 5 + quarto * 2, halfH);

                // Ultimo quadrato
                pictureBoxGestContatti.Size = new System.Drawing.Size(size, size);
                pictureBoxGestContatti.Location = new System.Drawing.Point((W - (size * 4)) / 5 + quarto * 3, halfH - size);

                label4.Size = new System.Drawing.Size(size, size / 4);
                label4.Location = new System.Drawing.Point((W - (size * 4)) / 5 + quarto * 3, halfH);

                label5.Size = new System.Drawing.Size(size, size / 4);
                // Second line of the fourth caption, stacked one caption height (size/4) below
                // label4.
                label5.Location = new System.Drawing.Point((W - (size * 4)) / 5 + quarto * 3, halfH + size / 4);
            }
            else
            {
                // Lati quadrati (s x s)
                int size = W / 3;
                
                pictureAccount.Size = new System.Drawing.Size(size, size);
                pictureAccount.Location = new System.Drawing.Point(quarto - size / 2, halfH / 2 - (size - size / 3) - size / 8);

                label2.Size = new System.Drawing.Size(size, size / 4);
                label2.Location = new System.Drawing.Point(quarto - size / 2, halfH / 2 - (size - size / 3) + size - size / 8);

                // Rubrica Adatto il quadrato
                pictureRubrica.Size = new System.Drawing.Size(size, size);
                pictureRubrica.Location = new System.Drawing.Point((W - quarto) - size / 2, halfH / 2 - (size - size / 3) - size / 8);

                label1.Size = new System.Drawing.Size(size, size / 4);
                label1.Location = new System.Drawing.Point((W - quarto) - size / 2, halfH / 2 - (size - size / 3) + size - size / 8);

                // Servizi Adatto il secondo quadrato
                pictureBox1.Size = new System.Drawing.Size(size, size);
                pictureBox1.Location = new System.Drawing.Point(quarto - size / 2, (H - halfH / 2) - size - size / 8);

                label3.Size = new System.Drawing.Size(size, size / 4);
                label3.Location = new System.Drawing.Point(quarto - size / 2, (H - halfH / 2) - size / 8);

                // Gestione Ultimo quadrato
                pictureBoxGestContatti.Size = new System.Drawing.Size(size, size);
                pictureBoxGestContatti.Location = new System.Drawing.Point((W - quarto) - size / 2, (H - halfH / 2) - size - size / 8);

                label4.Size = new System.Drawing.Size(size, size / 4);
                label4.Location = new System.Drawing.Point((W - quarto) - size / 2, (H - halfH / 2) - size / 8);

                label5.Size = new System.Drawing.Size(size, size / 4);
                // Offset is size/16 (10 in the example above) below the bottom row's baseline, so
                // y=490.
                label5.Location = new System.Drawing.Point((W - quarto) - size / 2, (H - halfH / 2) + size / 16);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing) {
                // The tile bitmaps are built from files in InitializeComponent and are not owned
                // by components, so each is disposed explicitly, and only when disposing is true.
                pictureAccount.Image.Dispose();
                pictureRubrica.Image.Dispose();
                pictureBox1.Image.Dispose();
                pictureBoxGestContatti.Image.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Icons are read from Resources\Icons beside the executing assembly, so a missing file
        /// makes construction fail. "Modelli" is disabled and has no handler. The Resize handler is
        /// attached last, after ResumeLayout, so the designer positions below are only the starting
        /// layout until the first Resize replaces them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BriteLin.FormImpostazioni));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemUtente = new System.Windows.Forms.MenuItem();
            this.menuItemRubrica = new System.Windows.Forms.MenuItem();
            this.menuItemServizi = new System.Windows.Forms.MenuItem();
            this.menuItemGestContatti = new System.Windows.Forms.MenuItem();
            this.menuItemModelli = new System.Windows.Forms.MenuItem();
            this.menuItemFirma = new System.Windows.Forms.MenuItem();
            this.menuItemSync = new System.Windows.Forms.MenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureAccount = new System.Windows.Forms.PictureBox();
            this.pictureRubrica = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBoxGestContatti = new System.Windows.Forms.PictureBox();
            this.label5 = new System.Windows.Forms.Label();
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
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            //
            // menuItem2
            //
            this.menuItem2.MenuItems.Add(this.menuItemUtente);
            this.menuItem2.MenuItems.Add(this.menuItemRubrica);
            this.menuItem2.MenuItems.Add(this.menuItemServizi);
            this.menuItem2.MenuItems.Add(this.menuItemGestContatti);
            this.menuItem2.MenuItems.Add(this.menuItemModelli);
            this.menuItem2.MenuItems.Add(this.menuItemFirma);
            this.menuItem2.MenuItems.Add(this.menuItemSync);
            this.menuItem2.Text = "Menu";
            //
            // menuItemUtente
            //
            this.menuItemUtente.Text = "Generali";
            this.menuItemUtente.Click += new System.EventHandler(this.menuItemUtente_Click);
            //
            // menuItemRubrica
            //
            this.menuItemRubrica.Text = "Rubrica";
            this.menuItemRubrica.Click += new System.EventHandler(this.menuItemRubrica_Click);
            //
            // menuItemServizi
            //
            this.menuItemServizi.Text = "Servizi";
            this.menuItemServizi.Click += new System.EventHandler(this.menuItemServizi_Click);
            //
            // menuItemGestContatti
            //
            this.menuItemGestContatti.Text = "Gest. Contatti";
            this.menuItemGestContatti.Click += new System.EventHandler(this.menuItemGestContatti_Click);
            //
            // menuItemModelli
            //
            this.menuItemModelli.Text = "Modelli";
            this.menuItemModelli.Enabled = false;
            //
            // menuItemFirma
            //
            this.menuItemFirma.Text = "Firma";
            this.menuItemFirma.Click += new System.EventHandler(this.menuItemFirma_Click);
            //
            // menuItemSync
            //
            this.menuItemSync.Text = "Sync MyBriteLin";
            this.menuItemSync.Click += new System.EventHandler(this.menuItemSync_Click);
            //
            // label2
            //
            this.label2.Location = new System.Drawing.Point(54, 190);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(151, 33);
            this.label2.Text = "Generali";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // pictureAccount
            //
            this.pictureAccount.BackColor = System.Drawing.Color.White;
            this.pictureAccount.Image = new System.Drawing.Bitmap(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Resources\\Icons\\Account.jpg");
            this.pictureAccount.Location = new System.Drawing.Point(63, 38);
            this.pictureAccount.Name = "pictureAccount";
            this.pictureAccount.Size = new System.Drawing.Size(151, 149);
            this.pictureAccount.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureAccount.Click += new System.EventHandler(this.pictureAccount_Click);
            //
            // pictureRubrica
            //
            this.pictureRubrica.BackColor = System.Drawing.Color.White;
            this.pictureRubrica.Image = new System.Drawing.Bitmap(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Resources\\Icons\\Rubrica.jpg");
            this.pictureRubrica.Location = new System.Drawing.Point(262, 16);
            this.pictureRubrica.Name = "pictureRubrica";
            this.pictureRubrica.Size = new System.Drawing.Size(161, 171);
            this.pictureRubrica.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureRubrica.Click += new System.EventHandler(this.pictureRubrica_Click);
            //
            // label1
            //
            this.label1.Location = new System.Drawing.Point(262, 190);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(151, 33);
            this.label1.Text = "Rubrica";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // pictureBox1
            //
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Image = new System.Drawing.Bitmap(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                                    "\\Resources\\Icons\\Servizi.jpg");
            this.pictureBox1.Location = new System.Drawing.Point(54, 307);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(151, 149);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            //
            // label3
            //
            this.label3.Location = new System.Drawing.Point(54, 459);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(151, 33);
            this.label3.Text = "Servizi";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // label4
            //
            this.label4.Location = new System.Drawing.Point(262, 459);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(151, 33);
            this.label4.Text = "Gestione";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // pictureBoxGestContatti
            //
            this.pictureBoxGestContatti.BackColor = System.Drawing.Color.White;
            this.pictureBoxGestContatti.Image = new System.Drawing.Bitmap(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Resources\\Icons\\Contatti.jpg");
            this.pictureBoxGestContatti.Location = new System.Drawing.Point(262, 307);
            this.pictureBoxGestContatti.Name = "pictureBoxGestContatti";
            this.pictureBoxGestContatti.Size = new System.Drawing.Size(161, 149);
            this.pictureBoxGestContatti.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxGestContatti.Click += new System.EventHandler(this.pictureBox2_Click);
            //
            // label5
            //
            this.label5.Location = new System.Drawing.Point(262, 483);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(151, 33);
            this.label5.Text = "Contatti";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // FormImpostazioni
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = ClassGlobalClass.BackColor;
            this.ClientSize = new System.Drawing.Size(480, 536);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pictureBoxGestContatti);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureRubrica);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pictureAccount);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormImpostazioni";
            this.Text = "FormImpostazioni";
            this.ResumeLayout(false);

            //
            // Create handler for adjusting buttons
            //
            this.Resize += new System.EventHandler(this.FormImpostazioni_Resize);
        }
    }
}
