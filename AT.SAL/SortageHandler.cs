/*
 * Handles bottle shortages in a case. GetCaseItemDetail fetches the case by barcode through
 * GetDetail, returns its product type and fills the public mShortageSHlist with the case's codes.
 * Complete then posts that list, with the case barcode, its count and the ASN id, to
 * MarkBottleShortage. The list is the state the two calls share: Complete needs GetCaseItemDetail,
 * or a caller, to have set it, otherwise mShortageSHlist.Count throws and Complete returns false.
 */
using System;
using System.Net;
using System.IO;
using System.Collections;
using System.Text;
using Data;

namespace AT.SAL
{
    public class SortageHandler : JRequest
    {
        /// <summary>
        /// Holds the codes of the current case as strings; callers may edit it between
        /// GetCaseItemDetail and Complete, and Complete sends whatever it holds then.
        /// </summary>
        public ArrayList mShortageSHlist;
        private readonly string URIRePack = Data.SharedResourcePool.Instance.URI_SERVICES + "ASNRepackCase";
        private readonly string URIShortInCaseDesc = Data.SharedResourcePool.Instance.URI_SERVICES + "GetCaseDetails?format=json&casebarcode=";
        private readonly string URIShortComplete = Data.SharedResourcePool.Instance.URI_SERVICES + "MarkBottleShortage";

        public bool Complete(string CaseID, string AsnID, out string Error)
        {
            Error = string.Empty;
            try
            {
                
                Hashtable hash = new Hashtable();
                hash.Add("casebarcode", CaseID);
                // shcount is taken from the list at send time, so it always matches the number of
                // codes in shcode.
                hash.Add("shcount", mShortageSHlist.Count);
                hash.Add("shcode", mShortageSHlist);
                hash.Add("asnid", AsnID);


                string type = string.Empty;
                HttpWebRequest postRequest = (HttpWebRequest)WebRequest.Create(URIShortComplete);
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

                string responseString = null;                

                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    responseString = reader.ReadToEnd();
                }

                if (responseString != null)
                {
                    object responseFromServer = JSON.JsonDecode(responseString);
                    // An object reply with type "Error" sets the out Error to its err text and
                    // fails; an object without a type key throws and returns false with Error left
                    // empty.
                    if (responseFromServer.GetType().Name == "Hashtable")
                    {
                        Hashtable hashReturn = (Hashtable)responseFromServer;
                        type = hashReturn["type"].ToString();
                        if (type=="Error")
                        {
                            Error = hashReturn["err"].ToString(); 
                            return false;
                        }
                    }
                    // Any other decoded reply, including an array, counts as success.
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Get case Item detail
        /// </summary>
        public bool GetCaseItemDetail(string strCaseID, out string ProductCode)
        {
            // ProductCode starts empty so a failed lookup still returns a defined value.
            ProductCode = string.Empty;
            
            try
            {
                object response = GetDetail(URIShortInCaseDesc + strCaseID);
                Hashtable htResult = (Hashtable)response;

                // A null reply or missing prodtype key throws here, returning false before
                // mShortageSHlist is touched, so it keeps its previous contents.
                ProductCode = htResult["prodtype"].ToString();

                // When shcode is present the existing list is reused and refilled; each code is
                // stored through ToString, so numeric codes become strings.
                if (htResult.Contains("shcode"))
                {
                    if (mShortageSHlist != null)
                    {
                        mShortageSHlist.Clear();
                    }
                    else
                    {
                        mShortageSHlist = new ArrayList();
                    }
                    ArrayList shList = (ArrayList)htResult["shcode"];
                    for (int j = 0; j < shList.Count; j++)
                    {
                        string _sh = shList[j].ToString();
                        mShortageSHlist.Add(_sh);
                    }
                }
                else
                {
                    // A case without shcode gets a new empty list, so a following Complete posts
                    // shcount 0.
                    mShortageSHlist = new ArrayList();
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
