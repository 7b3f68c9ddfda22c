/*
 * Builds a read-only statistics screen. When the form is constructed, it fetches overall and
 * per-service message counts through ClassConnection.GetStatisticsXML and turns them into a
 * scrolling list of label/value rows under a fixed header. InitializeComponent must run before
 * InitializeControls, because it creates the menu and wires the Closing and Closed handlers that
 * later act on the controls built there. Each row is an HTCContactsStyle4 item whose value column
 * width depends on the VGA check. A savings row is computed from the overall total and may be
 * lowered while the per-service loop runs. The back menu item closes the form: Closing scrolls the
 * list to its top, and Closed disposes the list, the header and the two row fields.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Microsoft.WindowsMobile;
using Microsoft.WindowsMobile.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsCE;

using StedySoft.SenseSDK;

using System.Xml.Serialization;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using SensePanelItemEx;

namespace BriteLin
{
    /// <summary>
    /// Form that creates every control it shows in code rather than through designer fields, and
    /// owns them until it closes.
    /// </summary>
    public class FormStatistiche : Form
    {
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private SenseListControl senseList;
        private SenseHeaderControl senseHeader;
        /// <summary>
        /// Reassigned for every standard row, so after construction it refers only to the last row
        /// added, and only that row is disposed individually when the form closes.
        /// </summary>
        private SensePanelItemEx.HTCContactsStyle4 senseItemEx;
        /// <summary>
        /// Kept in its own field because the per-service loop rewrites this row's value after the
        /// row has already been added to the list.
        /// </summary>
        private SensePanelItemEx.HTCContactsStyle4 senseItemRisparmioEx;

        #region Costruttore/Dispose

        /// <summary>
        /// Designer-style dispose: the container is disposed only on an explicit Dispose call, not
        /// during finalization, and then the base form releases its own resources.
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
        /// Creates the menu with its single Indietro item and subscribes the close handlers; the
        /// visible controls are built afterwards by InitializeControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new MainMenu();
            this.Menu = this.mainMenu1;

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Text = "FormStatistiche";
            this.Closed += new System.EventHandler(this.FormStatistiche_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormStatistiche_Closing);
            this.AutoScroll = true;
            this.menuItem1 = new MenuItem();
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.menuItem1.Text = "Indietro";
            this.menuItem1.Click += new EventHandler(this.menuIndietro_Click);
        }

        private System.ComponentModel.IContainer components = null;

        public FormStatistiche()
        {
            InitializeComponent();
            // Runs the statistics fetch and the whole list build synchronously, so construction
            // does not return until every row exists.
            InitializeControls();
        }

        #region Private Methods

        private void InitializeControls()
        {
            // The wait cursor stays on for the whole fetch and list build and is set back to the
            // default at the end of this method.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            this.senseList = new SenseListControl();
            this.senseList.Dock = DockStyle.Fill;
            this.Controls.Add(this.senseList);

            // TESTATA
            this.senseHeader = new SenseHeaderControl();

            this.senseHeader.Text = "Statistiche";
            this.senseHeader.Dock = DockStyle.Top;
            // The header is added after the filled list; WinForms docks the last-added control
            // first, so the header takes the top strip and the list fills the space below it.
            this.Controls.Add(this.senseHeader);

            DateTime LDD;
            string MsgTotali;
            string MsgTotOggi;
            string MsgTotMese;
            ClassStatXServizio[] arrStat;

            // All four values and the array come back through out parameters; MsgTotali must hold
            // an integer string, because it is parsed further down to compute the saving.
            ClassConnection.GetStatisticsXML(out LDD, out MsgTotali, out MsgTotOggi, out MsgTotMese, out arrStat);

            SensePanelDividerItem divider = new SensePanelDividerItem();
            divider.Text = "Statistiche generali";
            this.senseList.AddItem(divider);

            this.senseItemEx = new SensePanelItemEx.HTCContactsStyle4();
            this.senseItemEx.PrimaryText = "Messaggi totali inviati";
            this.senseItemEx.PrimaryColumn2Text = MsgTotali;
            this.senseItemEx.PrimaryColumn2TextForeColor = Color.Black;
            this.senseItemEx.PrimaryColumn2TextAlignment = StringAlignment.Center;
            this.senseItemEx.PrimaryColumn2TextFontStyle = FontStyle.Bold;

            // VGA screens get a wider value column. If Width were 240, the non-VGA share would be
            // 240 / 6 = 40, the same value as the fixed 40 used by the next two rows.
            if (!ClassGlobalClass.IsVga())
                this.senseItemEx.PrimaryColumn2TextWidth = this.senseItemEx.Width / 6;
            else
                this.senseItemEx.PrimaryColumn2TextWidth = this.senseItemEx.Width / 3;

            // A single space at font size 1 reduces the item's second line to almost nothing, so
            // each row reads as one label and one value.
            this.senseItemEx.SecondaryText = " ";
            this.senseItemEx.SecondaryTextFontSize = 1.0f;
            this.senseItemEx.SecondaryColumn2Text = " ";
            this.senseItemEx.SecondaryColumn2TextFontSize = 1.0f;

            if (!ClassGlobalClass.IsVga())
                this.senseItemEx.SecondaryColumn2TextWidth = this.senseItemEx.Width / 6;
            else
                this.senseItemEx.SecondaryColumn2TextWidth = this.senseItemEx.Width / 3;


            this.senseItemEx.ShowSeparator = false;
            // The property table is computed from the values assigned above, so it has to be built
            // only after every property has been set.
            this.senseItemEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(this.senseItemEx);
            // Integer arithmetic divides before multiplying: a height of 50 becomes 50 / 3 = 16,
            // then 32, roughly two thirds of the original.
            this.senseItemEx.Height = this.senseItemEx.Height / 3 * 2;
            this.senseList.AddItem(this.senseItemEx);

            this.senseItemEx = new SensePanelItemEx.HTCContactsStyle4();
            this.senseItemEx.PrimaryText = "Messaggi inviati nel mese corrente";
            this.senseItemEx.PrimaryColumn2Text = MsgTotMese;
            this.senseItemEx.PrimaryColumn2TextForeColor = Color.Black;
            this.senseItemEx.PrimaryColumn2TextAlignment = StringAlignment.Center;
            this.senseItemEx.PrimaryColumn2TextFontStyle = FontStyle.Bold;

            // The month and today rows use fixed pixel widths instead of a fraction of the item
            // width.
            if (!ClassGlobalClass.IsVga())
                this.senseItemEx.PrimaryColumn2TextWidth = 40;
            else
                this.senseItemEx.PrimaryColumn2TextWidth = 80;

            this.senseItemEx.SecondaryText = " ";
            this.senseItemEx.SecondaryTextFontSize = 1.0f;
            this.senseItemEx.SecondaryColumn2Text = " ";
            this.senseItemEx.SecondaryColumn2TextFontSize = 1.0f;

            if (!ClassGlobalClass.IsVga())
                this.senseItemEx.SecondaryColumn2TextWidth = 40;
            else
                this.senseItemEx.SecondaryColumn2TextWidth = 80;

            this.senseItemEx.ShowSeparator = false;
            this.senseItemEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(this.senseItemEx);
            this.senseItemEx.Height = this.senseItemEx.Height / 3 * 2;
            this.senseList.AddItem(this.senseItemEx);

            this.senseItemEx = new SensePanelItemEx.HTCContactsStyle4();
            this.senseItemEx.PrimaryText = "Messaggi inviati oggi";
            this.senseItemEx.PrimaryColumn2Text = MsgTotOggi;
            this.senseItemEx.PrimaryColumn2TextForeColor = Color.Black;
            this.senseItemEx.PrimaryColumn2TextAlignment = StringAlignment.Center;
            this.senseItemEx.PrimaryColumn2TextFontStyle = FontStyle.Bold;

            if (!ClassGlobalClass.IsVga())
                this.senseItemEx.PrimaryColumn2TextWidth = 40;
            else
                this.senseItemEx.PrimaryColumn2TextWidth = 80;

            this.senseItemEx.SecondaryText = " ";
            this.senseItemEx.SecondaryTextFontSize = 1.0f;
            this.senseItemEx.SecondaryColumn2Text = " ";
            this.senseItemEx.SecondaryColumn2TextFontSize = 1.0f;

            if (!ClassGlobalClass.IsVga())
                this.senseItemEx.SecondaryColumn2TextWidth = 40;
            else
                this.senseItemEx.SecondaryColumn2TextWidth = 80;

            this.senseItemEx.ShowSeparator = false;
            this.senseItemEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(this.senseItemEx);
            this.senseItemEx.Height = this.senseItemEx.Height / 3 * 2;
            this.senseList.AddItem(this.senseItemEx);

            this.senseItemEx = new SensePanelItemEx.HTCContactsStyle4();
            this.senseItemEx.PrimaryText = "Ultimo invio";
            // The last-send timestamp uses the device's default DateTime format, which is longer
            // than a count, so its column gets a quarter or a half of the width instead of a sixth
            // or a third.
            this.senseItemEx.PrimaryColumn2Text = LDD.ToString();
            this.senseItemEx.PrimaryColumn2TextForeColor = Color.Black;
            this.senseItemEx.PrimaryColumn2TextAlignment = StringAlignment.Center;
            this.senseItemEx.PrimaryColumn2TextFontStyle = FontStyle.Bold;

            if (!ClassGlobalClass.IsVga())
                this.senseItemEx.PrimaryColumn2TextWidth = this.senseItemEx.Width / 4;
            else
                this.senseItemEx.PrimaryColumn2TextWidth = this.senseItemEx.Width / 2;

            this.senseItemEx.SecondaryText = " ";
            this.senseItemEx.SecondaryTextFontSize = 1.0f;
            this.senseItemEx.SecondaryColumn2Text = " ";
            this.senseItemEx.SecondaryColumn2TextFontSize = 1.0f;

            if (!ClassGlobalClass.IsVga())
                this.senseItemEx.SecondaryColumn2TextWidth = this.senseItemEx.Width / 4;
            else
                this.senseItemEx.SecondaryColumn2TextWidth = this.senseItemEx.Width / 2;

            this.senseItemEx.ShowSeparator = false;
            this.senseItemEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(this.senseItemEx);
            this.senseItemEx.Height = this.senseItemEx.Height / 3 * 2;
            this.senseList.AddItem(this.senseItemEx);

            this.senseItemRisparmioEx = new SensePanelItemEx.HTCContactsStyle4();
            // Estimated saving at 0.15 per message: 200 messages give 200 * 0.15 = 30.00, and the
            // decimal type keeps the two decimal places. int.Parse throws FormatException if
            // MsgTotali is not a plain integer.
            decimal prezzoSMS = int.Parse(MsgTotali) * 0.15M;
            this.senseItemRisparmioEx.PrimaryText = "Risparmio stimato in €";
            this.senseItemRisparmioEx.PrimaryColumn2Text = prezzoSMS.ToString();
            this.senseItemRisparmioEx.PrimaryColumn2TextForeColor = Color.Black;
            this.senseItemRisparmioEx.PrimaryColumn2TextAlignment = StringAlignment.Center;
            this.senseItemRisparmioEx.PrimaryColumn2TextFontStyle = FontStyle.Bold;

            if (!ClassGlobalClass.IsVga())
                this.senseItemRisparmioEx.PrimaryColumn2TextWidth = this.senseItemEx.Width / 6;
            else
                this.senseItemRisparmioEx.PrimaryColumn2TextWidth = this.senseItemEx.Width / 3;

            this.senseItemRisparmioEx.SecondaryText = " ";
            this.senseItemRisparmioEx.SecondaryTextFontSize = 1.0f;
            this.senseItemRisparmioEx.SecondaryColumn2Text = " ";
            this.senseItemRisparmioEx.SecondaryColumn2TextFontSize = 1.0f;

            if (!ClassGlobalClass.IsVga())
                this.senseItemRisparmioEx.SecondaryColumn2TextWidth = this.senseItemEx.Width / 6;
            else
                this.senseItemRisparmioEx.SecondaryColumn2TextWidth = this.senseItemEx.Width / 3;

            this.senseItemRisparmioEx.ShowSeparator = false;
            this.senseItemRisparmioEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(this.senseItemRisparmioEx);
            // This row keeps its default height, unlike the rows above, and stays referenced by
            // its own field so the loop can update it.
            this.senseList.AddItem(this.senseItemRisparmioEx);

            // Each service adds one divider and three rows; null entries in the array are skipped
            // without adding anything.
            foreach (ClassStatXServizio item in arrStat)
            {
                if (item != null)
                {
                    divider = new SensePanelDividerItem();
                    divider.Text = item.Service_Name;
                    this.senseList.AddItem(divider);
                    
                    // An exact, case-sensitive match on the service name decides which entry
                    // reduces the saving.
                    if (item.Service_Name == "Servizio SMS")
                    {
                        decimal prezzoEmail = prezzoSMS;
                        // Only the SMS entry's count is parsed; the counts of other services are
                        // displayed as received strings and never parsed.
                        decimal prezzoSMSInvio = int.Parse(item.MsgTotali) * 0.15M;
                        // Messages sent through this service are taken off the estimate: with 200
                        // in total and 80 here, 30.00 - 12.00 = 18.00. If several entries carry
                        // this name, each one subtracts again from the running value.
                        prezzoSMS = prezzoEmail - prezzoSMSInvio;
                        this.senseItemRisparmioEx.PrimaryColumn2Text = prezzoSMS.ToString();
                        // The savings row already in the list is updated in place, and its
                        // property table is rebuilt from the new text, as every row's table is
                        // built after its values.
                        this.senseItemRisparmioEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(this.senseItemRisparmioEx);
                    }
                    this.senseItemEx = new SensePanelItemEx.HTCContactsStyle4();
                    this.senseItemEx.PrimaryText = "Messaggi totali inviati";
                    this.senseItemEx.PrimaryColumn2Text = item.MsgTotali;
                    this.senseItemEx.PrimaryColumn2TextForeColor = Color.Black;
                    this.senseItemEx.PrimaryColumn2TextAlignment = StringAlignment.Center;
                    this.senseItemEx.PrimaryColumn2TextFontStyle = FontStyle.Bold;

                    if (!ClassGlobalClass.IsVga())
                        this.senseItemEx.PrimaryColumn2TextWidth = this.senseItemEx.Width / 6;
                    else
                        this.senseItemEx.PrimaryColumn2TextWidth = this.senseItemEx.Width / 3;

                    this.senseItemEx.SecondaryText = " ";
                    this.senseItemEx.SecondaryTextFontSize = 1.0f;
                    this.senseItemEx.SecondaryColumn2Text = " ";
                    this.senseItemEx.SecondaryColumn2TextFontSize = 1.0f;

                    if (!ClassGlobalClass.IsVga())
                        this.senseItemEx.SecondaryColumn2TextWidth = this.senseItemEx.Width / 6;
                    else
                        this.senseItemEx.SecondaryColumn2TextWidth = this.senseItemEx.Width / 3;

                    // Per-service rows keep the default separator, whereas the general rows above
                    // turn it off.
                    this.senseItemEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(this.senseItemEx);
                    this.senseItemEx.Height = this.senseItemEx.Height / 3 * 2;
                    this.senseList.AddItem(this.senseItemEx);

                    this.senseItemEx = new SensePanelItemEx.HTCContactsStyle4();
                    this.senseItemEx.PrimaryText = "Messaggi inviati nel mese corrente";
                    this.senseItemEx.PrimaryColumn2Text = item.MsgTotMese;
                    this.senseItemEx.PrimaryColumn2TextForeColor = Color.Black;
                    this.senseItemEx.PrimaryColumn2TextAlignment = StringAlignment.Center;
                    this.senseItemEx.PrimaryColumn2TextFontStyle = FontStyle.Bold;

                    if (!ClassGlobalClass.IsVga())
                        this.senseItemEx.PrimaryColumn2TextWidth = 40;
                    else
                        this.senseItemEx.PrimaryColumn2TextWidth = 80;

                    this.senseItemEx.SecondaryText = " ";
                    this.senseItemEx.SecondaryTextFontSize = 1.0f;
                    this.senseItemEx.SecondaryColumn2Text = " ";
                    this.senseItemEx.SecondaryColumn2TextFontSize = 1.0f;

                    if (!ClassGlobalClass.IsVga())
                        this.senseItemEx.SecondaryColumn2TextWidth = 40;
                    else
                        this.senseItemEx.SecondaryColumn2TextWidth = 80;

                    this.senseItemEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(this.senseItemEx);
                    this.senseItemEx.Height = this.senseItemEx.Height / 3 * 2;
                    this.senseList.AddItem(this.senseItemEx);

                    this.senseItemEx = new SensePanelItemEx.HTCContactsStyle4();
                    this.senseItemEx.PrimaryText = "Messaggi inviati oggi";
                    this.senseItemEx.PrimaryColumn2Text = item.MsgTotOggi;
                    this.senseItemEx.PrimaryColumn2TextForeColor = Color.Black;
                    this.senseItemEx.PrimaryColumn2TextAlignment = StringAlignment.Center;
                    this.senseItemEx.PrimaryColumn2TextFontStyle = FontStyle.Bold;

                    if (!ClassGlobalClass.IsVga())
                        this.senseItemEx.PrimaryColumn2TextWidth = 40;
                    else
                        this.senseItemEx.PrimaryColumn2TextWidth = 80;

                    this.senseItemEx.SecondaryText = " ";
                    this.senseItemEx.SecondaryTextFontSize = 1.0f;
                    this.senseItemEx.SecondaryColumn2Text = " ";
                    this.senseItemEx.SecondaryColumn2TextFontSize = 1.0f;

                    if (!ClassGlobalClass.IsVga())
                        this.senseItemEx.SecondaryColumn2TextWidth = 40;
                    else
                        this.senseItemEx.SecondaryColumn2TextWidth = 80;

                    this.senseItemEx.PropertyTable = HTCContactsStyle4Options.ProcessProperties(this.senseItemEx);
                    this.senseItemEx.Height = this.senseItemEx.Height / 3 * 2;
                    this.senseList.AddItem(this.senseItemEx);
                }
            }

            // Restores the normal cursor once every row is in the list.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }


        #endregion

        #endregion

        private void menuIndietro_Click(object sender, System.EventArgs e)
        {
            // Closing the form raises Closing and then Closed, which reset and tear down the list.
            this.Close();
        }

        private void FormStatistiche_Closing(object sender, CancelEventArgs e)
        {
            // Scrolls back to the first entry; index 0 always exists, because the general divider
            // is added before any other item.
            this.senseList.ScrollIntoView(this.senseList[0]);
        }

        private void FormStatistiche_Closed(object sender, EventArgs e)
        {
            // Items are cleared before the list is disposed; only the header and the last item
            // referenced by each row field are disposed individually.
            this.senseList.Clear();
            this.senseList.Dispose();
            this.senseHeader.Dispose();
            this.senseItemEx.Dispose();
            this.senseItemRisparmioEx.Dispose();
        }
    }
}
