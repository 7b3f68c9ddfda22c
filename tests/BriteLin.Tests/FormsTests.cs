// The jobs done through the forms: conversation (reply, resend, call, delete, forward), new message, multicontacts,
// signature and statistics.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SensePanelItemEx;
using Xunit;

namespace BriteLin.Tests
{
    public class FormsTests : IDisposable
    {
        private readonly Server _server = new Server();

        public FormsTests()
        {
            Phone.Reset();
            ClassConnection.gMaxLoadMsg = "50";
            Server.Login("mario", "mario123");
            ClassConnection.DownloadRubrica();
            ClassConnection.DownloadServizi();
            ClassConnection.DownloadServiziDisp();
            ClassConnection.GetRubricaFromXML();
            ClassConnection.GetFirmaXML();
            Phone.Write(Phone.Config("Messages.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Messages>\n" +
                "<sms time=\"2026-12-01 10:00:00\" sender=\"Anna Neri\" number=\"5550100002\" sms=\"Ciao Mario\" New=\"1\" />\n" +
                "<sms time=\"2026-12-01 11:00:00\" sender=\"Anna Neri\" number=\"5550100002\" sms=\"Guarda www.example.org\" New=\"1\" />\n</Messages>\n");
            ClassConnection.LoadMessaggi();
            ClassConnection.contactSelected = Array.FindIndex(ClassConnection.SenderListMsg, s => s != null && s.ContactName == "Anna Neri");
        }

        public void Dispose() { _server.Dispose(); }

        private static HTCContactsStyle3 Bubble(Form form, string text)
        {
            return Forms.Rows(form).OfType<HTCContactsStyle3>().First(b => b.SecondaryText == text);
        }

        [Fact]
        public void ReplyInConversationThroughChosenService()
        {
            string[] bubbles = null;
            Action<Form> reply = f =>
            {
                Forms.Keyboard(f);
                Forms.Choose(f, 0, "Servizio JMS");
                Forms.Type(f, 0, "Ti rispondo subito");
                Forms.Menu(f, "Invia");
                bubbles = Forms.Rows(f).OfType<HTCContactsStyle3>().Select(b => b.SecondaryText).ToArray();
                Forms.Menu(f, "Indietro");
            };
            Ui.Run(() => new FormConversazione().ShowDialog(), reply, "Yes", "OK");

            Assert.Equal(new[] { "Ciao Mario", "Guarda www.example.org", "Ti rispondo subito" }, bubbles);
            Assert.Contains("sms=\"Ti rispondo subito\"", File.ReadAllText(Phone.Config("Send.xml")));
            Assert.Contains("text=\"Ti rispondo subito\"", _server.State("users.xml"));
            Assert.True(ClassGlobalClass.RefreshMessaggi);
        }

        /// <summary>Luca's conversation: a JMS, and the phone's SMS when they are loaded.</summary>
        private static void Luca()
        {
            ClassConnection.gLoadSMSOption = "1";
            Phone.Write(Phone.Config("Messages.xml"), File.ReadAllText(Phone.Config("Messages.xml")).Replace("</Messages>",
                "<sms time=\"2026-12-09 21:00:00\" sender=\"Luca Verdi\" number=\"3281112223\" sms=\"JMS da Luca\" New=\"1\" />\n</Messages>"));
            ClassConnection.LoadMessaggi();
            ClassConnection.contactSelected = Array.FindIndex(ClassConnection.SenderListMsg, s => s != null && s.ContactName == "Luca Verdi");
        }

        [Fact]
        public void MessagesMarkedAreDeletedOnClosingOrKeptWhenNotConfirmed()
        {
            Luca();
            Action<Form> mark = f =>
            {
                Forms.Popup(f, Bubble(f, "Chiamami quando puoi"), "RightMenu", "Elimina Messaggio");
                Forms.Popup(f, Bubble(f, "JMS da Luca"), "RightMenu", "Elimina Messaggio");
                Forms.Menu(f, "Indietro");
            };
            Ui.Run(() => new FormConversazione().ShowDialog(), mark, "No");
            Assert.Contains("Chiamami", File.ReadAllText(Phone.Device("sms/inbox.txt")));
            Assert.Contains("JMS da Luca", File.ReadAllText(Phone.Config("Messages.xml")));

            Ui.Run(() => new FormConversazione().ShowDialog(), mark, "Yes");
            string inbox = File.ReadAllText(Phone.Device("sms/inbox.txt"));
            Assert.DoesNotContain("Chiamami", inbox);
            Assert.Contains("Hai ricevuto", inbox);
            string received = File.ReadAllText(Phone.Config("Messages.xml"));
            Assert.DoesNotContain("JMS da Luca", received);
            Assert.Contains("Ciao Mario", received);
        }

        [Fact]
        public void CallOnAMessageDialsItsNumber()
        {
            Action<Form> call = f => { Forms.Popup(f, Bubble(f, "Ciao Mario"), "RightMenu", "Chiama 5550100002"); Forms.Menu(f, "Indietro"); };
            Ui.Run(() => new FormConversazione().ShowDialog(), call);
            Assert.EndsWith("\tout\t5550100002\n", File.ReadAllText(Phone.Device("calls.log")));
        }

        [Fact]
        public void ResendGoesByTheServiceTheMessageWentBy()
        {
            File.AppendAllText(Phone.Device("sms/sent.txt"), "sent1\t2026-12-01 12:00:00\t0\t3281112223\tLuca Verdi\tArrivo alle 8\n");
            Luca();
            Action<Form> resend = f =>
            {
                Forms.Choose(f, 0, "Servizio JMS");
                Forms.Popup(f, Bubble(f, "Arrivo alle 8"), "RightMenu", "Invia di nuovo");
                Forms.Menu(f, "Invia");
                Forms.Menu(f, "Indietro");
            };
            Ui.Run(() => new FormConversazione().ShowDialog(), resend, "Yes", "OK");

            Assert.Contains("3281112223\tArrivo alle 8", File.ReadAllText(Phone.Device("sent-network.log")));
            Assert.Equal(2, File.ReadAllLines(Phone.Device("sms/sent.txt")).Count(l => l.EndsWith("Arrivo alle 8")));
            Assert.DoesNotContain("Arrivo alle 8", _server.State("users.xml"));
        }

        [Fact]
        public void MessageMarkedAfterAReplyIsDeletedFromItsOwnConversation()
        {
            Phone.Write(Phone.Config("Messages.xml"), File.ReadAllText(Phone.Config("Messages.xml")).Replace("</Messages>",
                "<sms time=\"2026-12-02 10:00:00\" sender=\"Paolo\" number=\"5550100042\" sms=\"Dopo\" New=\"1\" />\n</Messages>"));
            ClassConnection.LoadMessaggi();
            ClassConnection.contactSelected = Array.FindIndex(ClassConnection.SenderListMsg, s => s != null && s.ContactName == "Anna Neri");
            Action<Form> replyThenDelete = f =>
            {
                Forms.Choose(f, 0, "Servizio JMS");
                Forms.Type(f, 0, "Risposta sbagliata");
                Forms.Menu(f, "Invia");
                Forms.Popup(f, Bubble(f, "Risposta sbagliata"), "RightMenu", "Elimina Messaggio");
                Forms.Menu(f, "Indietro");
            };
            Ui.Run(() => new FormConversazione().ShowDialog(), replyThenDelete, "Yes", "OK", "Yes");

            Assert.DoesNotContain("Risposta sbagliata", File.ReadAllText(Phone.Config("Send.xml")));
            string received = File.ReadAllText(Phone.Config("Messages.xml"));
            Assert.Contains("Dopo", received);
            Assert.Contains("Guarda www.example.org", received);
        }

        [Fact]
        public void MessageIsForwardedIntoANewMessage()
        {
            string composed = null;
            Action<Form> forward = f =>
            {
                Forms.Popup(f, Bubble(f, "Guarda www.example.org"), "RightMenu", "Inoltra");
                Forms.Menu(f, "Indietro");
            };
            Action<Form> newMessage = f =>
            {
                composed = Ui.All(f).OfType<TextBox>().Last().Text;
                Forms.Menu(f, "Indietro");
            };
            Ui.Run(() => new FormConversazione().ShowDialog(), forward, newMessage, "Yes");
            Assert.StartsWith("Guarda www.example.org", composed);
        }

        [Fact]
        public void NewMessageGoesToRecipientsChosenThroughFormSelectDest()
        {
            ClassConnection.SaveMultiContact(0, "Paolo", "none",
                new System.Collections.ArrayList { "Paolo ufficio§5550100042§0" }, new System.Collections.ArrayList { "300§Paolo ufficio§5550100042" });
            ClassConnection.SaveMultiContact(0, "", "none",
                new System.Collections.ArrayList { "Senza nome§5550100099§0" }, new System.Collections.ArrayList { "300§Senza nome§5550100099" });
            ClassConnection.multiContactsLoaded = false;
            Action<Form> compose = f =>
            {
                Ui.All(f).OfType<Button>().First(b => b.Text == "Aggiungi Destinatario").PerformClick();
                Ui.All(f).OfType<Button>().First(b => b.Text == "Aggiungi Destinatario").PerformClick();
                Forms.Choose(f, 0, "Servizio JMS");
                Forms.Type(f, 0, "Riunione alle 9");
                Forms.Menu(f, "Invia");
            };
            Action<Form> fromAddressBook = f => Forms.Tap(f, "Dalla Rubrica di BriteLin");
            Action<Form> anna = f => Forms.Tap(f, "Anna Neri");
            Action<Form> fromMulticontact = f => Forms.Tap(f, "Da un Multicontatto");
            Action<Form> paolo = f => Forms.Tap(Forms.Rows(f).OfType<StedySoft.SenseSDK.SensePanelMoreItem>()
                .Single(m => m.PrimaryText == "Paolo").Children.OfType<StedySoft.SenseSDK.SensePanelItem>().Single(c => c.PrimaryText == "Paolo ufficio"));

            Ui.Run(() => new FormNewMessage().ShowDialog(), compose, fromAddressBook, anna, fromMulticontact, paolo, "Yes", "OK");

            string server = _server.State("users.xml");
            Assert.Contains("text=\"Riunione alle 9\"", server.Substring(server.IndexOf("name=\"anna\"")));
            Assert.Contains("text=\"Riunione alle 9\"", server.Substring(server.IndexOf("name=\"melvedex\"")));
        }

        [Fact]
        public void MulticontactIsCreatedEditedAndDeletedThroughItsForms()
        {
            Action<Form> create = f =>
            {
                Forms.Type(f, 0, "Mario");
                Forms.Tap(f, "Associa un nuovo contatto..");
                Forms.Type(f, 0, "Mario lavoro");
                Forms.Type(f, 1, "5550100009");
                Forms.Menu(f, "Salva contatto personalizzato");
                Forms.Tap(f, "Gestisci servizi di risposta..");
                Forms.Choose(f, 0, "Mario lavoro");
                Forms.Menu(f, "Indietro");
                Forms.Menu(f, "Salva");
            };
            Action<Form> rename = f => { Forms.Type(f, 0, "Mario R."); Forms.Tap(f, "Gestisci servizi di risposta.."); Forms.Menu(f, "Indietro"); Forms.Menu(f, "Salva"); };
            Action<Form> delete = f => Forms.Menu(f, "Elimina il Multicontatto");
            string[] names = null;
            Action<Form> multicontacts = f =>
            {
                Forms.Tap(f, "Nuovo Multicontatto");
                Forms.Tap(f, "Mario");
                string saved = File.ReadAllText(Phone.Config("MultiUsers.xml"));
                Assert.Contains("Mario R.", saved);
                Assert.Contains("<Service Account_id=\"300\" Contact_id=\"1\"", saved);
                Forms.Tap(f, "Mario R.");
                names = Forms.Rows(f).Select(Forms.Text).ToArray();
                Forms.Menu(f, "Indietro");
            };

            Ui.Run(() => new FormMultiContacts().ShowDialog(), multicontacts, create, "Yes", "OK", rename, "Yes", "OK", delete, "Yes", "OK");

            Assert.Equal(new[] { "Nuovo Multicontatto" }, names);
            Assert.DoesNotContain("Mario", File.ReadAllText(Phone.Config("MultiUsers.xml")));
        }

        [Fact]
        public void ContactIsAssociatedToAMulticontactFromItsConversation()
        {
            ClassConnection.SaveMultiContact(0, "Anna", "none",
                new System.Collections.ArrayList { "Anna casa§3330000001§0" }, new System.Collections.ArrayList { "1000§Anna casa§3330000001" });
            ClassConnection.multiContactsLoaded = false;
            Action<Form> associate = f => { Forms.Menu(f, "Associa a Multicontatto"); Forms.Menu(f, "Indietro"); };
            Action<Form> toAnna = f => Forms.Tap(f, "Anna");

            Ui.Run(() => new FormConversazione().ShowDialog(), associate, toAnna, "Yes", "No", "OK");

            ClassConnection.GetMultiContactsFromXML();
            ClassMulticontatto anna = ClassConnection.MultiContacts.Single(m => m != null && m.name == "Anna");
            Assert.Equal(2, anna.CountContacts);
            Assert.Contains(anna.Contacts, c => c != null && c.phone == "5550100002");
        }

        [Fact]
        public void SignatureIsAddedToARepliesTextOnlyWhenEnabledInItsForm()
        {
            Action<bool> firma = on => Ui.Run(() => new FormImpostazioni().ShowDialog(),
                (Action<Form>)(f => { Forms.Menu(f, "Firma"); Forms.Menu(f, "Indietro"); }),
                (Action<Form>)(f => { Forms.Keyboard(f); Forms.Type(f, 0, "Mario"); if (on) Forms.Tap(f, "Rispondi"); Forms.Menu(f, "Salva"); }), "OK");
            Action<Form> reply = f =>
            {
                Forms.Choose(f, 0, "Servizio JMS");
                TextBox message = Ui.All(f).OfType<TextBox>().First();
                message.Focus();
                message.Text = "Arrivo" + message.Text;
                Forms.Menu(f, "Invia");
                Forms.Menu(f, "Indietro");
            };
            firma(false);
            Ui.Run(() => new FormConversazione().ShowDialog(), reply, "Yes", "OK");
            firma(true);
            Ui.Run(() => new FormConversazione().ShowDialog(), reply, "Yes", "OK");

            string sent = File.ReadAllText(Phone.Config("Send.xml"));
            Assert.Contains("sms=\"Arrivo\"", sent);
            Assert.Contains("sms=\"Arrivo - Mario\"", sent);
        }

        [Fact]
        public void StatisticsShowTheCountsPerServiceAfterSends()
        {
            ClassConnection.GetServiziFromXML();
            foreach (int service in new[] { 0, 0, 1 })
                ClassConnection.SendMsg(new ClassMessaggio { Sender = "Anna Neri", Number = "5550100002", SMSText = "Ciao", SMSTime = DateTime.Now, IsSentMsg = "1", Type = ClassConnection.ElencoServizi[service].Account_name }, ClassConnection.ElencoServizi[service]);
            string[] rows = null;
            Action<Form> statistics = f =>
            {
                rows = Forms.Rows(f).Select(r => Forms.Text(r) + (r is HTCContactsStyle4 ? " " + ((HTCContactsStyle4)r).PrimaryColumn2Text : "")).ToArray();
                Forms.Menu(f, "Indietro");
            };
            Ui.Run(() => new FormStatistiche().ShowDialog(), statistics);

            Assert.Equal(new[] { "Messaggi totali inviati 3", "Messaggi inviati nel mese corrente 3", "Messaggi inviati oggi 3" }, rows.Skip(1).Take(3));
            Assert.Equal(new[] { "Servizio JMS", "Messaggi totali inviati 2", "Messaggi inviati nel mese corrente 2", "Messaggi inviati oggi 2",
                "Servizio SMS", "Messaggi totali inviati 1", "Messaggi inviati nel mese corrente 1", "Messaggi inviati oggi 1" }, rows.Skip(6));

            string file = Phone.Config("Statistics.xml");
            File.WriteAllText(file, File.ReadAllText(file).Replace("Totali=\"1\"", "Totali=\"10\""));
            Ui.Run(() => new FormStatistiche().ShowDialog(), statistics);
            Assert.Equal(new[] { "Servizio SMS", "Messaggi totali inviati 10" }, rows.Skip(6).Take(2));
        }

        [Fact]
        public void ServiceMissingFromTheAvailableServicesOpensInConversationAndNewMessage()
        {
            string providers = Phone.Config("Providers.xml");
            File.WriteAllLines(providers, File.ReadAllLines(providers).Where(l => !l.Contains("name=\"Wind\"")));
            Luca();
            string[] shown = new string[3];
            Ui.Run(() => new FormConversazione().ShowDialog(), (Action<Form>)(f => { shown[0] = Ui.All(f).OfType<ComboBox>().First().Text; Forms.Menu(f, "Indietro"); }));
            Action<Form> choose = f => { Forms.Choose(f, 0, "Wind mio"); shown[1] = Ui.All(f).OfType<ComboBox>().First().Text; Forms.Menu(f, "Indietro"); };
            Action<Form> reopened = f => { shown[2] = Ui.All(f).OfType<ComboBox>().First().Text; Forms.Menu(f, "Indietro"); };
            Ui.Run(() => new FormNewMessage().ShowDialog(), choose);
            Ui.Run(() => new FormNewMessage().ShowDialog(), reopened);
            Assert.Equal(new[] { "Wind mio", "Wind mio", "Wind mio" }, shown);
        }
    }
}
