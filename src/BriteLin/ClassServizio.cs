/*
 * Holds one record's values as a mutable set of string fields plus an integer index, with each
 * property reading and writing its backing field directly and no validation or conversion.
 */
using System;

namespace BriteLin
{
    class ClassServizio
    {
        /// <summary>
        /// Starts at 0 until it is set; nothing in the class checks its range or uniqueness.
        /// </summary>
        private int m_Index;
        private string m_XmlPos;
        private string m_service_id;
        private string m_account_id;
        private string m_account_name;
        private string m_data1;
        private string m_data2;
        private string m_data3;
        private string m_data4;
        /// <summary>
        /// Each decode field is stored independently of its matching data field: assigning Data1
        /// leaves Data1Decode unchanged, so the two stay in step only if callers set both.
        /// </summary>
        private string m_data1_decode;
        private string m_data2_decode;
        private string m_data3_decode;
        private string m_data4_decode;
        /// <summary>
        /// Kept as a string rather than a bool, so any text, including null, can be stored, and
        /// callers decide how to read it.
        /// </summary>
        private string m_is_disabled;

        public int Index { get { return m_Index; } set { m_Index = value; } }
        public string XmlPos { get { return m_XmlPos; } set { m_XmlPos = value; } }
        public string Service_id { get { return m_service_id; } set { m_service_id = value; } }
        public string Account_id { get { return m_account_id; } set { m_account_id = value; } }
        public string Account_name { get { return m_account_name; } set { m_account_name = value; } }
        public string Data1 { get { return m_data1; } set { m_data1 = value; } }
        public string Data2 { get { return m_data2; } set { m_data2 = value; } }
        public string Data3 { get { return m_data3; } set { m_data3 = value; } }
        public string Data4 { get { return m_data4; } set { m_data4 = value; } }
        public string Data1Decode { get { return m_data1_decode; } set { m_data1_decode = value; } }
        public string Data2Decode { get { return m_data2_decode; } set { m_data2_decode = value; } }
        public string Data3Decode { get { return m_data3_decode; } set { m_data3_decode = value; } }
        public string Data4Decode { get { return m_data4_decode; } set { m_data4_decode = value; } }
        public string IsDisabled { get { return m_is_disabled; } set { m_is_disabled = value; } }

    }
}
