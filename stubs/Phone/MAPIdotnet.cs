// Stand-in for MAPIdotnet: the phone's SMS message store. Its Inbox and Sent folders are the files
// device/sms/inbox.txt and device/sms/sent.txt, one message a line: id, time, unread (0/1), number, name, text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.WindowsMobile;
using Microsoft.WindowsMobile.PocketOutlook;

namespace MAPIdotnet
{
    public enum EMessageFlags : uint
    {
        MSGFLAG_READ = 0x1,
        MSGFLAG_UNREAD = 0x2
    }

    public enum EMessageStatus : uint
    {
        MSGSTATUS_RECTYPE_SMS = 0x40000
    }

    public interface IMAPIProp : IDisposable
    {
        string DisplayName { get; }
    }

    public interface IMAPIMessageID
    {
    }

    public interface IMAPIContact
    {
        string Name { get; }
        string FullAddress { get; }
    }

    public interface IMAPIMessage : IMAPIProp
    {
        IMAPIMessageID MessageID { get; }
        string Subject { get; }
        DateTime LocalDeliveryTime { get; }
        EMessageFlags Flags { get; }
        EMessageStatus Status { get; }
        IMAPIContact Sender { get; }
        IMAPIContact[] Recipients { get; }
    }

    public interface IMAPIFolder : IMAPIProp
    {
        int NumSubItems { get; }
        IMAPIMessage[] GetNextMessages(int maxNum);
        void DeleteMessages(IMAPIMessageID[] messages);
    }

    public interface IMAPIFolderID
    {
        IMAPIFolder OpenFolder();
    }

    public interface IMAPIMsgStore : IMAPIProp
    {
        IMAPIFolderID ReceiveFolder { get; }
        IMAPIFolderID SentMailFolder { get; }
    }

    public class MAPI : IDisposable
    {
        public IMAPIMsgStore[] MessageStores
        {
            get { return new IMAPIMsgStore[] { new SmsStore() }; }
        }

        public void Dispose() { }
    }

    internal class SmsStore : IMAPIMsgStore, IMAPIFolderID
    {
        private static readonly object _lock = new object();
        private readonly string _folder;

        internal SmsStore(string folder = null) { _folder = folder; }

        public string DisplayName { get { return new SmsAccount().Name; } }
        public IMAPIFolderID ReceiveFolder { get { return new SmsStore("inbox"); } }
        public IMAPIFolderID SentMailFolder { get { return new SmsStore("sent"); } }
        public IMAPIFolder OpenFolder() { return new SmsFolder(_folder); }
        public void Dispose() { }

        internal static string FileOf(string folder)
        {
            return Device.PathOf(Path.Combine("sms", folder + ".txt"));
        }

        internal static List<string> Read(string folder)
        {
            lock (_lock)
                return File.Exists(FileOf(folder)) ? new List<string>(File.ReadAllLines(FileOf(folder), Encoding.UTF8)) : new List<string>();
        }

        internal static void Write(string folder, List<string> lines)
        {
            lock (_lock)
                File.WriteAllLines(FileOf(folder), lines.ToArray(), new UTF8Encoding(false));
        }

        internal static void Append(string folder, string number, string name, string text, bool unread)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FileOf(folder)));
                string id = folder + DateTime.Now.Ticks;
                File.AppendAllText(FileOf(folder), string.Join("\t", new[] { id, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), unread ? "1" : "0", number, name, text.Replace("\t", " ") }) + "\n", new UTF8Encoding(false));
            }
        }
    }

    internal class SmsFolder : IMAPIFolder
    {
        private readonly string _folder;
        private readonly List<SmsMessageItem> _messages = new List<SmsMessageItem>();

        internal SmsFolder(string folder)
        {
            _folder = folder;
            foreach (string line in SmsStore.Read(folder))
            {
                string[] f = line.Split('\t');
                if (f.Length >= 6)
                    _messages.Add(new SmsMessageItem(f, folder == "sent"));
            }
        }

        public string DisplayName { get { return _folder; } }
        public int NumSubItems { get { return _messages.Count; } }

        public IMAPIMessage[] GetNextMessages(int maxNum)
        {
            return _messages.GetRange(0, Math.Min(maxNum, _messages.Count)).ToArray();
        }

        public void DeleteMessages(IMAPIMessageID[] messages)
        {
            List<string> lines = SmsStore.Read(_folder);
            foreach (IMAPIMessageID id in messages)
                lines.RemoveAll(l => l.Split('\t')[0] == id.ToString());
            SmsStore.Write(_folder, lines);
        }

        public void Dispose() { }
    }

    internal class SmsMessageID : IMAPIMessageID
    {
        private readonly string _id;
        internal SmsMessageID(string id) { _id = id; }
        public override string ToString() { return _id; }
        public override bool Equals(object obj) { return obj is SmsMessageID && obj.ToString() == _id; }
        public override int GetHashCode() { return _id.GetHashCode(); }
    }

    internal class SmsContact : IMAPIContact
    {
        /// <summary>A sender's address carries the name the phone shows ("Name" &lt;number&gt;); a recipient's is the number.</summary>
        internal SmsContact(string number, string name, bool recipient)
        {
            Name = string.IsNullOrEmpty(name) ? (ContactCollection.NameOf(number) ?? number) : name;
            FullAddress = Name == number || recipient ? number : "\"" + Name + "\" <" + number + ">";
        }

        public string Name { get; private set; }
        public string FullAddress { get; private set; }
    }

    internal class SmsMessageItem : IMAPIMessage
    {
        private readonly string[] _fields;
        private readonly bool _sent;

        internal SmsMessageItem(string[] f, bool sent)
        {
            MessageID = new SmsMessageID(f[0]);
            LocalDeliveryTime = DateTime.ParseExact(f[1], new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.fff" }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None);
            Flags = f[2] == "1" ? EMessageFlags.MSGFLAG_UNREAD : EMessageFlags.MSGFLAG_READ;
            _fields = f;
            Subject = f[5];
            _sent = sent;
        }

        public string DisplayName { get { return Subject; } }
        public IMAPIMessageID MessageID { get; private set; }
        public string Subject { get; private set; }
        public DateTime LocalDeliveryTime { get; private set; }
        public EMessageFlags Flags { get; private set; }
        public EMessageStatus Status { get { return EMessageStatus.MSGSTATUS_RECTYPE_SMS; } }
        public IMAPIContact Sender { get { return _sent ? new SmsContact("", "Me", false) : new SmsContact(_fields[3], _fields[4], false); } }
        public IMAPIContact[] Recipients { get { return new IMAPIContact[] { _sent ? new SmsContact(_fields[3], _fields[4], true) : new SmsContact("", "Me", true) }; } }
        public void Dispose() { }
    }
}
