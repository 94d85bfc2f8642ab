/*
 * Signs a user in and loads the operations they may perform into the shared mOperationList.
 * Authenticate posts the user name and encoded password as JSON and reads either an error object
 * or an array of ID/Name operations. Validate and GetRoles fetch by GET instead and read a map
 * keyed by the upper-cased UserID, whose array supplies the operations. Every path clears
 * mOperationList before refilling it, and all methods swallow exceptions, returning false or null,
 * or simply stopping.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Text;
using Data;

namespace AT.SAL
{
    public class LogIn : JRequest
    {

        private string URILogin = Data.SharedResourcePool.Instance.URI_SERVICES + "UserLogin";
        private string URISOALogin = "http://" + Data.SharedResourcePool.Instance.ServerIP + ":8001/soa-infra/services/default/UpdateService/process";

        //Get Role
        public string GetRoles(string searchText)
        {

            try
            {
                // searchText is used as the complete request URI; the raw body is both parsed into
                // mOperationList by FillData and returned, and null is returned on any failure.
                string URI = string.Format(searchText);
                HttpWebRequest postRequest = (HttpWebRequest)WebRequest.Create(URI);
                postRequest.Method = "GET";

                HttpWebResponse response = (HttpWebResponse)postRequest.GetResponse();
                Stream stream = response.GetResponseStream();
                string responseString = null;

                using (StreamReader reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    reader.Close();
                }
                FillData(responseString);
                return responseString;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public void FillData(string resp)
        {
            try
            {
                object responseFromServer = JSON.JsonDecode(resp);
                // The choice goes by the decoded type's name: a JSON array goes to FillList and
                // anything else, such as an object, to FillTable.
                if (responseFromServer.GetType().Name == "ArrayList")
                {
                    FillList(responseFromServer);
                }
                else
                {
                    FillTable(responseFromServer);
                }

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Expects a Hashtable holding, under the upper-cased UserID, an array of operation names;
        /// each name is used as both ID and DisplayName.
        /// </summary>
        private void FillTable(object obj)
        {
            try
            {
                SharedResourcePool.Operation item = new SharedResourcePool.Operation();
                if (SharedResourcePool.Instance.mOperationList == null)
                {
                    SharedResourcePool.Instance.mOperationList = new System.Collections.Generic.List<SharedResourcePool.Operation>();
                }
                else
                {
                    SharedResourcePool.Instance.mOperationList.Clear();
                }

                // If the key is absent, al is null and al.Count throws; the catch leaves
                // mOperationList already cleared and empty.
                Hashtable hash = (Hashtable)obj;
                ArrayList al = (ArrayList)hash[SharedResourcePool.Instance.UserID.ToUpper()];

                for (int i = 0; i < al.Count; i++)
                {
                    item.ID = al[i].ToString();
                    item.DisplayName = al[i].ToString();
                    SharedResourcePool.Instance.mOperationList.Add(item);
                }
            }
            catch (Exception ex)
            {
            }

        }
        private void FillList(object obj)
        {
        }
        //Validate with user by role service
        public bool Validate()
        {
            try
            {

                // Credentials go into the query string of a GET; the result is read the same way
                // as in FillTable, keyed by the upper-cased UserID.
                string paramraters = string.Concat("&userID=", SharedResourcePool.Instance.UserID, "&password=", SharedResourcePool.Instance.UserPassword);
                object responseFromSer = GetDetail(URILogin + "?format%20=json" + paramraters);

                SharedResourcePool.Operation item = new SharedResourcePool.Operation();

                if (SharedResourcePool.Instance.mOperationList == null)
                {
                    SharedResourcePool.Instance.mOperationList = new System.Collections.Generic.List<SharedResourcePool.Operation>();
                }
                else
                {
                    SharedResourcePool.Instance.mOperationList.Clear();
                }

                // A null reply or missing user key throws inside the try, so the method returns
                // false only through the catch; reaching the end returns true even for an empty
                // array.
                Hashtable hash = (Hashtable)responseFromSer;
                ArrayList al = (ArrayList)hash[SharedResourcePool.Instance.UserID.ToUpper()];

                for (int i = 0; i < al.Count; i++)
                {
                    item.ID = al[i].ToString();
                    item.DisplayName = al[i].ToString();
                    SharedResourcePool.Instance.mOperationList.Add(item);
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool Authenticate(string _userID, string _password)
        {
            string returnStatus = string.Empty;
            
            try
            {
                // An empty or null encoded password ends the attempt with false before any request
                // is made.
                string strPwd = Util.EncodePassword(_password);

                if (!string.IsNullOrEmpty(strPwd))
                {
                    Hashtable hash = new Hashtable();

                    hash.Add("uname", _userID);
                    hash.Add("pwd", strPwd);

                    string type = string.Empty;

                    // POST body is the JSON object {"uname":..., "pwd":...}; ContentLength must
                    // match the UTF-8 byte count written to the request stream.
                    HttpWebRequest postRequest = (HttpWebRequest)WebRequest.Create(URILogin);
                    postRequest.Method = "POST";

                    var reqParams = JSON.JsonEncode(hash);

                    byte[] byteData = UTF8Encoding.UTF8.GetBytes(reqParams.ToString());
                    postRequest.ContentType = "text/json; charset=UTF-8";
                    postRequest.Accept = "text/json";
                    postRequest.ContentLength = byteData.Length;
                    Stream postStream = postRequest.GetRequestStream();
                    postStream.Write(byteData, 0, byteData.Length);
                    postStream.Close();
                    postRequest.Timeout = 200000;
                    HttpWebResponse response = (HttpWebResponse)postRequest.GetResponse();

                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        returnStatus = reader.ReadToEnd();
                        reader.Close();
                    }

                    // The hash holding the encoded password is cleared once the reply has been
                    // read.
                    hash.Clear();

                    if (returnStatus != null)
                    {
                        object responseFromServer = JSON.JsonDecode(returnStatus);
                        // An object reply must carry a type key: without it, hashReturn["type"] is
                        // null, ToString throws and the catch returns false; type "Error" copies
                        // err into SharedResourcePool.Error.
                        if (responseFromServer.GetType().Name == "Hashtable")
                        {
                            Hashtable hashReturn = (Hashtable)responseFromServer;
                            type = hashReturn["type"].ToString();
                            if (type == "Error")
                            {
                                SharedResourcePool.Instance.Error = hashReturn["err"].ToString(); 
                                return false;
                            }
                        }

                        // An array reply replaces mOperationList with one entry per element,
                        // taking ID from "ID" and DisplayName from "Name", e.g.
                        // [{"ID":"1","Name":"A"}] gives one entry.
                        if (responseFromServer.GetType().Name == "ArrayList")
                        {
                            SharedResourcePool.Operation item = new SharedResourcePool.Operation();

                            if (SharedResourcePool.Instance.mOperationList == null)
                            {
                                SharedResourcePool.Instance.mOperationList = new System.Collections.Generic.List<SharedResourcePool.Operation>();
                            }
                            else
                            {
                                SharedResourcePool.Instance.mOperationList.Clear();
                            }

                            ArrayList al = (ArrayList)responseFromServer;
                            for (int i = 0; i < al.Count; i++)
                            {
                                Hashtable h = (Hashtable)al[i];
                                item.ID = h["ID"].ToString();
                                item.DisplayName = h["Name"].ToString();
                                SharedResourcePool.Instance.mOperationList.Add(item);
                            }

                        }

                        // Any non-error reply counts as success, including an object whose type is
                        // not "Error" or an empty array.
                        return true;
                    }

                    return false;
                }
                else
                {
                    return false;
                }
                
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
