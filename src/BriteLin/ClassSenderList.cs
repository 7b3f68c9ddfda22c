using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Drawing;
using MAPIdotnet;

namespace BriteLin
{
    class ClassSenderList
    {
        private string m_contactName;
        private string m_contactNumber;
        private string m_lastsender;
        private string m_lastNumber;
        private string m_lastSMSText;
        private DateTime m_lastSMSTime;
        private string m_smsUnread;
        private bool m_haveSMS;
        private int m_multiContact_IdxArray = -1;
        private int m_countInArray;
        private int m_countMsg;
        private IImage m_iThumbByFormMessaggi;

        public ClassMessaggio[] ElencoMessaggiJMS = new ClassMessaggio[0];

        public string ContactName { get { return m_contactName; } set { m_contactName = value; } }
        public string ContactNumber { get { return m_contactNumber; } set { m_contactNumber = value; } }
        public string Lastsender { get { return m_lastsender; } set { m_lastsender = value; } }
        public string LastNumber { get { return m_lastNumber; } set { m_lastNumber = value; } }
        public string LastSMSText { get { return m_lastSMSText; } set { m_lastSMSText = value; } }
        public DateTime LastSMSTime { get { return m_lastSMSTime; } set { m_lastSMSTime = value; } }
        public string SMSUnread { get { return m_smsUnread; } set { m_smsUnread = value; } }
        public bool HaveSMS { get { return m_haveSMS; } set { m_haveSMS = value; } }
        public int MultiContact_IdxArray { get { return m_multiContact_IdxArray; } set { m_multiContact_IdxArray = value; } }
        public int CountInArray { get { return m_countInArray; } set { m_countInArray = value; } }
        public int CountMsg { get { return m_countMsg; } }
        public IImage IThumbByFormMessaggi { get { return m_iThumbByFormMessaggi; } set { m_iThumbByFormMessaggi = value; } }

        /// <summary>Aggiunge il messaggio descritto dai campi Last* e restituisce la sua posizione</summary>
        public int AddMessage(string Type, string IsSentMsg, bool IsSMSMessage, string SMSUnread, IMAPIMessageID MessageID)
        {
            ClassMessaggio Messaggio = new ClassMessaggio();
            Messaggio.Sender = m_lastsender;
            Messaggio.Number = m_lastNumber;
            Messaggio.SMSText = m_lastSMSText;
            Messaggio.SMSTime = m_lastSMSTime;
            Messaggio.Type = Type;
            Messaggio.IsSentMsg = IsSentMsg;
            Messaggio.IsSMSMessage = IsSMSMessage;
            Messaggio.MessageID = MessageID;

            Array.Resize(ref ElencoMessaggiJMS, ElencoMessaggiJMS.Length + 1);
            ElencoMessaggiJMS[ElencoMessaggiJMS.Length - 1] = Messaggio;
            m_countInArray = ElencoMessaggiJMS.Length;
            m_countMsg++;
            return ElencoMessaggiJMS.Length - 1;
        }

        public void SortElencoMessaggi()
        {
            ElencoMessaggiJMS = ElencoMessaggiJMS.Where(m => m != null).ToArray();
            Array.Sort(ElencoMessaggiJMS, new CompareMessaggio());
            m_countInArray = ElencoMessaggiJMS.Length;
            if (m_countInArray > 0)
            {
                ClassMessaggio Ultimo = ElencoMessaggiJMS[m_countInArray - 1];
                m_lastsender = Ultimo.Sender;
                m_lastNumber = Ultimo.Number;
                m_lastSMSText = Ultimo.SMSText;
                m_lastSMSTime = Ultimo.SMSTime;
            }
        }

        /// <summary>Elimina i messaggi selezionati dai file, dal telefono e dall'elenco</summary>
        public void DeleteSignedMessages()
        {
            List<ClassMessaggio> Rimasti = new List<ClassMessaggio>();
            List<IMAPIMessageID> SMSDaEliminare = new List<IMAPIMessageID>();
            foreach (ClassMessaggio Messaggio in ElencoMessaggiJMS)
            {
                if (Messaggio == null)
                {
                    continue;
                }
                if (!Messaggio.IsSignForDelete)
                {
                    Rimasti.Add(Messaggio);
                }
                else if (Messaggio.IsSMSMessage)
                {
                    if (Messaggio.MessageID != null)
                    {
                        SMSDaEliminare.Add(Messaggio.MessageID);
                    }
                }
                else if (Messaggio.IsSentMsg == "1")
                {
                    ClassConnection.DeleteSentMessage(Messaggio);
                }
                else
                {
                    ClassConnection.DeleteReceivedMessage(Messaggio);
                }
            }
            if (SMSDaEliminare.Count > 0)
            {
                MAPI Mapi = new MAPI();
                IMAPIMsgStore Store = Mapi.MessageStores.Where(name => ((IMAPIProp)name).DisplayName == ClassConnection.strSmsAccount).First();
                foreach (IMAPIFolderID Cartella in new IMAPIFolderID[] { Store.ReceiveFolder, Store.SentMailFolder })
                {
                    IMAPIFolder Folder = Cartella.OpenFolder();
                    Folder.DeleteMessages(SMSDaEliminare.ToArray());
                    Folder.Dispose();
                }
                Mapi.Dispose();
            }
            m_countMsg -= ElencoMessaggiJMS.Length - Rimasti.Count;
            ElencoMessaggiJMS = Rimasti.ToArray();
            SortElencoMessaggi();
            ClassGlobalClass.RefreshMessaggi = true;
        }

        public void UndoDeleteSignedMessages()
        {
            foreach (ClassMessaggio Messaggio in ElencoMessaggiJMS)
            {
                if (Messaggio != null)
                {
                    Messaggio.IsSignForDelete = false;
                }
            }
        }
    }
}
