/*
 * Wraps the receiving (ASN) service calls, each made through the inherited GetDetail, and keeps
 * the results in SharedResourcePool for the screens. GetAsnList fills mRecieveTPList. GetASNDetail
 * resets mReceiveDataList, mBarcodeList and objTable, then returns a table for the grid. The scan
 * methods need mSelectedReceiveTP to be set: getTagDataEx updates scanned counts in
 * mReceiveDataList through indices held in objTable, and getTagData records the scanned product's
 * key in mSelectedShipType. Exceptions are swallowed, so callers see false, null or a partly
 * filled list.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using Data;

namespace AT.SAL
{
    public class Receiving : JRequest
    {
        private string URIGetAsnList = Data.SharedResourcePool.Instance.URI_SERVICES + "GetAsnListing";
        /// <summary>
        /// These addresses end in "asnid=", so callers append the ASN id directly.
        /// </summary>
        private string URIGetAsnCaseDetails = Data.SharedResourcePool.Instance.URI_SERVICES + "GetAsnCaseDetails?format=json&asnid=";
        /// <summary>
        /// ScanBarcode appends the ASN id plus a casebarcode or shcode parameter to this address.
        /// </summary>
        private string URIValidateCaseBarcode = Data.SharedResourcePool.Instance.URI_SERVICES + "QuickUnloadingASN?format=json&asnid=";
        private string URICompleteUnloading = Data.SharedResourcePool.Instance.URI_SERVICES + "CompleteUnloading?format=json&asnid=";
        private string URICancelTransaction = Data.SharedResourcePool.Instance.URI_SERVICES + "ResetCaseBarcodesWithASN?format=json&asnid=";
        private string URIReceiveASN = Data.SharedResourcePool.Instance.URI_SERVICES + "ReceiveASN?format=json&asnid=";

        public void GetAsnList()
        {
            try
            {
                // An existing list is cleared in place rather than replaced, so the same instance
                // stays in SharedResourcePool.
                if (Data.SharedResourcePool.Instance.mRecieveTPList != null)
                    Data.SharedResourcePool.Instance.mRecieveTPList.Clear();
                else
                    Data.SharedResourcePool.Instance.mRecieveTPList = new List<Data.SharedResourcePool.TransportPermit>();

                // A reply that is not a JSON array makes this cast throw. The catch below then
                // leaves the list empty, or holding the entries added before the failure.
                ArrayList _arrRes = (ArrayList)GetDetail(URIGetAsnList);
                for (int i = 0; i < _arrRes.Count; i++)
                {
                    Hashtable _hst = (Hashtable)_arrRes[i];
                    Data.SharedResourcePool.TransportPermit _objTransport = new Data.SharedResourcePool.TransportPermit();
                    _objTransport.StartTime = _hst["created_time"].ToString();
                    _objTransport.ValidPeriod = _hst["valid_period"].ToString();
                    _objTransport.VehicleNo = _hst["vehicle_no"].ToString();
                    _objTransport.SourceLocID = _hst["source_loc_id"].ToString();
                    _objTransport.Status = _hst["status"].ToString();

                    // Status "16" entries are skipped unless ShowComplete is set, "18" entries are
                    // flagged Pending, and any other status sets neither flag.
                    if (_objTransport.Status == "16")//Unloading Completed
                    {
                        if (!SharedResourcePool.Instance.ShowComplete) continue;
                        _objTransport.Completed = true;
                    }
                    else if (_objTransport.Status == "18")
                    {
                        _objTransport.Pending = true;
                    }

                    _objTransport.DestinationLocID = _hst["destination_loc_id"].ToString();
                    _objTransport.Synced = _hst["synced"].ToString();
                    // The ASN id serves as both the permit's ID and its PO.
                    _objTransport.ID = _objTransport.PO = _hst["asnid"].ToString();

                    Data.SharedResourcePool.Instance.mRecieveTPList.Add(_objTransport);
                }
            }
            catch (Exception ex)
            {
            }
        }

        public DataTable GetASNDetail(string strASN)
        {
            try
            {
                // The call comes before the resets below, so if it throws, the previous shared
                // lists stay as they were.
                object _objRes = GetDetail(URIGetAsnCaseDetails + strASN);
                DataTable _tblDataSet = new DataTable();
                Data.SharedResourcePool.ShipData itemReceive = new Data.SharedResourcePool.ShipData();
                if (Data.SharedResourcePool.Instance.mReceiveDataList == null)
                    Data.SharedResourcePool.Instance.mReceiveDataList = new List<Data.SharedResourcePool.ShipData>();
                else
                    Data.SharedResourcePool.Instance.mReceiveDataList.Clear();
                if (Data.SharedResourcePool.Instance.mBarcodeList == null)
                    Data.SharedResourcePool.Instance.mBarcodeList = new List<string>();
                else
                    Data.SharedResourcePool.Instance.mBarcodeList.Clear();
                if (SharedResourcePool.Instance.objTable == null)
                    SharedResourcePool.Instance.objTable = new Hashtable();
                else
                    SharedResourcePool.Instance.objTable.Clear();
                // The column order matches the values passed to Rows.Add in the loop.
                _tblDataSet.Columns.Add("item_code");
                _tblDataSet.Columns.Add("name");
                _tblDataSet.Columns.Add("exp_qty");
                _tblDataSet.Columns.Add("scanned_qty");
                Hashtable _hst = (Hashtable)_objRes;
                // If the reply has no prodtypes, the table has columns but no rows.
                if (_hst.Contains("prodtypes"))
                {
                    ArrayList arrList = (ArrayList)_hst["prodtypes"];
                    for (int i = 0; i < arrList.Count; i++)
                    {
                        Hashtable TempArray = (Hashtable)arrList[i];
                        itemReceive.ItemCode = TempArray["brand"].ToString();
                        itemReceive.EQty = TempArray["count"].ToString();
                        itemReceive.SQty = TempArray["scanedcount"].ToString();
                        itemReceive.RQty = TempArray["remaining"].ToString();
                        itemReceive.Name = TempArray["name"].ToString();
                        itemReceive.Volume = TempArray["size"].ToString();
                        itemReceive.ID = TempArray["PKey"].ToString();
                        // An item counts as a case when it has no type field or its type is
                        // "Case". Any other type, for example "Bottle", sets IsCase to false.
                        itemReceive.IsCase = !TempArray.ContainsKey("type") || TempArray["type"].ToString() == "Case";
                        Data.SharedResourcePool.Instance.mReceiveDataList.Add(itemReceive);
                        _tblDataSet.Rows.Add(itemReceive.ItemCode, itemReceive.Name, itemReceive.EQty, itemReceive.SQty);
                        // The expected count must parse as an integer. Otherwise the method
                        // returns null, and the items added so far stay in the list.
                        Data.SharedResourcePool.Instance.intEQty += int.Parse(itemReceive.EQty);
                    }
                }
                if (_hst.Contains("casebarcodes"))
                {
                    ArrayList arrList = (ArrayList)_hst["casebarcodes"];
                    for (int i = 0; i < arrList.Count; i++)
                        Data.SharedResourcePool.Instance.mBarcodeList.Add(arrList[i].ToString());
                }
                return _tblDataSet;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends a scanned case (890...) or bottle (17 characters) of the selected ASN; null for any other barcode.
        /// </summary>
        private object ScanBarcode(string strRawTag)
        {
            // The error text is cleared first, so a message from an earlier scan does not outlive
            // a scan that succeeds.
            Data.SharedResourcePool.Instance.Error = string.Empty;
            // The prefix test runs first, so a 17-character barcode that starts with MATCHCHARCASE
            // is sent as a case barcode.
            if (strRawTag.StartsWith(SharedResourcePool.MATCHCHARCASE))
                return GetDetail(URIValidateCaseBarcode + Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID + "&casebarcode=" + strRawTag);
            if (strRawTag.Length == 17)
                return GetDetail(URIValidateCaseBarcode + Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID + "&shcode=" + strRawTag);
            return null;
        }

        /// <summary>
        /// True when the answer is the server's refusal; its text goes to SharedResourcePool.Error.
        /// </summary>
        private bool IsError(object _objRes)
        {
            // Only a Hashtable whose type is "Error" counts as a refusal. A refusal without an err
            // field throws here, and callers catch that.
            if (_objRes.GetType().Name == "Hashtable" && ((Hashtable)_objRes).Contains("type") && ((Hashtable)_objRes)["type"].ToString() == "Error")
            {
                Data.SharedResourcePool.Instance.Error = ((Hashtable)_objRes)["err"].ToString();
                return true;
            }
            return false;
        }

        public bool getTagDataEx(string strRawTag)
        {
            try
            {
                object _objRes = ScanBarcode(strRawTag);
                // The null test must come first, because IsError calls GetType on its argument.
                // Any reply that is not an array is treated as a failed scan.
                if (_objRes == null || IsError(_objRes) || _objRes.GetType().Name != "ArrayList")
                    return false;

                ArrayList arrList = (ArrayList)_objRes;
                for (int i = 0; i < arrList.Count; i++)
                {
                    Hashtable TempArray = (Hashtable)arrList[i];
                    // objTable maps a product key to its index in mReceiveDataList. Returned
                    // products whose key it lacks are skipped.
                    if (Data.SharedResourcePool.Instance.objTable.Contains(TempArray["PKey"].ToString()))
                    {
                        int intIndex = int.Parse(Data.SharedResourcePool.Instance.objTable[TempArray["PKey"].ToString()].ToString());
                        Data.SharedResourcePool.ShipData itemReceive = Data.SharedResourcePool.Instance.mReceiveDataList[intIndex];
                        itemReceive.SQty = TempArray["scanedcount"].ToString();
                        // The updated item is stored back at its index, so the list holds the new
                        // scanned count.
                        Data.SharedResourcePool.Instance.mReceiveDataList[intIndex] = itemReceive;
                    }
                }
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
                Data.SharedResourcePool.Instance.mSelectedShipType = string.Empty;
                object _objRes = ScanBarcode(strRawTag);
                if (_objRes == null || IsError(_objRes) || _objRes.GetType().Name != "ArrayList")
                    return false;

                // Only the first returned product's key is kept. An empty array throws here,
                // returning false with mSelectedShipType still empty from above.
                Data.SharedResourcePool.Instance.mSelectedShipType = ((Hashtable)((ArrayList)_objRes)[0])["PKey"].ToString();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool CompleteEx(string paramASN)
        {
            try
            {
                // Returns true unless the reply is an error object. A null reply makes IsError
                // throw, which the catch turns into false.
                return !IsError(GetDetail(URICompleteUnloading + paramASN));
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool Cancel(string paramASN)
        {
            try
            {
                // The reply's content is ignored, so this is true whenever the call itself does
                // not throw.
                GetDetail(URICancelTransaction + paramASN);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool AsnReceive(string paramASN)
        {
            try
            {
                // Follows the same pattern as CompleteEx: true unless the reply is an error object
                // or something throws.
                return !IsError(GetDetail(URIReceiveASN + paramASN));
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
