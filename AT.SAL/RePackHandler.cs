/*
 * Sends repack requests for a damaged case to a web service and keeps the shared state on
 * SharedResourcePool.Instance in step with the answers. GetDamageDetail resets mRePackItemList to
 * a single entry holding the case's damage count and adds that count to intEQty. RepackCase checks
 * one scanned item against the case. On success it raises intSQty and copies the new value into
 * that first entry. Complete posts the collected item codes with the case barcode and ASN id,
 * choosing the endpoint from HHoperatingLoc. Failures return false or null, and where the reply or
 * exception gives a message it is left in SharedResourcePool.Instance.Error.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Net;
using System.IO;
using Data;

namespace AT.SAL
{
    public class RePackHandler : JRequest
    {
        /// <summary>
        /// Complete uses this endpoint when HHoperatingLoc is DISTILLERY and the next one when it
        /// is DEPOT.
        /// </summary>
        private readonly string URIDistRePack = Data.SharedResourcePool.Instance.URI_SERVICES + "RepackCase";
        private readonly string URIDepoRePack = Data.SharedResourcePool.Instance.URI_SERVICES + "ASNRepackCase";
        /// <summary>
        /// GetDamageDetail and RepackCase append the case barcode straight onto these query URLs,
        /// with no encoding.
        /// </summary>
        private readonly string URICaseDamegeCount = Data.SharedResourcePool.Instance.URI_SERVICES + "GetDamageCountForCase?format=json&casebarcode=";
        private readonly string URIVerifyRepackProduct = Data.SharedResourcePool.Instance.URI_SERVICES + "VerifyProductForStorageRepack?format=json&casebarcode=";
        public bool Complete(ArrayList ItemList, string asnId)
        {
            string _strType;
            string URI = string.Empty;
            try
            { 
                    // The comparison ignores case because of ToUpper. If HHoperatingLoc matches
                    // neither value, URI stays empty and WebRequest.Create throws. The catch then
                    // stores that exception's message and returns false.
                    if (Data.SharedResourcePool.Instance.HHoperatingLoc.ToUpper() == "DISTILLERY")
                        URI = URIDistRePack;
                    else if (Data.SharedResourcePool.Instance.HHoperatingLoc.ToUpper() == "DEPOT")
                        URI = URIDepoRePack;
                    Hashtable hTableRequest = new Hashtable();
                    hTableRequest.Add("casebarcode", Data.SharedResourcePool.Instance.RepackCaseID);
                    // shcount is the list's count at this moment, and shcode carries the list
                    // itself for JSON.JsonEncode to serialise.
                    hTableRequest.Add("shcount", ItemList.Count);
                    hTableRequest.Add("shcode", ItemList);
                    hTableRequest.Add("asnid", asnId);
                    _strType = string.Empty;
                    HttpWebRequest _objReq = (HttpWebRequest)System.Net.WebRequest.Create(URI);
                    _objReq.Method = "POST";
                    byte[] _arrData = Encoding.UTF8.GetBytes(JSON.JsonEncode(hTableRequest));
                    _objReq.ContentType = "text/json; charset=UTF-8";
                    _objReq.Accept = "text/json";
                    // ContentLength has to be set before GetRequestStream, because HttpWebRequest
                    // rejects changes to it once the request stream has been obtained.
                    _objReq.ContentLength = _arrData.Length;
                    Stream _objStrmReq = _objReq.GetRequestStream();
                    _objStrmReq.Write(_arrData, 0, _arrData.Length);
                    _objStrmReq.Close();
                    // Timeout is in milliseconds, so the GetResponse call below waits up to 200
                    // seconds.
                    _objReq.Timeout = 200000;
                    HttpWebResponse _objRes = (HttpWebResponse)_objReq.GetResponse();
                    string strResult;
                    using (StreamReader sr = new StreamReader(_objRes.GetResponseStream()))
                    {
                        strResult = sr.ReadToEnd();
                    }
                    hTableRequest.Clear();
                    if (strResult != null)
                    {
                        object _objRepObj = JSON.JsonDecode(strResult);
                        // A reply that decodes to something other than a Hashtable counts as
                        // success, and so does a Hashtable whose type is not "Error".
                        if (_objRepObj.GetType().Name == "Hashtable")
                        {
                            Hashtable _hst = (Hashtable)_objRepObj;
                            _strType = _hst["type"].ToString();
                            if (_strType == "Error")
                            {
                                Data.SharedResourcePool.Instance.Error = _hst["err"].ToString();
                                return false;
                            }
                        }
                        // The caller's list is emptied only on success; on any failure it still
                        // holds its item codes.
                        ItemList.Clear();
                        return true;
                    }
                return false;
            }
            catch (Exception ex)
            {
                URI = string.Empty;
                Data.SharedResourcePool.Instance.Error = ex.Message;
                return false;
            }            
        }

        public DataTable GetDamageDetail(string strCaseID)
        {
            try
            {                
                object _objRes = GetDetail(URICaseDamegeCount + strCaseID);
                DataTable _tblDataSet = new DataTable();
                Data.SharedResourcePool.RePackItem item = new Data.SharedResourcePool.RePackItem();
                
                // Rebuilt on every call so the list holds only this case. intEQty, by contrast, is
                // not reset here and keeps accumulating across calls.
                if(Data.SharedResourcePool.Instance.mRePackItemList == null)
                    Data.SharedResourcePool.Instance.mRePackItemList = new System.Collections.Generic.List<SharedResourcePool.RePackItem>();
                else
                    Data.SharedResourcePool.Instance.mRePackItemList.Clear();

                _tblDataSet.Columns.Add("item_code");
                _tblDataSet.Columns.Add("name");
                _tblDataSet.Columns.Add("exp_qty");
                _tblDataSet.Columns.Add("scanned_qty");
                if (_objRes.GetType().Name == "Hashtable")
                {
                    Hashtable TempArray = (Hashtable)_objRes;
                    // ItemCode takes the reply's type field, EQty takes the damage count, and SQty
                    // starts at "0". Name is not assigned here.
                    item.ItemCode = TempArray["type"].ToString();
                    item.EQty = TempArray["damage"].ToString();
                    item.CaseCode = TempArray["casebarcode"].ToString();
                    item.SQty = "0";
                    Data.SharedResourcePool.Instance.mRePackItemList.Add(item);
                    _tblDataSet.Rows.Add(item.ItemCode, item.Name,  item.EQty, item.SQty);
                    // If damage is not an integer, int.Parse throws after the item and row were
                    // already added, and the method returns null. Example: damage "4" with intEQty
                    // at 0 leaves intEQty at 4.
                    Data.SharedResourcePool.Instance.intEQty += int.Parse(item.EQty);
                }
               
                // A reply that is not a Hashtable gives a table with the four columns and no rows.
                return _tblDataSet;
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        public bool RepackCase(string pCaseCode, string pItemCode)
        {
            try
            {
                object _objRes = GetDetail(this.URIVerifyRepackProduct + pCaseCode + "&shcode=" + pItemCode);

                // A reply that is not a Hashtable throws InvalidCastException here, and the catch
                // turns that into false.
                Hashtable _hst = (Hashtable)_objRes;

                if (_objRes.GetType().Name == "Hashtable")
                {
                    string strType = _hst["type"].ToString();

                    if (strType == "Error")
                    {
                        Data.SharedResourcePool.Instance.Error = _hst["err"].ToString();
                        return false;
                    }
                    if (strType == "Success")
                    {
                        // Needs mRePackItemList to hold an entry; if it is empty or null, this
                        // line throws and the method returns false. Example: intSQty 2 becomes 3
                        // and SQty becomes "3". The entry is copied out, changed and stored back
                        // at index 0.
                        Data.SharedResourcePool.RePackItem itemRepack = Data.SharedResourcePool.Instance.mRePackItemList[0];
                        itemRepack.SQty = (++Data.SharedResourcePool.Instance.intSQty).ToString();
                        Data.SharedResourcePool.Instance.mRePackItemList[0] = itemRepack;
                        return true;
                    }
                    // Any type other than Error or Success is still accepted, without changing any
                    // count.
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
