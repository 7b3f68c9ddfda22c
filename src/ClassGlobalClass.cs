using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Microsoft.Drawing;
using MAPIdotnet;

namespace BriteLin
{
    internal static class ClassGlobalClass
    {
        #region "Variabili di scambio tra le form"
        public static string NewVersionDisponibile = null;
        public static bool ShowNewVersionDisponibile = false;
        public static bool RefreshMessaggi = false;
        public static bool RefreshRubricaDialog = false;
        public static bool RefreshServiziDialog = false;
        public static ClassServizio NewServizio = null;
        public static bool FirstStartWithoutLogin = false;
        public static bool NewMultiUser = false;
        public static bool ContattaAutore = false;
        public static bool IsForwardMessage = false;
        public static string ForwardMessageText = string.Empty;
        public static string NewDestName = string.Empty;
        public static string NewDestNumber = string.Empty;
        public static string ContactSender = string.Empty;
        public static string ContactNumber = string.Empty;
        public static int ModalitàDialog = 0;
        public static string CaptchaSessionId = string.Empty;
        public static string CaptchaBufferString = string.Empty;
        public static string CaptchaSendResult = string.Empty;
        public static IMAPIMessageID LastSendMessageID = null;
        private static string m_LastServiceUsed = null;
        #endregion

        public static string DialogTitle { get { return "BriteLin"; } }

        public static Color BackColor { get { return Color.White; } }

        public static string VersioneJack { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(3); } }

        public static bool IsVga()
        {
            return StedySoft.SenseSDK.DrawingCE.Resolution.ScreenIsVGA;
        }

        public static bool IsNumeric(string Valore)
        {
            return Valore != null && Regex.IsMatch(Valore, @"^-?\d+$");
        }

        /// <summary>Numero senza separatori e senza prefisso internazionale italiano, per confrontare i numeri</summary>
        public static string UniformPhoneNumber(string Numero)
        {
            if (Numero == null)
            {
                return "";
            }
            string Pulito = Regex.Replace(Numero, @"[\s\-\./\(\)""']", "");
            if (!Regex.IsMatch(Pulito, @"^\+?\d+$"))
            {
                return Numero;
            }
            if (Pulito.StartsWith("+39"))
            {
                Pulito = Pulito.Substring(3);
            }
            else if (Pulito.StartsWith("0039"))
            {
                Pulito = Pulito.Substring(4);
            }
            return Pulito;
        }

        #region "Ultimo servizio usato"
        private static string LastServicePath
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\config\\LastService.xml"; }
        }

        /// <summary>Account_id dell'ultimo servizio usato, letto da config\LastService.xml alla prima richiesta</summary>
        public static string LastServiceUsed
        {
            get
            {
                if (m_LastServiceUsed == null)
                {
                    m_LastServiceUsed = string.Empty;
                    if (File.Exists(LastServicePath))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(LastServicePath);
                        m_LastServiceUsed = doc.DocumentElement.InnerText;
                    }
                }
                return m_LastServiceUsed;
            }
            set { m_LastServiceUsed = value; }
        }

        public static void SaveLastServiceUsed()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LastServicePath));
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("LastService")).InnerText = LastServiceUsed;
            doc.Save(LastServicePath);
        }
        #endregion

        #region "Immagini"
        private static string ResourcesPath
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Resources\\"; }
        }

        public static Image GetBitmapFromResoucesPath(string Nome)
        {
            return new Bitmap(ResourcesPath + Nome + ".png");
        }

        private static IImage IThumbnailFromResources(string Nome, uint LatoVga, uint LatoQvga)
        {
            IImage Immagine;
            ImagingFactory.GetImaging().CreateImageFromFile(ResourcesPath + Nome + ".png", out Immagine);
            uint Lato = IsVga() ? LatoVga : LatoQvga;
            Immagine.GetThumbnail(Lato, Lato, out Immagine);
            return Immagine;
        }

        public static IImage IThumbnailGenericContact()
        {
            return IThumbnailFromResources(IsVga() ? "contact_vga" : "contact_qvga", 65, 35);
        }

        public static IImage IThumbnailAvatarContact()
        {
            return IThumbnailFromResources(IsVga() ? "contact_vga" : "contact_qvga", 32, 16);
        }

        public static IImage IThumbnailNewButton()
        {
            return IThumbnailFromResources(IsVga() ? "vga_NewSMS" : "qvga_NewSMS", 65, 35);
        }

        public static void ClearIImageMultiContacts()
        {
            foreach (ClassMulticontatto MultiContact in ClassConnection.MultiContacts)
            {
                if (MultiContact != null)
                {
                    MultiContact.IThumbImage = null;
                }
            }
        }
        #endregion

        #region "ArrayList"
        public static void CopyArrayListFromTo(ArrayList Da, ArrayList A)
        {
            A.Clear();
            A.AddRange(Da);
        }

        public static bool ArrayListIsDifferent(ArrayList Primo, ArrayList Secondo)
        {
            if (Primo.Count != Secondo.Count)
            {
                return true;
            }
            for (int i = 0; i < Primo.Count; i++)
            {
                if (!object.Equals(Primo[i], Secondo[i]))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region "Telefono"
        [StructLayout(LayoutKind.Sequential)]
        private struct NLED_SETTINGS_INFO
        {
            public uint LedNum;
            public uint OffOnBlink;
            public int TotalCycleTime;
            public int OnTime;
            public int OffTime;
            public int MetaCycleOn;
            public int MetaCycleOff;
        }

        private const uint NLED_SETTINGS_INFO_ID = 2;
        private const uint LED_VIBRAZIONE = 1;

        [DllImport("coredll.dll")]
        private static extern bool NLedSetDevice(uint nDeviceId, ref NLED_SETTINGS_INFO pInput);

        [DllImport("coredll.dll")]
        public static extern int SHCreateShortcut(StringBuilder szShortcut, StringBuilder szTarget);

        /// <summary>Breve vibrazione alla pressione, se non disabilitata</summary>
        public static void FeedbackTattile()
        {
            if (ClassConnection.gDisableFeedbackTattile == "1")
            {
                return;
            }
            NLED_SETTINGS_INFO Vibrazione = new NLED_SETTINGS_INFO();
            Vibrazione.LedNum = LED_VIBRAZIONE;
            Vibrazione.OffOnBlink = 1;
            NLedSetDevice(NLED_SETTINGS_INFO_ID, ref Vibrazione);
            Thread.Sleep(50);
            Vibrazione.OffOnBlink = 0;
            NLedSetDevice(NLED_SETTINGS_INFO_ID, ref Vibrazione);
        }

        public static void PlaySound(string Nome)
        {
            WMPLib.WindowsMediaPlayer Player = new WMPLib.WindowsMediaPlayer();
            Player.URL = ResourcesPath + Nome;
        }
        #endregion
    }
}
