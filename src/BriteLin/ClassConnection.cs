using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;
using System.Net;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.PocketOutlook;
using StedySoft.SenseSDK;
using Microsoft.Drawing;
using Microsoft.Win32;
using System.Reflection;
using Microsoft.WindowsMobile.Forms;
using System.Security.Principal;
using MAPIdotnet;

namespace BriteLin
{
    static class ClassConnection
    {

        [DllImport ("SMSStore.dll")]
        private static extern Boolean createSMSinSentStore (String toNumber, String message, String displayName);


        public static System.Net.Sockets.TcpClient clientSocket;
		public static NetworkStream serverStream;

		#region "Variabili di Connessione"
		//////////////////////////
		// Private Variables
		//////////////////////////
		private static string _DestinationUrl = "http://q.sms-gateway.example";
        private static string _DestinationStreamUrl = "http://stream.sms-gateway.example";

		private static IntPtr hConnection = IntPtr.Zero;
        public static Microsoft.Drawing.IImage IThumbUser = null;
        public static bool NoDataStatusEnabled = false;
        public static bool TimeoutOccured = false;

		//////////////////////////
		// Private Const
		//////////////////////////
		const int _maxConnectTryCount = 1;
        const int _sleepTimeBetweenConnectTries = 50;
        #endregion
		
		#region Gestione Rubrica
		////////////////////////////////////////
		// Variabili relative alla Rubrica
		////////////////////////////////////////
        public static ClassContattoJack[] RubricaJack = new ClassContattoJack[1];
		public static int contattoJackSelected
		{
			get
			{
				return ContattoJackSelected;
			}
			set
			{
				ContattoJackSelected = value;
			}
		}
		
		private static Int32 ContattoJackSelected;
		#endregion
		
		#region Gestione Servizi
		////////////////////////////////////////
		// Variabili relative ai Servizi
		////////////////////////////////////////
        public static ClassServizio[] ElencoServizi = new ClassServizio[100];
        public static bool ElencoServiziLoaded = false;
        public static int CountServiziLoaded = -1;
        public static ClassServizioDisp[] ElencoServiziDisp = new ClassServizioDisp[5000];
		public static int servizioSelected
		{
			get
			{
				return ServizioSelected;
			}
			set
			{
				ServizioSelected = value;
			}
		}
		
		private static Int32 ServizioSelected;
		#endregion
		
		#region Gestione Messaggi
		////////////////////////////////////////
		// Variabili relative ai Messaggi
		////////////////////////////////////////
        public static ClassSenderList[] SenderListMsg = new ClassSenderList[0];
        public static bool SenderListMsgLoaded = false;
        public static DateTime LastSMSLoaded = new DateTime();
        public static DateTime LastJMSReceived;

        private static Int32 ContactSelected;
        public static int multiContactSelected;
        public static bool multiContactsLoaded;
        public static MAPIdotnet.MAPI mapi;
        public static List<IMAPIMessageID> inboxMessageID = new List<IMAPIMessageID>();
        public static List<IMAPIMessageID> sentMessageID = new List<IMAPIMessageID>();

        public static bool NewJMSDownloaded;
        public static String strSmsAccount = String.Empty;



		public static int contactSelected
		{
			get
			{
				return ContactSelected;
			}
			set
			{
				ContactSelected = value;
			}
		}
		#endregion

		#region Gestione Multiutenze
		////////////////////////////////////////
		// Variabili relative ai Multicontatti
		////////////////////////////////////////
        public static ClassMulticontatto[] MultiContacts = new ClassMulticontatto[1];
		#endregion
		
		#region "Variabili all'apertura"
		////////////////////////////////////////
		// Variabili globali all'applicazione
		////////////////////////////////////////
        private static string _User;
		public static string gUser
		{
			get
			{
                return _User;
			}
			set
			{
                _User = value;
			}
		}

        private static string _Password;
		public static string gPassword
		{
			get
			{
                return _Password;
			}
			set
			{
                _Password = value;
			}
		}
		
		public static string DestinationUrl
		{
			get
			{
				return _DestinationUrl;
			}
			set
			{
				_DestinationUrl = value;
			}
		}

        private static string _JMSDisabled;
		public static string gJMSDisabled
		{
			get
			{
				return _JMSDisabled;
			}
			set
			{
                _JMSDisabled = value;
			}
		}

        private static string _SMSDisabled;
		public static string gSMSDisabled
		{
			get
			{
				return _SMSDisabled;
			}
			set
			{
                _SMSDisabled = value;
			}
		}

        private static string _MaxTimeForSendCommand;
		public static string gMaxTimeForSendCommand
		{
			get
			{
				return _MaxTimeForSendCommand;
			}
			set
			{
                _MaxTimeForSendCommand = value;
			}
		}

        private static string _MaxLoadMsg;
		public static string gMaxLoadMsg
		{
			get
			{
				return _MaxLoadMsg;
			}
			set
			{
                _MaxLoadMsg = value;
			}
		}

        private static string _MinimizeOption;
		public static string gMinimizeOption
		{
			get
			{
				return _MinimizeOption;
			}
			set
			{
                _MinimizeOption = value;
			}
		}

        private static string _UserThumb;
		public static string gUserThumb
		{
			get
			{
				return _UserThumb;
			}
			set
			{
                _UserThumb = value;
			}
		}

        private static string _LoadSMSOption;
		public static string gLoadSMSOption
		{
			get
			{
				return _LoadSMSOption;
			}
			set
			{
                _LoadSMSOption = value;
			}
		}

        private static string _SquilloJackOption;
		public static string gSquilloJackOption
		{
			get
			{
				return _SquilloJackOption;
			}
			set
			{
                _SquilloJackOption = value;
			}
		}

        private static string _RingForJMS;
		public static string gRingForJMS
		{
			get
			{
				return _RingForJMS;
			}
			set
			{
                _RingForJMS = value;
			}
		}

        private static string _GeoLocOption;
		public static string gGeoLocOption
		{
			get
			{
				return _GeoLocOption;
			}
			set
			{
                _GeoLocOption = value;
			}
		}

        private static string _CheckNewSMSOption;
		public static string gCheckNewSMSOption
		{
			get
			{
				return _CheckNewSMSOption;
			}
			set
			{
                _CheckNewSMSOption = value;
			}
		}

        private static string _TextFirma;
		public static string gTextFirma
		{
			get
			{
				return _TextFirma;
			}
			set
			{
                _TextFirma = value;
			}
		}

        private static string _UseFirmaNewMsg;
		public static string gUseFirmaNewMsg
		{
			get
			{
				return _UseFirmaNewMsg;
			}
			set
			{
                _UseFirmaNewMsg = value;
			}
		}

        private static string _UseFirmaAnswerMsg;
		public static string gUseFirmaAnswerMsg
		{
			get
			{
				return _UseFirmaAnswerMsg;
			}
			set
			{
                _UseFirmaAnswerMsg = value;
			}
		}

        private static string _UseFirmaForwardMsg;
		public static string gUseFirmaForwardMsg
		{
			get
			{
				return _UseFirmaForwardMsg;
			}
			set
			{
                _UseFirmaForwardMsg = value;
			}
		}

        private static string _NoDataEnabled;
		public static string gNoDataEnabled
		{
			get
			{
				return _NoDataEnabled;
			}
			set
			{
                _NoDataEnabled = value;
			}
		}

        private static string _ConnectionForNoData;
		public static string gConnectionForNoData
		{
			get
			{
				return _ConnectionForNoData;
			}
			set
			{
                _ConnectionForNoData = value;
			}
		}

        private static string _ShowDestBeforeSend;
		public static string gShowDestBeforeSend
		{
			get
			{
				return _ShowDestBeforeSend;
			}
			set
			{
                _ShowDestBeforeSend = value;
			}
		}

        private static string _DisableFeedbackTattile;
		public static string gDisableFeedbackTattile
		{
			get
			{
				return _DisableFeedbackTattile;
			}
			set
			{
                _DisableFeedbackTattile = value;
			}
		}

        private static string _LoginString;
		public static string gLoginString
		{
			get
			{
				return _LoginString;
			}
			set
			{
                _LoginString = value;
			}
		}

        private static string _HideSendRequest;
		public static string gHideSendRequest
		{
			get
			{
				return _HideSendRequest;
			}
			set
			{
                _HideSendRequest = value;
			}
		}

        private static string _HideImages;
		public static string gHideImages
		{
			get
			{
				return _HideImages;
			}
			set
			{
                _HideImages = value;
			}
		}
		#endregion

		#region "Routine Connessione"
		/**********************************************************************************
		 * Nome Routine    	:	IsConnected
		 * Descrizione		:	Verifica che ci sia una connessione internet in abilitazione
		 * 						Controlla che si possa effettivamente raggiungere l'indirizzo
		 * Valore di Ritorno: 	:	Bool
		 * Note				: 	...
		 * Data				: 	26/03/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	26/03/2012
		 **********************************************************************************/
		public static Boolean IsConnected(Boolean TestUrl)
		{
			Uri Url;
			Boolean ConnectStatus = false;
			if (TestUrl)
			{
				Url = new Uri("http://www.google.it");
				if (IsUrlReachable(Url,"Google"))
				{
					return true;
				}
			}
			return false;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	IsUrlReachable
		 * Descrizione		:	Verifica che ci si possa connettere ad un certo Indirizzo
		 * Valore di Ritorno: 	:	Bool
		 * Note				: 	...
		 * Data				: 	26/03/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	26/03/2012
		 **********************************************************************************/
		private static bool IsUrlReachable(Uri url, string expectedText)
		{
		    // Set the status to "not reachable" as the initial status.
		    bool attemptSucceded = false;

		    // Make up to _maxConnectTryCount attempts.
		    int attemptNumber = 0;
		    while (!attemptSucceded && (attemptNumber < _maxConnectTryCount))
		    {
		        HttpWebRequest request = null;
		        HttpWebResponse response = null;
		        Stream stream = null;
		        StreamReader reader = null;
		        try
		        {
		            // Send a request to the given Uri.
		            request = (HttpWebRequest)WebRequest.Create(url);
		            request.Method = "GET";

		            // Get the response and read the first line. (It should contain the text we are looking for.)
		            response = (HttpWebResponse)request.GetResponse();
		            stream = response.GetResponseStream();
		            reader = new StreamReader(stream);
		            string fstline = reader.ReadLine();
		            attemptSucceded = expectedText == null || (fstline.IndexOf(expectedText) >= 0);
		        } catch (SystemException) {
		            // If there was an exception most probably the host is down.
		        } finally
		        {
		            if (reader != null) reader.Close();
		            if (stream != null) stream.Close();
		            if (response != null) response.Close();
		        }

		        // If the attempt was unsuccessful lets wait a while so that the host does not
		        // reject our connect due to too many too frequent connects.
		        if (!attemptSucceded)
		        {
		            System.Threading.Thread.Sleep (_sleepTimeBetweenConnectTries);
		        }

		        attemptNumber++;
		    }

		    return attemptSucceded;
		}
		
		
		
		[Flags]
		private enum ConnMgrParam : Int32
		{
            GuidDestNet = 0x01,
			MaxCost = 0x02,
			MinRcvBw = 0x04,
			MaxConnLatency = 0x08
		}


		[Flags]
		private enum ConnMgrProxy : Int32
		{
            NoProxy = 0,
            Http = 0x01,
			Wap = 0x02,
			Socks4 = 0x04,
			Socks5 = 0x08
		}

		private enum ConnMgrPriority : Int32
		{
            /// <summary>
            /// For interactive connections, when data transmissions are initiated by user actions — such as a Web browsing, file transfer, etc. > Priority over HighPriorityBackground and LowPriorityBackground.
            /// </summary>
            UserInteractive = 0x8000,
            /// <summary>
            /// For high-priority connections that are initiated by background tasks, such as new email retrieval > Priority over LowPriorityBackground.
            /// </summary>
            HighPriorityBackground = 0x0200,
            /// <summary>
            /// For low-priority connections that are initiated by background tasks, such as instant messaging connections.
            /// </summary>
            LowPriorityBackground = 0x0008,
		}


		private enum ConnMgrStatus : int
		{
            Unknown = 0,
            // Outbound codes
            Connected = 0x10,
            Suspended,
            Disconnected = 0x20,
            ConnectionFailed,
            ConnectionCanceled,
            ConnectionDisabled,
            NoPathToDestination,
            WaitingForPath,
            WaitingForPhone,
            PhoneOff,
            ExclusiveConflict,
            NoResources,
            ConnectionLinkFailed,
            AuthenticationFailed, // - IT Department has set a policy which don't allow this app to connect to internet. - stateC
            NoPathWithProperty,
			
			// Inbound codes (64-127)
            WaitingConnection = 0x40,
            WaitingForResource,
            WaitingForNetwork,
			
			// Outbound "waiting" codes (128-135)
            WaitingDisconnection = 0x80,
            WaitingConnectionAbort
		}

        [StructLayout(LayoutKind.Sequential)]
        private class ConnMgrConnectionInfo
        {
            public ConnMgrConnectionInfo()
            {
                this.cbSize = Marshal.SizeOf(typeof(ConnMgrConnectionInfo));
            }

            public ConnMgrConnectionInfo(Guid destination, ConnMgrPriority priority, ConnMgrProxy proxy)
                : this()
            {
                this.guidDestNet = destination;
                this.dwParams = ConnMgrParam.GuidDestNet;
                this.dwPriority = priority;
                this.dwFlags = proxy;
            }

            /// <summary>
            /// Creates a new instance of this class
            /// </summary>
            /// <param name="destination">The ID of the destination network</param>
            /// <param name="priority">The priority of this connection</param>
            /// <remarks>
            /// No proxy is used. Change this by using another constructor.
            /// </remarks>
            public ConnMgrConnectionInfo(Guid destination, ConnMgrPriority priority)
                : this(destination, priority, ConnMgrProxy.NoProxy)
            {
            }

            /// <summary>
            /// Creates a new instance of this class
            /// </summary>
            /// <param name="destination">The ID of the destination network</param>
            /// <remarks>
            /// The priority is set to user interactive.
            /// </remarks>
            public ConnMgrConnectionInfo(Guid destination)
                : this(destination, ConnMgrPriority.UserInteractive)
            {
            }

			private int				cbSize;
			public ConnMgrParam		dwParams = 0;
			public ConnMgrProxy		dwFlags = ConnMgrProxy.NoProxy;
			public ConnMgrPriority  dwPriority = 0;
			public int				bExclusive = 0;
			public int				bDisabled = 0;
            public Guid				guidDestNet = Guid.Empty;
            public IntPtr			hWnd = IntPtr.Zero;
			public uint				uMsg = 0;
			public int				lParam = 0;
			public UInt32			ulMaxCost = 0;
			public UInt32			ulMinRcvBw = 0;
			public UInt32			ulMaxConnLatency = 0;
        }
		
		[DllImport("CellCore.dll")]
        private static extern int ConnMgrMapURL(string url, ref Guid networkGuid,
        int passZero);

        [DllImport("CellCore.dll")]
        private static extern int ConnMgrEstablishConnection(ConnMgrConnectionInfo connectionInfo, ref IntPtr connectionHandle);

        [DllImport("CellCore.dll")]
        private static extern int ConnMgrEstablishConnectionSync(ConnMgrConnectionInfo connectionInfo,
            ref IntPtr connectionHandle, uint dwTimeout, ref ConnMgrStatus dwStatus);

        [DllImport("CellCore.dll")]
        private static extern int ConnMgrReleaseConnection(IntPtr connectionHandle, int cache);
		
		[DllImport("CellCore.dll")]
        private static extern int ConnMgrConnectionStatus(IntPtr connectionHandle, ref ConnMgrStatus status);
		
		public static void ConnectInternet()
		{
		
            Guid guidDestination = Guid.Empty;
            ConnMgrStatus outStatus = ConnMgrStatus.Unknown;
            ConnMgrMapURL(_DestinationUrl, ref guidDestination, 0);
			
			ConnMgrConnectionInfo Info = new ConnMgrConnectionInfo(guidDestination);

            ConnMgrEstablishConnectionSync(Info, ref hConnection, 0, ref outStatus);
		}
		
		public static void DisconnectInternet()
		{
			if (hConnection != IntPtr.Zero)
			{
				ConnMgrReleaseConnection(hConnection, 0);
				hConnection = IntPtr.Zero;
			}
		}
		
		#endregion
		
		#region "Routine Account"
		/**********************************************************************************
		 * Nome Routine    	:	SetAccountXML
		 * Descrizione		:	Scrive in un file XML le impostazioni dell'account
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	09/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	09/01/2012
		 **********************************************************************************/
		public static string SetAccountXML(string User, string Password)
		{
            Cursor.Current = Cursors.WaitCursor;
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			if (!Directory.Exists(DefaultPath + "\\config\\"))
			{
				Directory.CreateDirectory(DefaultPath + "\\config\\");
			}
			DefaultPath = DefaultPath + "\\config\\Account.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,500);
				f.Close();
			}
			
			if (gJMSDisabled == String.Empty || gJMSDisabled == null) { gJMSDisabled = "0"; }
			if (gSMSDisabled == String.Empty || gSMSDisabled == null) { gSMSDisabled = "0"; }
            if (gMaxLoadMsg == String.Empty || gMaxLoadMsg == null || gMaxLoadMsg == "0") { gMaxLoadMsg = "1"; }

			if (gMinimizeOption == String.Empty || gMinimizeOption == null) { gMinimizeOption = "0"; }
			if (gMaxTimeForSendCommand == String.Empty || gMaxTimeForSendCommand == null) { gMaxTimeForSendCommand = "0";}
			if (gLoadSMSOption == String.Empty || gLoadSMSOption == null) { gLoadSMSOption = "0"; }
			if (gSquilloJackOption == String.Empty || gSquilloJackOption == null) { gSquilloJackOption = "0"; }
			if (gRingForJMS == String.Empty || gRingForJMS == null) { gRingForJMS = "0"; }
			if (gGeoLocOption == String.Empty || gGeoLocOption == null) { gGeoLocOption = "0"; }
			if (gCheckNewSMSOption == String.Empty || gCheckNewSMSOption == null) { gCheckNewSMSOption = "0"; }
			if (gNoDataEnabled == String.Empty || gNoDataEnabled == null) { gNoDataEnabled = "0"; }
			if (gConnectionForNoData == String.Empty || gConnectionForNoData == null || gConnectionForNoData == "") { gConnectionForNoData = "none"; }
			if (gUserThumb == String.Empty || gUserThumb == null || gUserThumb == "") { gUserThumb = "none"; }
			if (gShowDestBeforeSend == String.Empty || gShowDestBeforeSend == null) { gShowDestBeforeSend = "0"; }
			if (gDisableFeedbackTattile == String.Empty || gDisableFeedbackTattile == null) { gDisableFeedbackTattile = "0"; }
			if (gLoginString == String.Empty || gLoginString == null || gLoginString == "") { gLoginString = "none"; }
			if (gHideSendRequest == String.Empty || gHideSendRequest == null) { gHideSendRequest = "0"; }
			if (gHideImages == String.Empty || gHideImages == null) { gHideImages = "0"; }

			
			XmlTextWriter authWriter = new XmlTextWriter(DefaultPath, null);
			//Start Document
			authWriter.WriteStartDocument();
			authWriter.WriteComment("Impostazioni Generali Account");
			//Create Root Element
			authWriter.WriteStartElement("GlobalSettings");
			authWriter.WriteStartElement("User",null);
			authWriter.WriteString(User);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("Password",null);
			authWriter.WriteString(Password);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("JMS",null);
			authWriter.WriteString(gJMSDisabled);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("SMS",null);
			authWriter.WriteString(gSMSDisabled);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("MaxLoadMsg",null);
			authWriter.WriteString(gMaxLoadMsg);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("Minimize",null);
			authWriter.WriteString(gMinimizeOption);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("Thumb",null);
			authWriter.WriteString(gUserThumb);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("MaxTimeSend",null);
			authWriter.WriteString(gMaxTimeForSendCommand);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("LoadSMS",null);
			authWriter.WriteString(gLoadSMSOption);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("SquilloJack",null);
			authWriter.WriteString(gSquilloJackOption);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("RingForJMS",null);
			authWriter.WriteString(gRingForJMS);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("Geo",null);
			authWriter.WriteString(gGeoLocOption);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("CheckNewSMS",null);
			authWriter.WriteString(gCheckNewSMSOption);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("NoDataEnabled",null);
			authWriter.WriteString(gNoDataEnabled);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("ConnectionUnlocked",null);
			authWriter.WriteString(gConnectionForNoData);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("ShowDestBeforeSend",null);
			authWriter.WriteString(gShowDestBeforeSend);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("DisableFeedbackTattile",null);
			authWriter.WriteString(gDisableFeedbackTattile);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("LoginString",null);
			authWriter.WriteString(gLoginString);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("HideSendRequest",null);
			authWriter.WriteString(gHideSendRequest);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("HideImages",null);
			authWriter.WriteString(gHideImages);
			authWriter.WriteEndElement();
			//End Document
			authWriter.WriteEndDocument();
			authWriter.Close();

			gUser = User;
			gPassword = Password;

            Cursor.Current = Cursors.Default;
			return "Salvataggio Effettuato.";
		}
		
		public static string GetAccountXML(out string User, out string Password)
		{
			string TmpUser = string.Empty;
			string TmpPassword = string.Empty;
			string TmpJMSDisabled = string.Empty;
			string TmpSMSDisabled = string.Empty;
			string TmpMaxLoadMsg = string.Empty;
			string TmpMinimizeOption = string.Empty;
			string TmpUserThumb = string.Empty;
			string TmpMaxTimeForSendCommand = string.Empty;
			string TmpLoadSMSOption = string.Empty;
			string TmpSquilloJackOption = string.Empty;
			string TmpRingForJMS = string.Empty;
			string TmpGeoLocOption = string.Empty;
			string TmpCheckNewSMSOption = string.Empty;
			string TmpNoDataEnabled = string.Empty;
			string TmpConnectionForNoData = String.Empty;
			string TmpShowDestBeforeSend = String.Empty;
			string TmpDisableFeedbackTattile = String.Empty;
			string TmpLoginString = String.Empty;
            string TmpHideSendRequest = String.Empty;
            string TmpHideImages = string.Empty;
			
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			if (!Directory.Exists(DefaultPath + "\\config\\"))
			{
				Directory.CreateDirectory(DefaultPath + "\\config\\");
			}
			DefaultPath = DefaultPath + "\\config\\Account.xml";
			
			if (!File.Exists(DefaultPath))
			{
				SetAccountXML("","");
			}
			
			XmlTextReader reader = new XmlTextReader(DefaultPath);
			while(reader.Read())
            {
                // MoveToContent skips over items such as comments and whitespace,   
                // which may not be pertinent when parsing XML.  
                reader.MoveToContent();
                
                // Check to see if the node is an element, such as <elementname>...</>
                if (reader.NodeType == XmlNodeType.Element)
                {
                	if (reader.Name == "User")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpUser = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "Password")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpPassword = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "JMS")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpJMSDisabled = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "SMS")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpSMSDisabled = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "MaxLoadMsg")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpMaxLoadMsg = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "Minimize")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpMinimizeOption = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "Thumb")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpUserThumb = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "MaxTimeSend")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpMaxTimeForSendCommand = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "LoadSMS")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpLoadSMSOption = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "SquilloJack")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpSquilloJackOption = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "RingForJMS")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpRingForJMS = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "Geo")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpGeoLocOption = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "CheckNewSMS")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpCheckNewSMSOption = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "NoDataEnabled")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpNoDataEnabled = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "ConnectionUnlocked")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpConnectionForNoData = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "ShowDestBeforeSend")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpShowDestBeforeSend = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "DisableFeedbackTattile")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpDisableFeedbackTattile = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "LoginString")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpLoginString = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "HideSendRequest")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpHideSendRequest = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "HideImages")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpHideImages = reader.Value.ToString();
                		}
                	}
                }
            }
			reader.Close();
			
			User = TmpUser;
			Password = TmpPassword;
			gUser = User;
			gPassword = Password;
			gJMSDisabled = TmpJMSDisabled;
			gSMSDisabled = TmpSMSDisabled;
			gMaxLoadMsg = TmpMaxLoadMsg;
			gMinimizeOption = TmpMinimizeOption;
			gUserThumb = TmpUserThumb;
			gMaxTimeForSendCommand = TmpMaxTimeForSendCommand;
			gLoadSMSOption = TmpLoadSMSOption;
			gSquilloJackOption = TmpSquilloJackOption;
			gRingForJMS = TmpRingForJMS;
			gGeoLocOption = TmpGeoLocOption;
			gCheckNewSMSOption = TmpCheckNewSMSOption;
			gNoDataEnabled = TmpNoDataEnabled;
			gConnectionForNoData = TmpConnectionForNoData;
			gShowDestBeforeSend = TmpShowDestBeforeSend;
			gDisableFeedbackTattile = TmpDisableFeedbackTattile;
			gLoginString = TmpLoginString;
			gHideSendRequest = TmpHideSendRequest;
            gHideImages = TmpHideImages;


            gJMSDisabled = "0";

            if (gSMSDisabled == String.Empty || gSMSDisabled == null) { gSMSDisabled = "0"; }
            if (gMaxLoadMsg == String.Empty || gMaxLoadMsg == null || gMaxLoadMsg == "0") { gMaxLoadMsg = "1"; }

            if (gMinimizeOption == String.Empty || gMinimizeOption == null) { gMinimizeOption = "0"; }
            else { gMinimizeOption = gMinimizeOption.Trim(); }
            if (gMaxTimeForSendCommand == String.Empty || gMaxTimeForSendCommand == null) { gMaxTimeForSendCommand = "0"; }
            if (gLoadSMSOption == String.Empty || gLoadSMSOption == null) { gLoadSMSOption = "0"; }
            if (gSquilloJackOption == String.Empty || gSquilloJackOption == null) { gSquilloJackOption = "0"; }
            if (gGeoLocOption == String.Empty || gGeoLocOption == null) { gGeoLocOption = "0"; }
            if (gCheckNewSMSOption == String.Empty || gCheckNewSMSOption == null) { gCheckNewSMSOption = "0"; }
            if (gNoDataEnabled == String.Empty || gNoDataEnabled == null) { gNoDataEnabled = "0"; }
            if (gConnectionForNoData == String.Empty || gConnectionForNoData == null || gConnectionForNoData == "") { gConnectionForNoData = "none"; }
            if (gShowDestBeforeSend == String.Empty || gShowDestBeforeSend == null) { gShowDestBeforeSend = "0"; }
            if (gDisableFeedbackTattile == String.Empty || gDisableFeedbackTattile == null) { gDisableFeedbackTattile = "0"; }
            if (gLoginString == String.Empty || gLoginString == null || gLoginString == "") { gLoginString = "none"; }
            if (gHideSendRequest == String.Empty || gHideSendRequest == null) { gHideSendRequest = "0"; }
            if (gHideImages == String.Empty || gHideImages == null) { gHideImages = "0"; }

			return "OK!";
		}
		
		public static void SetAccount(string User, string Password)
		{
			gUser = User;
			gPassword = Password;
		}
		
		public static void GetAccount(out string User, out string Password)
		{
			User = gUser;
			Password = gPassword;
		}
		
		public static void GetAccountBase64(out string User, out string Password)
		{
			if (gUser != string.Empty && gPassword != string.Empty)
			{
				ClassBase64 Codec = new ClassBase64();
				
				User = Codec.Encode(gUser);
				Password = Codec.Encode(gPassword);
			}
			else
			{
				User = string.Empty;
				Password = string.Empty;
			}
		}
		
		public static IImage ReturnIThumbUser(bool ResizeSmall)
		{
			IImage IThumbReturn = null;
			
			if (gHideImages != "1")
			{
				if (IThumbUser == null)
				{
					string nameimage = gUserThumb;
					
					if (gUserThumb == String.Empty || gUserThumb == null || gUserThumb == "")
					{
						nameimage = "";
					}
					string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
					DefaultPath = DefaultPath + "\\Resources\\ContactPictures\\" + nameimage;
					if(!File.Exists(DefaultPath))
					{
						return null;
					}
					Microsoft.Drawing.ImagingFactory.GetImaging().CreateImageFromFile ( DefaultPath, out IThumbReturn);
					IThumbReturn.GetThumbnail(65,65,out IThumbUser);
					
					if (ResizeSmall)
					{
						if (ClassGlobalClass.IsVga())
						{
							IThumbReturn.GetThumbnail(32,32,out IThumbReturn);
						}
						else
						{
							IThumbReturn.GetThumbnail(16,16,out IThumbReturn);
						}
					}
					else
					{
						if (ClassGlobalClass.IsVga())
						{
							IThumbReturn.GetThumbnail(65,65,out IThumbReturn);
						}
						else
						{
							IThumbReturn.GetThumbnail(35,35,out IThumbReturn);
						}
					}
				}
				else
				{
					if (ResizeSmall)
					{
						if (ClassGlobalClass.IsVga())
						{
							IThumbUser.GetThumbnail(32,32,out IThumbReturn);
						}
						else
						{
							IThumbUser.GetThumbnail(16,16,out IThumbReturn);
						}
					}
					else
					{
						if (ClassGlobalClass.IsVga())
						{
							IThumbUser.GetThumbnail(65,65,out IThumbReturn);
						}
						else
						{
							IThumbUser.GetThumbnail(35,35,out IThumbReturn);
						}
					}
				}
			}
			
			return IThumbReturn;
		}
		
		public static string GetSessionID()
		{
			string SessionId = null;
			
			SessionId = SendCommand("fullLogin","csv",false,null,null);

			return SessionId;
		}
		#endregion
		
		#region "Routine Recupero Dati"
		/**********************************************************************************
		 * Nome Routine    	:	SyncMyBriteLin
		 * Descrizione		:	Effettua la sincronizzazione con il server per l'avvio
		 * Valore di Ritorno: 	:	String
		 * Note				: 	...
		 * Data				: 	10/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	10/01/2012
		 **********************************************************************************/
		public static string SyncMyBriteLin()
		{
			string ReturnText = "";
            Cursor.Current = Cursors.WaitCursor;
            if (!IsConnected(false))
            {
                ConnectInternet();
            }
            string RubText = DownloadRubrica();
            Cursor.Current = Cursors.Default;
            if (RubText == "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<BriteLin>\n\t<error>Dati di accesso BriteLin non validi</error>\n</BriteLin>\n")
            {
                ReturnText = "Dati utente errati!";
            }
            else if (RubText == "Errore connessione")
            {
                ReturnText = "Connessione alla rete non disponibile!";
            }
            else if (RubText == string.Empty)
            {
                ReturnText = "Errore nei dati";
            }
            else
            {
                Cursor.Current = Cursors.WaitCursor;
                string ServiceText = DownloadServizi();
                string ServiceDisp = DownloadServiziDisp();
                Cursor.Current = Cursors.Default;
                if (ServiceDisp.EndsWith("</BriteLin>\n"))
                {
                    ReturnText = "Download Completato!";
                }
                else
                {
                    ReturnText = "Download dei Servizi Disponibili  \r\n non riuscito. \r\n Si consiglia di riprovare \r\n con una connessione più stabile e veloce.";
                }
            }
			
			
			DisconnectInternet();
            
			return ReturnText;
		}
		#endregion
		
		#region "Routine Comandi Server"
		/**********************************************************************************
		 * Nome Routine    	:	SocketSendReceive
		 * Descrizione		:	Invia la richiesta di stream via socket e legge la risposta
		 * Valore di Ritorno: 	:	String
		 **********************************************************************************/
		private static string SocketSendReceive(string server, int port)
		{
			ConnectInternet();
			string Response = string.Empty;
			string Request = "GET /" + gLoginString + "/stream?winmob=" + ClassGlobalClass.VersioneJack + "\n\n";
			try
			{
				TcpClient client = new TcpClient(server, port);
				byte[] data = Encoding.ASCII.GetBytes(Request);
				NetworkStream stream = client.GetStream();
				stream.Write(data, 0, data.Length);
				data = new byte[256];
				int bytesRead = stream.Read(data, 0, data.Length);
				Response = Encoding.ASCII.GetString(data, 0, bytesRead);
				stream.Close();
				client.Close();
			}
			catch (ArgumentNullException Ex)
			{
				Console.WriteLine("ArgumentNullException: {0}", Ex);
			}
			catch (SocketException Ex)
			{
				Console.WriteLine("SocketException: {0}", Ex);
			}
			return Response;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	SendCommandStreamer
		 * Descrizione		:	Invia un comando al server di stream tramite la LoginString
		 * Valore di Ritorno: 	:	String
		 **********************************************************************************/
		public static string SendCommandStreamer(string Command, string SendHeader, bool EnableStreamer, bool DontConnect)
		{
			string ReturnText = null;
			if (VerifyNoData())
			{
				if (gLoginString == "none")
				{
					GetLoginString();
				}
				if (gLoginString != "none" && gLoginString != string.Empty && gLoginString != null)
				{
					if (!DontConnect)
					{
						ConnectInternet();
					}
					string Request = "GET /" + gLoginString + "/" + Command + "?winmob=" + ClassGlobalClass.VersioneJack + " HTTP/1.1\r\n";
					if (SendHeader != null)
					{
						Request = Request + "J-X: " + SendHeader + "\r\n";
					}
					Request += "Connection: Close\r\nHost: stream.sms-gateway.example\r\n\r\n";
					try
					{
						TcpClient client = clientSocket = new TcpClient(new Uri(_DestinationStreamUrl).Host, new Uri(_DestinationStreamUrl).Port);
						NetworkStream stream = serverStream = client.GetStream();
						byte[] RequestBytes = Encoding.UTF8.GetBytes(Request);
						stream.Write(RequestBytes, 0, RequestBytes.Length);
						stream.Flush();
						bool ResponseReceived = false;
						string Response = "";
						byte[] ReadBuffer = new byte[10025];
						System.Threading.Thread.Sleep(1000);
						int TimeoutMs = 60000;
						if (ClassGlobalClass.IsNumeric(gMaxTimeForSendCommand))
						{
							if (int.Parse(gMaxTimeForSendCommand) > 0 && int.Parse(gMaxTimeForSendCommand) * 1000 <= 120000)
							{
								TimeoutMs = int.Parse(gMaxTimeForSendCommand) * 1000;
							}
						}
						TimeoutOccured = false;
						System.Threading.TimerCallback TimeoutCallback = new System.Threading.TimerCallback(Tempo_Tick);
						System.Threading.Timer TimeoutTimer = new System.Threading.Timer(TimeoutCallback, null, TimeoutMs, 0);
						while (!ResponseReceived && !TimeoutOccured)
						{
							try
							{
								ReadBuffer = new byte[10025];
								if (stream.CanRead)
								{
									stream.Read(ReadBuffer, 0, ReadBuffer.Length);
									Response = Encoding.UTF8.GetString(ReadBuffer, 0, ReadBuffer.Length);
									if (Response != null && Response != string.Empty)
									{
										ResponseReceived = true;
									}
								}
							}
							catch
							{
								ResponseReceived = true;
							}
						}
						TimeoutTimer.Dispose();
						try
						{
							if (Response != null && Response != string.Empty)
							{
								Response = Response.Replace("\0", "");
								if (Command == "getQueue")
								{
									char[] chars = new char[1];
									chars[0] = '\n';
									string[] Rows = Response.Split(chars);
									if (Rows[0] != null)
									{
										chars[0] = '\t';
										string[] Elements = Rows[0].Split(chars);
										if (ClassGlobalClass.IsNumeric(Elements[1]))
										{
											if (int.Parse(Elements[1]) > 0)
											{
												if (!Response.Contains("\nQ\t"))
												{
													ReadBuffer = new byte[10025];
													stream.Read(ReadBuffer, 0, ReadBuffer.Length);
													Response += Encoding.UTF8.GetString(ReadBuffer, 0, ReadBuffer.Length);
													Response = Response.Replace("\0", "");
												}
											}
										}
									}
								}
							}
							stream.Close();
							stream.Dispose();
							client.Close();
						}
						catch
						{
						}
						if (!DontConnect)
						{
							DisconnectInternet();
						}
						RestoreNoData();
						return Response;
					}
					catch (ArgumentNullException)
					{
						ReturnText = "Errore connessione";
					}
					catch (SocketException)
					{
						ReturnText = "Errore connessione";
					}
				}
				else
				{
					ReturnText = "Impossibile recuperare la LoginString. Invio Annullato.";
					SenseMessageBoxTryCatch.MessageBox(ReturnText, ClassGlobalClass.DialogTitle, 0);
				}
				if (!DontConnect)
				{
					DisconnectInternet();
				}
				RestoreNoData();
			}
			else
			{
				ReturnText = "Verificare le impostazioni relative al blocco della connessione!";
				SenseMessageBoxTryCatch.MessageBox(ReturnText, ClassGlobalClass.DialogTitle, 0);
			}
			return ReturnText;
		}
		
		public static void Tempo_Tick(object stateInfo)
		{
			try
			{
				serverStream.Close();
				serverStream.Dispose();
				clientSocket.Close();
			}
			catch
			{
			}
			TimeoutOccured = true;
		}
		
		private static Socket ConnectSocket(string server, int port)
		{
			Socket ConnectedSocket = null;
			IPHostEntry HostEntry = null;
			HostEntry = Dns.GetHostEntry(server);
			foreach (IPAddress Address in HostEntry.AddressList)
			{
				IPEndPoint EndPoint = new IPEndPoint(Address, port);
				Socket TmpSocket = new Socket(EndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				TmpSocket.Connect(EndPoint);
				if (TmpSocket.Connected)
				{
					ConnectedSocket = TmpSocket;
					break;
				}
			}
			return ConnectedSocket;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetLoginString
		 * Descrizione		:	Recupera dal server la LoginString e la salva nelle impostazioni
		 * Valore di Ritorno: 	:	String
		 **********************************************************************************/
		public static string GetLoginString()
		{
			string ReturnText = null;
			string User;
			string Password;
			GetAccountBase64(out User, out Password);
			string Url = _DestinationUrl + "/" + User + "/" + Password + "/getLoginString?csv,winmob=" + ClassGlobalClass.VersioneJack;
			Uri RequestUri = new Uri(Url);
			try
			{
				string Response;
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(RequestUri);
				request.Timeout = 60000;
				if (ClassGlobalClass.IsNumeric(gMaxTimeForSendCommand))
				{
					if (int.Parse(gMaxTimeForSendCommand) > 0 && int.Parse(gMaxTimeForSendCommand) * 1000 <= 120000)
					{
						request.Timeout = int.Parse(gMaxTimeForSendCommand) * 1000;
					}
				}
				request.KeepAlive = false;
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				StreamReader reader = new StreamReader(response.GetResponseStream());
				Response = reader.ReadToEnd();
				request.Abort();
				response.Close();
				reader.Close();
				if (Response == "error\tDati di accesso BriteLin non validi\n")
				{
					ReturnText = Response;
				}
				else if (Response != null)
				{
					char[] chars = new char[1];
					chars[0] = '\t';
					string[] Rows = Response.Split(chars);
					if (Rows.GetUpperBound(0) == 1)
					{
						gLoginString = Rows[1].Replace("\n", "");
						SetAccountXML(gUser, gPassword);
						ReturnText = "OK";
					}
				}
				else
				{
					ReturnText = "Errore connessione";
				}
			}
			catch (SystemException)
			{
				ReturnText = "Errore connessione";
			}
			return ReturnText;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	SendCommand
		 * Descrizione		:	Invia un comando al server e ne restituisce la risposta
		 * Valore di Ritorno: 	:	String
		 **********************************************************************************/
		public static string SendCommand(string Command, string Type, bool ReadFull, ArrayList Headers, string POST_String)
		{
			string ReturnText = null;
			string User;
			string Password;
			GetAccountBase64(out User, out Password);
			if (VerifyNoData())
			{
				if (User != string.Empty && Password != string.Empty)
				{
					if (gLoginString == "none")
					{
						GetLoginString();
					}
					string Url = _DestinationUrl + "/" + User + "/" + Password + "/" + Command + "?" + Type + ",winmob=" + ClassGlobalClass.VersioneJack;
					Uri RequestUri = new Uri(Url);
					try
					{
						HttpWebRequest request = (HttpWebRequest)WebRequest.Create(RequestUri);
						request.Timeout = 60000;
						if (ClassGlobalClass.IsNumeric(gMaxTimeForSendCommand))
						{
							if (int.Parse(gMaxTimeForSendCommand) > 0 && int.Parse(gMaxTimeForSendCommand) * 1000 <= 120000)
							{
								request.Timeout = int.Parse(gMaxTimeForSendCommand) * 1000;
							}
						}
						request.KeepAlive = false;
						int HeaderIdx = 0;
						if (Headers != null)
						{
							foreach (string Header in Headers)
							{
								if (HeaderIdx == 0)
								{
									request.Headers.Add("J-R", Header);
								}
								else if (HeaderIdx == 1)
								{
									request.Headers.Add("J-M", Header);
								}
								else if (HeaderIdx == 2)
								{
									request.Headers.Add("J-POS", Header);
								}
								HeaderIdx++;
							}
						}
						if (POST_String != null)
						{
							request.Method = "POST";
							request.ContentType = "application/x-www-form-urlencoded";
							ASCIIEncoding encoding = new ASCIIEncoding();
							byte[] PostBytes = encoding.GetBytes(POST_String);
							request.ContentLength = PostBytes.Length;
							Stream RequestStream = request.GetRequestStream();
							RequestStream.Write(PostBytes, 0, PostBytes.Length);
							RequestStream.Close();
						}
						HttpWebResponse response = (HttpWebResponse)request.GetResponse();
						StreamReader reader = new StreamReader(response.GetResponseStream());
						if (ReadFull)
						{
							ReturnText = reader.ReadToEnd();
						}
						else
						{
							ReturnText = reader.ReadLine();
						}
						request.Abort();
						response.Close();
						reader.Close();
					}
					catch (SystemException)
					{
						ReturnText = "Errore connessione";
					}
				}
				else
				{
					ReturnText = "";
				}
				RestoreNoData();
			}
			else
			{
				ReturnText = "Verificare le impostazioni relative al blocco della connessione!";
				SenseMessageBoxTryCatch.MessageBox(ReturnText, ClassGlobalClass.DialogTitle, 0);
			}
			return ReturnText;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	VerifyNoData
		 * Descrizione		:	Abilita temporaneamente la connessione scelta se il blocco dati è attivo
		 * Valore di Ritorno: 	:	Boolean
		 **********************************************************************************/
		public static bool VerifyNoData()
		{
			NoDataStatusEnabled = false;
			if (gNoDataEnabled == "1")
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey("Comm\\ConnMgr\\Providers\\{7C4B7A38-5FF7-4bc1-80F6-5DA7870BB1AA}\\Connections");
				string[] Connections = key.GetSubKeyNames();
				foreach (string Connection in Connections)
				{
					if (Connection == gConnectionForNoData && Connection != null)
					{
						key = Registry.LocalMachine.CreateSubKey("Comm\\ConnMgr\\Providers\\{7C4B7A38-5FF7-4bc1-80F6-5DA7870BB1AA}\\Connections\\" + Connection);
						if ((int)key.GetValue("Enabled") != 1)
						{
							NoDataStatusEnabled = true;
						}
						key.SetValue("Enabled", 1);
						return true;
					}
				}
			}
			else
			{
				return true;
			}
			return false;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	RestoreNoData
		 * Descrizione		:	Disabilita di nuovo la connessione abilitata da VerifyNoData
		 * Valore di Ritorno: 	:	..
		 **********************************************************************************/
		public static void RestoreNoData()
		{
			if (NoDataStatusEnabled)
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey("Comm\\ConnMgr\\Providers\\{7C4B7A38-5FF7-4bc1-80F6-5DA7870BB1AA}\\Connections\\" + gConnectionForNoData);
				key.SetValue("Enabled", 0);
				NoDataStatusEnabled = false;
			}
		}
		#endregion
		
		#region "Gestione Rubrica"
		/**********************************************************************************
		 * Nome Routine    	:	DownloadRubrica
		 * Descrizione		:	Scarica la rubrica dal server e la salva in un file locale
		 * Valore di Ritorno: 	:	String
		 * Note				: 	...
		 * Data				: 	10/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	10/01/2012
		 **********************************************************************************/
		public static string DownloadRubrica()
		{
			string ReturnText = null;
			
			ReturnText = SendCommand("getAbookFull","xml",true,null,null);
			
			SaveRubricaXML(ReturnText);
			
			return ReturnText;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	SaveRubricaXML
		 * Descrizione		:	Salva la rubrica in un file XML usando il formato dei contatti restituito dal server
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	10/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	10/01/2012
		 **********************************************************************************/
		public static string SaveRubricaXML(string Rubrica)
		{
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Abook.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,5000);
				f.Close();
			}
			else
			{
				File.Delete(DefaultPath);
				FileStream f = File.Create(DefaultPath,500);
				f.Close();
			}
			
			if (Rubrica == null)
			{
				return "Nessuna rubrica scaricata!";
			}
			else if (Rubrica.Trim().ToUpper() == "ERRORE CONNESSIONE")
			{
				return "Errore connessione";
			}
			
			TextWriter tw = new StreamWriter(DefaultPath);
			tw.Write(Rubrica);
			tw.Close();
			
			return "Salvataggio Effettuato.";
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetRubricaFromXML
		 * Descrizione		:	Legge il file XML contenente la Rubrica e la restiuisce in base al formato XML ricevuto dal server
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	10/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	10/01/2012
		 **********************************************************************************/
		public static bool GetRubricaFromXML()
		{
			bool ContactFound = false;
			
			ClassBase64 Codec = new ClassBase64();

			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Abook.xml";
			
			if (!File.Exists(DefaultPath))
			{
				return false;
			}
			
			try
			{
				XmlTextReader reader = new XmlTextReader(DefaultPath);
				Int32 idx = -2;
				while(reader.Read())
	            {
					idx ++;
	                reader.MoveToContent();
	                
	                if (reader.NodeType == XmlNodeType.Element && reader.Name != string.Empty)
	                {
		                	if (reader.Name == "abook")
		                	{
		                		ContactFound = true;
		                		Array.Resize(ref RubricaJack, idx + 2);
								RubricaJack[idx] = new ClassContattoJack();
	                			RubricaJack[idx].Index = idx;
	                			Int16 j = 0;
	                			
			                	while(reader.MoveToNextAttribute())
								{
									if (j == 0)
									{
			                			RubricaJack[idx].XmlPos = reader.Value;
									}
			                		j++;
			                		string z = reader.Value.ToString();
		                			if (z != string.Empty)
			                		{
			                			switch(j)
	        							{
	        								case 1:
			                					RubricaJack[idx].Id = z;
	        									break;
	        								case 2:
	        									RubricaJack[idx].Name = z;
			                					break;
	        								case 3:
	        									RubricaJack[idx].Number = z;
			                					break;
	        								case 4:
	        									RubricaJack[idx].account_id_servizio = z;
			                					break;
	        								case 5:
	        									RubricaJack[idx].AcceptJMS = z;
			                					break;
	        							}
			                		}
								}
		                	}
	                }
				}
				reader.Close();
                if (RubricaJack.GetUpperBound(0) > -1) 
                {
                    if (RubricaJack[RubricaJack.GetUpperBound(0)] == null) 
                    {
						Array.Resize(ref RubricaJack, RubricaJack.GetUpperBound(0));
                    }
                }
			}
			catch
			{
				SenseMessageBoxTryCatch.MessageBox("Riscaricare la rubrica di Jack!",ClassGlobalClass.DialogTitle,0);
			}
			
			return ContactFound;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	SearchContactInRubricaJack
		 * Descrizione		:	Cerca il contatto nella rubrica di JACK
		 * Valore di Ritorno: 	:	bool
		 * Note				: 	...
		 * Data				: 	11/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	11/01/2012
		 **********************************************************************************/
		public static bool SearchContactInRubricaJack(string Number, out int Index)
		{
			Int32 i = 0;
			string Uniform;
			
			Index = -1;
			
			if (RubricaJack.GetUpperBound(0) > -1)
			{
				while (i <= RubricaJack.GetUpperBound(0))
				{
					if (RubricaJack[i] != null)
					{
						if (ClassGlobalClass.UniformPhoneNumber(RubricaJack[i].Number) == ClassGlobalClass.UniformPhoneNumber(Number))
						{
							Index = i;
							return true;
						}
					}
					i ++;
				}
			}
			
			return false;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	AddContattoRubricaJack
		 * Descrizione		:	Aggiunge il contatto alla rubrica di JACK
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	13/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	13/01/2012
		 **********************************************************************************/
		public static void AddContattoRubricaJack(ClassContattoJack contattoJack)
		{
			string id = null;
			string abookjms = "0";

            if (SenseMessageBoxTryCatch.MessageBox("Vuoi salvare il contatto anche sulla tua area personale?",
                                ClassGlobalClass.DialogTitle,
                                SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
			{
                Cursor.Current = Cursors.WaitCursor;
                String URI = "contact_name=" + Uri.EscapeDataString(contattoJack.Name) + "&contact_number=" + Uri.EscapeDataString(contattoJack.Number);
                id = SendCommand("addAbook","csv",true,null,URI);
                if (id != null && id != string.Empty)
                {
                    char[] chars = new char[1];
                    chars[0] = '\n';
                    string[] Riga = id.Split(chars);
                    if (Riga.Count() > 1)
                    {
                        id = Riga[0].Replace("id\t", "");
                        abookjms = Riga[1].Replace("jms\t", "");
                        if (abookjms == null || abookjms == string.Empty)
                        {
                            abookjms = "0";
                        }
                    }
                }
                Cursor.Current = Cursors.Default;
			}

            Cursor.Current = Cursors.WaitCursor;
			XmlDocument doc = new XmlDocument();
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Abook.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,500);
				f.Close();
				
				XmlTextWriter authWriter = new XmlTextWriter(DefaultPath, Encoding.UTF8);
				
                //Setup a XmlWriterSettings object
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                // Tells the XmlWriter to indent the elements.
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.OmitXmlDeclaration = true;

                using (XmlWriter writer = XmlWriter.Create(authWriter, xmlWriterSettings))
                {
                    //Start Document
                    writer.WriteStartDocument();
                    
                    //Create Root Element
                    writer.WriteStartElement("BriteLin");
                    
                    //End Document
                    writer.WriteEndDocument();
                    authWriter.Close();
                }
			}
			
			doc.Load(DefaultPath);
			XmlNode node = doc.LastChild; // lastchild viene usato per evitare il nodo vuoto di xmldeclaration
			
			int numbertotal = 100;
			int i = 0;
			Boolean NodeFound = false;
			
			XmlNode ObjNode = node.SelectSingleNode("BriteLin");
			for (i=0;i<node.ChildNodes.Count && ! NodeFound ;i++)
			{
			    ObjNode = node.ChildNodes.Item(i); 
			    try
			    {
			    	int TmpInt = int.Parse(ObjNode.Attributes[0].InnerXml);
			    	if (TmpInt < 200 && TmpInt > numbertotal)
			    	{
			    		numbertotal = TmpInt;
			    	}
			    }
			    catch
			    {
			    }
			}
			
			
			XmlElement eldoc = doc.CreateElement("abook");     //Create a new element
			XmlAttribute attid = doc.CreateAttribute("id");			//Create the required Attributes		
			if (id != null)
			{
				attid.Value = id;
			}
			else
			{
				numbertotal ++ ;
				attid.Value = numbertotal.ToString();	
			}
			eldoc.SetAttributeNode(attid);			
			
			XmlAttribute attname = doc.CreateAttribute("name");		
			attname.Value = contattoJack.Name;
			eldoc.SetAttributeNode(attname);			
			
			XmlAttribute attnumber = doc.CreateAttribute("number");     //Create the required Attributes			
			attnumber.Value = contattoJack.Number;
			eldoc.SetAttributeNode(attnumber);
			
			XmlAttribute attservice = doc.CreateAttribute("service");     //Create the required Attributes			
			attservice.Value = "0";
			eldoc.SetAttributeNode(attservice);
			
			XmlAttribute attAbookJMS = doc.CreateAttribute("AcceptJMS");     //Create the required Attributes			
			attAbookJMS.Value = abookjms;
			eldoc.SetAttributeNode(attAbookJMS);

			node.AppendChild(eldoc); 							//Finally Append the Node   		
			doc.Save(DefaultPath);
			
			GetRubricaFromXML();
            Cursor.Current = Cursors.Default;
			SenseMessageBoxTryCatch.MessageBox("Contatto aggiunto!",ClassGlobalClass.DialogTitle,0);
		}		
		#endregion
		
		#region "Gestione Servizi"
		/**********************************************************************************
		 * Nome Routine    	:	DownloadServizi
		 * Descrizione		:	Scarica l'elenco dei servizi disponibili sul server e li salva in un file locale
		 * Valore di Ritorno: 	:	String
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static string DownloadServizi()
		{
			string ReturnText = null;
			
			ReturnText = SendCommand("getServicesFull","xml",true,null,null);
			
            SaveServiziXML(ReturnText);

			return ReturnText;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	SaveServiziXML
		 * Descrizione		:	Salva l'elenco dei servizion in un file XML usando il formato dei servizi restituito dal server
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static string SaveServiziXML(string Servizi)
		{
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Services.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,500);
				f.Close();
			}
			else
			{
				File.Delete(DefaultPath);
				FileStream f = File.Create(DefaultPath,500);
				f.Close();
			}
			
			if (Servizi == null)
			{
				return "Nessun servizio scaricato!";
			}
			else if (Servizi.Trim().ToUpper() == "ERRORE CONNESSIONE")
			{
				return "Errore connessione";
			}
			
			TextWriter tw = new StreamWriter(DefaultPath);
			tw.Write(Servizi);
			tw.Close();

			return "Salvataggio Effettuato.";
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetServiziFromXML
		 * Descrizione		:	Legge il file XML contenente i servizi disponibili e la restiuisce in base al formato XML ricevuto dal server
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static bool GetServiziFromXML()
		{
            Cursor.Current = Cursors.WaitCursor;
			ElencoServizi = new ClassServizio[100];
			ElencoServiziLoaded = true;
			
			bool ServizioFound = false;
			
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            ClassBase64 Codec = new ClassBase64();
			ElencoServizi[0] = new ClassServizio();
			ElencoServizi[0].Index = 0;
			ElencoServizi[0].Account_id = "40";
			ElencoServizi[0].Service_id = "40";
			ElencoServizi[0].Account_name = "Servizio JMS";
			ElencoServizi[0].Data1 = Codec.Encode(gUser);
			ElencoServizi[0].Data1Decode = gUser;
			ElencoServizi[0].Data2 = Codec.Encode(gPassword);
			ElencoServizi[0].Data2Decode = gPassword;
			ElencoServizi[0].IsDisabled = gJMSDisabled;
			ElencoServizi[1] = new ClassServizio();
			ElencoServizi[1].Index = 1;
			ElencoServizi[1].Account_id = "1000";
			ElencoServizi[1].Service_id = "1000";
			ElencoServizi[1].Account_name = "Servizio SMS";
			ElencoServizi[1].IsDisabled = gSMSDisabled;
			CountServiziLoaded = 2;
			
			DefaultPath = DefaultPath + "\\config\\Services.xml";
			
			if (!File.Exists(DefaultPath))
			{
                Cursor.Current = Cursors.Default;
				return true;
			}
			
			try
			{
				XmlTextReader reader = new XmlTextReader(DefaultPath);
				Int32 idx = 0;
				while(reader.Read())
	            {
					idx ++;
	                reader.MoveToContent();
	                
	                if (reader.NodeType == XmlNodeType.Element && reader.Name != string.Empty)
	                {
		                	if (reader.Name == "service")
		                	{
		                		CountServiziLoaded ++;
		                		ServizioFound = true;
								ElencoServizi[idx] = new ClassServizio() ;
	                			ElencoServizi[idx].Index = idx;
	                			Int16 j = 0;
	                			
			                	while(reader.MoveToNextAttribute())
								{
			                		if (j == 0) { ElencoServizi[idx].XmlPos = reader.Value; }
			                		j++;
			                		string z = reader.Value.ToString();
		                			if (ElencoServizi[idx].Service_id == "40") 
		                			{
		                				ElencoServizi[idx].IsDisabled = "1";
		                				ElencoServizi[0].Account_id = ElencoServizi[idx].Account_id;
		                			}
		                			if (z != string.Empty && ElencoServizi[idx].Service_id != "40")
			                		{
			                			switch(j)
	        							{
	        								case 1:
			                					ElencoServizi[idx].Account_id = z;
	        									break;
	        								case 2:
			                					ElencoServizi[idx].Service_id = z;
	        									break;
	        								case 3:
			                					ElencoServizi[idx].Account_name = z;
	        									break;
	        								case 4:
			                					ElencoServizi[idx].Data1 = z;
			                					ElencoServizi[idx].Data1Decode = Codec.Decode(z);
	        									break;
	        								case 5:
			                					ElencoServizi[idx].Data2 = z;
			                					ElencoServizi[idx].Data2Decode = Codec.Decode(z);
	        									break;
	        								case 6:
			                					ElencoServizi[idx].Data3 = z;
			                					ElencoServizi[idx].Data3Decode = Codec.Decode(z);
	        									break;
	        								case 7:
			                					ElencoServizi[idx].Data4 = z;
			                					ElencoServizi[idx].Data4Decode = Codec.Decode(z);
	        									break;
	        								case 8:
			                					ElencoServizi[idx].IsDisabled = z;
	        									break;
	        							}
			                		}
								}
		                	}
	                }                
                }
				reader.Close();
			}
			catch
			{
                Cursor.Current = Cursors.Default;
				SenseMessageBoxTryCatch.MessageBox("Riscaricare i servizi configurati!",ClassGlobalClass.DialogTitle,0);
			}
			
            Cursor.Current = Cursors.Default;
			return ServizioFound;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	SearchServiceNameByAccountId
		 * Descrizione		:	Restitusice il nome del servizio dato il campo Account_id
		 * Valore di Ritorno: 	:	String
		 * Note				: 	...
		 * Data				: 	22/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	22/01/2012
		 **********************************************************************************/
		public static string SearchServiceNameByAccountId(string AccountId)
		{
			string Nome = "Servizio sconosciuto";
			
			if (! ElencoServiziLoaded)
			{
				GetServiziFromXML();
			}
			
			if (ElencoServiziLoaded)
			{
				foreach(ClassServizio Servizio in ElencoServizi)
				{
					if (Servizio != null)
					{
						if (Servizio.Account_id == AccountId)
						{
							Nome = Servizio.Account_name;
							return Nome;
						}
					}
					else
					{
						return Nome;
					}
				}
			}
			else
			{
				Nome = "Impossibile caricare nome servizio";
			}
			
			return Nome;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	DownloadServiziDisp
		 * Descrizione		:	Scarica l'elenco dei servizi disponibili del server e li salva in un file locale
		 * Valore di Ritorno: 	:	String
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static string DownloadServiziDisp()
		{
			string ReturnText = null;
			
			ReturnText = SendCommand("getProviders","xml",true,null,null);
			
			SaveServiziDispXML(ReturnText);
			
			return ReturnText;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	SaveServiziDispXML
		 * Descrizione		:	Salva l'elenco dei serviziDisponibili in un file XML usando il formato dei servizi restituito dal server
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static string SaveServiziDispXML(string Servizi)
		{
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Providers.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,500);
				f.Close();
			}
			else
			{
				File.Delete(DefaultPath);
				FileStream f = File.Create(DefaultPath,500);
				f.Close();
			}
			
			if (Servizi == null)
			{
				return "Nessun servizio scaricato!";
			}
			else if (Servizi.Trim().ToUpper() == "ERRORE CONNESSIONE")
			{
				return "Errore connessione";
			}
			
			TextWriter tw = new StreamWriter(DefaultPath);
			tw.Write(Servizi);
			tw.Close();

			return "Salvataggio Effettuato.";
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetServiziDispFromXML
		 * Descrizione		:	Legge il file XML contenente i servizi disponibili e la restiuisce in base al formato XML ricevuto dal server
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static bool GetServiziDispFromXML()
		{
            Cursor.Current = Cursors.WaitCursor;
			bool ServizioFound = false;

			ClassBase64 Codec = new ClassBase64();
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Providers.xml";
			
			if (!File.Exists(DefaultPath))
			{
                Cursor.Current = Cursors.Default;
				return false;
			}
			
			try
			{
				XmlTextReader reader = new XmlTextReader(DefaultPath);
				Int32 idx = -2;
				while(reader.Read())
	            {
	                reader.MoveToContent();
	                
	                if (reader.NodeType == XmlNodeType.Element && reader.Name == "provider")
	                {
	                	ServizioFound = true;
	                	reader.MoveToNextAttribute();
	                	idx = int.Parse(reader.Value.ToString());
	                	if (idx > 0)
	                	{
	                		ElencoServiziDisp[idx] = new ClassServizioDisp();
		                	ElencoServiziDisp[idx].Index = idx;
		                	ElencoServiziDisp[idx].Provider_id = reader.Value.ToString();
		                	Int16 j = 0;
		                			
				                	while(reader.MoveToNextAttribute())
									{
				                		j++;
				                		string z = reader.Value.ToString();
			                			if (z != string.Empty)
				                		{
				                			switch(j)
		        							{
		        								case 1:
				                					ElencoServiziDisp[idx].Name = z;
		        									break;
		        								case 2:
				                					ElencoServiziDisp[idx].Maxlen = z;
		        									break;
		        								case 3:
				                					ElencoServiziDisp[idx].P1 = z;
		        									break;
		        								case 4:
				                					ElencoServiziDisp[idx].P2 = z;
		        									break;
		        								case 5:
				                					ElencoServiziDisp[idx].P3 =z;
		        									break;
		        								case 6:
				                					ElencoServiziDisp[idx].P4 = z;
		        									break;
		        								case 7:
				                					ElencoServiziDisp[idx].Desc = z;
		        									break;
		        							}
				                		}
									}
			                	}
		                	}
	                }
				reader.Close();
			}
			catch
			{
                Cursor.Current = Cursors.Default;
				SenseMessageBoxTryCatch.MessageBox("Riscaricare i servizi disponibili!",ClassGlobalClass.DialogTitle,0);
			}
			
            Cursor.Current = Cursors.Default;
			return ServizioFound;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	AddServizio
		 * Descrizione		:	Aggiunge il servizio all'elenco dei servizi configurati
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	13/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	13/01/2012
		 **********************************************************************************/
		public static void AddServizio(ClassServizio Servizio)
		{
			string id = null;

            if (SenseMessageBoxTryCatch.MessageBox("Vuoi salvare il servizio anche sulla tua area personale?",
                                ClassGlobalClass.DialogTitle,
                                SenseMessageBoxButtons.YesNo) == DialogResult.Yes)
			{
                Cursor.Current = Cursors.WaitCursor;
				string URI = "service_id="   + Servizio.Service_id +
					"&account_name="	+ Uri.EscapeDataString(Servizio.Account_name) +
					"&data_1="			+ Uri.EscapeDataString(Servizio.Data1) +
					"&data_2="			+ Uri.EscapeDataString(Servizio.Data2) +
					"&data_3="			+ Uri.EscapeDataString(Servizio.Data3) +
					"&data_4="			+ Uri.EscapeDataString(Servizio.Data4);
				id = SendCommand("addService","csv",true,null,URI);

				if (id != null && id != string.Empty)
				{
					id = id.Replace("id\t","").Replace("\n","");
				}
                Cursor.Current = Cursors.Default;
			}

            Cursor.Current = Cursors.WaitCursor;
			XmlDocument doc = new XmlDocument();
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Services.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,500);
				f.Close();
				
				XmlTextWriter authWriter = new XmlTextWriter(DefaultPath, Encoding.UTF8);
	
                //Setup a XmlWriterSettings object
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                // Tells the XmlWriter to indent the elements.
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.OmitXmlDeclaration = true;

                using (XmlWriter writer = XmlWriter.Create(authWriter, xmlWriterSettings))
                {
                    //Start Document
                    writer.WriteStartDocument();

                    //Create Root Element
                    writer.WriteStartElement("BriteLin");

                    //End Document
                    writer.WriteEndDocument();
                    authWriter.Close();
                }
            }
			
			doc.Load(DefaultPath);
			XmlNode node = doc.LastChild; // lastchild viene usato per evitare il nodo vuoto di xmldeclaration
			
			int numbertotal = 100;
			int i = 0;
			Boolean NodeFound = false;
			
			XmlNode ObjNode = node.SelectSingleNode("BriteLin");
			for (i=0;i<node.ChildNodes.Count && ! NodeFound ;i++)
			{
			    ObjNode = node.ChildNodes.Item(i); 
			    //service --> attributes[0] = account_id // attributes[1] = provider_id										               
			    try
			    {
			    	int TmpInt = int.Parse(ObjNode.Attributes[0].InnerXml);
			    	if (TmpInt < 200 && TmpInt > numbertotal)
			    	{
			    		numbertotal = TmpInt;
			    	}
			    }
			    catch
			    {
			    }
			}
			
			ClassBase64 Base64 = new ClassBase64();
			XmlElement eldoc = doc.CreateElement("service");     //Create a new element
			XmlAttribute attAccount_id = doc.CreateAttribute("account_id");			//Create the required Attributes			
			if (id != null)
			{
				attAccount_id.Value = id;
			}
			else
			{
				numbertotal ++ ;
				attAccount_id.Value = numbertotal.ToString();
			}
			eldoc.SetAttributeNode(attAccount_id);
			
			XmlAttribute attservice_id = doc.CreateAttribute("service_id");
			attservice_id.Value = Servizio.Service_id;
			eldoc.SetAttributeNode(attservice_id);
			
			XmlAttribute attAccount_name = doc.CreateAttribute("account_name");
			attAccount_name.Value = Servizio.Account_name;
			eldoc.SetAttributeNode(attAccount_name);

			XmlAttribute attdata1 = doc.CreateAttribute("data1");
			attdata1.Value = Base64.Encode(Servizio.Data1);
			eldoc.SetAttributeNode(attdata1);
			
			XmlAttribute attdata2 = doc.CreateAttribute("data2");
			attdata2.Value = Base64.Encode(Servizio.Data2);
			eldoc.SetAttributeNode(attdata2);
			
			XmlAttribute attdata3 = doc.CreateAttribute("data3");
			attdata3.Value = Base64.Encode(Servizio.Data3);
			eldoc.SetAttributeNode(attdata3);
			
			XmlAttribute attdata4 = doc.CreateAttribute("data4");
			attdata4.Value = Base64.Encode(Servizio.Data4);
			eldoc.SetAttributeNode(attdata4);
			
			XmlAttribute attdisabled = doc.CreateAttribute("disabled");
			attdisabled.Value = "0";
			eldoc.SetAttributeNode(attdisabled);

			node.AppendChild(eldoc); 							//Finally Append the Node   		
			doc.Save(DefaultPath);
			
			GetServiziFromXML();

            Cursor.Current = Cursors.Default;
			SenseMessageBoxTryCatch.MessageBox("Servizio aggiunto!",ClassGlobalClass.DialogTitle,0);
		}		
		#endregion
		
		#region "Gestione Messaggi"
		/**********************************************************************************
		 * Nome Routine    	:	ResizeSenderList
		 * Descrizione		:	Resize dell'array dei Messaggi
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	11/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	11/01/2012
		 **********************************************************************************/
		public static void ResizeSenderList()
		{
            Cursor.Current = Cursors.WaitCursor;
			Int32 ArryLength = Int32.Parse(gMaxLoadMsg);
			if (ArryLength == 0) { ArryLength = 1; }
			
			foreach (ClassSenderList sender in SenderListMsg)
			{
				if (sender != null)
				{
					if (sender.ElencoMessaggiJMS.Count() > ArryLength)
					{
						sender.CountInArray = sender.ElencoMessaggiJMS.Count();
						ClassMessaggio[] TmpArry = new ClassMessaggio[ArryLength];
						
						Array.Copy(sender.ElencoMessaggiJMS,sender.CountInArray - ArryLength,TmpArry,0,ArryLength);
						
						sender.ElencoMessaggiJMS = TmpArry;
						
	                    if (sender.ElencoMessaggiJMS.Count() > 1) 
	                    {
	                        if (sender.ElencoMessaggiJMS[sender.ElencoMessaggiJMS.Count() - 1] == null) 
	                        {
								Array.Resize(ref sender.ElencoMessaggiJMS, sender.ElencoMessaggiJMS.GetUpperBound(0));
	                        }
	                    }
	                    sender.CountInArray = sender.ElencoMessaggiJMS.Count();
					}
				}
			}
            Cursor.Current = Cursors.Default;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	LoadMessaggi
		 * Descrizione		:	Carica i messaggi ricevuti e inviati
		 * Valore di Ritorno: 	:	bool
		 * Note				: 	...
		 * Data				: 	11/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	11/01/2012
		 **********************************************************************************/
		public static bool LoadMessaggi()
		{
            Cursor.Current = Cursors.WaitCursor;
			if (GetJMSfromXML())
			{
                if (GetSendfromXML())
                {
                    ResizeSenderList();
                    SenderListMsgLoaded = true;
                    Cursor.Current = Cursors.Default;
			        return true;
                }
            }
            Cursor.Current = Cursors.Default;
			return false;
		}
		
		
		/**********************************************************************************
		 * Nome Routine    	:	GetCountJMS
		 * Descrizione		:	recupera il numero di JMS nella coda del Server
		 * Valore di Ritorno: 	:	Int32
		 * Note				: 	...
		 * Data				: 	31/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	31/01/2012
		 **********************************************************************************/
		public static int GetCountJMS()
		{
			int ReturnCount;
			string Coda = SendCommand("countQueued","csv",true,null,null);
			Coda = Coda.Replace("countQueued\t","");
			Coda = Coda.Replace("\n","");
			if (Coda == null || Coda.Length > 4)
			{
                if (Coda == "Errore connessione")
                {
				    ReturnCount = -1;
                }
                else
                {
                    ReturnCount = 0;
			    }
			}
			else
			{
				ReturnCount = -1;
				if (ClassGlobalClass.IsNumeric(Coda))
				{
					ReturnCount = int.Parse(Coda);
				}
			}
			return ReturnCount;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetNewJMS
		 * Descrizione		:	recupera i JMS dalla coda del Server
		 * Valore di Ritorno: 	:	String
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static string GetNewJMS()
		{
            String Coda = SendCommandStreamer("getQueue", null, false, false);
            if (Coda == null || Coda == "" || Coda == string.Empty)
            {
                return "Errore connessione";
            }
            else
            {
                char[] chars = new char[1];
                chars[0] = '\n';
                string[] Righe = Coda.Split(chars);
                if (Righe.Count() > 0)
                {
                    chars[0] = '\t';
                    string[] Elementi = Righe[0].Split(chars);
                    if (Elementi.Count() > 1)
                    {
                        if (ClassGlobalClass.IsNumeric(Elementi[1]))
                        {
                            int JMSCount = int.Parse(Elementi[1]);
                            if (JMSCount > 0)
                            {
                                if (SaveNewStreamJMSinXML(Righe))
                                {
                                    GetJMSOnlyNewFromXML();
                                    if (JMSCount == 1)
                                    {
                                        return "E' stato scaricato " + JMSCount.ToString() + " nuovo JMS.";
                                    }
                                    else
                                    {
                                        return "Sono stati scaricati " + JMSCount.ToString() + " nuovi JMS.";
                                    }
                                }
                            }
                            else
                            {
                                return "Nessun nuovo JMS scaricato!";
                            }
                        }
                    }
                }
            }
            return "Errore connessione";
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	DelCodaJMS
		 * Descrizione		:	Elimina i JMS sulla coda del sistema
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static void DelCodaJMS()
		{
			string id = SendCommand("getDeleteQueue","csv",true,null,null);
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	SaveNewJMSinXML
		 * Descrizione		:	Salva i JMS scaricati e li salva nel file messages
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static bool SaveNewJMSinXML(string TextJMS)
		{
            if (TextJMS == null)
            {
                return false;
            }
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Messages.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,5000);
				f.Close();
				
					XmlTextWriter authWriter = new XmlTextWriter(DefaultPath, System.Text.Encoding.UTF8);
				//Start Document
				authWriter.WriteStartDocument();
				authWriter.WriteComment("Elenco JMS Ricevuti");
				//Create Root Element
				authWriter.WriteStartElement("Messages");
				authWriter.WriteEndElement();
				//End Document
				authWriter.WriteEndDocument();
				authWriter.Close();
			}
			
			TextReader tr = new StreamReader(DefaultPath);
			string TextFileRead = tr.ReadToEnd();
			tr.Close();
			
			TextJMS = TextJMS.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<BriteLin>","");
			TextJMS = TextJMS.Replace("\n</BriteLin>\n","");
			
			TextJMS = TextJMS.Replace("&","&amp;");
						
			if (TextFileRead.Substring(TextFileRead.Length - 11,11) == "Messages />")
			{
				TextFileRead = TextFileRead.Replace("<Messages />","<Messages>");
			}
			else if (TextFileRead.Substring(TextFileRead.Length - 11,11) == "</Messages>")
			{
				TextFileRead = TextFileRead.Replace("</Messages>","");
			}
			TextJMS = TextJMS.Replace("<","&lt;");
			TextJMS = TextJMS.Replace(">","&gt;");
			TextJMS = TextJMS.Replace("&lt;sms","<sms");
			TextJMS = TextJMS.Replace("/&gt;","/>");
			
			TextJMS = TextJMS.Replace("&lt;Messages&gt;","<Messages>");
			TextJMS = TextJMS.Replace("/>","New=\"1\" />");
						
			string StringToWrite = TextFileRead + TextJMS + "\n</Messages>";
			
			TextWriter tw = new StreamWriter(DefaultPath);
			tw.Write(StringToWrite);
			tw.Close();
			
			return true;
		}
		
		public static bool SaveNewStreamJMSinXML(string[] TextJMSToConvert)
		{
            if (TextJMSToConvert.Count() == 0)
            {
                return false;
            }
            int i = 1;
            char[] chars = new char[1];
            chars[0] = '\t';
            string TextJMS = "";
            string[] Righe;
            while (i <= TextJMSToConvert.GetUpperBound(0))
            {
                if (TextJMSToConvert[i] != null && TextJMSToConvert[i] != string.Empty)
                {
                    Righe = TextJMSToConvert[i].Split(chars);
                    //Trasforma in quella originale
                    Righe[2] = Righe[2].Replace("\"", "'");
                    Righe[4] = Righe[4].Replace("\"", "'");
                    TextJMS = TextJMS + "<sms time=\"" + Righe[1] + "\" sender=\"" + Righe[2] + "\" number=\"" + Righe[3] + "\" sms=\"" + Righe[4] + "\"  />\n";
                }
                i++;
            }
            TextJMS = TextJMS.Replace("\\", string.Empty);
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Messages.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,5000);
				f.Close();
				
					XmlTextWriter authWriter = new XmlTextWriter(DefaultPath, System.Text.Encoding.UTF8);
				//Start Document
				authWriter.WriteStartDocument();
				authWriter.WriteComment("Elenco JMS Ricevuti");
				//Create Root Element
				authWriter.WriteStartElement("Messages");
				authWriter.WriteEndElement();
				//End Document
				authWriter.WriteEndDocument();
				authWriter.Close();
			}
			
			TextReader tr = new StreamReader(DefaultPath);
			string TextFileRead = tr.ReadToEnd();
			tr.Close();

            TextJMS = TextJMS.Replace("&", "&amp;");

            if (TextFileRead.Substring(TextFileRead.Length - 11, 11) == "Messages />")
            {
                TextFileRead = TextFileRead.Replace("<Messages />", "<Messages>");
            }
            else if (TextFileRead.Substring(TextFileRead.Length - 11, 11) == "</Messages>")
            {
                TextFileRead = TextFileRead.Replace("</Messages>", "");
            }
            TextJMS = TextJMS.Replace("<", "&lt;");
            TextJMS = TextJMS.Replace(">", "&gt;");
            TextJMS = TextJMS.Replace("&lt;sms", "<sms");
            TextJMS = TextJMS.Replace("/&gt;", "/>");

            TextJMS = TextJMS.Replace("&lt;Messages&gt;", "<Messages>");
            TextJMS = TextJMS.Replace("/>", "New=\"1\" />");

            string StringToWrite = TextFileRead + TextJMS + "\n</Messages>";

            TextWriter tw = new StreamWriter(DefaultPath);
            tw.Write(StringToWrite);
            tw.Close();

			return true;
		}
		
		public static bool GetJMSOnlyNewFromXML()
		{
			bool ElencoFound = false;
			
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Messages.xml";
			
			if (!File.Exists(DefaultPath))
			{
				return false;
			}
			DateTime BackLastJMSReceived = LastJMSReceived;
			XmlTextReader reader = new XmlTextReader(DefaultPath);
			Int32 idx = -2;
			while(reader.Read())
            {
				idx ++;
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "sms")
                {
                	ElencoFound = true;

                	int j = 0;
					
					DateTime TmpSMSTime = new DateTime();
					
                	string Tmpsender = null;
					
					string TmpNumber = null;
					
					string TmpSMSText = null;
					
					string TmpSMSUnread = null;

						
                	while(reader.MoveToNextAttribute())
					{
                		j++;
                		string z = reader.Value.ToString();
                		if (z != string.Empty)
                		{
                			switch(j)
                			{
                				case 1:
									TmpSMSTime = DateTime.Parse(z);
									break;
								case 2:
									Tmpsender = z;
                					break;
								case 3:
									TmpNumber = z;
                					break;
								case 4:
									TmpSMSText = z;
                					break;
                			}
                		}
					}
                	if (TmpSMSTime > LastJMSReceived)
                	{
                		TmpSMSUnread = "1";
                		int TmpInt ;
                		GestSender(TmpSMSTime,Tmpsender,TmpNumber,TmpSMSText,TmpSMSUnread,null,"Servizio JMS",false,null, out TmpInt, false);
                		LastJMSReceived = TmpSMSTime;
                	}
                }
            }
			reader.Close();

            if (LastJMSReceived > BackLastJMSReceived)
            {
                if (SenderListMsg[SenderListMsg.GetUpperBound(0)] == null)
                {
                    Array.Resize(ref SenderListMsg, SenderListMsg.GetUpperBound(0));
                }
                CompareSenderList SortSender = new CompareSenderList();
                Array.Sort(SenderListMsg, SortSender);
            }
			return ElencoFound;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetJMSfromXML
		 * Descrizione		:	Legge il file XML contenente i JMS ricevuti e li aggiunge all'elenco dei mittenti
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static bool GetJMSfromXML()
		{
            if (!multiContactsLoaded)
            {
                GetMultiContactsFromXML();
            }
			SenderListMsg = new ClassSenderList[1];
			
			bool ElencoFound = false;
			
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Messages.xml";
			
			if (!File.Exists(DefaultPath))
			{
				GetSMS(false);
				return true;
			}
			
			XmlTextReader reader = new XmlTextReader(DefaultPath);
			Int32 idx = -2;
			while(reader.Read())
            {
				idx ++;
                reader.MoveToContent();
                ElencoFound = true;
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "sms")
                {
                	int j = 0;
					
					DateTime TmpSMSTime = new DateTime();
					
                	string TmpSender = null;
					
					string TmpNumber = null;
					
					string TmpSMSText = null;
					
					string TmpSMSUnread = null;
					
                	while(reader.MoveToNextAttribute())
					{
                		j++;
                		string z = reader.Value.ToString();
                		if (z != string.Empty)
                		{
                			switch(j)
                			{
                				case 1:
									TmpSMSTime = DateTime.Parse(z);
									break;
								case 2:
									TmpSender= z;
                					break;
								case 3:
									TmpNumber = z;
                					break;
								case 4:
									TmpSMSText = z;
                					break;
                			}
                		}
					}
					int TmpInt ;
                	GestSender(TmpSMSTime,TmpSender,TmpNumber,TmpSMSText,TmpSMSUnread,null,"Servizio JMS",false,null, out TmpInt, false);
                	LastJMSReceived = TmpSMSTime;
                }
            }
			reader.Close();
			GetSMS(false);
			
			return ElencoFound;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetSendfromXML
		 * Descrizione		:	Legge il file XML contenente gli SMS Inviati e li riordina
		 * Valore di Ritorno: 	:	bool
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static bool GetSendfromXML()
		{

			bool ElencoFound = false;
			
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Send.xml";
			
			if (!File.Exists(DefaultPath))
			{
				if (SenderListMsg[SenderListMsg.GetUpperBound(0)] == null)
				{
					Array.Resize(ref SenderListMsg, SenderListMsg.GetUpperBound(0));
				}
				SortSenderListMsg();
				SenderListMsgLoaded = true;
				return true;
			}
			
			XmlTextReader reader = new XmlTextReader(DefaultPath);
			Int32 idx = -2;
			while(reader.Read())
            {
				idx ++;
                reader.MoveToContent();
                ElencoFound = true;
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "sms")
                {
                	int j = 0;
					
					DateTime TmpSMSTime = new DateTime();
					
					string TmpSender = null;
					
					string TmpNumber = null;
					
					string TmpSMSText = null;
					
					string TmpTipo = null;
					
					string TmpSMSUnread = null;
					
					string TmpType = null;
					
                	while(reader.MoveToNextAttribute())
					{
                		j++;
                		string z = reader.Value.ToString();

                		if (z != string.Empty)
                		{
                			switch(j)
                			{
                				case 1:
									TmpSMSTime = DateTime.Parse(z);
									break;
								case 2:
									TmpSender = z;
                					break;
								case 3:
									TmpNumber = z;
                					break;
								case 4:
									TmpSMSText = z;
                					break;
								case 5:
									TmpTipo = z;
									break;
								case 6:
									TmpType = z;
									break;
								case 7:
									TmpSMSUnread = z;
									break;
                			}
                			
                		}
					}
                	int TmpInt;
                	GestSender(TmpSMSTime,TmpSender,TmpNumber,TmpSMSText,TmpSMSUnread,TmpTipo,TmpType,false,null, out TmpInt, false);
                }
            }
			reader.Close();
			
			Array.Resize(ref SenderListMsg, SenderListMsg.GetUpperBound(0)); 
			SortSenderListMsg();
			SenderListMsgLoaded = true;
			return ElencoFound;
			
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GestSender
		 * Descrizione		:	Aggiunge il messaggio all'elenco dei mittenti
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static bool GestSender(DateTime pSMSTime, string pSender, string pNumber, string pSMSText, string pSMSUnread, string SendType, string Type, bool pIsSMSMessage, IMAPIMessageID pMessageID, out Int32 i, Boolean OnlyNew)
		{
			i = 0;
			
			if (pSender == null || pNumber == null) 
			{
				i = -1;
				return false;
			}
			
            pNumber = ClassGlobalClass.UniformPhoneNumber(pNumber);

            if (pSender.Contains(pNumber) || pNumber.Contains(pSender))
            {
                pSender = ClassGlobalClass.UniformPhoneNumber(pSender);
            }
			
			
			if (SenderListMsg != null)
			{
				for(i=0;i<=SenderListMsg.GetUpperBound(0) && SenderListMsg[i] != null;i++)
				{
					if ((SenderListMsg[i].ContactName.ToUpper() == pSender.ToUpper() || (SenderListMsg[i].ContactName.ToUpper().Contains("LEEN15") && pSender.ToUpper().Contains("LEEN15"))) && 
						SenderListMsg[i].ContactNumber == pNumber)
					{
                         SenderListMsg[i].ContactNumber = pNumber;
						 SenderListMsg[i].LastSMSTime = pSMSTime;
						 SenderListMsg[i].Lastsender = pSender;
						 SenderListMsg[i].LastNumber = pNumber;
						 SenderListMsg[i].LastSMSText = pSMSText;
						 SenderListMsg[i].AddMessage(Type,SendType,pIsSMSMessage,pSMSUnread,pMessageID);
                         if (pSMSUnread == "1")
                         {
                             SenderListMsg[i].SMSUnread = pSMSUnread;
                         }
                         if (Type == "Servizio SMS") { SenderListMsg[i].HaveSMS = true; }
                         return true;
					}
                    else if (SenderListMsg[i].MultiContact_IdxArray >= 0 && multiContactsLoaded)
                    {
                        string samename = "";
                        if (MultiContacts[SenderListMsg[i].MultiContact_IdxArray].SearchContact(pSender, pNumber, out samename))
                        {
                            SenderListMsg[i].ContactName = MultiContacts[SenderListMsg[i].MultiContact_IdxArray].name;
                            SenderListMsg[i].ContactNumber = pNumber;
                            if (ClassGlobalClass.IsNumeric(samename) && SendType != "1")
                            {
                                pSMSTime = pSMSTime.AddHours(int.Parse(samename));
                            }
                            SenderListMsg[i].LastSMSTime = pSMSTime;
                            SenderListMsg[i].Lastsender = pSender;
                            SenderListMsg[i].LastNumber = pNumber;
                            SenderListMsg[i].LastSMSText = pSMSText;
                            if (pSMSUnread == "1")
                            {
                                SenderListMsg[i].SMSUnread = pSMSUnread;
                            }
                            if (Type == "Servizio SMS") { SenderListMsg[i].HaveSMS = true; }
                            SenderListMsg[i].AddMessage(Type, SendType, pIsSMSMessage, pSMSUnread, pMessageID);
                            return true;
                        }
                    }
				}
			}
			int j = 0;
			bool MultiContactFound = false;
			if (multiContactsLoaded)
            {
                while(j <= MultiContacts.GetUpperBound(0) && ! MultiContactFound)
                {
                    string samename = "";
				    if (MultiContacts[j] != null)
				    {
                        if (MultiContacts[j].SearchContact(pSender, pNumber, out samename))
                        {
                            Array.Resize(ref SenderListMsg, i + 2);
							
							SenderListMsg[i] = new ClassSenderList();
						
							SenderListMsg[i].ContactName = MultiContacts[j].name;
							SenderListMsg[i].ContactNumber = pNumber;
                            if (ClassGlobalClass.IsNumeric(samename) && SendType != "1")
                            {
                                pSMSTime = pSMSTime.AddHours(int.Parse(samename));
                            }
							SenderListMsg[i].LastSMSTime = pSMSTime;
							SenderListMsg[i].Lastsender = pSender;
							SenderListMsg[i].LastNumber = pNumber;
							SenderListMsg[i].LastSMSText = pSMSText;
							SenderListMsg[i].MultiContact_IdxArray = j;
							if (pSMSUnread == "1")
							{
								SenderListMsg[i].SMSUnread = pSMSUnread;
							}
							if (Type == "Servizio SMS") { SenderListMsg[i].HaveSMS = true; }
							SenderListMsg[i].AddMessage(Type,SendType,pIsSMSMessage,pSMSUnread,pMessageID);
                            MultiContactFound = true;
                        }
                    }
                    j ++;
                }
            }
            if (!MultiContactFound)
            {
				Array.Resize(ref SenderListMsg, i + 2);
				
				SenderListMsg[i] = new ClassSenderList();
				SenderListMsg[i].ContactName = pSender;
				SenderListMsg[i].ContactNumber = pNumber;
				SenderListMsg[i].LastSMSTime = pSMSTime;
				SenderListMsg[i].Lastsender = pSender;
				SenderListMsg[i].LastNumber = pNumber;
				SenderListMsg[i].LastSMSText = pSMSText;
				if (pSMSUnread == "1") { SenderListMsg[i].SMSUnread = pSMSUnread; }
				
				if (Type == "Servizio SMS") { SenderListMsg[i].HaveSMS = true; }
				SenderListMsg[i].MultiContact_IdxArray = -1;
				SenderListMsg[i].AddMessage(Type,SendType,pIsSMSMessage, pSMSUnread, pMessageID);
            }
            return false;
		}

		#endregion
		
		#region "Gestione Invio Messaggi"
		/**********************************************************************************
		 * Nome Routine    	:	SendMsg
		 * Descrizione		:	Invio di un JMS
		 * Valore di Ritorno: 	:	string
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static string SendMsg(ClassMessaggio MsgSend, ClassServizio Service)
		{
			string TextReturn;

			if (MsgSend.Number == string.Empty || MsgSend.Number == null)
			{
				return "Numero destinatario non valido!";
			}
			else if (Service.Service_id == "1000")
			{
				TextReturn = SendSMS(MsgSend);
				if (TextReturn == "1")
				{
					UpdateStatisticsXML(Service.Account_id);
				}
				return TextReturn;
			}
			
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            byte[] bytes = encoding.GetBytes(MsgSend.SMSText);
            string str = encoding.GetString(bytes, 0, bytes.Length);

            String TextToSend = Service.Service_id +"\t" +
                ClassGlobalClass.UniformPhoneNumber(MsgSend.Number) + "\t" +
                Service.Data1Decode + "\t" +
                Service.Data2Decode + "\t" +
                Service.Data3Decode + "\t" +
                Service.Data4Decode + "\t" +
                str;
            TextReturn = SendCommandStreamer("send", TextToSend, false, true);
            if (TextReturn == null || TextReturn == "")
            {
                TextReturn = "Errore connessione";
                return TextReturn;
            }
			//Verifica Return
			char[] chars = new char[1];
			chars[0] = '\t';
			string[] Rows = TextReturn.Split(chars);

			if (Rows[0] == "1")
			{
				//Send OK!
				SaveSendMsgToXML(MsgSend);
				UpdateStatisticsXML(Service.Account_id);
			}
			else if (Rows[0] != "1" && Rows[0] != "0" && ClassGlobalClass.IsNumeric(Rows[0]))
			{
				//Se è un numero potrebbe essere il captcha
				if (int.Parse(Rows[0]) > 1)
				{
					ClassGlobalClass.CaptchaSessionId = Rows[0];
					ClassGlobalClass.CaptchaBufferString = Rows[1];
					Form TmpForm = new FormCaptcha();
					TmpForm.ShowDialog();
					TmpForm.Dispose();
					TextReturn = ClassGlobalClass.CaptchaSendResult;
					Rows = TextReturn.Split(chars);
					if (Rows[0] == "1")
					{
						SaveSendMsgToXML(MsgSend);
						UpdateStatisticsXML(Service.Account_id);
					}
					else if (Rows.GetUpperBound(0) > 0)
					{
						if (Rows[1] != "Invio Annullato")
						{
							string TmpStr = Rows[1];
							if (TmpStr == string.Empty || TmpStr == "")
							{
								TmpStr = "Captcha Errato!";
							}

							SenseMessageBoxTryCatch.MessageBox(TmpStr,ClassGlobalClass.DialogTitle,0);
		                    Cursor.Current = Cursors.WaitCursor;
							TextReturn = SendCommandStreamer("send", TextToSend, false, true);
							Rows = TextReturn.Split(chars);
		                    Cursor.Current = Cursors.Default;
							if (Rows[0] != "1" && Rows[0] != "0" && ClassGlobalClass.IsNumeric(Rows[0]))
							{
								//Se è un numero potrebbe essere il captcha
								if (int.Parse(Rows[0]) > 1)
								{
									ClassGlobalClass.CaptchaSessionId = Rows[0];
									ClassGlobalClass.CaptchaBufferString = Rows[1];
									TmpForm = new FormCaptcha();
									TmpForm.ShowDialog();
									TmpForm.Dispose();
									TextReturn = ClassGlobalClass.CaptchaSendResult;
									Rows = TextReturn.Split(chars);
									if (Rows[0] != "1" && Rows[1] != "Invio Annullato")
									{
										TmpStr = Rows[1];
										if (TmpStr == string.Empty || TmpStr == "")
										{
											TmpStr = "Captcha Errato!";
										}			
										SenseMessageBoxTryCatch.MessageBox(TmpStr,ClassGlobalClass.DialogTitle,0);
					                    Cursor.Current = Cursors.WaitCursor;
										TextReturn = SendCommandStreamer("send", TextToSend, false, true);
										Rows = TextReturn.Split(chars);
					                    Cursor.Current = Cursors.Default;
										if (Rows[0] != "1" && Rows[0] != "0" && ClassGlobalClass.IsNumeric(Rows[0]))
										{
											//Se è un numero potrebbe essere il captcha
											if (int.Parse(Rows[0]) > 1)
											{
												ClassGlobalClass.CaptchaSessionId = Rows[0];
												ClassGlobalClass.CaptchaBufferString = Rows[1];
												TmpForm = new FormCaptcha();
												TmpForm.ShowDialog();
												TmpForm.Dispose();
												TextReturn = ClassGlobalClass.CaptchaSendResult;
												Rows = TextReturn.Split(chars);
											}
										}
									}
								}
							}
	
							if (Rows[0] == "1")
							{
								SaveSendMsgToXML(MsgSend);
								UpdateStatisticsXML(Service.Account_id);
							}
							else
							{
								TextReturn = "0\tInvio non riuscito!\t0";
							}
						}
					}
					else
					{
						TextReturn = "0\tInvio non riuscito!\t0";
					}
				}
			}
							
			return TextReturn;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:			SaveCellInfoOnFile
		 * Descrizione		:	Accoda su file le informazioni di cella
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	10 febbraio 2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	10 febbraio 2012
		 **********************************************************************************/
		private static void SaveCellInfoOnFile(String CellInfo)
		{
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\CellInfo.txt";

            if (!File.Exists(DefaultPath))
            {
                FileStream f = File.Create(DefaultPath, 5000);
                f.Close();
            }
            try
            {
                TextWriter tw = new StreamWriter(DefaultPath, true);
                tw.WriteLine(DateTime.Now + "  -  " + CellInfo);
                tw.Close();
            }
            catch
            {
            }
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	SaveSendMsgToXML
		 * Descrizione		:	Salva il messaggio di send su un file XML
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static string SaveSendMsgToXML(ClassMessaggio MsgSend)
		{
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Send.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,500);
				f.Close();

				XmlTextWriter authWriter = new XmlTextWriter(DefaultPath, Encoding.UTF8);
				//Setup a XmlWriterSettings object
				XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
				// Tells the XmlWriter to indent the elements.
				xmlWriterSettings.Indent = true;
				xmlWriterSettings.OmitXmlDeclaration = true;

                using (XmlWriter writer = XmlWriter.Create(authWriter, xmlWriterSettings))
                {
                    //Start Document
                    writer.WriteStartDocument();

                    //Create Root Element
                    writer.WriteStartElement("SendMessages");

                    //End Document
                    writer.WriteEndDocument();
                    authWriter.Close();
                }
            }
			
			MsgSend.SMSText = MsgSend.SMSText.Replace("&","&amp;");
			MsgSend.SMSText = MsgSend.SMSText.Replace("<","&lt;");
			MsgSend.SMSText = MsgSend.SMSText.Replace(">","&gt;");
			MsgSend.SMSText = MsgSend.SMSText.Replace("\"","&quot;");
			
			XmlDocument doc = new XmlDocument();
			doc.Load(DefaultPath);
			XmlAttribute node = doc.SelectSingleNode("SendMessages") as XmlAttribute;
			
			
			XmlElement el = doc.CreateElement("sms");
			
			XmlAttribute attTime = doc.CreateAttribute("time");
			attTime.Value = String.Format("{0:dd/MM/yy HH:mm:ss}",MsgSend.SMSTime);
			el.SetAttributeNode(attTime);			
			
			XmlAttribute attsender = doc.CreateAttribute("receiver");
			attsender.Value = MsgSend.Sender.ToString() ;
			el.SetAttributeNode(attsender);			

			XmlAttribute attnumber = doc.CreateAttribute("number");
			attnumber.Value = MsgSend.Number.ToString();
			el.SetAttributeNode(attnumber);
			
			XmlAttribute attsms = doc.CreateAttribute("sms");
			attsms.Value = MsgSend.SMSText.ToString();
			el.SetAttributeNode(attsms);

			XmlAttribute attisSent = doc.CreateAttribute("SendType");   
			attisSent.Value  = MsgSend.IsSentMsg.ToString();
			el.SetAttributeNode(attisSent);
			
			XmlAttribute attType = doc.CreateAttribute("Type");   
			attType.Value = MsgSend.Type.ToString();
			el.SetAttributeNode(attType);
			
			//Aggiunge in coda
			doc.DocumentElement.InsertAfter( el, doc.DocumentElement.LastChild );

            FileStream file = new FileStream(
               DefaultPath,
               FileMode.Truncate,
               FileAccess.Write,
               FileShare.ReadWrite);
			
			doc.Save(file);

            file.Close();
			return "Salvataggio Effettuato.";
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	SortSenderListMsg
		 * Descrizione		:	Ordinamento Sender Array
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	17/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	17/01/2012
		 **********************************************************************************/
		public static void SortSenderListMsg()
		{
			if (SenderListMsg.GetUpperBound(0) >= 0)
			{
				if (SenderListMsg[SenderListMsg.GetUpperBound(0)] == null) 
				{
					Array.Resize(ref SenderListMsg, SenderListMsg.GetUpperBound(0));
				}
				int i = 0;
	            while (i <= SenderListMsg.GetUpperBound(0))
	            {
	                if (SenderListMsg[i] != null)
	                {
	                	SenderListMsg[i].SortElencoMessaggi();
	                }
	                i ++;
	            }
				CompareSenderList SortSender = new CompareSenderList();
				Array.Sort(SenderListMsg,SortSender);
			}
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetPosContactSelected
		 * Descrizione		:	Imposta la posizione del contatto selezionato dato il nome
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	17/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	17/01/2012
		 **********************************************************************************/
		public static void GetPosContactSelected(string ContactName)
		{
			Int32 i = 0;
			Boolean Trovato = false;
			while (i <= SenderListMsg.GetUpperBound(0) && !Trovato)
			{
				if (SenderListMsg[i].ContactName == ContactName)
				{
					contactSelected = i;
					Trovato = true;
				}
				i++;
			}
		}
		
		/**********************************************************************************
		 * Nome Routine    	:			DeleteReceivedMessage
		 * Descrizione		:	Cancella un messaggio ricevuto da file
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	17/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	17/01/2012
		 **********************************************************************************/
		public static void DeleteReceivedMessage(ClassMessaggio messaggio)
		{
			XmlDocument doc = new XmlDocument();
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Messages.xml";
			doc.Load(DefaultPath);
			XmlNode node = doc.LastChild;//viene usato per evitare il nodo vuoto di xmldeclaration

            string tmpTime = String.Format("{0:s}", messaggio.SMSTime).Replace("T", " ");
			int i = node.ChildNodes.Count ;
			Boolean NodeFound = false;
            XmlNode ObjNode = node.SelectSingleNode("sms");
			while (i >= 0 && ! NodeFound)
			{
				ObjNode = node.ChildNodes.Item(i);
                if (ObjNode != null)
                {
				    if (ObjNode.Attributes[0].InnerXml == tmpTime)
				    {
					    NodeFound = true;
				    }
				}
				i = i-1;
			}
			if (NodeFound)
			{
				node.RemoveChild(ObjNode);
			}

			doc.Save(DefaultPath);
		}
		
		/**********************************************************************************
		 * Nome Routine    	:			DeleteSentMessage
		 * Descrizione		:	Cancella un messaggio inviato da file
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	17/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	17/01/2012
		 **********************************************************************************/
		public static void DeleteSentMessage(ClassMessaggio messaggio)
		{
			XmlDocument doc = new XmlDocument();
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\Send.xml";
			doc.Load(DefaultPath);
			XmlNode node = doc.LastChild;//viene usato per evitare il nodo vuoto di xmldeclaration
			
			string tmpTimeDot = String.Format("{0:dd/MM/yy HH.mm.ss}",messaggio.SMSTime);
			string tmpTime = String.Format("{0:dd/MM/yy HH:mm:ss}",messaggio.SMSTime);
			
			int i = node.ChildNodes.Count ;
			Boolean NodeFound = false;
            XmlNode ObjNode = node.SelectSingleNode("sms");
			while (i >= 0 && ! NodeFound)
			{
				ObjNode = node.ChildNodes.Item(i); if (ObjNode != null)
                {
				    if (ObjNode.Attributes[0].InnerXml == tmpTimeDot || ObjNode.Attributes[0].InnerXml == tmpTime)
				    {
					    NodeFound = true;
				    }
				}
				i = i-1;
			}
			if (NodeFound)
			{
				node.RemoveChild(ObjNode);
			}

			doc.Save(DefaultPath);
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetMultiContactsFromXML
		 * Descrizione		:	Legge il file XML contenente i Multicontatti
		 * Valore di Ritorno: 	:	bool
		 * Note				: 	...
		 * Data				: 	15/03/2013
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	15/03/2013
		 **********************************************************************************/
		public static bool GetMultiContactsFromXML()
		{
			bool ElencoFound = false;

			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\MultiUsers.xml";
			
			if (!File.Exists(DefaultPath))
			{
                multiContactsLoaded = true;
				return false;
			}
			
			XmlTextReader reader = new XmlTextReader(DefaultPath);
			Int32 idx = -1;
			while(reader.Read())
            {
                reader.MoveToContent();
                
                if (reader.NodeType == XmlNodeType.Element && reader.Name != string.Empty)
                {
                	if (reader.Name == "MultiUser")
                	{
                		ElencoFound = true;	
                		idx ++;
						Array.Resize(ref MultiContacts, idx + 2);
						MultiContacts[idx] = new ClassMulticontatto();

	                	int j = 0;
	                	while(reader.MoveToNextAttribute())
	                	{
	                		j++;
	                		string z = reader.Value.ToString();
	                		if (z != string.Empty)
	                		{
	                			switch(j)
	                			{
	                				case 1:
										MultiContacts[idx].MultiContact_id = int.Parse(z);
	                					break;
	                				case 2:
	                					MultiContacts[idx].name = z;
	                					break;
	                				case 3:
	                					MultiContacts[idx].Thumb = z;
	                					break;
	                			}
	                		}
	                	}
	                }
                	else if (reader.Name == "Contact")
                	{
                		ElencoFound = true;
                		int j = 0;
                		int n = 0;
						string TmpName = "";
						string TmpPhone = "";
						string TmpHourCorr = "";
	                	while(reader.MoveToNextAttribute())
	                	{
	                		j++;
	                		string z = reader.Value.ToString();
	                		if (z != string.Empty)
	                		{
	                			switch(j)
	                			{
	                				case 1:
										n = int.Parse(z);
	                					break;
	                				case 2:
	                					TmpName = z;
	                					break;
	                				case 3:
	                					TmpPhone = z;
	                					break;
	                				case 4:
	                					TmpHourCorr = z;
	                					break;
	                			}
	                		}
	                	}
	                	MultiContacts[idx].AddContact(n, TmpName, TmpPhone, TmpHourCorr);
                	}
                   	else if (reader.Name == "Service")
                	{
                		ElencoFound = true;
                		int j = 0;
                		int k = idx;
						int ContactId = 0;
						int ServiceId = 0;
	                	while(reader.MoveToNextAttribute())
	                	{
	                		j++;
	                		string z = reader.Value.ToString();
	                		if (z != string.Empty)
	                		{
	                			switch(j)
	                			{
	                				case 1:
	                					ServiceId = int.Parse(z);
	                					break;
	                				case 2:
	                					ContactId = int.Parse(z);
	                					break;
	                			}
	                		}
	                	}
	                	MultiContacts[k].AddServices(ServiceId, ContactId);
                	}
                }
                
            }
			reader.Close();
            Array.Resize(ref MultiContacts, MultiContacts.GetUpperBound(0));
            multiContactsLoaded = true;
			return ElencoFound;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:			SaveMultiContact
		 * Descrizione		:	Salva il multicontatto su un file XML
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
        public static void SaveMultiContact(int MultiContact_id, string MultiContactName, string ThumbName, ArrayList Contacts, ArrayList ServiziRisposta)
		{
			XmlDocument doc = new XmlDocument();
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\MultiUsers.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,500);
				f.Close();

				XmlTextWriter authWriter = new XmlTextWriter(DefaultPath, Encoding.UTF8);

                //Setup a XmlWriterSettings object
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                // Tells the XmlWriter to indent the elements.
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.OmitXmlDeclaration = true;

                using (XmlWriter writer = XmlWriter.Create(authWriter, xmlWriterSettings))
                {
                    //Start Document
                    writer.WriteStartDocument();

                    //Create Root Element
                    writer.WriteStartElement("JackMultiUsers");
                    
                    //End Document
                    writer.WriteEndDocument();
                    authWriter.Close();
                }
			}


			doc.Load(DefaultPath);
			XmlNode node = doc.LastChild; // lastchild viene usato per evitare il nodo vuoto di xmldeclaration
			int i = 0;
			bool NodeFound = false;
            XmlNode ObjNode = node.SelectSingleNode("MultiUser");
			for (i=0;i<node.ChildNodes.Count && ! NodeFound;i++)
			{
			    ObjNode = node.ChildNodes.Item(i);
			    if (ObjNode.Attributes[0].InnerXml == MultiContact_id.ToString())
			    {
			    	NodeFound = true;
			    }
			}

			if (!NodeFound)
			{
				XmlElement el = doc.CreateElement("MultiUser");     //Create a new element
				XmlAttribute att = doc.CreateAttribute("id");			//Create the required Attributes			

				i = node.ChildNodes.Count + 1;
				att.Value = i.ToString();
				
				el.SetAttributeNode(att);			

				XmlAttribute attname = doc.CreateAttribute("name");			
				attname.Value = MultiContactName;
				el.SetAttributeNode(attname);			

				XmlAttribute attthumb = doc.CreateAttribute("Thumb");			
				attthumb.Value	= ThumbName;
				el.SetAttributeNode(attthumb);

				XmlElement elContacts = doc.CreateElement("Contacts");     //Create a new element
				el.AppendChild(elContacts);
				XmlElement elServices = doc.CreateElement("Services");     //Create a new element
				el.AppendChild(elServices);
				node.AppendChild(el); //Append a new node

				ObjNode = node.ChildNodes[node.ChildNodes.Count -1];
				
			}
				ObjNode.Attributes[1].InnerXml = MultiContactName;
				ObjNode.Attributes[2].InnerXml	= ThumbName;
			//Salva i Contatti
				XmlNode CObjNode = ObjNode.SelectSingleNode("Contacts");
				CObjNode.RemoveAll();
				char[] chars = new char[1];
				chars[0] = '§';
				i = 1;
				foreach(string TmpStr in Contacts)
				{
					string[] sRows = TmpStr.Split(chars);
					if ( sRows[0] != null && sRows[0] != string.Empty)
					{
						XmlElement el = doc.CreateElement("Contact");     //Create a new element
						XmlAttribute att = doc.CreateAttribute("id");			//Create the required Attributes			

						att.Value = i.ToString();
						
						el.SetAttributeNode(att);			

						XmlAttribute attname = doc.CreateAttribute("name");			
						attname.Value = sRows[0];
						el.SetAttributeNode(attname);			

						XmlAttribute attphone = doc.CreateAttribute("phone");			
						attphone.Value	= sRows[1];
						el.SetAttributeNode(attphone);
						
						XmlAttribute attcorr = doc.CreateAttribute("HourCorr");			
						attcorr.Value	= sRows[2];
						el.SetAttributeNode(attcorr);
						
						CObjNode.AppendChild(el); //Append a new node
					
						i++;
					}
				}
			//Salva i Servizi
				XmlNode SObjNode = ObjNode.SelectSingleNode("Services");
				SObjNode.RemoveAll();
				i = 0;
				foreach(string TmpStr in ServiziRisposta)
				{
					string[] sRows = TmpStr.Split(chars);
					if ( sRows[0] != null && sRows[0] != string.Empty)
					{
						XmlElement el = doc.CreateElement("Service");     //Create a new element
						XmlAttribute att = doc.CreateAttribute("Account_id");			//Create the required Attributes			

						att.Value = sRows[0];
						
						el.SetAttributeNode(att);			

						XmlNode TmpNode = ObjNode.SelectSingleNode("Contacts");
						for (int j = 0; j < CObjNode.ChildNodes.Count ; j++)
						{
							TmpNode = CObjNode.ChildNodes.Item(j);
							if(TmpNode.Attributes[1].InnerXml == sRows[1] && TmpNode.Attributes[2].InnerXml == sRows[2] )
							{
								XmlAttribute attphone = doc.CreateAttribute("Contact_id");			
								attphone.Value	= TmpNode.Attributes[0].InnerXml;
								el.SetAttributeNode(attphone);
							}
						}
						SObjNode.AppendChild(el); //Append a new node
						
						i++;
					}
				}
			doc.Save(DefaultPath);
            SenderListMsgLoaded = false;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:			EliminaMultiContact
		 * Descrizione		:	Cancella un multicontatto dal file xml
		 * Valore di Ritorno: 	:	...
		 * Note				: 	...
		 * Data				: 	21/03/2013
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	21/03/2013
		 **********************************************************************************/
		public static bool EliminaMultiContact(int MultiContact_id)
		{
			XmlDocument doc = new XmlDocument();
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			DefaultPath = DefaultPath + "\\config\\MultiUsers.xml";
			if (!File.Exists(DefaultPath))
			{
				return false;
			}

			doc.Load(DefaultPath);
			XmlNode node = doc.LastChild; // lastchild viene usato per evitare il nodo vuoto di xmldeclaration
			int i = 0;
			bool NodeFound = false;
            XmlNode ObjNode = node.SelectSingleNode("MultiUser");
			for (i=0;i<node.ChildNodes.Count && ! NodeFound;i++)
			{
			    ObjNode = node.ChildNodes.Item(i);
			    if (ObjNode.Attributes[0].InnerXml == MultiContact_id.ToString())
			    {
			    	NodeFound = true;
			    }
			}
			
			if (NodeFound)
			{
				node.RemoveChild(ObjNode);
				i = 0;
				int j = 0;
				while(i < node.ChildNodes.Count)
				{
				    ObjNode = node.ChildNodes.Item(i);
				    j++;
				    ObjNode.Attributes[0].Value = j.ToString();
				    i++;
				}

				doc.Save(DefaultPath);
				return true;
			}
			return false;
		}
		#endregion
		
		#region "Gestione Invio SMS"
		public static void consolidateMessages(Dictionary<string, IMAPIMessage[]> messages, Boolean OnlyNew)
		{
            IMAPIMessage[] inboxMessages = messages["inbox"];
            IMAPIMessage[] sentMessages = messages["sent"];
            DateTime tmpDT = new DateTime();
		    int cm = 0;
 
            foreach (IMAPIMessage m in inboxMessages)
            {
                try
				{
					if ((m.LocalDeliveryTime > LastSMSLoaded) || (!OnlyNew && m.Flags == EMessageFlags.MSGFLAG_UNREAD))
					{
						DateTime sentTime = m.LocalDeliveryTime;
						string sender = m.Sender.Name;
						string senderAddress = "";
						//Se l'indirizzo completo coincide con il nome si usa l'indirizzo completo ripulito
						if(m.Sender.FullAddress.Trim()==m.Sender.Name) {
							senderAddress = m.Sender.FullAddress.Trim().Replace("\"","").Replace(" ","").Replace("<","").Replace(">","");
						}else {
							senderAddress = m.Sender.FullAddress.Trim().Replace("\"","").Replace(m.Sender.Name,"").Replace(" ","").Replace("<","").Replace(">","");
						}
						string subject = m.Subject.Replace("- CDMA", "");
						string typeMessage = "Servizio SMS";
						string unRead = null;
						string isSentMsg = null;

						if (m.Flags == EMessageFlags.MSGFLAG_UNREAD)
						{
							unRead = "1";
						}

						try
						{
							if (m.Status != EMessageStatus.MSGSTATUS_RECTYPE_SMS && subject == string.Empty) { subject = "***MMS non supportato*** " + subject; }
						}
						catch
						{
						}
						if (sentTime > tmpDT)
						{
							tmpDT = sentTime;
						}
                        int TmpInt;
						GestSender(sentTime, sender, senderAddress, subject, unRead, isSentMsg, typeMessage, true, m.MessageID, out TmpInt, OnlyNew);
						cm = cm + 1;
					}
				}
				catch
				{
				}
            }

            if (!OnlyNew)
            {
                foreach (IMAPIMessage m in sentMessages)
                {
                    try
		            {
			            if (m.LocalDeliveryTime > LastSMSLoaded)
			            {
				            DateTime sentTime = m.LocalDeliveryTime;
				            string sender = m.Recipients[0].Name.Trim();
				            string senderAddress = m.Recipients[0].FullAddress.Trim();
				            string subject = m.Subject;
				            string unRead = null;
				            string typeMessage = "Servizio SMS";
				            string isSentMsg = "1";
				            if (sentTime > tmpDT)
				            {
					            tmpDT = sentTime;
				            }
                            int TmpInt;
				            GestSender(sentTime,sender,senderAddress,subject,unRead,isSentMsg,typeMessage,true,m.MessageID, out TmpInt, OnlyNew);
			            }
		            }
		            catch
		            {
		            }
                }
            }

			if (tmpDT > LastSMSLoaded)
			{
				LastSMSLoaded = tmpDT;
			}
		}
		
		public static Dictionary<string, IMAPIMessage[]> getMessages()
		{
            mapi = new MAPIdotnet.MAPI();
            Dictionary<string, IMAPIMessage[]> messages = new Dictionary<string, IMAPIMessage[]>();
			IMAPIMsgStore[] MsgStore = mapi.MessageStores;
			
            IMAPIMsgStore store = MsgStore.Where(name => ((IMAPIProp)name).DisplayName == strSmsAccount).First();
            IMAPIFolder receiveFolder = store.ReceiveFolder.OpenFolder();
            IMAPIMessage[] inboxFiles = receiveFolder.GetNextMessages(receiveFolder.NumSubItems);

            IMAPIFolder sentFolder = store.SentMailFolder.OpenFolder();
            IMAPIMessage[] sentFiles = sentFolder.GetNextMessages(sentFolder.NumSubItems); 
            
            messages.Add("inbox", inboxFiles);
            messages.Add("sent", sentFiles);
            receiveFolder.Dispose();
            store.Dispose();
            mapi.Dispose();	
            return messages; 
		}
        public static int LastMessagingSmsUnread { get; set; }

        public static void GetSMS(Boolean OnlyNew)
        {
            if (!OnlyNew)
            {
                LastSMSLoaded = new DateTime();
            }
            // RESOLVE SMS ACCOUNT
            try
            {
                OutlookSession session = new OutlookSession();
                strSmsAccount = session.SmsAccount.Name.ToString();
                session.Dispose();
				if (gLoadSMSOption != "1")
				{
					strSmsAccount = string.Empty;
				}
            }
            catch
            {
                strSmsAccount = string.Empty;
            }

            if (strSmsAccount != string.Empty)
            {
                Dictionary<string, IMAPIMessage[]> Messages = new Dictionary<string, IMAPIMessage[]>();
                List<Message> mexCut = new List<Message>();

                Messages = getMessages();
                consolidateMessages(Messages, OnlyNew);
                if (OnlyNew)
                {
                    SortSenderListMsg();
                }
            }

        }
		
		/**********************************************************************************
		 * Nome Routine    	:	SendSMS
		 * Descrizione		:	Invio di un SMS
		 * Valore di Ritorno: 	:	string
		 * Note				: 	...
		 * Data				: 	12/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	12/01/2012
		 **********************************************************************************/
		public static string SendSMS(ClassMessaggio MsgSend)
		{
            try
            {
                SmsMessage SendMsg = new SmsMessage();

                SendMsg.Body = MsgSend.SMSText;

                SendMsg.To.Add(new Recipient(MsgSend.Number));
                SendMsg.Send();

				createSMSinSentStore (MsgSend.Number, MsgSend.SMSText, MsgSend.Sender);
                ClassGlobalClass.LastSendMessageID = null;
                MAPIdotnet.MAPI IMAPi = new MAPIdotnet.MAPI();
                
                if (strSmsAccount != string.Empty)
			    {			
                    IMAPIMsgStore[] MsgStore = IMAPi.MessageStores;
                    IMAPIFolder sentFolder = MsgStore.Where(name => ((IMAPIProp)name).DisplayName == strSmsAccount).First().SentMailFolder.OpenFolder();
                    IMAPIMessage[] QueueFolder = sentFolder.GetNextMessages(sentFolder.NumSubItems);
				    if (QueueFolder.Count() >= 1)
				    {
					    if (QueueFolder[QueueFolder.Count() -1] != null)
					    {
    					    ClassGlobalClass.LastSendMessageID = QueueFolder[QueueFolder.Count() -1].MessageID;
						    QueueFolder[QueueFolder.Count() -1].LocalDeliveryTime.AddSeconds(-2);
					    }
				    }
                    sentFolder.Dispose();
			    }
                IMAPi.Dispose();
                
                return "1";
            }
            catch (InvalidSmsRecipientException ex)
            {
                return ex.Message;
            }
            catch (PocketOutlookException ex)
            {
                return ex.Message;
            }
			catch (System.Exception ex)
			{
				return ex.Message;
			}
		}
		#endregion
		
		#region "Gestione Firma"
		/**********************************************************************************
		 * Nome Routine    	:	SetFirmaXML
		 * Descrizione		:	Salva su file la firma
		 * Valore di Ritorno: 	:	bool
		 * Note				: 	...
		 * Data				: 	25/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	25/01/2012
		 **********************************************************************************/
		public static bool SetFirmaXML()
		{
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			if (!Directory.Exists(DefaultPath + "\\config\\"))
			{
				Directory.CreateDirectory(DefaultPath + "\\config\\");
			}
			DefaultPath = DefaultPath + "\\config\\Firma.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,500);
				f.Close();
			}
			
			if (gTextFirma == String.Empty || gTextFirma == null) { gTextFirma = ""; }
			if (gUseFirmaNewMsg == String.Empty || gUseFirmaNewMsg == null) { gUseFirmaNewMsg = "0"; }
			if (gUseFirmaAnswerMsg == String.Empty || gUseFirmaAnswerMsg == null) { gUseFirmaAnswerMsg = "0"; }
			if (gUseFirmaForwardMsg == String.Empty || gUseFirmaForwardMsg == null) { gUseFirmaForwardMsg = "0"; }
			
			XmlTextWriter authWriter = new XmlTextWriter(DefaultPath, null);
			//Start Document
			authWriter.WriteStartDocument();
			authWriter.WriteComment("Impostazioni Firma");
			//Create Root Element
			authWriter.WriteStartElement("Firma");
			authWriter.WriteStartElement("Text",null);
			authWriter.WriteString(gTextFirma);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("UseNewMsg",null);
			authWriter.WriteString(gUseFirmaNewMsg);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("UseAnswerMsg",null);
			authWriter.WriteString(gUseFirmaAnswerMsg);
			authWriter.WriteEndElement();
			authWriter.WriteStartElement("UseForwardMsg",null);
			authWriter.WriteString(gUseFirmaForwardMsg);
			authWriter.WriteEndElement();
			//End Document
			authWriter.WriteEndDocument();
			authWriter.Close();
			
			return true;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetFirmaXML
		 * Descrizione		:	Legge da file la firma
		 * Valore di Ritorno: 	:	String
		 * Note				: 	...
		 * Data				: 	25/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	25/01/2012
		 **********************************************************************************/
		public static string GetFirmaXML()
		{
			string TmpTextFirma = string.Empty;
			string TmpUseFirmaNewMsg = string.Empty;
			string TmpUseFirmaAnswerMsg = string.Empty;
			string TmpUseFirmaForwardMsg = string.Empty;

			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			if (!Directory.Exists(DefaultPath + "\\config\\"))
			{
				Directory.CreateDirectory(DefaultPath + "\\config\\");
			}
			DefaultPath = DefaultPath + "\\config\\Firma.xml";
			
			if (!File.Exists(DefaultPath))
			{
				SetFirmaXML();
			}
			
			XmlTextReader reader = new XmlTextReader(DefaultPath);
			while(reader.Read())
            {
                // MoveToContent skips over items such as comments and whitespace,   
                // which may not be pertinent when parsing XML.  
                reader.MoveToContent();
                
                // Check to see if the node is an element, such as <elementname>...</>
                if (reader.NodeType == XmlNodeType.Element)
                {
                	if (reader.Name == "Text")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpTextFirma = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "UseNewMsg")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpUseFirmaNewMsg = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "UseAnswerMsg")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpUseFirmaAnswerMsg = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "UseForwardMsg")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			TmpUseFirmaForwardMsg = reader.Value.ToString();
                		}
                	}
                }
            }
			reader.Close();
			
			gTextFirma = TmpTextFirma;
			gUseFirmaNewMsg = TmpUseFirmaNewMsg;
			gUseFirmaAnswerMsg = TmpUseFirmaAnswerMsg;
			gUseFirmaForwardMsg = TmpUseFirmaForwardMsg;
			
			if (gUseFirmaNewMsg == String.Empty || gUseFirmaNewMsg == null) { gUseFirmaNewMsg = "0"; }
			if (gUseFirmaAnswerMsg == String.Empty || gUseFirmaAnswerMsg == null) { gUseFirmaAnswerMsg = "0"; }
			if (gUseFirmaForwardMsg == String.Empty || gUseFirmaForwardMsg == null) { gUseFirmaForwardMsg = "0"; }
			
			return "OK!";
		}
		#endregion
		
		#region "Gestione Statistiche"
		/**********************************************************************************
		 * Nome Routine    	:	CheckCreateStatisticsXML
		 * Descrizione		:	Controlla che il file XML per il salvataggio delle informazioni statistiche esista, altrimenti lo crea
		 * Valore di Ritorno: 	:	bool
		 * Note				: 	...
		 * Data				: 	29/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	29/01/2012
		 **********************************************************************************/
		public static bool CheckCreateStatisticsXML()
		{
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			if (!Directory.Exists(DefaultPath + "\\config\\"))
			{
				Directory.CreateDirectory(DefaultPath + "\\config\\");
			}
			DefaultPath = DefaultPath + "\\config\\Statistics.xml";
			
			if (!File.Exists(DefaultPath))
			{
				FileStream f = File.Create(DefaultPath,500);
				f.Close();
				
				XmlTextWriter authWriter = new XmlTextWriter(DefaultPath, null);
				//Start Document
				authWriter.WriteStartDocument();
				authWriter.WriteComment("Statistiche di utilizzo");
				//Create Root Element
				authWriter.WriteStartElement("Statistics");
				authWriter.WriteStartElement("LastSend",null);
				authWriter.WriteString("01/01/00 00.00.01");
				authWriter.WriteEndElement();
				authWriter.WriteStartElement("MsgTotali",null);
				authWriter.WriteString("0");
				authWriter.WriteEndElement();
				authWriter.WriteStartElement("MsgTotOggi",null);
				authWriter.WriteString("0");
				authWriter.WriteEndElement();
				authWriter.WriteStartElement("MsgTotMese",null);
				authWriter.WriteString("0");
				authWriter.WriteEndElement();
				authWriter.WriteStartElement("ByServices",null);
				authWriter.WriteEndElement();
				//End Document
				authWriter.WriteEndDocument();
				authWriter.Close();
			}
			
			return true;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	GetStatisticsXML
		 * Descrizione		:	Recupera i dati statistici dall'XML
		 * Valore di Ritorno: 	:	String
		 * Note				: 	...
		 * Data				: 	29/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	29/01/2012
		 **********************************************************************************/
		public static string GetStatisticsXML(out DateTime pLastSend,  out String pMsgTotali, out String pMsgTotOggi , out String pMsgTotMese , out ClassStatXServizio[] Servizi )
		{
			pLastSend = DateTime.MinValue;
			pMsgTotali = string.Empty;
			pMsgTotOggi = string.Empty;
			pMsgTotMese = string.Empty;
			Servizi = new ClassStatXServizio[1];
			
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			if (!Directory.Exists(DefaultPath + "\\config\\"))
			{
				Directory.CreateDirectory(DefaultPath + "\\config\\");
			}
			DefaultPath = DefaultPath + "\\config\\Statistics.xml";
			
			if (!File.Exists(DefaultPath))
			{
				CheckCreateStatisticsXML();
			}
			
			XmlTextReader reader = new XmlTextReader(DefaultPath);
			Int16 serviceidx = 0;
			while(reader.Read())
            {
                // MoveToContent skips over items such as comments and whitespace,   
                // which may not be pertinent when parsing XML.  
                reader.MoveToContent();
                
                // Check to see if the node is an element, such as <elementname>...</>
                if (reader.NodeType == XmlNodeType.Element)
                {
                	if (reader.Name == "LastSend")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
							try
							{
		                		pLastSend = DateTime.Parse(reader.Value);
							}
					        catch
					        {
					        }
                		}
                	}
                	else if (reader.Name == "MsgTotali")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			pMsgTotali = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "MsgTotOggi")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			pMsgTotOggi = reader.Value.ToString();
                		}
                	}
                	else if (reader.Name == "MsgTotMese")
                	{
                		reader.Read();
                		reader.MoveToContent();
                		if (reader.NodeType == XmlNodeType.Text)
                		{
                			pMsgTotMese = reader.Value.ToString();
                		}
                	}
                	if (reader.Name == "Service")
                	{
                		Array.Resize(ref Servizi, serviceidx + 2);
                		
                		Servizi[serviceidx] = new ClassStatXServizio();
						Int32 attridx = 0;
						while(reader.MoveToNextAttribute())
						{
							
							string z = reader.Value.ToString();
		        			if (z != string.Empty)
			        		{
	        					switch(attridx)
	        					{
	        						case 0:
	        							Servizi[serviceidx].Account_id = z;
	        							Servizi[serviceidx].Service_Name = SearchServiceNameByAccountId(Servizi[serviceidx].Account_id);
										break;
	        						case 1:
	        							Servizi[serviceidx].MsgTotali = z;
	        							break;
	        						case 2:
	        							Servizi[serviceidx].MsgTotMese = z;
	        							if (pLastSend.Month != DateTime.Now.Month) { Servizi[serviceidx].MsgTotMese = "0"; }
	        							break;
	        						case 3:
	        							Servizi[serviceidx].MsgTotOggi = z;
	        							if (pLastSend.Month != DateTime.Now.Month || pLastSend.Day != DateTime.Now.Day) { Servizi[serviceidx].MsgTotOggi = "0"; }
	        							break;
	        					}
			        			
			        		}
							attridx ++;
						}
						serviceidx ++;
                	}
                }
            }
			reader.Close();
			if (pMsgTotali == string.Empty || pMsgTotali == null) { pMsgTotali = "0"; }
			if (pMsgTotMese == string.Empty || pMsgTotMese == null || pLastSend.Month != DateTime.Now.Month) { pMsgTotMese = "0"; }
			if (pMsgTotOggi == string.Empty || pMsgTotOggi == null || pLastSend.Month != DateTime.Now.Month || pLastSend.Day != DateTime.Now.Day) { pMsgTotOggi = "0"; }
			if (Servizi.GetUpperBound(0) > -1) 
			{
				if (Servizi[Servizi.GetUpperBound(0)] == null) 
				{
					Array.Resize(ref Servizi, Servizi.GetUpperBound(0));
				}
				try
				{
			        CompareStatXServizio SortStat = new CompareStatXServizio();
			        Array.Sort(Servizi, SortStat);
				}
				catch
				{
				}
			}
			return "OK!";
		}
		
		
		/**********************************************************************************
		 * Nome Routine    	:	UpdateStatisticsXML
		 * Descrizione		:	Aggiorna le statistiche
		 * Valore di Ritorno: 	:	String
		 * Note				: 	...
		 * Data				: 	31/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	31/01/2012
		 **********************************************************************************/
		public static string UpdateStatisticsXML(String AccountID)
		{
			XmlDocument doc = new XmlDocument();
			Boolean IsMonthNow = false;
			Boolean IsDayNow = false;
			string DefaultPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			if (!Directory.Exists(DefaultPath + "\\config\\"))
			{
				Directory.CreateDirectory(DefaultPath + "\\config\\");
			}
			DefaultPath = DefaultPath + "\\config\\Statistics.xml";
			
			if (!File.Exists(DefaultPath))
			{
				CheckCreateStatisticsXML();
			}
			
			doc.Load(DefaultPath);
			XmlNode node = doc.LastChild; // lastchild viene usato per evitare il nodo vuoto di xmldeclaration
            XmlNode ObjNode = node.SelectSingleNode("LastSend");
			
            DateTime tmpLastSend = DateTime.MinValue;
            try
            {
                tmpLastSend = DateTime.Parse(ObjNode.InnerXml);
            }
            catch
            {
            }
			ObjNode.InnerXml = DateTime.Now.ToString();
			
            ObjNode = node.SelectSingleNode("MsgTotali");
			int TotalMsg = int.Parse(ObjNode.InnerXml);
			TotalMsg ++;
			ObjNode.InnerXml = TotalMsg.ToString();
			
            ObjNode = node.SelectSingleNode("MsgTotOggi");
			int TotalMsgDay = int.Parse(ObjNode.InnerXml);
			if (tmpLastSend.Month != DateTime.Now.Month || tmpLastSend.Day != DateTime.Now.Day) { TotalMsgDay = 0; IsDayNow = true; }
			TotalMsgDay ++;
			ObjNode.InnerXml = TotalMsgDay.ToString();
			
			ObjNode = node.SelectSingleNode("MsgTotMese");
			int TotalMsgMonth = int.Parse(ObjNode.InnerXml);
			if (tmpLastSend.Month != DateTime.Now.Month) { TotalMsgMonth = 0; IsMonthNow = true; }
			TotalMsgMonth ++;
			ObjNode.InnerXml = TotalMsgMonth.ToString();
			
			
			int i = 0;
			bool ServiceFound = false;
			ObjNode = node.SelectSingleNode("ByServices");
            XmlNode NodeService = ObjNode.SelectSingleNode("Service");
			while (i < ObjNode.ChildNodes.Count)
			{
				NodeService = ObjNode.ChildNodes.Item(i);
				if (IsMonthNow) { NodeService.Attributes[2].InnerXml = "0"; }
				if (IsDayNow) { NodeService.Attributes[3].InnerXml = "0"; }
				if (NodeService.Attributes[0].InnerXml == AccountID.ToString())
				{
					ServiceFound = true;
					int NewTotal = int.Parse(NodeService.Attributes[1].InnerXml) + 1;
					int NewMonth = int.Parse(NodeService.Attributes[2].InnerXml) + 1;
					int NewDay = int.Parse(NodeService.Attributes[3].InnerXml) + 1;
					NodeService.Attributes[1].InnerXml = NewTotal.ToString();
					NodeService.Attributes[2].InnerXml = NewMonth.ToString();
					NodeService.Attributes[3].InnerXml = NewDay.ToString();
				}
				i ++;
			}
			if (!ServiceFound)
			{
				XmlElement el = doc.CreateElement("Service");     //Create a new element
				XmlAttribute att = doc.CreateAttribute("account_id");			//Create the required Attributes			
				att.Value = AccountID.ToString();
				el.SetAttributeNode(att);			
				
				XmlAttribute att2 = doc.CreateAttribute("Totali");			
				att2.Value = "1";
				el.SetAttributeNode(att2);			
				
				XmlAttribute att3 = doc.CreateAttribute("Mese");			
				att3.Value = "1";
				el.SetAttributeNode(att3);			

				XmlAttribute att4 = doc.CreateAttribute("Oggi");			
				att4.Value = "1";
				el.SetAttributeNode(att4);			

				ObjNode.AppendChild(el); 			
				
				NodeService = ObjNode.ChildNodes[ObjNode.ChildNodes.Count -1];
			}
			doc.Save(DefaultPath);
			return "OK";
		}
		#endregion
		
		#region "Routine Chiamate"
		
		public static Microsoft.WindowsMobile.Status.SystemState _PhoneIncomingCall = new SystemState(SystemProperty.PhoneIncomingCall); //L'oggetto che memorizza chi è incoming
		public static Microsoft.WindowsMobile.Status.SystemState _PhoneCallTalking = new SystemState(SystemProperty.PhoneCallTalking); 
		
		public static bool bTalking = false;  //serve a _PhoneIncomingCall_Changed
		public static bool bIncoming = false;  //serve a _PhoneIncomingCall_Changed
		public static bool bIgnoring = false;  //serve a _PhoneIncomingCall_Changed
		public static bool WaitMessageBoxAnswer = false;  //evita il multiaccesso al thread della SenseMessageBox
		
		/**********************************************************************************
		 * Nome Routine    	:	_PhoneCallTalking_Changed
		 * Descrizione		:	Evento chiamato dopo avere agganciato
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	10/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	10/01/2012
		 **********************************************************************************/
		public static void _PhoneCallTalking_Changed(object sender, ChangeEventArgs args) 
		{
			bTalking = !(0 == (int)args.NewValue);
			_PhoneCallTalking.Changed -= _PhoneCallTalking_Changed;
			return;
		}
		
		/**********************************************************************************
		 * Nome Routine    	:	_PhoneIncomingCall_Changed
		 * Descrizione		:	Evento chiamato dopo avere un incoming-call
		 * Valore di Ritorno: 	:	..
		 * Note				: 	...
		 * Data				: 	10/01/2012
		 * Revisione			: 	v. 1.0
		 * Data Revisione	:	10/01/2012
		 **********************************************************************************/
		public static bool _PhoneIncomingCall_Changed(object sender, ChangeEventArgs args)
		{	//incoming call
			bIncoming = !(0 == (int)args.NewValue);
			if (bIncoming)
			{
				if (SystemState.PhoneLastIncomingCallerNumber.Contains("0299999999"))
				{
					ClassDropCall.Drop();
					System.Threading.Thread.Sleep(200);
				}
				_PhoneCallTalking.Changed += new ChangeEventHandler(_PhoneCallTalking_Changed);
			}
			else
			{
                bIgnoring = !bTalking;
                NewJMSDownloaded = false;
                if (SystemState.PhoneLastIncomingCallerNumber != null)
                {
                    string TmpStr = SystemState.PhoneLastIncomingCallerNumber;
                    if (TmpStr.Contains("0299999999"))
                    {
                        if (gSquilloJackOption != "2" && gSquilloJackOption != "1")
                        {
                            bIncoming = false;
                            bIgnoring = false;
                            bTalking = false;
                            return false;
                        }
                        RegistryKey k = Registry.CurrentUser.CreateSubKey("System\\State\\Phone");
                        int TotMissedCall = (int)k.GetValue("Missed Call Count");
                        if (TotMissedCall > 0)
                        {
                            k.SetValue("Missed Call Count", TotMissedCall-1);
                        }
                        if (gSquilloJackOption == "1")
                        {
                            if (SenseMessageBoxTryCatch.MessageBox("Scaricare i nuovi JMS?", ClassGlobalClass.DialogTitle, SenseMessageBoxButtons.YesNo) == DialogResult.No)
                            {
                                if (gRingForJMS == "1")
                                {
                                    ClassGlobalClass.PlaySound("Ring.wma");
                                }
                                bIncoming = false;
                                bIgnoring = false;
                                bTalking = false;
                                return false;
                            }
                        }
                        string DialogText = "Nessun nuovo JMS scaricato!";
                        Cursor.Current = Cursors.WaitCursor;
                        DialogText = GetNewJMS();
                        Cursor.Current = Cursors.Default;
                        if (gSquilloJackOption != "1" && gRingForJMS == "1")
                        {
                            ClassGlobalClass.PlaySound("Ring.wma");
                        }
                        if (!WaitMessageBoxAnswer)
                        {
                            WaitMessageBoxAnswer = true;
                            SenseMessageBoxTryCatch.MessageBox(DialogText, ClassGlobalClass.DialogTitle, 0);
                            WaitMessageBoxAnswer = false;
                        }
                        if (DialogText != "Errore connessione" && DialogText != "Nessun nuovo JMS scaricato!")
                        {
                            NewJMSDownloaded = true;
                        }
                        else
                        {
                            NewJMSDownloaded = false;
                        }

                    }
                }
                bIncoming = false;
                bIgnoring = false;
                bTalking = false;
            }
			return false;
		}
		#endregion
		
	}
}
