/*
 * Keeps application settings in one XML document, read from the file path given to the
 * constructor, which loads it at once. Each property reads or writes the text of the first element
 * with a fixed tag name under the root, through the two private helpers, and returns a default for
 * that property when the element is absent. Writes change only the in-memory document until
 * SaveConfig writes the whole document back to the same path. When loading fails, an empty root
 * element is created so that setters and a later save still work.
 */
using System;
using System.Xml;
using System.IO;
using System.Net;

namespace Data
{
    public class ConfigManager:IDisposable
    {
        /// <summary>
        /// Tag names of the elements under the root. CONFIG names the root element created when no
        /// file can be loaded, and each property below pairs one of the others with a default.
        /// </summary>
        private static string CONFIG = "config";
        private static string IPV4 = "ipv4";
        private static string USERID = "username";
        private static string PASSWORD = "password";
        private static string REMEMBER = "remember";
        private static string TIMEOUT = "timeout";
        private static string HANDHELDID = "pdaId";
        private static string LOCTYPE = "loctype";
        private static string STATE = "state";
        private static string SCANOPTION = "scanoption";
        private static string ATTENUATION = "attenuation";
        private static string SHOWCOMPLETE = "showcomplete";
        private static string SOCKETID = "socketid";
        private static string SOCKETPWD = "socketid2";
        /// <summary>
        /// The public URI_ constants are also element tag names, read and written by the GetUri
        /// properties below; they name elements and are not addresses themselves.
        /// </summary>
        public static string URI_ASSOCIATE_CASE_BARCODES_WITH_TP = "AssociateCaseBarcodesWithTPUrl";
        public static string URI_ASN_CASEDETAILS = "GetAsnCaseDetailsUrl";
        public static string URI_ASNLIST = "GetAsnListingurl";
        public static string URI_PRODUCT_TYPE_FOR_CASE = "GetProductTypeForCaseurl";
        public static string URI_ROLES = "GetRolesurl";
        public static string URI_TPCASEDETAILS = "GetTpCaseDetailsurl";
        public static string URI_GETTPLIST = "GetTpListingurl";
        public static string URI_SERVICE = "GetServiceUrl";
        private static string NETWORKID = "headerid";
        private static string NETWORKPWD = "headerpwd";
        public readonly string URLPATH = "/mobile.php/sync/";
        private string mFileName;
        /// <summary>
        /// mConfigDoc owns the whole document, and mConfigEl is its root element, from which every
        /// lookup and insert starts.
        /// </summary>
        private XmlDocument mConfigDoc;
        private XmlElement mConfigEl;

        public ConfigManager(string file)
		{
			mFileName = file;
			mConfigDoc = new XmlDocument();
            // Set to null before the load so that Load resolves no external resources referenced
            // by the file.
            mConfigDoc.XmlResolver = null;
            // The bool from LoadConfig is dropped here, so a missing or unreadable file silently
            // leaves an empty config root in memory.
            LoadConfig();
                
        }

        public void Dispose()
        {
            try
            {
                // Removes the root and all settings from the document; mConfigEl still refers to
                // the now detached root element.
                mConfigDoc.RemoveAll();
                mConfigDoc = null;
            }
            catch (Exception e) { }
        }

        public string IpAddress
		{
			// A missing tag gives the empty string for this property and the other plain string
			// properties.
			get { return GetElementByTagName(IPV4,""); }
			set { SetElementByTagName(IPV4, value); }
		}

        public string PDAId
        {
            get { return GetElementByTagName(HANDHELDID, ""); }
            set { SetElementByTagName(HANDHELDID, value); }
        }
        public string HTTPHEADERID
        {
            get { return GetElementByTagName(NETWORKID, ""); }
            set { SetElementByTagName(NETWORKID, value); }
        }
        public string HTTPHEADERPWD
        {
            get { return GetElementByTagName(NETWORKPWD, ""); }
            set { SetElementByTagName(NETWORKPWD, value); }
        }
        public string HHLocType
        {
            get { return GetElementByTagName(LOCTYPE, ""); }
            set { SetElementByTagName(LOCTYPE, value); }
        }
        public string HHOperatingState
        {
            get { return GetElementByTagName(STATE, ""); }
            set { SetElementByTagName(STATE, value); }
        }
        public string SocketID
        {
            get
            {
                return GetElementByTagName(SOCKETID, "");
            }
            set { SetElementByTagName(SOCKETID, value); }
        }

        public string SocketPWD
        {
            get { return GetElementByTagName(SOCKETPWD, ""); }
            set { SetElementByTagName(SOCKETPWD, value); }
        }

        public string UserID
        {
            get { return GetElementByTagName(USERID, ""); }
            set { SetElementByTagName(USERID, value); }
        }

        public string GetUriTPCaseAssociation 
        {
            get { return GetElementByTagName(URI_ASSOCIATE_CASE_BARCODES_WITH_TP, ""); }
            set { SetElementByTagName(URI_ASSOCIATE_CASE_BARCODES_WITH_TP, value); }
        }
        public string GetUriASNDetails
        {
            get { return GetElementByTagName(URI_ASN_CASEDETAILS, ""); }
            set { SetElementByTagName(URI_ASN_CASEDETAILS, value); }
        }
        public string GetUriASNList
        {
            get { return GetElementByTagName(URI_ASNLIST, ""); }
            set { SetElementByTagName(URI_ASNLIST, value); }
        }
        public string GetUriCaseType
        {
            get { return GetElementByTagName(URI_PRODUCT_TYPE_FOR_CASE, ""); }
            set { SetElementByTagName(URI_PRODUCT_TYPE_FOR_CASE, value); }
        }
        public string GetUriRoles
        {
            get { return GetElementByTagName(URI_ROLES, ""); }
            set { SetElementByTagName(URI_ROLES, value); }
        }
        public string GetUriTPCaseDetail
        {
            get { return GetElementByTagName(URI_TPCASEDETAILS, ""); }
            set { SetElementByTagName(URI_TPCASEDETAILS, value); }
        }
        public string GetUriService
        {
            get { return GetElementByTagName(URI_SERVICE, ""); }
            set { SetElementByTagName(URI_SERVICE, value); }
        }

        public string ShowComplete
        {
            get { return GetElementByTagName(SHOWCOMPLETE, ""); }
            set { SetElementByTagName(SHOWCOMPLETE, value); }
        }

        public string Password
        {
            get { return GetElementByTagName(PASSWORD, ""); }
            set { SetElementByTagName(PASSWORD, value); }
        }

        public string ScanOption
        {
            get { return GetElementByTagName(SCANOPTION, ""); }
            set { SetElementByTagName(SCANOPTION, value); }
        }

        public string ReadAttenuation
        {
            get {
                // A missing element and an empty one both come back from the helper as "", and
                // both are turned into "0".
                string att=GetElementByTagName(ATTENUATION, "");
                if (att != string.Empty && att !=null)
                {
                    return att;
                }
                return "0";
            }
            set { SetElementByTagName(ATTENUATION, value); }
        }

        public decimal TimeOut
        {
            // Falls back to CONNECTTIMEOUT's text, so a file without a timeout element gives
            // 10000. Text that Convert.ToDecimal cannot parse throws out of the getter, since
            // nothing here catches it. Both directions use the current culture's number format.
            get{ return Convert.ToDecimal(GetElementByTagName(TIMEOUT, SharedResourcePool.CONNECTTIMEOUT.ToString()));}
            set{SetElementByTagName(TIMEOUT, value.ToString());}
        }

        public string HostIP
        {
            get {
                
                // Resolves this machine's own name through DNS on every call and returns the first
                // address in the list, which may be IPv4 or IPv6 depending on the resolver's
                // order.
                return System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList[0].ToString();
            }
        }

        public bool Remember
        {
            get {
                bool ret = false;
                try
                {
                    // bool.Parse accepts True or False in any letter case; any other stored text
                    // throws, is caught, and leaves ret false.
                    ret = bool.Parse(GetElementByTagName(REMEMBER, bool.FalseString));
                }
                catch (Exception)
                {
                }
                return ret;
            }
            // Stores "True" or "False", which the getter parses back.
            set { SetElementByTagName(REMEMBER, value.ToString()); }
        }

        //if there is no config then return full Config Element
		public bool LoadConfig()
		{
            // Declared outside the try so the finally can close it. It stays null when the
            // StreamReader constructor throws, and the exception Close then raises is caught.
            StreamReader lo_SR = null;
			try {

                 lo_SR = new StreamReader(mFileName);
                 mConfigDoc.Load(lo_SR);
                 // On success the file's own root becomes mConfigEl, whatever its name, and all
                 // settings are looked up beneath it.
                 mConfigEl = mConfigDoc.DocumentElement;

				return true;
			}
			catch (Exception) {
                // On any failure a new empty root named config is appended, so setters still have
                // a parent to add elements to, and a later SaveConfig writes a fresh file.
                mConfigEl = mConfigDoc.CreateElement(CONFIG);
                mConfigDoc.AppendChild(mConfigEl);
                return false; 	
			}
            finally
            {
                try
                {
                    lo_SR.Close ();
                }
                catch (Exception) //'error trapping
                {                    
                  //no need to do anything,just ensure the app won't crash
                }
            }        
		}

        public bool SaveConfig()
		{
            StreamWriter lo_SW = null;
			try {
                // The StreamWriter overwrites the file at mFileName with the whole in-memory
                // document. Setters change only memory, so nothing persists until this runs.
                lo_SW= new StreamWriter(mFileName); 
				mConfigDoc.Save(lo_SW);

				return true;
			}
			catch (Exception) {
				// Failure is reported only through false; the in-memory settings stay as they
				// were.
				return false;
			}
            finally
            {
                try
                {
                    lo_SW.Close();
                }
                catch (Exception) //'error trapping
                {
                    //no need to do anything,just ensure the app won't crash
                }
            }        
		}

		private string GetElementByTagName(string name,string def)
		{
			try {
				// GetElementsByTagName matches tag names case-sensitively across all descendants
				// of the root, not just direct children, and the first match in document order
				// wins. For example, <config><timeout>5000</timeout></config> gives "5000" for
				// TIMEOUT.
				XmlNodeList nodeList=mConfigEl.GetElementsByTagName(name);
				if (nodeList==null || nodeList.Count==0)
					return def;

				return nodeList[0].InnerText.ToString();
			}
			catch (Exception) {
				// Any exception, such as mConfigEl being null, also yields the default.
				return def;			
			}
		}

        private void SetElementByTagName(string name, string text)
		{
			try {
				XmlNode node=null;
				XmlNodeList nodeList=mConfigEl.GetElementsByTagName(name);
				if ( nodeList==null || nodeList.Count==0) {
					// A missing tag becomes a new element with no namespace, appended as the
					// root's last child. An existing tag has only its first match overwritten, so
					// any duplicates keep their old text.
					node=mConfigDoc.CreateNode(XmlNodeType.Element,name,null);
					mConfigEl.AppendChild(node);					
				}
				else {
					node=nodeList[0];									
				}
				node.InnerText=text;
			}
			catch (Exception) {
				// Exceptions end the call without changing the document and without any signal to
				// the caller.
				return ;			
			}
		}

        private void ExitApplication()
		{
			try {
				// Ends the current process at once; no finally blocks run and SaveConfig is not
				// called, so unsaved setting changes are lost.
				System.Diagnostics.Process.GetCurrentProcess().Kill();
			}
			catch (Exception) { }		
		}

    }
}
