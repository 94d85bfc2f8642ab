/*
 * Records a permit's inward or outward movement by posting its barcode to one of two service
 * endpoints built from SharedResourcePool.URI_SERVICES. Inward and Outward differ only in the URL
 * they pass to Complete. Complete sends a JSON object holding the barcode, reads the whole reply
 * and decodes it with JSON.JsonDecode. The result is true unless the reply is an object whose type
 * is "Error" (its err text goes to Error), or some step throws (the exception message goes to
 * Error).
 */
using System;
using System.Net;
using System.IO;
using System.Collections;
using System.Text;
using Data;

namespace AT.SAL
{
    public class InOut
    {
        private readonly string URIInward = Data.SharedResourcePool.Instance.URI_SERVICES + "InwardPermit";
        private readonly string URIOutward = Data.SharedResourcePool.Instance.URI_SERVICES + "OutwardPermit";

        public bool Inward(string pBarcode, ref string Error)
        {
            return Complete(URIInward, pBarcode, ref Error);
        }

        public bool Outward(string pBarcode, ref string Error)
        {
            return Complete(URIOutward, pBarcode, ref Error);
        }

        private bool Complete(string Url, string pBarcode, ref string Error)
        {
            try
            {
                Hashtable hash = new Hashtable();
                hash.Add("permitid", pBarcode);

                HttpWebRequest postRequest = (HttpWebRequest)WebRequest.Create(Url);
                postRequest.Method = "POST";

                // The Hashtable encodes as {"permitid":"<barcode>"}. ContentLength comes from the
                // UTF-8 byte count, not the character count, because one character can take
                // several bytes.
                byte[] byteData = UTF8Encoding.UTF8.GetBytes(JSON.JsonEncode(hash));
                postRequest.ContentType = "text/json; charset=UTF-8";
                postRequest.Accept = "text/json";
                postRequest.ContentLength = byteData.Length;
                Stream postStream = postRequest.GetRequestStream();
                postStream.Write(byteData, 0, byteData.Length);
                postStream.Close();
                // The timeout is in milliseconds, so 200000 is 200 seconds.
                postRequest.Timeout = 200000;

                HttpWebResponse response = (HttpWebResponse)postRequest.GetResponse();
                string responseString = null;
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    responseString = reader.ReadToEnd();
                }

                // JsonDecode returns null for unparsable text. GetType then throws, and the catch
                // turns that into false with the exception's message.
                object responseFromServer = JSON.JsonDecode(responseString);
                // Only an object reply can signal failure. An array, a plain value or an object
                // without type "Error" all count as success.
                if (responseFromServer.GetType().Name == "Hashtable")
                {
                    Hashtable hashReturn = (Hashtable)responseFromServer;
                    if (hashReturn.Contains("type") && hashReturn["type"].ToString() == "Error")
                    {
                        Error = hashReturn["err"].ToString();
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                return false;
            }
        }
    }
}
