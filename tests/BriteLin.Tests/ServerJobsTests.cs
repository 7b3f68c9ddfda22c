// The jobs that reach the service's servers: sync, address book, services, SMS with captcha.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace BriteLin.Tests
{
    public class ServerJobsTests : IDisposable
    {
        private readonly Server _server = new Server();

        public ServerJobsTests()
        {
            Phone.Reset();
            ClassConnection.gMaxLoadMsg = "50";
        }

        [Fact]
        public void SyncMyBriteLinFromTheSettingsSavesTheThreeFilesOrSaysTheUserIsWrong()
        {
            Action<Form> sync = f => { Forms.Menu(f, "Sync MyBriteLin"); Forms.Menu(f, "Indietro"); };
            ClassConnection.SetAccount("mario", "sbagliata");
            Ui.Run(() => new FormImpostazioni().ShowDialog(), sync, "Yes", "OK");
            Assert.Equal("Dati utente errati!", Ui.Messages.Last());

            Server.Login("mario", "mario123");
            Ui.Run(() => new FormImpostazioni().ShowDialog(), sync, "Yes", "OK");
            Assert.Equal("Download Completato!", Ui.Messages.Last());
            Assert.True(ClassConnection.GetRubricaFromXML());
            Assert.True(ClassConnection.GetServiziFromXML());
            Assert.True(ClassConnection.GetServiziDispFromXML());
            ClassContattoJack luca = ClassConnection.RubricaJack.Single(c => c != null && c.Name == "Luca Verdi");
            Assert.Equal("3281112223", luca.Number);
            Assert.Equal("301", luca.account_id_servizio);
            Assert.Equal("202", luca.Id);
            ClassServizio wind = ClassConnection.ElencoServizi.Single(s => s != null && s.Account_name == "Wind mio");
            Assert.Equal("33", wind.Service_id);
            Assert.Equal("mariowind", wind.Data1Decode);
            Assert.Equal("300", ClassConnection.ElencoServizi[0].Account_id);
            Assert.Equal("Wind", ClassConnection.ElencoServiziDisp[33].Name);
            Assert.Equal("160", ClassConnection.ElencoServiziDisp[33].Maxlen);
            Assert.Equal("Mittente", ClassConnection.ElencoServiziDisp[52].P3);
        }

        [Fact]
        public void ContactTakenFromThePhonesContactsIsSavedOnTheServer()
        {
            Server.Login("mario", "mario123");
            ClassConnection.DownloadRubrica();
            ClassConnection.GetRubricaFromXML();
            Action<Form> add = f => Forms.Tap(f, "Da Rubrica del Telefono");
            Action<Form> picker = f =>
            {
                ListBox contacts = Ui.All(f).OfType<ListBox>().Single();
                contacts.SelectedIndex = contacts.FindString("Giulia Bianchi");
                typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(contacts, new object[] { EventArgs.Empty });
            };
            Ui.Run(() => new FormAddContattoRubricaJack().ShowDialog(), add, picker, "Yes", "Yes", "OK");

            Assert.Matches("<abook id=\"2[0-9][0-9]\" name=\"Giulia Bianchi\" number=\"3479876543\"", _server.State("users.xml"));
            ClassConnection.GetRubricaFromXML();
            Assert.True(int.Parse(ClassConnection.RubricaJack.Single(c => c != null && c.Name == "Giulia Bianchi").Id) > 200);
        }

        [Fact]
        public void ContactIsEditedThenDeletedOnTheServerThroughItsForm()
        {
            Server.Login("mario", "mario123");
            ClassConnection.DownloadRubrica();
            ClassConnection.GetRubricaFromXML();
            ClassConnection.contattoJackSelected = Array.FindIndex(ClassConnection.RubricaJack, c => c != null && c.Name == "Luca Verdi");

            Action<Form> edit = f =>
            {
                Forms.Type(f, 0, "");
                Forms.Menu(f, "Indietro");
                Forms.Type(f, 0, "Luca Verdi Jr");
                Forms.Menu(f, "Indietro");
            };
            Ui.Run(() => new FormContattoJack().ShowDialog(), edit, "Yes", "OK", "Yes", "Yes");
            Assert.Contains("Il nome non può essere vuoto!", Ui.Messages);
            Assert.Contains("name=\"Luca Verdi Jr\"", _server.State("users.xml"));
            Assert.Contains("Luca Verdi Jr", File.ReadAllText(Phone.Config("Abook.xml")));

            ClassConnection.GetRubricaFromXML();
            Ui.Run(() => new FormContattoJack().ShowDialog(), (Action<Form>)(f => Forms.Menu(f, "Elimina contatto")), "Yes", "Yes", "OK");
            Assert.DoesNotContain("Luca Verdi", _server.State("users.xml"));
            Assert.DoesNotContain("Luca Verdi", File.ReadAllText(Phone.Config("Abook.xml")));
        }

        [Fact]
        public void ServiceAddedThroughItsFormIsSavedOnTheServer()
        {
            Server.Login("mario", "mario123");
            ClassConnection.DownloadServizi();
            ClassConnection.DownloadServiziDisp();
            Action<Form> add = f =>
            {
                Forms.Keyboard(f);
                Forms.Tap(f, "Skebby");
                Forms.Type(f, 0, "Skebby lavoro");
                Forms.Type(f, 1, "mr");
                Forms.Type(f, 2, "pw");
                Forms.Type(f, 3, "Mario");
                Forms.Menu(f, "Aggiungi");
            };
            Ui.Run(() => new FormAddServizio().ShowDialog(), add, "Yes", "Yes", "OK");

            Assert.Matches("account_id=\"3[0-9][0-9]\" service_id=\"52\" account_name=\"Skebby lavoro\"", _server.State("users.xml"));
            ClassConnection.GetServiziFromXML();
            Assert.Equal("Mario", ClassConnection.ElencoServizi.Single(s => s != null && s.Account_name == "Skebby lavoro").Data3Decode);
        }

        [Fact]
        public void ServiceIsEditedThenDeletedOnTheServerThroughItsForm()
        {
            Server.Login("mario", "mario123");
            ClassConnection.DownloadServizi();
            ClassConnection.DownloadServiziDisp();
            ClassConnection.GetServiziDispFromXML();
            ClassConnection.GetServiziFromXML();
            ClassConnection.servizioSelected = Array.FindIndex(ClassConnection.ElencoServizi, s => s != null && s.Account_name == "Wind mio");

            Ui.Run(() => new FormServizio().ShowDialog(), (Action<Form>)(f => { Forms.Keyboard(f); Forms.Type(f, 0, "Wind casa"); Forms.Menu(f, "Indietro"); }), "Yes", "Yes");
            Assert.Contains("account_name=\"Wind casa\"", _server.State("users.xml"));

            ClassConnection.GetServiziFromXML();
            Ui.Run(() => new FormServizio().ShowDialog(), (Action<Form>)(f => { Forms.Type(f, 0, "Altro nome"); Forms.Menu(f, "Elimina servizio"); }), "Yes", "Yes", "OK");
            Assert.DoesNotContain("Wind casa", _server.State("users.xml"));
            Assert.DoesNotContain("Wind casa", File.ReadAllText(Phone.Config("Services.xml")));
        }

        [Fact]
        public void ProviderSmsWithCaptchaIsSentOnlyWithTheRightDigits()
        {
            Server.Login("mario", "mario123");
            ClassConnection.DownloadServizi();
            ClassConnection.GetServiziFromXML();
            ClassServizio wind = ClassConnection.ElencoServizi.Single(s => s != null && s.Account_name == "Wind mio");
            ClassMessaggio sms = new ClassMessaggio { Sender = "Luca Verdi", Number = "3281112223", SMSText = "Ci vediamo alle 8", SMSTime = DateTime.Now, IsSentMsg = "1", Type = "Wind mio" };

            Action<Form> right = f => { Forms.Type(f, 0, Digits()); Forms.Menu(f, "OK"); };
            string result = Ui.Call(() => ClassConnection.SendMsg(sms, wind), right);
            Assert.StartsWith("1\tMessaggio inviato", result);
            Assert.Contains("text=\"Ci vediamo alle 8\"", _server.State("sent.xml"));
            DateTime last; string total, today, month; ClassStatXServizio[] byService;
            ClassConnection.GetStatisticsXML(out last, out total, out today, out month, out byService);
            Assert.Equal("1", byService.Single(s => s != null && s.Account_id == wind.Account_id).MsgTotali);

            sms.SMSText = "Non arriva";
            Action<Form> wrong = f => { Forms.Type(f, 0, "00000"); Forms.Menu(f, "OK"); };
            Action<Form> cancel = f => Forms.Menu(f, "Annulla");
            result = Ui.Call(() => ClassConnection.SendMsg(sms, wind), wrong, "OK", cancel);
            Assert.Equal("0\tInvio non riuscito!\t0", result);
            Assert.DoesNotContain("Non arriva", _server.State("sent.xml"));
        }

        public void Dispose() { _server.Dispose(); }

        /// <summary>The digits the open captcha shows (the stand-in's state).</summary>
        private string Digits()
        {
            return Regex.Matches(_server.State("captchas.xml"), "digits=\"([0-9]+)\"").Cast<Match>().Last().Groups[1].Value;
        }
    }
}
