using System;

namespace BriteLin
{
    class ClassContattoJack
    {
        private int m_Index;
        private string m_XmlPos;
        private string m_Id;
        private string m_Name;
        private string m_Number;
        private string m_account_id_servizio;
        private string m_AcceptJMS;

        public int Index { get { return m_Index; } set { m_Index = value; } }
        public string XmlPos { get { return m_XmlPos; } set { m_XmlPos = value; } }
        public string Id { get { return m_Id; } set { m_Id = value; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }
        public string Number { get { return m_Number; } set { m_Number = value; } }
        public string account_id_servizio { get { return m_account_id_servizio; } set { m_account_id_servizio = value; } }
        public string AcceptJMS { get { return m_AcceptJMS; } set { m_AcceptJMS = value; } }
    }
}
