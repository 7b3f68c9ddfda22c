// The local jobs: settings, signature, statistics, multicontacts, conversations, deleting, phone SMS.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Xunit;

namespace BriteLin.Tests
{
    public class LocalJobsTests
    {
        public LocalJobsTests() { Phone.Reset(); }

        [Fact]
        public void GeneralSettingsAreSavedAndReadBackWithDefaults()
        {
            ClassConnection.gMaxLoadMsg = "20";
            ClassConnection.gSquilloJackOption = "2";
            ClassConnection.gHideImages = null;
            ClassConnection.SetAccountXML("mario", "segreta");
            ClassConnection.gMaxLoadMsg = ClassConnection.gSquilloJackOption = null;
            string user, password;
            ClassConnection.GetAccountXML(out user, out password);
            Assert.Equal("mario", user);
            Assert.Equal("segreta", password);
            Assert.Equal("20", ClassConnection.gMaxLoadMsg);
            Assert.Equal("2", ClassConnection.gSquilloJackOption);
            Assert.Equal("0", ClassConnection.gHideImages);
            Assert.Equal("none", ClassConnection.gLoginString);
        }

        [Fact]
        public void SignatureIsSavedAndReadBack()
        {
            ClassConnection.gTextFirma = "Ciao da Mario";
            ClassConnection.gUseFirmaNewMsg = "1";
            ClassConnection.gUseFirmaAnswerMsg = null;
            ClassConnection.SetFirmaXML();
            ClassConnection.gTextFirma = ClassConnection.gUseFirmaNewMsg = null;
            ClassConnection.GetFirmaXML();
            Assert.Equal("Ciao da Mario", ClassConnection.gTextFirma);
            Assert.Equal("1", ClassConnection.gUseFirmaNewMsg);
            Assert.Equal("0", ClassConnection.gUseFirmaAnswerMsg);
        }

        [Fact]
        public void StatisticsCountSendsByServiceTodayAndMonth()
        {
            ClassConnection.UpdateStatisticsXML("40");
            ClassConnection.UpdateStatisticsXML("40");
            ClassConnection.UpdateStatisticsXML("1000");
            DateTime last;
            string total, today, month;
            ClassStatXServizio[] byService;
            ClassConnection.GetStatisticsXML(out last, out total, out today, out month, out byService);
            Assert.Equal("3", total);
            Assert.Equal("3", today);
            Assert.Equal("3", month);
            Assert.Equal(DateTime.Today, last.Date);
            Assert.Equal("2", byService.Single(s => s != null && s.Account_id == "40").MsgTotali);
            Assert.Equal("1", byService.Single(s => s != null && s.Account_id == "1000").MsgTotali);
        }

        [Fact]
        public void MulticontactIsSavedReadBackAndDeleted()
        {
            ClassConnection.SaveMultiContact(0, "Mario", "none",
                new ArrayList { "Mario casa§3331234567§0", "Mario lavoro§5550001§-1" },
                new ArrayList { "40§Mario lavoro§5550001" });
            Assert.True(ClassConnection.GetMultiContactsFromXML());
            ClassMulticontatto mario = ClassConnection.MultiContacts[0];
            Assert.Equal("Mario", mario.name);
            Assert.Equal(2, mario.CountContacts);
            Assert.Equal("5550001", mario.ReturnNumberForSend(40));
            ClassConnection.EliminaMultiContact(mario.MultiContact_id);
            ClassConnection.GetMultiContactsFromXML();
            Assert.DoesNotContain(ClassConnection.MultiContacts, m => m != null && m.name == "Mario");
        }

        [Fact]
        public void ConversationsAreGroupedByContactAndMulticontact()
        {
            ClassConnection.gLoadSMSOption = "1";
            ClassConnection.gMaxLoadMsg = "50";
            Phone.Write(Phone.Config("Messages.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Messages>\n" +
                "<sms time=\"2026-12-01 10:00:00\" sender=\"Anna\" number=\"5550002\" sms=\"Ciao Mario\" New=\"1\" />\n" +
                "<sms time=\"2026-12-02 10:00:00\" sender=\"Mario lavoro\" number=\"5550001\" sms=\"Dal lavoro\" New=\"1\" />\n</Messages>\n");
            Phone.Write(Phone.Config("Send.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<SendMessages>\n" +
                "<sms time=\"03/12/26 09:00:00\" receiver=\"Anna\" number=\"5550002\" sms=\"Ciao Anna\" SendType=\"1\" Type=\"Servizio JMS\" />\n</SendMessages>\n");
            ClassConnection.SaveMultiContact(0, "Mario", "none",
                new ArrayList { "Mario Rossi§3331234567§0", "Mario lavoro§5550001§-1" }, new ArrayList { "40§Mario lavoro§5550001" });

            Assert.True(ClassConnection.LoadMessaggi());

            ClassSenderList anna = ClassConnection.SenderListMsg.Single(s => s != null && s.ContactName == "Anna");
            Assert.Equal(2, anna.CountMsg);
            Assert.Equal("Ciao Anna", anna.ElencoMessaggiJMS.Last().SMSText);
            ClassSenderList mario = ClassConnection.SenderListMsg.Single(s => s != null && s.ContactName == "Mario");
            Assert.Equal(2, mario.CountMsg);
            ClassMessaggio fromWork = mario.ElencoMessaggiJMS.Single(m => m.SMSText == "Dal lavoro");
            Assert.Equal(new DateTime(2026, 12, 2, 9, 0, 0), fromWork.SMSTime);
            Assert.Contains(mario.ElencoMessaggiJMS, m => m.IsSMSMessage && m.SMSText.StartsWith("Ciao, ci vediamo"));
            Assert.Contains(ClassConnection.SenderListMsg, s => s != null && s.ContactName == "Giulia Bianchi" && s.SMSUnread == "1");
        }

        [Fact]
        public void MarkedMessagesAreDeletedFromFilesAndPhoneUndoKeepsThem()
        {
            ClassConnection.gLoadSMSOption = "1";
            ClassConnection.gMaxLoadMsg = "50";
            Phone.Write(Phone.Config("Messages.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Messages>\n" +
                "<sms time=\"2026-12-01 10:00:00\" sender=\"Luca Verdi\" number=\"3281112223\" sms=\"Primo\" New=\"1\" />\n" +
                "<sms time=\"2026-12-01 11:00:00\" sender=\"Luca Verdi\" number=\"3281112223\" sms=\"Secondo\" New=\"1\" />\n</Messages>\n");
            Phone.Write(Phone.Config("Send.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<SendMessages>\n" +
                "<sms time=\"01/12/26 12:00:00\" receiver=\"Luca Verdi\" number=\"3281112223\" sms=\"Risposta\" SendType=\"1\" Type=\"Servizio JMS\" />\n</SendMessages>\n");
            ClassConnection.LoadMessaggi();
            ClassSenderList luca = ClassConnection.SenderListMsg.Single(s => s != null && s.ContactName == "Luca Verdi");

            foreach (ClassMessaggio m in luca.ElencoMessaggiJMS)
                m.IsSignForDelete = true;
            luca.UndoDeleteSignedMessages();
            Assert.All(luca.ElencoMessaggiJMS, m => Assert.False(m.IsSignForDelete));

            foreach (ClassMessaggio m in luca.ElencoMessaggiJMS.Where(m => m.SMSText != "Secondo"))
                m.IsSignForDelete = true;
            luca.DeleteSignedMessages();

            Assert.Equal(new[] { "Secondo" }, luca.ElencoMessaggiJMS.Select(m => m.SMSText));
            string received = File.ReadAllText(Phone.Config("Messages.xml"));
            Assert.DoesNotContain("Primo", received);
            Assert.Contains("Secondo", received);
            Assert.DoesNotContain("Risposta", File.ReadAllText(Phone.Config("Send.xml")));
            Assert.DoesNotContain("Chiamami", File.ReadAllText(Phone.Device("sms/inbox.txt")));
            Assert.Contains("Hai ricevuto", File.ReadAllText(Phone.Device("sms/inbox.txt")));
        }

        [Fact]
        public void PhoneSmsThroughServizioSmsIsInSentFolderAndCounted()
        {
            ClassConnection.gLoadSMSOption = "1";
            ClassConnection.GetServiziFromXML();
            ClassConnection.GetSMS(false);
            ClassMessaggio sms = new ClassMessaggio { Sender = "Luca Verdi", Number = "3281112223", SMSText = "Arrivo alle 8", SMSTime = DateTime.Now, IsSentMsg = "1", Type = "Servizio SMS" };

            Assert.Equal("1", ClassConnection.SendMsg(sms, ClassConnection.ElencoServizi[1]));

            Assert.Contains("3281112223\tLuca Verdi\tArrivo alle 8", File.ReadAllText(Phone.Device("sms/sent.txt")));
            Assert.Contains("3281112223\tArrivo alle 8", File.ReadAllText(Phone.Device("sent-network.log")));
            Assert.NotNull(ClassGlobalClass.LastSendMessageID);
            DateTime last;
            string total, today, month;
            ClassStatXServizio[] byService;
            ClassConnection.GetStatisticsXML(out last, out total, out today, out month, out byService);
            Assert.Equal("1", total);
        }

        [Fact]
        public void RubricaSearchFindsNumbersWrittenWithPrefixAndSpaces()
        {
            Phone.Write(Phone.Config("Abook.xml"), "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<BriteLin>\n" +
                "\t<abook id=\"101\" name=\"Mario\" number=\"+39 333 1234567\" service=\"0\" jms=\"0\"/>\n</BriteLin>\n");
            ClassConnection.GetRubricaFromXML();
            int index;
            Assert.True(ClassConnection.SearchContactInRubricaJack("3331234567", out index));
            Assert.Equal("Mario", ClassConnection.RubricaJack[index].Name);
            Assert.False(ClassConnection.SearchContactInRubricaJack("3331234568", out index));
        }
    }
}
