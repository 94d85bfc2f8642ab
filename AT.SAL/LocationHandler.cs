/*
 * Fetches the nodes under a location from the GetNodeList service through GetDetail and returns
 * them as a DataTable with ID, Code, Name and Path columns, one row per object in the JSON array
 * reply.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;
using Data;


namespace AT.SAL
{
    public class LocationHandler : JRequest
    {
        private string URISubLease = Data.SharedResourcePool.Instance.URI_SERVICES + "GetNodeList";
        private string URISubLeaseEx = Data.SharedResourcePool.Instance.URI_SERVICES + "GetNodeList?format=json&location_code=";
        



        public DataTable GetSubLease(string pLocation)
        {
            try
            {
                // The URL is rebuilt on every call from the configured IP address, the lower-cased
                // HHoperatingLoc and URLPATH, replacing the field's initial value before the
                // request is sent.
                this.URISubLease = "http://" + Data.SharedResourcePool.Instance.ConfigManager.IpAddress + "/" + SharedResourcePool.Instance.HHoperatingLoc.ToLower() + Data.SharedResourcePool.Instance.ConfigManager.URLPATH + "GetNodeList";
                object response = GetDetail(URISubLease + "?format=json&location_code=" + pLocation);
                DataTable dt = new DataTable();
                dt.Columns.Add("ID");
                dt.Columns.Add("Code");
                dt.Columns.Add("Name");
                dt.Columns.Add("Path");

                // A null reply makes list.Count throw and a non-array reply makes this cast throw,
                // so both return null; an empty array gives a table with columns and no rows.
                ArrayList list = (ArrayList)response;
                for (int i = 0; i < list.Count; i++)
                {
                    Hashtable h = (Hashtable)list[i];
                    dt.Rows.Add(h["location_id"].ToString(), h["location_id"].ToString(), h["location_id"].ToString(), h["location_id"].ToString());

                }
                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
    }
}
