/*
 * Checks a scanned id against one of nine verification endpoints and turns the reply into rows of
 * the shared mTrackList. GetVerifyCase picks the endpoint from opt, fetches through GetDetail and
 * stops early on a null or error reply. Otherwise each top-level pair of the reply becomes one
 * Track, while a Products array becomes one Track per product.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data;

namespace AT.SAL
{
    public class VerificationHandler : JRequest
    {
        private readonly string URIVerificationCase = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyCase?format=json&casebarcode=";
        private readonly string URIVerificationProduct = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyProduct?format=json&shcode=";
        private readonly string URIVerificationTP = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyTp?format=json&tpid=";
        private readonly string URIVerificationIM = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyIM?format=json&Imid=";
        private readonly string URIVerificationCSDP = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyCSDP?format=json&csdpid=";
        private readonly string URIVerificationEP = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyEP?format=json&epid=";
        private readonly string URIVerificationNW = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyNW?format=json&nwid=";
        private readonly string URIVerificationID = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyIDT?format=json&Idtid=";
        private readonly string URIVerificationOFIDT = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyOFIDT?format=json&ofidt=";


        /// <summary>
        /// opt must match exactly one of the listed labels, case-sensitive; note that "CP" maps to
        /// the CSDP endpoint and "ID" to the IDT endpoint.
        /// </summary>
        public bool GetVerifyCase(string caseId, string opt)
        {
            try
            {
                string type = string.Empty;
                object obj = null;

                if (opt == "case")
                {
                    obj = GetDetail(URIVerificationCase + caseId);
                }
                else if (opt == "product")
                {
                    obj = GetDetail(URIVerificationProduct + caseId);
                }
                else if (opt == "TP")
                {
                    obj = GetDetail(URIVerificationTP + caseId);
                }
                else if (opt == "IM")
                {
                    obj = GetDetail(URIVerificationIM + caseId);
                }
                else if (opt == "EP")
                {
                    obj = GetDetail(URIVerificationEP + caseId);
                }
                else if (opt == "CP")
                {
                    obj = GetDetail(URIVerificationCSDP + caseId);
                }
                else if (opt == "ID")
                {
                    obj = GetDetail(URIVerificationID + caseId);
                }
                else if (opt == "OFIDT")
                {
                    obj = GetDetail(URIVerificationOFIDT + caseId);
                }
                else if (opt == "NW")
                {
                    obj = GetDetail(URIVerificationNW + caseId);
                }

                // An unknown opt leaves obj null, as does a failed fetch; both return false here
                // before mTrackList is touched, so the previous rows stay.
                if (obj == null) return false;

                // Past this point the list is always reset, so an error reply leaves mTrackList
                // empty.
                if (SharedResourcePool.Instance.mTrackList != null)
                {
                    SharedResourcePool.Instance.mTrackList.Clear();
                }
                else
                {
                    SharedResourcePool.Instance.mTrackList = new System.Collections.Generic.List<SharedResourcePool.Track>();
                }

                
                Hashtable hash = (Hashtable)obj;
                // Only a type of exactly "Error" aborts; any other type value stays in the hash
                // and is emitted as a TYPE row below.
                if (hash.Contains("type"))
                {
                    type = hash["type"].ToString();
                    if (type == "Error")
                    {
                        return false;
                    }
                }

                SharedResourcePool.Track item;

                // Hashtable enumeration order is not insertion order, so the row order in
                // mTrackList follows the table, not the JSON text.
                foreach (DictionaryEntry d in hash)
                {
                    item = new SharedResourcePool.Track();
                    // For each product, Location takes its type and Operaton its count without
                    // upper-casing, e.g. {"Products":[{"type":"a","count":3}]} gives a row a/3.
                    if (d.Key.Equals("Products"))
                    {
                        ArrayList listProducts = (ArrayList)hash["Products"];
                        for (int j = 0; j < listProducts.Count; j++)
                        {
                            item = new SharedResourcePool.Track();
                            Hashtable h = (Hashtable)listProducts[j];
                            item.Location = h["type"].ToString();
                            item.Operaton = h["count"].ToString();
                            SharedResourcePool.Instance.mTrackList.Add(item);
                        }
                    }
                    else
                    {
                        // Other pairs are upper-cased: {"status":"ok"} gives Location STATUS and
                        // Operaton OK; a null value would throw here and make the method return
                        // false.
                        item.Location = d.Key.ToString().ToUpper();
                        item.Operaton = d.Value.ToString().ToUpper();
                        SharedResourcePool.Instance.mTrackList.Add(item);
                    }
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
