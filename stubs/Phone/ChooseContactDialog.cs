// Stand-in for Microsoft.WindowsMobile.Forms.ChooseContactDialog: the phone's contact picker, a modal list of the
// device's contacts with their numbers.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.Forms
{
    public class ChooseContactDialog : IDisposable
    {
        public bool ChooseContactOnly { get; set; }
        public ContactProperty[] RequiredProperties { get; set; }
        public Contact SelectedContact { get; private set; }
        public string SelectedPropertyValue { get; private set; }

        public DialogResult ShowDialog()
        {
            ContactCollection items = new OutlookSession().Contacts.Items;
            using (Form form = new Form())
            {
                form.Text = "Contatti";
                form.Name = "ChooseContactDialog";
                form.ClientSize = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - 60);
                form.StartPosition = FormStartPosition.CenterScreen;
                ListBox list = new ListBox { Dock = DockStyle.Fill, Font = new Font("Tahoma", 11f), ItemHeight = 30 };
                for (int i = 0; i < items.Count; i++)
                    list.Items.Add(items[i]);
                list.Click += delegate
                {
                    if (list.SelectedItem == null)
                        return;
                    SelectedContact = (Contact)list.SelectedItem;
                    SelectedPropertyValue = SelectedContact.Number;
                    form.DialogResult = DialogResult.OK;
                };
                Button cancel = new Button { Text = "Annulla", Dock = DockStyle.Bottom, Height = 50, DialogResult = DialogResult.Cancel };
                form.Controls.Add(list);
                form.Controls.Add(cancel);
                return form.ShowDialog();
            }
        }

        public void Dispose() { }
    }
}
