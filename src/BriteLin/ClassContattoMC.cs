/*
 * Holds one contact's id, name, phone and HourCorr as plain read-write properties with no checks,
 * storing any value, null strings included, as given.
 */
namespace BriteLin {
	class ClassContattoMC {
		private int m_Contact_id;
		private string m_name;
		private string m_phone;
		private string m_HourCorr;
		public int Contact_id {
			get { return m_Contact_id; }
			set { m_Contact_id = value; }
		}
		public string name {
			get { return m_name; }
			set { m_name = value; }
		}
		public string phone {
			get { return m_phone; }
			set { m_phone = value; }
		}
		public string HourCorr {
			get { return m_HourCorr; }
			set { m_HourCorr = value; }
		}
	}
}
