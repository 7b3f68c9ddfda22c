// Stand-in for Microsoft.WindowsMobile.PocketOutlook (POOM): the phone's contacts (device/contacts.txt, pictures in
// device/pictures) and SMS sending (written to device/sent-network.log, the phone's radio).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public enum ContactProperty
    {
        AllPhone
    }

    public class ItemId
    {
        internal ItemId(int line) { Line = line; }
        internal int Line { get; private set; }
    }

    public class Contact : IDisposable
    {
        private readonly string[] _fields;

        public Contact(ItemId id)
        {
            ItemId = id;
            _fields = ContactCollection.Lines()[id.Line];
        }

        public ItemId ItemId { get; private set; }
        public string FileAs { get { return _fields[0]; } }
        internal string Number { get { return _fields.Length > 1 ? _fields[1] : ""; } }

        public Bitmap Picture
        {
            get
            {
                if (_fields.Length < 3 || _fields[2] == "")
                    return null;
                return new Bitmap(Device.PathOf(Path.Combine("pictures", _fields[2])));
            }
        }

        public override string ToString() { return FileAs + "  " + Number; }

        public void Dispose() { }
    }

    public class ContactCollection
    {
        internal static List<string[]> Lines()
        {
            List<string[]> lines = new List<string[]>();
            string file = Device.PathOf("contacts.txt");
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                    if (line.Trim() != "")
                        lines.Add(line.Split('\t'));
            return lines;
        }

        public int Count { get { return Lines().Count; } }

        public Contact this[int index] { get { return new Contact(new ItemId(index)); } }

        public int Find(PropertyDescriptor property, object key)
        {
            for (int i = 0; i < Count; i++)
                if (object.Equals(property.GetValue(this[i]), key))
                    return i;
            return -1;
        }

        /// <summary>The name the phone shows for a number, or null when no contact has it.</summary>
        internal static string NameOf(string number)
        {
            foreach (string[] fields in Lines())
                if (fields.Length > 1 && Digits(fields[1]).EndsWith(Digits(number)) && Digits(number).Length > 5)
                    return fields[0];
            return null;
        }

        private static string Digits(string number)
        {
            return Regex.Replace(number ?? "", "[^0-9]", "");
        }
    }

    public class ContactFolder
    {
        private readonly ContactCollection _items = new ContactCollection();
        public ContactCollection Items { get { return _items; } }
    }

    public class SmsAccount
    {
        public string Name { get { return "SMS"; } }
    }

    public class OutlookSession : IDisposable
    {
        private readonly ContactFolder _contacts = new ContactFolder();
        private readonly SmsAccount _smsAccount = new SmsAccount();

        public OutlookSession() { Device.Start(); }

        public ContactFolder Contacts { get { return _contacts; } }
        public SmsAccount SmsAccount { get { return _smsAccount; } }

        public void Dispose() { }
    }

    public class Recipient
    {
        public Recipient(string address) { Address = address; }
        public string Address { get; private set; }
    }

    public class RecipientCollection : List<Recipient>
    {
    }

    public class PocketOutlookException : Exception
    {
        public PocketOutlookException(string message) : base(message) { }
    }

    public class InvalidSmsRecipientException : PocketOutlookException
    {
        public InvalidSmsRecipientException(string message) : base(message) { }
    }

    public class SmsMessage
    {
        private readonly RecipientCollection _to = new RecipientCollection();

        public string Body { get; set; }
        public RecipientCollection To { get { return _to; } }

        public void Send()
        {
            if (_to.Count == 0)
                throw new PocketOutlookException("Nessun destinatario");
            foreach (Recipient r in _to)
                if (!Regex.IsMatch(r.Address ?? "", @"^\+?[0-9]{3,}$"))
                    throw new InvalidSmsRecipientException("Destinatario non valido: " + r.Address);
            foreach (Recipient r in _to)
                Device.Log("sent-network.log", r.Address + "\t" + (Body ?? "").Replace("\n", " ").Replace("\t", " "));
        }
    }
}

namespace Microsoft.WindowsMobile.PocketOutlook.MessageInterception
{
    public class MessageInterceptorEventArgs : EventArgs
    {
    }

    public delegate void MessageInterceptorEventHandler(object sender, MessageInterceptorEventArgs e);

    /// <summary>Raises MessageReceived when an SMS reaches the inbox (a file put in device/incoming/sms).</summary>
    public class MessageInterceptor : IDisposable
    {
        public event MessageInterceptorEventHandler MessageReceived;

        public MessageInterceptor()
        {
            Device.Start();
            Device.SmsArrived += Arrived;
        }

        private void Arrived()
        {
            Device.OnUiThread(delegate
            {
                if (MessageReceived != null)
                    MessageReceived(this, new MessageInterceptorEventArgs());
            });
        }

        public void Dispose()
        {
            Device.SmsArrived -= Arrived;
        }
    }
}
