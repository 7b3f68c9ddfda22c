namespace BriteLin {
	class ClassContattoMC {
		private int be;
		private string bf;
		private string bg;
		private string bh;
		public int Contact_id {
			get { return be; }
			set { be = value; }
		}
		public string name {
			get { return bf; }
			set { bf = value; }
		}
		public string phone {
			get { return bg; }
			set { bg = value; }
		}
		public string HourCorr {
			get { return bh; }
			set { bh = value; }
		}
	}
}
