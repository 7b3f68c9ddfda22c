// FormMain's own jobs: the first start, the conversation list, downloading JMS by menu and by a ring, the flags.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BriteLin.Tests
{
    public class FormMainTests : IDisposable
    {
        private readonly Server _server = new Server();

        public FormMainTests()
        {
            Phone.Reset();
        }

        public void Dispose() { _server.Dispose(); }

        private static string[] Conversations(Form main)
        {
            return Forms.Rows(main).Select(Forms.Text).ToArray();
        }

        /// <summary>Anna sends Mario a JMS, that waits in Mario's queue; then Mario's phone is logged in.</summary>
        private static void JmsFromAnna(string text)
        {
            Server.Login("anna", "anna123");
            ClassConnection.GetServiziFromXML();
            ClassMessaggio jms = new ClassMessaggio { Sender = "Mario", Number = "5550100001", SMSText = text, SMSTime = DateTime.Now, IsSentMsg = "1", Type = "Servizio JMS" };
            Assert.StartsWith("1\t", ClassConnection.SendMsg(jms, ClassConnection.ElencoServizi[0]));
            Phone.Reset();
            ClassConnection.gMaxLoadMsg = "50";
            Server.Login("mario", "mario123");
        }

        [Fact]
        public void StartWithoutAccountOpensFirstStartThenTheList()
        {
            string[] rows = null;
            Action<Form> login = f =>
            {
                Forms.Type(f, 0, "mario");
                Forms.Type(f, 1, "mario123");
                Forms.Tap(f, "Salva e Accedi");
            };
            Action<Form> list = f => { rows = Conversations(f); f.Close(); };
            Ui.Run(() => new FormMain().ShowDialog(), login, "Yes", list);

            Assert.Contains("Mario Rossi (1)", rows);
            string user, password;
            ClassConnection.GetAccountXML(out user, out password);
            Assert.Equal("mario", user);
        }

        [Fact]
        public void ListShowsConversationsNewestFirstAndOpensTheTappedOne()
        {
            Server.Login("mario", "mario123");
            ClassConnection.gLoadSMSOption = "0";
            ClassConnection.SetAccountXML("mario", "mario123");
            Phone.Write(Phone.Config("Messages.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Messages>\n" +
                "<sms time=\"2026-12-01 10:00:00\" sender=\"Anna Neri\" number=\"5550100002\" sms=\"Prima\" New=\"1\" />\n" +
                "<sms time=\"2026-12-03 10:00:00\" sender=\"Paolo\" number=\"5550100042\" sms=\"Dopo\" New=\"1\" />\n</Messages>\n");
            string[] rows = null;
            string opened = null;
            Action<Form> tap = f => { rows = Conversations(f); Forms.Tap(f, "Anna Neri"); f.Close(); };
            Action<Form> conversation = f =>
            {
                opened = Ui.All(f).OfType<SenseHeaderControlEx.HTCContactsStyle2>().Single().PrimaryText;
                Forms.Menu(f, "Indietro");
            };
            Ui.Run(() => new FormMain().ShowDialog(), tap, conversation);

            Assert.Equal(new[] { "Paolo (1)", "Anna Neri (1)" }, rows);
            Assert.Equal("Anna Neri (1)", opened);
        }

        [Fact]
        public void ScaricaJmsDownloadsTheQueueIntoTheList()
        {
            JmsFromAnna("Ci sei stasera?");
            string[] rows = null;
            Action<Form> download = f => { Forms.Menu(f, "Scarica JMS"); rows = Conversations(f); f.Close(); };
            Ui.Run(() => new FormMain().ShowDialog(), download, "OK");

            Assert.Equal("E' stato scaricato 1 nuovo JMS.", Ui.Messages.Last());
            Assert.Contains("Anna Neri (1)", rows);
            Assert.Contains("Ci sei stasera?", File.ReadAllText(Phone.Config("Messages.xml")));
        }

        [Fact]
        public void RingFromTheServiceDownloadsTheJms()
        {
            JmsFromAnna("Squillo!");
            ClassConnection.gSquilloJackOption = "2";
            ClassConnection.SetAccountXML("mario", "mario123");
            string[] rows = null;
            Action<Form> ring = f =>
            {
                Phone.Write(Phone.Device("incoming/call"), "0299999999");
                Forms.When(() => Conversations(f).Contains("Anna Neri (1)"), () => { rows = Conversations(f); f.Close(); });
            };
            Ui.Run(() => new FormMain().ShowDialog(), ring, "OK");

            Assert.Equal("E' stato scaricato 1 nuovo JMS.", Ui.Messages.Last());
            Assert.Contains("Anna Neri (1)", rows);
            Assert.Contains("115\tup", File.ReadAllText(Phone.Device("keys.log")));
        }

        [Fact]
        public void FlagsRebuildTheListWhenComingBack()
        {
            Server.Login("mario", "mario123");
            ClassConnection.gLoadSMSOption = "0";
            ClassConnection.SetAccountXML("mario", "mario123");
            string[] before = null, after = null;
            Action<Form> main = f =>
            {
                before = Conversations(f);
                Phone.Write(Phone.Config("Messages.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Messages>\n" +
                    "<sms time=\"2026-12-01 10:00:00\" sender=\"Anna Neri\" number=\"5550100002\" sms=\"Nuovo\" New=\"1\" />\n</Messages>\n");
                ClassConnection.SenderListMsgLoaded = false;
                ClassGlobalClass.NewVersionDisponibile = "9.9.9";
                ClassGlobalClass.ShowNewVersionDisponibile = true;
                Forms.Menu(f, "Statistiche");
                Forms.When(() => !ClassGlobalClass.ShowNewVersionDisponibile, () => { after = Conversations(f); f.Close(); });
            };
            Action<Form> statistics = f => Forms.Menu(f, "Indietro");
            Ui.Run(() => new FormMain().ShowDialog(), main, statistics, "OK");

            Assert.Equal(new[] { "Nessun messaggio" }, before);
            Assert.Equal(new[] { "Anna Neri (1)" }, after);
            Assert.Contains("9.9.9", Ui.Messages.Last());
        }
    }
}
