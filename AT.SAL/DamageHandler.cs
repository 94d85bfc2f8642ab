/*
 * Looks up and marks damage on cases or single products through GET calls made with GetDetail from
 * JRequest. GetVerifyCase refills the shared mDamageCaseList from the lookup reply. CompleteDamage
 * picks a plain or ASN endpoint from the shared mTransitDamageASN, returns the reply's type and
 * leaves its err text in mDamageErrMsg. Both methods catch every exception and report failure only
 * through their return value.
 */
using System;
using System.Collections;
using Data;

namespace AT.SAL
{
    public class DamageHandler : JRequest
    {
        /// <summary>
        /// Each endpoint ends in its query key, so callers append only the raw code; the base
        /// address is read from SharedResourcePool once, when the handler is constructed.
        /// </summary>
        private readonly string URIVerificationCase = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyCase?format=json&casebarcode=";
        private readonly string URIVerificationProduct = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyProduct?format=json&shcode=";
        private readonly string URICompleteCase = Data.SharedResourcePool.Instance.URI_SERVICES + "MarkCaseDamage?format=json&casebarcode=";
        private readonly string URICompleteProduct = Data.SharedResourcePool.Instance.URI_SERVICES + "MarkProductDamage?format=json&shcode=";

        private readonly string URICompleteASNCase = Data.SharedResourcePool.Instance.URI_SERVICES + "MarkASNCaseDamage?format=json&casebarcode=";
        private readonly string URICompleteASNProduct = Data.SharedResourcePool.Instance.URI_SERVICES + "MarkASNProductDamage?format=json&shcode=";


        public bool GetVerifyCase(string caseId, string opt)
        {
            try
            {
                object obj;

                // Any opt other than "case" is sent as a product-code lookup.
                if (opt == "case")
                {
                    obj = GetDetail(URIVerificationCase + caseId);
                }
                else
                {
                    obj = GetDetail(URIVerificationProduct + caseId);
                }

                // The list is emptied before the reply is checked, so after an error or failed
                // call it holds no entries from an earlier lookup.
                if (SharedResourcePool.Instance.mDamageCaseList != null)
                {
                    SharedResourcePool.Instance.mDamageCaseList.Clear();
                }
                else
                {
                    SharedResourcePool.Instance.mDamageCaseList = new System.Collections.Generic.List<SharedResourcePool.Damage>();
                }

                SharedResourcePool.Damage item;

                // A null reply from GetDetail leaves hash null, so ContainsKey throws and the
                // catch returns false; a reply carrying a type key is treated as an error.
                Hashtable hash=(Hashtable)obj;
                if (hash.ContainsKey("type"))
                {
                    return false;
                }
                // Each reply pair becomes one Damage entry: a reply {"K1":"V1","K2":"V2"} gives
                // two entries, CaseID K1/Name V1 and CaseID K2/Name V2, in Hashtable order.
                foreach (DictionaryEntry d in hash)
                {
                    item = new SharedResourcePool.Damage();
                    item.CaseID = d.Key.ToString();
                    item.Name = d.Value.ToString();
                    SharedResourcePool.Instance.mDamageCaseList.Add(item);
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public string CompleteDamage(string id, string opt)
        {
            try
            {
                object obj;

                // Within each branch, a non-empty mTransitDamageASN switches to the ASN variant of
                // the endpoint.
                if (opt == "case")
                {
                    //Damage From ASN
                    if (SharedResourcePool.Instance.mTransitDamageASN!=string.Empty)
                    {
                        obj = GetDetail(URICompleteASNCase + id);
                    }
                    else
                    {
                        obj = GetDetail(URICompleteCase + id);
                    }
                   
                }
                else
                {
                     //ASN 
                    if (SharedResourcePool.Instance.mTransitDamageASN != string.Empty)
                    {
                        obj = GetDetail(URICompleteASNProduct + id);
                    }
                    else
                    {//Other  
                        obj = GetDetail(URICompleteProduct + id);
                    }
                   
                }

                // A null reply or a missing err or type key throws here; the catch then stores the
                // exception text in mDamageErrMsg and returns null, so callers can tell failure by
                // the null.
                Hashtable hash = (Hashtable)obj;
                SharedResourcePool.Instance.mDamageErrMsg=hash["err"].ToString();
                return hash["type"].ToString();
            }
            catch (Exception ex)
            {
                SharedResourcePool.Instance.mDamageErrMsg = ex.Message;
                return null;
            }
        }
    }
}
