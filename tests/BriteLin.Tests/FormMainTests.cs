// FormMain's own jobs: the first start, the conversation list, downloading JMS by menu and by a ring, the phone's
// SMS arriving, the general settings, and "Contatta l'autore" with the new-version notice.
using System;
using System.IO;
using System.Linq;
using SensePanelItemEx;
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

        /// <summary>Mario's phone is logged in, with the saved messages given and the phone's SMS loaded or not.</summary>
        private static void Mario(string messages, string loadSms)
        {
            Server.Login("mario", "mario123");
            ClassConnection.gLoadSMSOption = loadSms;
            ClassConnection.SetAccountXML("mario", "mario123");
            Phone.Write(Phone.Config("Messages.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Messages>\n" + messages + "</Messages>\n");
        }

        private static void Sms(string file, string number, string text)
        {
            Phone.Write(Phone.Device("incoming/sms/" + file), number + "\n" + text + "\n");
        }

        [Fact]
        public void StartWithoutAccountOpensFirstStartThenTheList()
        {
            string[] rows = null;
            Action<Form> login = f =>
            {
                Forms.Type(f, 0, "mario");
                Forms.Type(f, 1, "sbagliata");
                Forms.Tap(f, "Salva e Accedi");
                Forms.Type(f, 1, "mario123");
                Forms.Tap(f, "Salva e Accedi");
            };
            Action<Form> list = f => { rows = Conversations(f); f.Close(); };
            Ui.Run(() => new FormMain().ShowDialog(), login, "Yes", "OK", "Yes", list);

            Assert.Equal("Dati inseriti errati!", Ui.Messages[Ui.Messages.Count - 2]);
            Assert.Contains("Mario Rossi (1)", rows);
            string user, password;
            ClassConnection.GetAccountXML(out user, out password);
            Assert.Equal("mario", user);
        }

        [Fact]
        public void ListShowsConversationsNewestFirstAndOpensTheTappedOne()
        {
            Mario("<sms time=\"2026-12-01 10:00:00\" sender=\"Anna Neri\" number=\"5550100002\" sms=\"Prima\" New=\"1\" />\n" +
                "<sms time=\"2026-12-03 10:00:00\" sender=\"Paolo\" number=\"5550100042\" sms=\"Ci vediamo domani alle otto davanti al cinema\" New=\"1\" />\n", "1");
            Phone.Write(Phone.Config("Send.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<SendMessages>\n" +
                "<sms time=\"01/12/26 09:00:00\" receiver=\"Mario Rossi\" number=\"3331234567\" sms=\"Risposta JMS\" SendType=\"1\" Type=\"Servizio JMS\" />\n</SendMessages>\n");
            string[] rows = null;
            string last = null, paolo = null, opened = null;
            Action<Form> tap = f =>
            {
                rows = Conversations(f);
                last = Forms.Rows(f).OfType<HTCContactsStyle4>().Single(r => r.PrimaryText == "Mario Rossi (2)").SecondaryText;
                paolo = Forms.Rows(f).OfType<HTCContactsStyle4>().Single(r => r.PrimaryText == "Paolo (1)").SecondaryText;
                Forms.Tap(f, "Anna Neri");
                f.Close();
            };
            Action<Form> conversation = f =>
            {
                opened = Ui.All(f).OfType<SenseHeaderControlEx.HTCContactsStyle2>().Single().PrimaryText;
                Forms.Menu(f, "Indietro");
            };
            Ui.Run(() => new FormMain().ShowDialog(), tap, conversation);

            Assert.Equal(new[] { "Luca Verdi (1)", "Giulia Bianchi (1)", "Mario Rossi (2)", "Paolo (1)", "Anna Neri (1)" }, rows);
            Assert.Equal("Ciao, ci vediamo stasera?", last);
            Assert.Equal("Ci vediamo domani alle otto davanti al cinema", paolo);
            Assert.Equal("Anna Neri (1)", opened);
        }

        [Fact]
        public void ScaricaJmsDownloadsTheQueueIntoTheListOrGivesUpOnASilentServer()
        {
            _server.Restart(data => File.WriteAllText(Path.Combine(data, "users.xml"),
                File.ReadAllText(Path.Combine(data, "users.xml")).Replace("name=\"Anna Neri\"", "name=\"Anna &quot;Nina&quot; Neri\"")));
            JmsFromAnna("Ci sei stasera?");
            string[] rows = null;
            Action<Form> download = f =>
            {
                Forms.Menu(f, "Scarica JMS");
                rows = Conversations(f);
                Forms.Menu(f, "Scarica JMS");
                f.Close();
            };
            Ui.Run(() => new FormMain().ShowDialog(), download, "OK", "OK");

            Assert.Equal(new[] { "E' stato scaricato 1 nuovo JMS.", "Nessun nuovo JMS scaricato!" }, Ui.Messages.Skip(Ui.Messages.Count - 2));
            Assert.Contains("Anna 'Nina' Neri (1)", rows);
            Assert.Contains("Ci sei stasera?", File.ReadAllText(Phone.Config("Messages.xml")));

            ClassConnection.gMaxTimeForSendCommand = "2";
            _server.Restart(data =>
            {
                System.Net.Sockets.TcpListener silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 80);
                silent.Start();
                System.Threading.Tasks.Task<string> queue = System.Threading.Tasks.Task.Run(() => ClassConnection.GetNewJMS());
                Assert.True(queue.Wait(15000), "the download waits for ever");
                silent.Stop();
                Assert.Equal("Errore connessione", queue.Result);
            });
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
        public void EachArrivingSmsIsShownOnceWhateverArrivesAfterIt()
        {
            ClassConnection.gCheckNewSMSOption = "1";
            Mario("", "1");
            string[] rows = null;
            Action<Form> main = f =>
            {
                Sms("1", "3330000001", "Primo");
                Forms.When(() => Conversations(f).Contains("3330000001 (1)"), () =>
                {
                    Sms("2", "3330000002", "Secondo");
                    Forms.When(() => Conversations(f).Contains("3330000002 (1)"), () => { rows = Conversations(f); f.Close(); });
                });
            };
            Ui.Run(() => new FormMain().ShowDialog(), main);

            Assert.Equal(new[] { "3330000002 (1)", "3330000001 (1)" }, rows.Take(2));
        }

        [Fact]
        public void AnOpenConversationDeletesOnlyItsOwnMessagesAfterAnSmsReordersTheList()
        {
            ClassConnection.gCheckNewSMSOption = "1";
            Mario("", "1");
            Action<Form> main = f => { Forms.Tap(f, "Luca Verdi"); f.Close(); };
            Action<Form> conversation = f =>
            {
                Sms("1", "3479876543", "Pacco arrivato");
                Forms.When(() => ClassConnection.SenderListMsg.Any(s => s != null && s.ContactName == "Giulia Bianchi" && s.CountMsg == 2), () =>
                {
                    Forms.Popup(f, Forms.Rows(f).OfType<HTCContactsStyle3>().Single(b => b.SecondaryText == "Chiamami quando puoi"), "RightMenu", "Elimina Messaggio");
                    Forms.Menu(f, "Indietro");
                });
            };
            Ui.Run(() => new FormMain().ShowDialog(), main, conversation, "Yes");

            string inbox = File.ReadAllText(Phone.Device("sms/inbox.txt"));
            Assert.DoesNotContain("Chiamami quando puoi", inbox);
            Assert.Contains("Hai ricevuto il pacco?", inbox);
        }

        [Fact]
        public void GeneralSettingsSavedFromTheMenuHoldAtOnce()
        {
            Mario("", "0");
            string[] rows = null;
            Action<Form> main = f =>
            {
                Forms.Menu(f, "Impostazioni");
                Sms("1", "3330000001", "Dopo il salvataggio");
                Forms.When(() => Conversations(f).Contains("3330000001 (1)"), () => { rows = Conversations(f); f.Close(); });
            };
            Action<Form> hub = f => { Forms.Menu(f, "Generali"); Forms.Menu(f, "Indietro"); };
            Action<Form> general = f =>
            {
                Forms.Type(f, 1, "sbagliata");
                Forms.Tap(f, "Test Connessione");
                Forms.Type(f, 1, "mario123");
                Forms.Open(f, "Impostazioni avanzate");
                Forms.Choose(f, 2, "Si");
                Forms.Choose(f, 3, "Si");
                Forms.Type(f, 2, "20");
                Forms.Rows(f).OfType<StedySoft.SenseSDK.SensePanelTextboxItem>().Single(t => t.LabelText.StartsWith("Timeout")).Text = "1,200";
                Forms.Menu(f, "Indietro");
                Forms.Menu(f, "Salva");
                Forms.Menu(f, "Indietro");
            };
            Ui.Run(() => new FormMain().ShowDialog(), main, hub, general, "OK", "OK");

            Assert.Equal("Dati inseriti errati!", Ui.Messages[Ui.Messages.Count - 2]);
            Assert.Contains("3330000001 (1)", rows);
            Assert.Contains("Giulia Bianchi (1)", rows);
            string account = File.ReadAllText(Phone.Config("Account.xml"));
            Assert.Contains("<CheckNewSMS>1</CheckNewSMS>", account);
            Assert.Contains("<MaxLoadMsg>20</MaxLoadMsg>", account);
            Assert.Equal(1200, Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Comm\ConnMgr\Planner\Settings").GetValue("CacheTime"));
        }

        [Fact]
        public void ContattaAutoreSendsAJmsToTheAuthorAndTheReplyTellsOfANewVersion()
        {
            _server.Restart(data => File.WriteAllText(Path.Combine(data, "users.xml"),
                File.ReadAllText(Path.Combine(data, "users.xml")).Replace("latestClientVersion=\"3.2.0\"", "latestClientVersion=\"3.3.0\"")));
            Mario("", "0");
            string[] before = null, after = null;
            Action<Form> main = f =>
            {
                before = Conversations(f);
                Forms.Menu(f, "Contatta l'autore");
                after = Conversations(f);
                f.Close();
            };
            Action<Form> message = f => { Forms.Type(f, 0, "Complimenti!"); Forms.Menu(f, "Invia"); };
            Ui.Run(() => new FormMain().ShowDialog(), main, message, "Yes", "OK", "OK");

            Assert.Empty(before);
            Assert.Equal(new[] { "Melvedex - Autore del programma (1)" }, after);
            Assert.Equal("E' disponibile la nuova versione 330 di BriteLin!", Ui.Messages.Last());
            string server = _server.State("users.xml");
            Assert.Contains("text=\"Complimenti!\"", server.Substring(server.IndexOf("name=\"melvedex\"")));
        }
    }
}
