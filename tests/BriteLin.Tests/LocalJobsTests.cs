// The local jobs: the signature's file, conversations grouped by contact and multicontact, the address book's search.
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
