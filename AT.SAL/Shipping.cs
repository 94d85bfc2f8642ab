/*
 * Talks to the shipping web service about transport permits and mirrors the replies into shared
 * lists on SharedResourcePool.Instance. GetTPList fills mShipTPList and a matching DataTable. The
 * ID of mSelectedShipTP goes into the URLs used by getTagData, getTagDataEx and Complete.
 * GetTPDetail resets mShipDataList, mBarcodeList, mShipDataListNew and objTable, then loads the
 * permit's product lines and case barcodes. getTagDataEx validates a scan and updates scanned
 * counts in mShipDataList for keys found in objTable. Complete, CompleteEx and Cancel send the
 * final or reset request, and every public method turns exceptions into false or null.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using Data;

namespace AT.SAL
{
    public class Shipping : JRequest
    {
        /// <summary>
        /// CompleteLoading URL ending in tpid=; Complete and CompleteEx append the permit id to it.
        /// </summary>
        private string URIAssociateCaseBarcodesWithTPNew = Data.SharedResourcePool.Instance.URI_SERVICES + "CompleteLoading?format=json&tpid=";
        private string URIAssociateCaseBarcodesWithTP = Data.SharedResourcePool.Instance.URI_SERVICES + "AssociateCaseBarcodesWithTP";
        private string URIGetTpList = Data.SharedResourcePool.Instance.URI_SERVICES + "GetTpListing";
        private string URIGetTpCaseDetails = Data.SharedResourcePool.Instance.URI_SERVICES + "GetTpCaseDetails?format%20=json&tpid=";
        private string URIValidateCaseBarcode = Data.SharedResourcePool.Instance.URI_SERVICES + "GetProductTypeForCaseBarcode?format%20=json&casebarcode=";
        private string URICacelTransaction = Data.SharedResourcePool.Instance.URI_SERVICES + "ResetCaseBarcodesWithTP?format%20=json&tpid=";
        /// <summary>
        /// QuickLoadingTP URL used to validate each scan. The tag is appended as casebarcode or
        /// shcode after the permit id.
        /// </summary>
        private string URIValidateCaseBarcodeNew = Data.SharedResourcePool.Instance.URI_SERVICES + "QuickLoadingTP?format%20=json&tpid=";
        public DataTable GetTPList()
        {
            try
            {
                // The listing is expected to be an ArrayList of Hashtables. Any other reply makes
                // the cast in the loop throw, and the method then returns null.
                object _objRes = GetDetail(URIGetTpList);
                DataTable _tblDataSet = new DataTable();

                // Reset on each call so mShipTPList holds only this listing.
                if (Data.SharedResourcePool.Instance.mShipTPList != null)
                    Data.SharedResourcePool.Instance.mShipTPList.Clear();
                else
                Data.SharedResourcePool.Instance.mShipTPList = new List<Data.SharedResourcePool.TransportPermit>();

                _tblDataSet.Columns.Add("tp_id");
                _tblDataSet.Columns.Add("to_location");
                _tblDataSet.Columns.Add("truck_no");

                // Rows and mShipTPList entries are added together, and skipped entries go into
                // neither. Row n of the table therefore matches element n of mShipTPList.
                for (int i = 0; i < ((ArrayList)_objRes).Count; i++)
                {
                            Data.SharedResourcePool.TransportPermit _objTransport = new SharedResourcePool.TransportPermit();

                            // A missing key gives null from the Hashtable indexer, and ToString on
                            // it throws. One incomplete entry therefore makes the whole call
                            // return null.
                            _objTransport.StartTime = ((Hashtable)((ArrayList)_objRes)[i])["created_time"].ToString();
                            _objTransport.ValidPeriod = ((Hashtable)((ArrayList)_objRes)[i])["valid_period"].ToString();
                            _objTransport.VehicleNo = ((Hashtable)((ArrayList)_objRes)[i])["vehicle_no"].ToString();
                            _objTransport.SourceLocID = ((Hashtable)((ArrayList)_objRes)[i])["source_loc_id"].ToString();
                            _objTransport.Status = ((Hashtable)((ArrayList)_objRes)[i])["status"].ToString();

                            // Entries with status "14" are dropped from both the list and the
                            // table unless ShowComplete is set. When they are kept, they are
                            // flagged Completed.
                            if (_objTransport.Status == "14")//Loading Completed
                            {
                                if (!SharedResourcePool.Instance.ShowComplete) continue;
                                _objTransport.Completed = true;
                            }
                            else if (_objTransport.Status == "18")
                            {
                                // Status "18" is only flagged Pending; any other status sets
                                // neither flag.
                                _objTransport.Pending = true;
                            }

                            _objTransport.DestinationLocID = ((Hashtable)((ArrayList)_objRes)[i])["destination_loc_id"].ToString();
                            _objTransport.Synced = ((Hashtable)((ArrayList)_objRes)[i])["synced"].ToString();
                            _objTransport.ID = ((Hashtable)((ArrayList)_objRes)[i])["tpid"].ToString();

                            Data.SharedResourcePool.Instance.mShipTPList.Add(_objTransport);

                            // The to_location column holds the destination location id, and
                            // truck_no holds the vehicle number.
                            _tblDataSet.Rows.Add(_objTransport.ID, _objTransport.DestinationLocID, _objTransport.VehicleNo);
                }
                return _tblDataSet;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        
        public DataTable GetTPDetail(string strTP)
        {
            try
            {
				// The reply is cast to a Hashtable below. Any other reply type makes that cast
				// throw, and the method returns null.
				object _objRes = GetDetail(URIGetTpCaseDetails + strTP);
				DataTable _tblDataSet=new DataTable();
                Data.SharedResourcePool.ShipData itemShip = new Data.SharedResourcePool.ShipData();
                // Both lists are created together when mShipDataList is null and otherwise both
                // cleared, so each call starts from empty lists.
                if (Data.SharedResourcePool.Instance.mShipDataList == null)
                {
                    Data.SharedResourcePool.Instance.mShipDataList = new List<Data.SharedResourcePool.ShipData>();
                    Data.SharedResourcePool.Instance.mBarcodeList = new List<string>();
                }
                else
                {
                    Data.SharedResourcePool.Instance.mShipDataList.Clear();
                    Data.SharedResourcePool.Instance.mBarcodeList.Clear();
                }
                if (Data.SharedResourcePool.Instance.mShipDataListNew==null)
                    Data.SharedResourcePool.Instance.mShipDataListNew=new List<Data.SharedResourcePool.ShipData>();
                else
                    Data.SharedResourcePool.Instance.mShipDataListNew.Clear();
                // objTable is emptied here. getTagDataEx later reads it as a map from PKey to an
                // index in mShipDataList, so entries left from another permit would point at the
                // wrong lines.
                if (SharedResourcePool.Instance.objTable == null)
                    SharedResourcePool.Instance.objTable = new Hashtable();
                else
                    SharedResourcePool.Instance.objTable.Clear();
				_tblDataSet.Columns.Add("item_code");
                _tblDataSet.Columns.Add("name");
                _tblDataSet.Columns.Add("volume");
				_tblDataSet.Columns.Add("exp_qty");
				_tblDataSet.Columns.Add("scanned_qty");
                Hashtable _hst = (Hashtable)_objRes;
                // Each prodtypes entry becomes one ShipData line. remaining goes into RQty, and
                // PKey goes into ID, which getTagDataEx matches scans against.
                if (_hst.Contains("prodtypes"))
                {
                    ArrayList arrList = (ArrayList)_hst["prodtypes"];
                    for (int i = 0; i < arrList.Count; i++)
                    {
                        Hashtable TempArray = (Hashtable)arrList[i];
                        itemShip.ItemCode = TempArray["brand"].ToString();
                        itemShip.EQty = TempArray["count"].ToString();
                        itemShip.SQty = TempArray["scanedcount"].ToString();
                        itemShip.RQty = TempArray["remaining"].ToString();
                        itemShip.Name = TempArray["name"].ToString();
                        itemShip.Volume = TempArray["size"].ToString();
                        itemShip.ID = TempArray["PKey"].ToString();
                        // IsCase is set only for type "Case" (true) or "Sh" (false). Any other
                        // value, or a missing type, leaves it unassigned in this iteration.
                        if (TempArray.ContainsKey("type"))
                        {
                            if (TempArray["type"].ToString() == "Case")
                            {
                                itemShip.IsCase = true;
                            }
                            else if (TempArray["type"].ToString() == "Sh")
                            {
                                itemShip.IsCase = false;
                            }
                        }
                        Data.SharedResourcePool.Instance.mShipDataList.Add(itemShip);
                        // Reads back mShipDataList[i], which is the item just added because the
                        // list was cleared at the start. Index i of the list therefore matches
                        // entry i of prodtypes.
                        _tblDataSet.Rows.Add(Data.SharedResourcePool.Instance.mShipDataList[i].ItemCode, Data.SharedResourcePool.Instance.mShipDataList[i].Name, Data.SharedResourcePool.Instance.mShipDataList[i].Volume, Data.SharedResourcePool.Instance.mShipDataList[i].EQty, Data.SharedResourcePool.Instance.mShipDataList[i].SQty);
                        // intEQty is not reset here and keeps adding the expected counts; for
                        // example, counts "10" and "5" add 15. A non-numeric count throws, and the
                        // method returns null.
                        Data.SharedResourcePool.Instance.intEQty += int.Parse(itemShip.EQty);
                    }
                }
                // Case barcodes are kept as strings in mBarcodeList; they do not go into the
                // table.
                if (_hst.Contains("casebarcodes"))
                {
                    ArrayList arrList = (ArrayList)_hst["casebarcodes"];
                    for (int i = 0; i < arrList.Count; i++)
                        Data.SharedResourcePool.Instance.mBarcodeList.Add(arrList[i].ToString ());
                }
                return _tblDataSet;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public bool getTagDataEx(string strRawTag)
        {
            try
            {
                // Cleared first, so Error only carries a message produced by this scan.
                Data.SharedResourcePool.Instance.Error = string.Empty;
                if (Data.SharedResourcePool.Instance.mShipDataListNew == null)
                    Data.SharedResourcePool.Instance.mShipDataListNew = new List<Data.SharedResourcePool.ShipData>();
                Data.SharedResourcePool.ShipData itemShip;
                object _objRes;
                // Tags starting with MATCHCHARCASE are sent as case barcodes and tags of exactly
                // 17 characters as shcode. Any other tag returns false without a request.
                // mSelectedShipTP must be set, otherwise reading its ID throws and the catch
                // returns false.
                if (strRawTag.StartsWith(SharedResourcePool.MATCHCHARCASE))
                _objRes = GetDetail(URIValidateCaseBarcodeNew + Data.SharedResourcePool.Instance.mSelectedShipTP.ID + "&casebarcode=" + strRawTag);
                else if(strRawTag.Length == 17)
                _objRes = GetDetail(URIValidateCaseBarcodeNew + Data.SharedResourcePool.Instance.mSelectedShipTP.ID + "&shcode=" + strRawTag);
                else
                {
                    return false;
                }
                string strType = string.Empty;
                // A null reply makes GetType throw, so the catch returns false.
                if (_objRes.GetType().Name == "Hashtable")
                {
                    Hashtable _hst = (Hashtable)_objRes;		
                    if (_hst.Contains("type"))
                    {
                        strType = _hst["type"].ToString();
                        // An Error reply stores the server's err text and clears
                        // mSelectedShipType.
                        if (strType == "Error")
                        {
                            Data.SharedResourcePool.Instance.Error = _hst["err"].ToString();
                            Data.SharedResourcePool.Instance.mSelectedShipType = string.Empty;
                            return false;
                        }
                    }
                    if (_hst.Contains("Cases"))
                    {
                        // Entries in Cases are checked in order. A type of "false" returns false
                        // at once, and SQty changes already made for earlier entries stay in
                        // place.
                        ArrayList arrList = (ArrayList)_hst["Cases"];
                        for (int i = 0; i < arrList.Count; i++)
                        {
                            Hashtable TempArray = (Hashtable)arrList[i];
                            strType = TempArray["type"].ToString();
                            if (strType == "false")
                            {
                                return false;
                            }
                            if (strType == "Success")
                            {
                                // Only keys present in objTable are updated. Every case line whose
                                // ID equals PKey then gets the server's casescanedcount as its
                                // SQty, which replaces the count rather than adding to it.
                                if (Data.SharedResourcePool.Instance.objTable.Contains(TempArray["PKey"].ToString()))
                                {
                                    for (int j = 0; j < Data.SharedResourcePool.Instance.mShipDataList.Count; j++)
                                    {
                                        if (Data.SharedResourcePool.Instance.mShipDataList[j].IsCase && Data.SharedResourcePool.Instance.mShipDataList[j].ID == TempArray["PKey"].ToString())
                                        {
                                            // The line is copied out, changed and written back
                                            // into the list at index j.
                                            itemShip = Data.SharedResourcePool.Instance.mShipDataList[j];
                                            itemShip.SQty = TempArray["casescanedcount"].ToString();
                                            Data.SharedResourcePool.Instance.mShipDataList[j] = itemShip;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // An ArrayList reply holds per-product counts. Each PKey found in objTable maps,
                // once parsed as a number, to the index of the mShipDataList line whose SQty is
                // replaced by scanedcount. Example: objTable["P1"] = "2" updates mShipDataList[2].
                if (_objRes.GetType().Name == "ArrayList")
                {
                    ArrayList arrList = (ArrayList)_objRes;
                    for (int i = 0; i < arrList.Count; i++)
                    {
                        Hashtable TempArray = (Hashtable)arrList[i];
                        if (Data.SharedResourcePool.Instance.objTable.Contains(TempArray["PKey"].ToString()))
                        {
                            itemShip = Data.SharedResourcePool.Instance.mShipDataList[int.Parse(Data.SharedResourcePool.Instance.objTable[TempArray["PKey"].ToString()].ToString())];
                            itemShip.SQty = TempArray["scanedcount"].ToString();
                            Data.SharedResourcePool.Instance.mShipDataList[int.Parse(Data.SharedResourcePool.Instance.objTable[TempArray["PKey"].ToString()].ToString())] = itemShip;
                        }
                    }
                    Data.SharedResourcePool.Instance.mSelectedShipType = strType;
                }
                else if (_objRes.GetType().Name != "Hashtable" || !((Hashtable)_objRes).Contains("Cases"))
                { Data.SharedResourcePool.Instance.mSelectedShipType = string.Empty; return false; }
                // Only two replies reach this point: an ArrayList, or a Hashtable with Cases. A
                // Hashtable without Cases and without an Error type already returned false just
                // above, with mSelectedShipType cleared.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool getTagData(string strRawTag)
        {
            try
            {
                // Always sends the tag as a case barcode, without the prefix and length checks
                // that getTagDataEx makes.
                object _objRes = GetDetail(URIValidateCaseBarcodeNew + Data.SharedResourcePool.Instance.mSelectedShipTP.ID + "&casebarcode=" + strRawTag);
                if (_objRes.GetType().Name == "Hashtable")
                {
                    Hashtable _hst = (Hashtable)_objRes;		
                    string strType = _hst["type"].ToString();
                    // A type of "false" rejects the tag. Any other value, Error included, is
                    // stored in mSelectedShipType and returns true. A missing type throws, and the
                    // method returns false.
                    if (strType == "false")
                    {
                        return false;
                    }
                    Data.SharedResourcePool.Instance.mSelectedShipType = strType;
                }
                else
                    Data.SharedResourcePool.Instance.mSelectedShipType = string.Empty;                
                // A reply that is not a Hashtable clears mSelectedShipType but still returns true.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool Complete(Hashtable hTableRequest)
        {
            try
            {
                string _strType = string.Empty;
                // The id of mSelectedShipTP is appended to the CompleteLoading URL, and the
                // caller's Hashtable becomes the JSON body.
                HttpWebRequest _objReq = (HttpWebRequest)System.Net.WebRequest.Create(this.URIAssociateCaseBarcodesWithTPNew + Data.SharedResourcePool.Instance.mSelectedShipTP.ID);
                _objReq.Method = "POST";
                byte[] _arrData = Encoding.UTF8.GetBytes(JSON.JsonEncode(hTableRequest));
                _objReq.ContentType = "text/json; charset=UTF-8";
                _objReq.Accept = "text/json";
                // Set before GetRequestStream, because HttpWebRequest does not accept a new
                // ContentLength after the stream has been obtained.
                _objReq.ContentLength = _arrData.Length;
                Stream _objStrmReq = _objReq.GetRequestStream();
                _objStrmReq.Write(_arrData, 0, _arrData.Length);
                _objStrmReq.Close();
                // The value is in milliseconds, so GetResponse waits up to 200 seconds.
                _objReq.Timeout = 200000;
                HttpWebResponse _objRes = (HttpWebResponse)_objReq.GetResponse();
                string strResult;
                using (StreamReader sr = new StreamReader(_objRes.GetResponseStream()))
                {
                    strResult = sr.ReadToEnd();
                }
                if (strResult != null)
                {
                    object _objRepObj = JSON.JsonDecode(strResult);
                    // Only a Hashtable reply with type "Error" fails, and that path puts no
                    // message in Error. Any other decoded reply counts as success.
                    if (_objRepObj.GetType().Name == "Hashtable")
                    {
                        Hashtable _hst = (Hashtable)_objRepObj;
                        _strType = _hst["type"].ToString();
                        if (_strType == "Error")
                        {
                            return false;
                        }                        
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }                       
        }

        public bool Cancel(string paramTP)
        {
            try            
            {
                // The reset reply is ignored, so the method returns false only if GetDetail
                // throws.
                GetDetail(URICacelTransaction + paramTP); 
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        
        private Byte[] GetJsonByte(Hashtable objHashtable)
        {
            try
            {
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        
        public bool CompleteEx(string paramTP)
        {
            try
            {
                // Same CompleteLoading endpoint as Complete, but called through GetDetail with the
                // permit id passed in rather than read from mSelectedShipTP, and with no Hashtable
                // payload from the caller.
                object _objRes = GetDetail(URIAssociateCaseBarcodesWithTPNew + paramTP);
                if (_objRes.GetType().Name == "Hashtable")
                {
                    Hashtable _hst = (Hashtable)_objRes;
                    string strType = _hst["type"].ToString();
                    // "false" and "Error" both fail. Other types are stored in mSelectedShipType,
                    // and a reply that is not a Hashtable returns true without changing it.
                    if (strType == "false" || strType == "Error")
                    {
                        return false;
                    }
                    Data.SharedResourcePool.Instance.mSelectedShipType = strType;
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
