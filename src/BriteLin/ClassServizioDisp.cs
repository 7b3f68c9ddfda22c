using System;

namespace BriteLin
{
    class ClassServizioDisp
    {
        private int m_Index;
        private string m_Provider_id;
        private string m_Name;
        private string m_Maxlen;
        private string m_P1;
        private string m_P2;
        private string m_P3;
        private string m_P4;
        private string m_Desc;

        public int Index { get { return m_Index; } set { m_Index = value; } }
        public string Provider_id { get { return m_Provider_id; } set { m_Provider_id = value; } }
        public string Name { get { return m_Name; } set { m_Name = value; } }
        public string Maxlen { get { return m_Maxlen; } set { m_Maxlen = value; } }
        public string P1 { get { return m_P1; } set { m_P1 = value; } }
        public string P2 { get { return m_P2; } set { m_P2 = value; } }
        public string P3 { get { return m_P3; } set { m_P3 = value; } }
        public string P4 { get { return m_P4; } set { m_P4 = value; } }
        public string Desc { get { return m_Desc; } set { m_Desc = value; } }
    }
}
