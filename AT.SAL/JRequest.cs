/*
 * Base for the service handlers: GetDetail sends a GET to the given URI, waits up to 200000 ms
 * (200 seconds), reads the whole body and returns it decoded by JSON.JsonDecode, which callers
 * cast to Hashtable or ArrayList.
 */
using System;
using System.Net;
using System.IO;

namespace AT.SAL
{
    public class JRequest
    {
        protected object GetDetail(string URI)
        {
            Stream stream = null;
            string responseString = null;

            try
            {
                HttpWebRequest postRequest = (HttpWebRequest)WebRequest.Create(URI);
                postRequest.Method = "GET";
                postRequest.Timeout = 200000;

                HttpWebResponse response = (HttpWebResponse)postRequest.GetResponse();
                
                stream = response.GetResponseStream();

                using (StreamReader reader = new StreamReader(stream))
                {
                    responseString = reader.ReadToEnd();
                    reader.Close();
                }

                return JSON.JsonDecode(responseString);
            }
            catch (Exception ex)
            {
                // Any network, timeout or decode failure ends here, so every caller must handle a
                // null result.
                return null;
            }
        }
    }
}
