namespace BriteLin {
	class ClassServizioMC {
		private int m_Account_id;
		private int m_Contact_id;
		public int Account_id {
			get { return m_Account_id; }
			set { m_Account_id = value; }
		}
		public int Contact_id {
			get { return m_Contact_id; }
			set { m_Contact_id = value; }
		}
	}
}
