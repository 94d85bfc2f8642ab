// Stands in for the ELDADEX/TORDEZO back-end's mobile.php sync service (which can't be had): its endpoints, in the shapes the AT.SAL handlers read, computed from and changing the State.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class BackEnd
    {
        #region Dispatch

        /// <summary>The answer to one call, or null for an unknown endpoint. Runs under mLock.</summary>
        private JToken Dispatch(string endpoint, string locationType, Args a)
        {
            switch (endpoint.ToLowerInvariant())
            {
                // LogIn, LocationHandler
                case "userlogin": return UserLogin(a);
                case "getroles.php":
                case "getroles": return GetRoles(a);
                case "getnodelist": return GetNodeList();

                // Shipping (TP)
                case "gettplisting": return Listing(mState.Tps);
                case "gettpcasedetails": return WithTp(a, CaseDetails);
                case "quickloadingtp": return WithTp(a, t => QuickScan(t, a));
                case "completeloading": return WithTp(a, CompleteTransport);
                case "resetcasebarcodeswithtp": return WithTp(a, ResetTransport);

                // Receiving (ASN)
                case "getasnlisting": return Listing(mState.Asns);
                case "getasncasedetails": return WithAsn(a, CaseDetails);
                case "quickunloadingasn": return WithAsn(a, t => QuickScan(t, a));
                case "completeunloading": return WithAsn(a, CompleteTransport);
                case "resetcasebarcodeswithasn": return WithAsn(a, ResetTransport);
                case "receiveasn": return WithAsn(a, ReceiveAsn);

                // IN/OUT
                case "inwardpermit": return MovePermit(a, true);
                case "outwardpermit": return MovePermit(a, false);

                // VerificationHandler, DamageHandler
                case "verifycase": return VerifyCase(a.Get("casebarcode"));
                case "verifyproduct": return VerifyProduct(a.Get("shcode"));
                case "verifytp": return VerifyTransport(a.Get("tpid"));
                case "verifyim": return VerifyPermit(a.Get("Imid"), "IM");
                case "verifycsdp": return VerifyPermit(a.Get("csdpid"), "CP");
                case "verifyep": return VerifyPermit(a.Get("epid"), "EP");
                case "verifynw": return VerifyPermit(a.Get("nwid"), "NW");
                case "verifyidt": return VerifyPermit(a.Get("Idtid"), "ID");
                case "verifyofidt": return VerifyPermit(a.Get("ofidt"), "OFIDT");

                // DamageHandler
                case "markcasedamage": return MarkCaseDamage(a.Get("casebarcode"), null);
                case "markproductdamage": return MarkProductDamage(a.Get("shcode"), null);
                case "markasncasedamage": return MarkCaseDamage(a.Get("casebarcode"), a.Get("asnid") ?? string.Empty);
                case "markasnproductdamage": return MarkProductDamage(a.Get("shcode"), a.Get("asnid") ?? string.Empty);

                // RePackHandler
                case "getdamagecountforcase": return GetDamageCountForCase(a.Get("casebarcode"));
                case "verifyproductforstoragerepack": return VerifyRepackBottle(a.Get("casebarcode"), a.Get("shcode"));
                case "repackcase": return RepackCase(a, false);
                case "asnrepackcase": return RepackCase(a, true);

                // ReplaceHandler
                case "replacebottlewithbottle": return ReplaceBottle(a);

                // SortageHandler
                case "getcasedetails": return GetCaseDetails(a.Get("casebarcode"));
                case "markbottleshortage": return MarkBottleShortage(a);
            }
            return null;
        }

        #endregion

        #region Helpers

        private static JObject Error(string message)
        {
            return new JObject { ["type"] = "Error", ["err"] = message };
        }

        /// <summary>A success; "err" is there too because DamageHandler reads it unconditionally.</summary>
        private static JObject Success(string message)
        {
            return new JObject { ["type"] = "Success", ["err"] = string.Empty, ["message"] = message };
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private static string S(int n)
        {
            return n.ToString();
        }

        private static bool IsAsnRef(string s)
        {
            return s.StartsWith("ASN", StringComparison.OrdinalIgnoreCase);
        }

        private static string YesNo(bool b)
        {
            return b ? "YES" : "NO";
        }

        /// <summary>Runs <paramref name="f"/> on the TP named by tpid, or refuses.</summary>
        private JToken WithTp(Args a, Func<Transport, JToken> f)
        {
            string id = a.Get("tpid");
            if (id == null) return Error("No TP id given.");
            Transport t = mState.FindTransport(mState.Tps, id);
            return t == null ? Error("TP " + id + " not found.") : f(t);
        }

        /// <summary>Runs <paramref name="f"/> on the ASN named by asnid (with or without its "ASN" prefix), or refuses.</summary>
        private JToken WithAsn(Args a, Func<Transport, JToken> f)
        {
            string id = a.Get("asnid");
            if (id == null) return Error("No ASN id given.");
            Transport t = mState.FindTransport(mState.Asns, id);
            return t == null ? Error("ASN " + id + " not found.") : f(t);
        }

        private void CaseEvent(Case c, string text)
        {
            c.History.Add(Now() + " " + text);
        }

        private void BottleEvent(Bottle b, string text)
        {
            b.History.Add(Now() + " " + text);
        }

        #endregion

        #region Login

        /// <summary>POST UserLogin {uname, pwd (MD5 hex)} -> [{ID, Name}] of the user's operations.</summary>
        private JToken UserLogin(Args a)
        {
            string uname = a.Get("uname");
            string pwd = a.Get("pwd");
            if (uname == null || pwd == null) return Error("User ID and password are required.");
            User u = mState.Users.FirstOrDefault(x => Same(x.UName, uname));
            if (u == null || !Same(u.Pwd, pwd)) return Error("Invalid user ID or password.");
            if (u.Operations.Count == 0) return Error("User " + u.UName + " has no operations.");
            return new JArray(OperationsOf(u).Select(o => new JObject { ["ID"] = o.ID, ["Name"] = o.Name }));
        }

        private IEnumerable<Operation> OperationsOf(User u)
        {
            foreach (string id in u.Operations)
            {
                Operation o = mState.Operations.FirstOrDefault(x => Same(x.ID, id));
                yield return o ?? new Operation { ID = id, Name = id };
            }
        }

        /// <summary>GET GetRoles.php?ROLE=USER -> {"USER": ["H161", ...]} (LogIn.FillTable reads hash[UserID.ToUpper()]).</summary>
        private JToken GetRoles(Args a)
        {
            string role = a.Get("ROLE");
            if (role == null) return Error("No ROLE given.");
            User u = mState.Users.FirstOrDefault(x => Same(x.UName, role));
            if (u == null) return Error("User " + role + " not found.");
            return new JObject { [role.ToUpperInvariant()] = new JArray(u.Operations) };
        }

        /// <summary>GET GetNodeList -> [{location_id, name, type}].</summary>
        private JToken GetNodeList()
        {
            return new JArray(mState.Locations.Select(l => new JObject { ["location_id"] = l.LocationId, ["name"] = l.Name, ["type"] = l.Type }));
        }

        #endregion

        #region Shipping and receiving

        /// <summary>GetTpListing / GetAsnListing -> [{created_time, valid_period, vehicle_no, source_loc_id, status, destination_loc_id, synced, tpid|asnid}].</summary>
        private JToken Listing(List<Transport> list)
        {
            JArray arr = new JArray();
            foreach (Transport t in list)
            {
                arr.Add(new JObject
                {
                    ["created_time"] = t.Created,
                    ["valid_period"] = t.ValidPeriod,
                    ["vehicle_no"] = t.Vehicle,
                    ["source_loc_id"] = t.Source,
                    ["status"] = t.Status,
                    ["destination_loc_id"] = t.Destination,
                    ["synced"] = t.Synced,
                    [t.Kind == "TP" ? "tpid" : "asnid"] = t.Id
                });
            }
            return arr;
        }

        /// <summary>One row of a TP/ASN: the cases of one brand ("Case") or its loose bottles of one brand ("Sh").</summary>
        private class Row
        {
            public string PKey;
            public string Brand;
            public bool IsCase;
            public List<string> Items = new List<string>();
        }

        private List<Row> Rows(Transport t)
        {
            List<Row> rows = new List<Row>();
            Action<string, string, bool> add = (code, brand, isCase) =>
            {
                string key = brand + (isCase ? "-C" : "-S");
                Row r = rows.FirstOrDefault(x => x.PKey == key);
                if (r == null)
                {
                    r = new Row { PKey = key, Brand = brand, IsCase = isCase };
                    rows.Add(r);
                }
                r.Items.Add(code);
            };
            foreach (string cb in t.Cases)
            {
                Case c = mState.FindCase(cb);
                add(cb, c != null ? c.Brand : "UNKNOWN", true);
            }
            foreach (string sh in t.Bottles)
            {
                Bottle b = mState.FindBottle(sh);
                add(sh, b != null ? b.Brand : "UNKNOWN", false);
            }
            return rows;
        }

        private int ScannedIn(Transport t, Row r)
        {
            return r.Items.Count(i => t.Scanned.Contains(i, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// GetTpCaseDetails?tpid= / GetAsnCaseDetails?asnid= -> {"prodtypes": [{brand, count, scanedcount, remaining,
        /// name, size, PKey, type: "Case"|"Sh"}], "casebarcodes": [the barcodes scanned so far]}.
        /// </summary>
        private JToken CaseDetails(Transport t)
        {
            JArray prodtypes = new JArray();
            foreach (Row r in Rows(t))
            {
                ProductType p = mState.Product(r.Brand);
                int scanned = ScannedIn(t, r);
                prodtypes.Add(new JObject
                {
                    ["brand"] = r.Brand,
                    ["count"] = S(r.Items.Count),
                    ["scanedcount"] = S(scanned),
                    ["remaining"] = S(r.Items.Count - scanned),
                    ["name"] = p.Name,
                    ["size"] = p.Size,
                    ["PKey"] = r.PKey,
                    ["type"] = r.IsCase ? "Case" : "Sh"
                });
            }
            return new JObject
            {
                [t.Kind == "TP" ? "tpid" : "asnid"] = t.Id,
                ["status"] = t.Status,
                ["prodtypes"] = prodtypes,
                ["casebarcodes"] = new JArray(t.Scanned)
            };
        }

        /// <summary>
        /// QuickLoadingTP?tpid=&amp;casebarcode= (or &amp;shcode=) / QuickUnloadingASN?asnid=...: scans one case or loose
        /// bottle against the TP/ASN -> [{PKey, scanedcount, ...}] (an array, as Receiving.getTagDataEx needs; Shipping.getTagDataEx also takes an object with "Cases").
        /// </summary>
        private JToken QuickScan(Transport t, Args a)
        {
            string work = t.Kind == "TP" ? "Loading" : "Unloading";
            if (t.Completed) return Error(work + " of " + t.Id + " is already completed.");

            string cb = a.Get("casebarcode");
            string sh = a.Get("shcode");
            string code;
            string brand;
            bool isCase;
            if (cb != null)
            {
                Case c = mState.FindCase(cb);
                if (c == null) return Error("Case barcode " + cb + " not found.");
                if (!t.Cases.Contains(c.Barcode)) return Error("Case " + c.Barcode + " is not part of " + t.Id + ".");
                if (t.Scanned.Contains(c.Barcode)) return Error("Case " + c.Barcode + " is already scanned for " + t.Id + ".");
                if (t.Kind == "TP" && (c.Damaged || mState.DamagedCount(c) > 0))
                {
                    return Error("Case " + c.Barcode + " is damaged; repack it before loading.");
                }
                code = c.Barcode;
                brand = c.Brand;
                isCase = true;
                CaseEvent(c, "Scanned for " + work.ToLowerInvariant() + " on " + t.Id);
            }
            else if (sh != null)
            {
                Bottle b = mState.FindBottle(sh);
                if (b == null) return Error("Bottle barcode " + sh + " not found.");
                if (!t.Bottles.Contains(b.Code))
                {
                    if (b.CaseBarcode != null && t.Cases.Contains(b.CaseBarcode))
                    {
                        return Error("Bottle " + b.Code + " is in case " + b.CaseBarcode + "; scan the case.");
                    }
                    return Error("Bottle " + b.Code + " is not part of " + t.Id + ".");
                }
                if (t.Scanned.Contains(b.Code)) return Error("Bottle " + b.Code + " is already scanned for " + t.Id + ".");
                if (t.Kind == "TP" && b.Damaged) return Error("Bottle " + b.Code + " is damaged.");
                code = b.Code;
                brand = b.Brand;
                isCase = false;
                BottleEvent(b, "Scanned for " + work.ToLowerInvariant() + " on " + t.Id);
            }
            else
            {
                return Error("No case or bottle barcode given.");
            }

            t.Scanned.Add(code);
            t.Status = "18";
            Row row = Rows(t).First(r => r.Brand == brand && r.IsCase == isCase);
            int scanned = ScannedIn(t, row);
            return new JArray(new JObject
            {
                ["type"] = "Success",
                ["PKey"] = row.PKey,
                ["brand"] = row.Brand,
                ["scanedcount"] = S(scanned),
                ["count"] = S(row.Items.Count),
                ["remaining"] = S(row.Items.Count - scanned),
                [isCase ? "casebarcode" : "shcode"] = code
            });
        }

        /// <summary>
        /// CompleteLoading?tpid= (all must be scanned; status "14", the goods leave) /
        /// CompleteUnloading?asnid= (at least one scanned; status "16", the scanned goods are received at the destination).
        /// </summary>
        private JToken CompleteTransport(Transport t)
        {
            string work = t.Kind == "TP" ? "Loading" : "Unloading";
            if (t.Completed) return Error(work + " of " + t.Id + " is already completed.");
            if (t.Kind == "TP" && t.Scanned.Count != t.Total)
            {
                return Error(t.Id + ": " + t.Scanned.Count + " of " + t.Total + " scanned; scan them all before completing loading.");
            }
            if (t.Kind == "ASN" && t.Scanned.Count == 0)
            {
                return Error("Nothing scanned for " + t.Id + "; scan its cases first, or receive it whole.");
            }
            Finish(t);
            return Success(work + " of " + t.Id + " completed: " + t.Scanned.Count + " of " + t.Total + " scanned.");
        }

        private void Finish(Transport t)
        {
            t.Status = t.CompletedStatus;
            t.Synced = "1";
            foreach (string cb in t.Cases)
            {
                Case c = mState.FindCase(cb);
                if (c == null) continue;
                bool scanned = t.Scanned.Contains(cb);
                if (t.Kind == "TP")
                {
                    c.Status = "IN TRANSIT";
                    CaseEvent(c, "Loaded on " + t.Id + " (" + t.Vehicle + ") for " + t.Destination);
                }
                else if (scanned)
                {
                    c.Status = "RECEIVED";
                    c.Location = t.Destination;
                    foreach (Bottle b in mState.BottlesIn(c)) b.Location = t.Destination;
                    CaseEvent(c, "Received at " + t.Destination + " from " + t.Id);
                }
                else
                {
                    c.Status = "NOT RECEIVED";
                    CaseEvent(c, "Missing when " + t.Id + " was unloaded at " + t.Destination);
                }
            }
            foreach (string sh in t.Bottles)
            {
                Bottle b = mState.FindBottle(sh);
                if (b == null) continue;
                if (t.Kind == "TP")
                {
                    b.Status = "IN TRANSIT";
                    BottleEvent(b, "Loaded on " + t.Id + " for " + t.Destination);
                }
                else if (t.Scanned.Contains(sh))
                {
                    b.Status = "LOOSE";
                    b.Location = t.Destination;
                    BottleEvent(b, "Received at " + t.Destination + " from " + t.Id);
                }
                else
                {
                    b.Status = "NOT RECEIVED";
                    BottleEvent(b, "Missing when " + t.Id + " was unloaded");
                }
            }
        }

        /// <summary>ResetCaseBarcodesWithTP?tpid= / ResetCaseBarcodesWithASN?asnid=: drops the scans in progress.</summary>
        private JToken ResetTransport(Transport t)
        {
            if (t.Completed) return Error(t.Id + " is already completed; nothing to reset.");
            int n = t.Scanned.Count;
            t.Scanned.Clear();
            t.Status = "12";
            return Success(n + " scans dropped for " + t.Id + ".");
        }

        /// <summary>ReceiveASN?asnid=: receives the whole ASN at once.</summary>
        private JToken ReceiveAsn(Transport t)
        {
            if (t.Completed) return Error(t.Id + " is already received.");
            t.Scanned.Clear();
            t.Scanned.AddRange(t.Cases);
            t.Scanned.AddRange(t.Bottles);
            Finish(t);
            return Success(t.Id + " received whole: " + t.Cases.Count + " cases, " + t.Bottles.Count + " loose bottles.");
        }

        #endregion

        #region IN/OUT

        /// <summary>POST InwardPermit / OutwardPermit {permitid}: records the movement of a TP, ASN or permit.</summary>
        private JToken MovePermit(Args a, bool inward)
        {
            string id = a.Get("permitid");
            if (id == null) return Error("No permit id given.");
            Document d = mState.FindDocument(id);
            if (d == null) return Error("Permit " + id + " not found.");
            string way = inward ? "inward" : "outward";
            string done = inward ? d.Inward : d.Outward;
            if (done != null) return Error("Permit " + d.Id + " was already moved " + way + " at " + done + ".");
            if (inward) d.Inward = Now(); else d.Outward = Now();
            return Success("Permit " + d.Id + " moved " + way + ".");
        }

        #endregion

        #region Verification

        /// <summary>VerifyCase?casebarcode= -> flat key/values (no "type" key: DamageHandler takes any "type" for a refusal).</summary>
        private JToken VerifyCase(string cb)
        {
            if (cb == null) return Error("No case barcode given.");
            Case c = mState.FindCase(cb);
            if (c == null) return Error("Case barcode " + cb + " not found.");
            ProductType p = mState.Product(c.Brand);
            List<Bottle> bottles = mState.BottlesIn(c);
            JObject o = new JObject
            {
                ["casebarcode"] = c.Barcode,
                ["brand"] = c.Brand,
                ["name"] = p.Name,
                ["size"] = p.Size,
                ["location"] = c.Location,
                ["status"] = c.Status,
                ["bottles"] = S(bottles.Count),
                ["damaged"] = YesNo(c.Damaged),
                ["damaged_bottles"] = S(bottles.Count(b => b.Damaged)),
                ["short_bottles"] = S(c.ShortCount),
                ["repacked_bottles"] = S(c.RepackCount)
            };
            string docs = string.Join(", ", mState.TransportsOfCase(c.Barcode).Select(t => t.Id));
            if (docs.Length > 0) o["permit"] = docs;
            o["last_event"] = c.History.LastOrDefault() ?? string.Empty;
            return o;
        }

        /// <summary>VerifyProduct?shcode= -> flat key/values.</summary>
        private JToken VerifyProduct(string sh)
        {
            if (sh == null) return Error("No bottle barcode given.");
            Bottle b = mState.FindBottle(sh);
            if (b == null) return Error("Bottle barcode " + sh + " not found.");
            ProductType p = mState.Product(b.Brand);
            return new JObject
            {
                ["shcode"] = b.Code,
                ["brand"] = b.Brand,
                ["name"] = p.Name,
                ["size"] = p.Size,
                ["casebarcode"] = b.CaseBarcode ?? (b.LastCase != null ? "NONE (was in " + b.LastCase + ")" : "NONE"),
                ["location"] = b.Location,
                ["status"] = b.Status,
                ["damaged"] = YesNo(b.Damaged),
                ["last_event"] = b.History.LastOrDefault() ?? string.Empty
            };
        }

        private static string TransportStatus(Transport t)
        {
            switch (t.Status)
            {
                case "12": return "NEW";
                case "18": return t.Kind == "TP" ? "LOADING PENDING" : "UNLOADING PENDING";
                case "14": return "LOADING COMPLETED";
                case "16": return "UNLOADING COMPLETED";
            }
            return t.Status;
        }

        /// <summary>VerifyTp?tpid= (a TP, or an ASN) -> flat key/values and "Products": [{type, count}].</summary>
        private JToken VerifyTransport(string id)
        {
            if (id == null) return Error("No TP id given.");
            Transport t = mState.FindTransport(mState.Tps, id) ?? mState.FindTransport(mState.Asns, id);
            if (t == null) return Error("TP " + id + " not found.");
            JArray products = new JArray();
            foreach (Row r in Rows(t))
            {
                products.Add(new JObject { ["type"] = r.Brand + (r.IsCase ? " CASES" : " BOTTLES"), ["count"] = S(r.Items.Count) });
            }
            JObject o = new JObject
            {
                [t.Kind == "TP" ? "tpid" : "asnid"] = t.Id,
                ["from"] = t.Source,
                ["to"] = t.Destination,
                ["vehicle"] = t.Vehicle,
                ["created"] = t.Created,
                ["valid_period"] = t.ValidPeriod + " HRS",
                ["status"] = TransportStatus(t),
                ["total"] = S(t.Total),
                ["scanned"] = S(t.Scanned.Count),
                ["movement"] = t.Movement()
            };
            AddMovementTimes(o, t);
            o["Products"] = products;
            return o;
        }

        /// <summary>VerifyIM?Imid=, VerifyCSDP?csdpid=, VerifyEP?epid=, VerifyNW?nwid=, VerifyIDT?Idtid=, VerifyOFIDT?ofidt=.</summary>
        private JToken VerifyPermit(string id, string kind)
        {
            if (id == null) return Error("No " + kind + " permit id given.");
            Permit p = mState.FindPermit(id);
            if (p == null) return Error(kind + " permit " + id + " not found.");
            if (!Same(p.Kind, kind)) return Error("Permit " + p.Id + " is a " + p.Kind + " permit, not " + kind + ".");
            JObject o = new JObject
            {
                ["permitid"] = p.Id,
                ["permit"] = p.Description,
                ["from"] = p.From,
                ["to"] = p.To,
                ["vehicle"] = p.Vehicle,
                ["issued"] = p.Issued,
                ["valid_until"] = p.ValidUntil,
                ["movement"] = p.Movement()
            };
            AddMovementTimes(o, p);
            o["Products"] = new JArray(p.Products.Select(x => new JObject { ["type"] = x.Brand, ["count"] = S(x.Count) }));
            return o;
        }

        private static void AddMovementTimes(JObject o, Document d)
        {
            if (d.Inward != null) o["inward"] = d.Inward;
            if (d.Outward != null) o["outward"] = d.Outward;
        }

        #endregion

        #region Damage

        /// <summary>
        /// The transit document of an ASN damage; null with no error when <paramref name="asnid"/> is null (storage
        /// damage). "ASN" put before a TP or ID barcode by the screens is understood.
        /// </summary>
        private JObject CheckTransit(string asnid, string caseBarcode, string bottleCode, out Document doc)
        {
            doc = null;
            if (asnid == null) return null;
            if (asnid.Length == 0) return Error("No ASN given for a transit damage.");
            doc = mState.FindTransitDocument(asnid);
            if (doc == null) return Error("ASN " + asnid + " not found.");
            Transport t = doc as Transport;
            if (t == null) return null;
            bool inIt = (caseBarcode != null && t.Cases.Contains(caseBarcode)) || (bottleCode != null && t.Bottles.Contains(bottleCode));
            if (!inIt)
            {
                string what = bottleCode != null
                    ? "Bottle " + bottleCode + (caseBarcode != null ? " (in case " + caseBarcode + ")" : string.Empty)
                    : "Case " + caseBarcode;
                return Error(what + " is not part of " + t.Id + ".");
            }
            return null;
        }

        /// <summary>MarkCaseDamage?casebarcode= / MarkASNCaseDamage?casebarcode=&amp;asnid=: the case and all its bottles damaged.</summary>
        private JToken MarkCaseDamage(string cb, string asnid)
        {
            if (cb == null) return Error("No case barcode given.");
            Case c = mState.FindCase(cb);
            if (c == null) return Error("Case barcode " + cb + " not found.");
            if (c.Damaged) return Error("Case " + c.Barcode + " is already marked damaged.");
            Document doc;
            JObject refusal = CheckTransit(asnid, c.Barcode, null, out doc);
            if (refusal != null) return refusal;
            string how = doc != null ? "Damaged in transit (" + doc.Id + ")" : "Damaged in storage";
            c.Damaged = true;
            int n = 0;
            foreach (Bottle b in mState.BottlesIn(c))
            {
                if (!b.Damaged) n++;
                b.Damaged = true;
                BottleEvent(b, how + " with case " + c.Barcode);
            }
            CaseEvent(c, how + ": case and " + n + " more bottles marked damaged");
            return Success("Case " + c.Barcode + " marked damaged.");
        }

        /// <summary>MarkProductDamage?shcode= / MarkASNProductDamage?shcode=&amp;asnid=.</summary>
        private JToken MarkProductDamage(string sh, string asnid)
        {
            if (sh == null) return Error("No bottle barcode given.");
            Bottle b = mState.FindBottle(sh);
            if (b == null) return Error("Bottle barcode " + sh + " not found.");
            if (b.Removed) return Error("Bottle " + b.Code + " was taken out (" + b.Status + ").");
            if (b.Damaged) return Error("Bottle " + b.Code + " is already marked damaged.");
            Document doc;
            JObject refusal = CheckTransit(asnid, b.CaseBarcode, b.Code, out doc);
            if (refusal != null) return refusal;
            string how = doc != null ? "Damaged in transit (" + doc.Id + ")" : "Damaged in storage";
            b.Damaged = true;
            BottleEvent(b, how);
            Case c = mState.FindCase(b.CaseBarcode);
            if (c != null) CaseEvent(c, how + ": bottle " + b.Code);
            return Success("Bottle " + b.Code + " marked damaged.");
        }

        #endregion

        #region RePack

        /// <summary>GetDamageCountForCase?casebarcode= -> {type: product type (brand), damage: damaged bottles, casebarcode}.</summary>
        private JToken GetDamageCountForCase(string cb)
        {
            if (cb == null) return Error("No case barcode given.");
            Case c = mState.FindCase(cb);
            if (c == null) return Error("Case barcode " + cb + " not found.");
            ProductType p = mState.Product(c.Brand);
            return new JObject
            {
                ["type"] = c.Brand,
                ["damage"] = S(mState.DamagedCount(c)),
                ["casebarcode"] = c.Barcode,
                ["name"] = p.Name,
                ["size"] = p.Size
            };
        }

        /// <summary>Why a bottle can't go into a case as a replacement, or null when it can.</summary>
        private string RefuseReplacement(Case c, string sh, out Bottle b)
        {
            b = mState.FindBottle(sh);
            if (b == null) return "Bottle barcode " + sh + " not found.";
            if (b.CaseBarcode != null) return "Bottle " + b.Code + " is already in case " + b.CaseBarcode + ".";
            if (b.Removed) return "Bottle " + b.Code + " was taken out (" + b.Status + ").";
            if (b.Damaged) return "Bottle " + b.Code + " is damaged.";
            if (b.Short) return "Bottle " + b.Code + " is reported short.";
            if (c != null && !Same(b.Brand, c.Brand)) return "Bottle " + b.Code + " is " + b.Brand + "; case " + c.Barcode + " holds " + c.Brand + ".";
            return null;
        }

        /// <summary>VerifyProductForStorageRepack?casebarcode=&amp;shcode=: may this bottle replace a damaged one of the case?</summary>
        private JToken VerifyRepackBottle(string cb, string sh)
        {
            if (cb == null) return Error("No case barcode given.");
            if (sh == null) return Error("No bottle barcode given.");
            Case c = mState.FindCase(cb);
            if (c == null) return Error("Case barcode " + cb + " not found.");
            if (mState.DamagedCount(c) == 0) return Error("Case " + c.Barcode + " has no damaged bottles to replace.");
            Bottle b;
            string refusal = RefuseReplacement(c, sh, out b);
            if (refusal != null) return Error(refusal);
            return Success("Bottle " + b.Code + " can go into case " + c.Barcode + ".");
        }

        /// <summary>
        /// POST RepackCase (distillery) / ASNRepackCase (depot) {casebarcode, shcount, shcode: [...], asnid}: the new
        /// bottles take the places of as many damaged bottles of the case.
        /// </summary>
        private JToken RepackCase(Args a, bool depot)
        {
            string cb = a.Get("casebarcode");
            if (cb == null) return Error("No case barcode given.");
            Case c = mState.FindCase(cb);
            if (c == null) return Error("Case barcode " + cb + " not found.");
            List<string> codes = a.List("shcode");
            List<Bottle> damaged = mState.BottlesIn(c).Where(b => b.Damaged).ToList();
            if (damaged.Count == 0) return Error("Case " + c.Barcode + " has no damaged bottles to replace.");
            if (codes.Count == 0) return Error("No replacement bottles given for case " + c.Barcode + ".");
            if (codes.Count > damaged.Count)
            {
                return Error("Case " + c.Barcode + " has " + damaged.Count + " damaged bottles; " + codes.Count + " replacements given.");
            }
            if (codes.Distinct(StringComparer.OrdinalIgnoreCase).Count() != codes.Count) return Error("A replacement bottle is given twice.");
            List<Bottle> fresh = new List<Bottle>();
            foreach (string sh in codes)
            {
                Bottle b;
                string refusal = RefuseReplacement(c, sh, out b);
                if (refusal != null) return Error(refusal);
                fresh.Add(b);
            }
            string asnid = a.Get("asnid");
            string via = string.Empty;
            if (depot && asnid != null)
            {
                Document doc = mState.FindTransitDocument(asnid);
                if (doc == null) return Error("ASN " + asnid + " not found.");
                via = " (" + doc.Id + ")";
            }

            for (int i = 0; i < fresh.Count; i++)
            {
                Bottle old = damaged[i];
                Bottle neu = fresh[i];
                int at = c.Bottles.FindIndex(x => Same(x, old.Code));
                c.Bottles[at] = neu.Code;
                old.CaseBarcode = null;
                old.LastCase = c.Barcode;
                old.Removed = true;
                old.Status = "REMOVED (DAMAGED)";
                BottleEvent(old, "Taken out of case " + c.Barcode + " by repack, replaced by " + neu.Code + via);
                neu.CaseBarcode = c.Barcode;
                neu.LastCase = c.Barcode;
                neu.Location = c.Location;
                neu.Status = "IN CASE";
                BottleEvent(neu, "Packed into case " + c.Barcode + " by repack, replacing " + old.Code + via);
            }
            c.RepackCount += fresh.Count;
            int left = mState.DamagedCount(c);
            if (left == 0) c.Damaged = false;
            CaseEvent(c, "Repacked" + via + ": " + fresh.Count + " damaged bottles replaced, " + left + " left");
            return Success("Case " + c.Barcode + " repacked: " + fresh.Count + " bottles replaced, " + left + " damaged left.");
        }

        #endregion

        #region Replace

        /// <summary>POST ReplaceBottleWithBottle {shcount: 2, shcode: [damaged, new]}: the new bottle takes the old one's place.</summary>
        private JToken ReplaceBottle(Args a)
        {
            List<string> codes = a.List("shcode");
            if (codes.Count != 2) return Error("Give the damaged bottle and the new bottle (2 barcodes, " + codes.Count + " given).");
            if (Same(codes[0], codes[1])) return Error("The damaged and the new bottle are the same bottle.");
            Bottle old = mState.FindBottle(codes[0]);
            if (old == null) return Error("Bottle barcode " + codes[0] + " not found.");
            if (old.Removed) return Error("Bottle " + old.Code + " was already taken out (" + old.Status + ").");
            Case c = mState.FindCase(old.CaseBarcode);
            Bottle neu;
            string refusal = RefuseReplacement(null, codes[1], out neu);
            if (refusal != null) return Error(refusal);
            if (!Same(neu.Brand, old.Brand)) return Error("Bottle " + neu.Code + " is " + neu.Brand + "; " + old.Code + " is " + old.Brand + ".");

            if (c != null)
            {
                int at = c.Bottles.FindIndex(x => Same(x, old.Code));
                c.Bottles[at] = neu.Code;
                CaseEvent(c, "Bottle " + old.Code + " replaced by " + neu.Code);
                neu.Status = "IN CASE";
            }
            else
            {
                neu.Status = old.Status;
            }
            neu.CaseBarcode = old.CaseBarcode;
            neu.LastCase = old.CaseBarcode ?? neu.LastCase;
            neu.Location = old.Location;
            BottleEvent(neu, "Replaced damaged bottle " + old.Code + (c != null ? " in case " + c.Barcode : string.Empty));
            old.LastCase = old.CaseBarcode ?? old.LastCase;
            old.CaseBarcode = null;
            old.Damaged = true;
            old.Removed = true;
            old.Status = "REPLACED BY " + neu.Code;
            BottleEvent(old, "Replaced by " + neu.Code);
            return Success("Bottle " + old.Code + " replaced by " + neu.Code + ".");
        }

        #endregion

        #region Shortage

        /// <summary>GetCaseDetails?casebarcode= -> {prodtype, shcode: [bottles now in the case]}.</summary>
        private JToken GetCaseDetails(string cb)
        {
            if (cb == null) return Error("No case barcode given.");
            Case c = mState.FindCase(cb);
            if (c == null) return Error("Case barcode " + cb + " not found.");
            ProductType p = mState.Product(c.Brand);
            return new JObject
            {
                ["casebarcode"] = c.Barcode,
                ["prodtype"] = c.Brand,
                ["name"] = p.Name,
                ["size"] = p.Size,
                ["shcount"] = S(c.Bottles.Count),
                ["shcode"] = new JArray(c.Bottles)
            };
        }

        /// <summary>
        /// POST MarkBottleShortage {casebarcode, shcount, shcode: [bottles missing from the case], asnid}: they leave the
        /// case as short. "ASN..." entries (the screen's transit document) are not bottles and are passed over.
        /// </summary>
        private JToken MarkBottleShortage(Args a)
        {
            string cb = a.Get("casebarcode");
            if (cb == null) return Error("No case barcode given.");
            Case c = mState.FindCase(cb);
            if (c == null) return Error("Case barcode " + cb + " not found.");
            List<string> codes = a.List("shcode").Where(s => !IsAsnRef(s)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            List<Bottle> missing = new List<Bottle>();
            foreach (string sh in codes)
            {
                Bottle b = mState.FindBottle(sh);
                if (b == null) return Error("Bottle barcode " + sh + " not found.");
                if (!Same(b.CaseBarcode, c.Barcode)) return Error("Bottle " + b.Code + " is not in case " + c.Barcode + ".");
                missing.Add(b);
            }
            if (missing.Count == 0) return Success("No bottles missing from case " + c.Barcode + "; nothing reported.");
            string asnid = a.Get("asnid");
            string via = string.Empty;
            if (asnid != null)
            {
                Document doc = mState.FindTransitDocument(asnid);
                if (doc == null) return Error("ASN " + asnid + " not found.");
                via = " (" + doc.Id + ")";
            }
            foreach (Bottle b in missing)
            {
                c.Bottles.RemoveAll(x => Same(x, b.Code));
                b.CaseBarcode = null;
                b.LastCase = c.Barcode;
                b.Short = true;
                b.Status = "SHORT";
                BottleEvent(b, "Reported short from case " + c.Barcode + via);
            }
            c.ShortCount += missing.Count;
            CaseEvent(c, missing.Count + " bottles reported short" + via);
            return Success(missing.Count + " bottles of case " + c.Barcode + " reported short.");
        }

        #endregion
    }
}
