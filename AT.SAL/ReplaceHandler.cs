/*
 * Replaces a damaged bottle code with a new one by posting both codes as JSON to the
 * ReplaceBottleWithBottle service. The endpoint is picked from the shared HHoperatingLoc, and the
 * reply is read like the other JSON posts: an object with type "Error" fails and puts its err text
 * into SharedResourcePool.Error, and any other reply succeeds. Unlike the GET handlers, this class
 * builds its own request rather than using JRequest.
 */
using System;
using System.Net;
using System.IO;
using System.Collections;
using System.Text;
using Data;

namespace AT.SAL
{
    public class ReplaceHandler
    {
        private readonly string URIDistReplace = Data.SharedResourcePool.Instance.URI_SERVICES + "ReplaceBottleWithBottle";
        private readonly string URIDepoReplace = Data.SharedResourcePool.Instance.URI_SERVICES + "ReplaceBottleWithBottle";

        public bool Complete(string pDamageBarcode, string pNewBarcode)
        {
            string Url = string.Empty;
            string type = string.Empty;
            try
            {
                // The comparison ignores case, so "Depot" and "DEPOT" both match; any other
                // location leaves Url empty, WebRequest.Create throws and the catch returns false.
                if (SharedResourcePool.Instance.HHoperatingLoc.ToUpper() == "DISTILLERY")
                {
                    Url = URIDistReplace;
                }
                else if (SharedResourcePool.Instance.HHoperatingLoc.ToUpper() == "DEPOT")
                {
                    Url = URIDepoReplace;
                }

                // Order matters in the shcode array: the damaged code comes first and the new code
                // second, so shcount is always 2.
                ArrayList changelist = new ArrayList();
                changelist.Add(pDamageBarcode);
                changelist.Add(pNewBarcode);

                Hashtable hash = new Hashtable();
                hash.Add("shcount", changelist.Count);
                hash.Add("shcode", changelist);


                string responseString = string.Empty;
                HttpWebRequest postRequest = (HttpWebRequest)WebRequest.Create(Url);
                postRequest.Method = "POST";

                var reqParams = JSON.JsonEncode(hash);
                byte[] byteData = UTF8Encoding.UTF8.GetBytes(reqParams.ToString());

                postRequest.ContentType = "text/json; charset=UTF-8";
                postRequest.Accept = "text/json";
                postRequest.ContentLength = byteData.Length;
                Stream postStream = postRequest.GetRequestStream();
                postStream.Write(byteData, 0, byteData.Length);
                postStream.Close();
                // The timeout is assigned only after the body has been written, just before the
                // reply is awaited.
                postRequest.Timeout = 200000;

                HttpWebResponse response = (HttpWebResponse)postRequest.GetResponse();

                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    responseString = reader.ReadToEnd();
                }
                changelist.Clear();
                hash.Clear();

                if (responseString != null)
                {
                    object responseFromServer = JSON.JsonDecode(responseString);
                    // Only an object reply is inspected; it needs a type key, since a missing one
                    // makes ToString throw and the method return false.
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

                    // An array or any object whose type is not "Error" is taken as success.
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Url = string.Empty;
                return false;
            }
        }


    }
}
