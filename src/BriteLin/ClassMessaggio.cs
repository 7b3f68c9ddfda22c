using System;
using MAPIdotnet;

namespace BriteLin
{
    class ClassMessaggio
    {
        private string m_sender;
        private string m_number;
        private string m_smsText;
        private DateTime m_smsTime;
        private string m_isSentMsg;
        private string m_type;
        private bool m_isSMSMessage;
        private IMAPIMessageID m_messageID;
        private bool m_isSignForDelete;

        public string Sender { get { return m_sender; } set { m_sender = value; } }
        public string Number { get { return m_number; } set { m_number = value; } }
        public string SMSText { get { return m_smsText; } set { m_smsText = value; } }
        public DateTime SMSTime { get { return m_smsTime; } set { m_smsTime = value; } }
        public string IsSentMsg { get { return m_isSentMsg; } set { m_isSentMsg = value; } }
        public string Type { get { return m_type; } set { m_type = value; } }
        public bool IsSMSMessage { get { return m_isSMSMessage; } set { m_isSMSMessage = value; } }
        public IMAPIMessageID MessageID { get { return m_messageID; } set { m_messageID = value; } }
        public bool IsSignForDelete { get { return m_isSignForDelete; } set { m_isSignForDelete = value; } }
    }
}
