// Stands in for the database behind the ELDADEX/TORDEZO back-end's mobile.php sync service (which can't be had): the stand-in's state, in memory, loaded from seed.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Server
{
    #region Seed and state records

    /// <summary>An operation a user may run (main-menu button): ID H161..H168, Name its text.</summary>
    public class Operation
    {
        [JsonProperty("ID")] public string ID;
        [JsonProperty("Name")] public string Name;
    }

    public class User
    {
        [JsonProperty("uname")] public string UName;
        [JsonProperty("name")] public string Name;
        /// <summary>MD5 of the password, lowercase hex (as Data.Util.EncodePassword sends it).</summary>
        [JsonProperty("pwd")] public string Pwd;
        [JsonProperty("operations")] public List<string> Operations = new List<string>();
    }

    public class Location
    {
        [JsonProperty("location_id")] public string LocationId;
        [JsonProperty("name")] public string Name;
        [JsonProperty("type")] public string Type;
    }

    public class ProductType
    {
        [JsonProperty("brand")] public string Brand;
        [JsonProperty("name")] public string Name;
        [JsonProperty("size")] public string Size;
        [JsonProperty("prefix")] public string Prefix;
        [JsonProperty("per_case")] public int PerCase;
    }

    public class Case
    {
        [JsonProperty("casebarcode")] public string Barcode;
        [JsonProperty("brand")] public string Brand;
        [JsonProperty("location")] public string Location;
        [JsonProperty("status")] public string Status;
        /// <summary>The case itself was marked damaged (MarkCaseDamage).</summary>
        [JsonProperty("damaged")] public bool Damaged;
        /// <summary>Bottle barcodes now in the case.</summary>
        [JsonProperty("bottles")] public List<string> Bottles = new List<string>();
        /// <summary>Seed only: which of the bottles start out damaged.</summary>
        [JsonProperty("damagedbottles")] public List<string> DamagedBottles = new List<string>();

        [JsonIgnore] public int ShortCount;
        [JsonIgnore] public int RepackCount;
        [JsonIgnore] public List<string> History = new List<string>();
    }

    public class LooseBottle
    {
        [JsonProperty("shcode")] public string Code;
        [JsonProperty("brand")] public string Brand;
        [JsonProperty("location")] public string Location;
    }

    public class Bottle
    {
        public string Code;
        public string Brand;
        /// <summary>The case it is in, or null when loose, short or removed.</summary>
        public string CaseBarcode;
        /// <summary>The case it was last in (after a shortage, repack or replace).</summary>
        public string LastCase;
        public string Location;
        public string Status;
        public bool Damaged;
        public bool Short;
        /// <summary>Taken out of service by a repack or replace.</summary>
        public bool Removed;
        public List<string> History = new List<string>();
    }

    /// <summary>Anything with a barcode that can move inward/outward (IN/OUT): TPs, ASNs and permits.</summary>
    public abstract class Document
    {
        [JsonIgnore] public string Id;
        [JsonIgnore] public string Inward;
        [JsonIgnore] public string Outward;

        public string Movement()
        {
            if (Inward != null && Outward != null) return "INWARD, OUTWARD";
            if (Inward != null) return "INWARD";
            if (Outward != null) return "OUTWARD";
            return "NONE";
        }
    }

    /// <summary>A transport permit (TP, loaded at the source) or an ASN (unloaded at the destination).</summary>
    public class Transport : Document
    {
        [JsonIgnore] public string Kind;
        [JsonProperty("tpid")] private string TpId { set { Id = value; Kind = "TP"; } get { return null; } }
        [JsonProperty("asnid")] private string AsnId { set { Id = value; Kind = "ASN"; } get { return null; } }
        [JsonProperty("source_loc_id")] public string Source;
        [JsonProperty("destination_loc_id")] public string Destination;
        [JsonProperty("vehicle_no")] public string Vehicle;
        [JsonProperty("created_time")] public string Created;
        [JsonProperty("valid_period")] public string ValidPeriod;
        /// <summary>"12" new, "18" pending (partly scanned), "14" loading completed (TP), "16" unloading completed (ASN).</summary>
        [JsonProperty("status")] public string Status;
        [JsonProperty("synced")] public string Synced;
        [JsonProperty("cases")] public List<string> Cases = new List<string>();
        /// <summary>Loose bottles carried outside cases.</summary>
        [JsonProperty("bottles")] public List<string> Bottles = new List<string>();
        /// <summary>Case and bottle barcodes scanned so far.</summary>
        [JsonProperty("scanned")] public List<string> Scanned = new List<string>();

        [JsonIgnore] public string CompletedStatus { get { return Kind == "TP" ? "14" : "16"; } }
        [JsonIgnore] public bool Completed { get { return Status == CompletedStatus; } }
        [JsonIgnore] public int Total { get { return Cases.Count + Bottles.Count; } }
    }

    public class ProductCount
    {
        [JsonProperty("brand")] public string Brand;
        [JsonProperty("count")] public int Count;
    }

    /// <summary>Permits the Verification screen sends: IM, EP, CP, ID, OFIDT, NW.</summary>
    public class Permit : Document
    {
        [JsonProperty("permitid")] private string PermitId { set { Id = value; } get { return null; } }
        [JsonProperty("kind")] public string Kind;
        [JsonProperty("description")] public string Description;
        [JsonProperty("from")] public string From;
        [JsonProperty("to")] public string To;
        [JsonProperty("vehicle_no")] public string Vehicle;
        [JsonProperty("issued")] public string Issued;
        [JsonProperty("valid_until")] public string ValidUntil;
        [JsonProperty("products")] public List<ProductCount> Products = new List<ProductCount>();
    }

    public class Seed
    {
        [JsonProperty("operations")] public List<Operation> Operations = new List<Operation>();
        [JsonProperty("users")] public List<User> Users = new List<User>();
        [JsonProperty("locations")] public List<Location> Locations = new List<Location>();
        [JsonProperty("producttypes")] public List<ProductType> ProductTypes = new List<ProductType>();
        [JsonProperty("cases")] public List<Case> Cases = new List<Case>();
        [JsonProperty("loosebottles")] public List<LooseBottle> LooseBottles = new List<LooseBottle>();
        [JsonProperty("tps")] public List<Transport> Tps = new List<Transport>();
        [JsonProperty("asns")] public List<Transport> Asns = new List<Transport>();
        [JsonProperty("permits")] public List<Permit> Permits = new List<Permit>();
    }

    #endregion

    #region State

    /// <summary>All the back-end's data; every answer is computed from it and changes it.</summary>
    public class State
    {
        public List<Operation> Operations;
        public List<User> Users;
        public List<Location> Locations;
        public Dictionary<string, ProductType> Products = new Dictionary<string, ProductType>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, Case> Cases = new Dictionary<string, Case>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, Bottle> Bottles = new Dictionary<string, Bottle>(StringComparer.OrdinalIgnoreCase);
        public List<Transport> Tps;
        public List<Transport> Asns;
        public List<Permit> Permits;

        public static State Load(string seedJson)
        {
            Seed seed = JsonConvert.DeserializeObject<Seed>(seedJson);
            State s = new State();
            s.Operations = seed.Operations;
            s.Users = seed.Users;
            s.Locations = seed.Locations;
            foreach (ProductType p in seed.ProductTypes) s.Products[p.Brand] = p;
            foreach (Case c in seed.Cases)
            {
                s.Cases[c.Barcode] = c;
                c.History.Add("Seeded at " + c.Location + " (" + c.Status + ")");
                foreach (string code in c.Bottles)
                {
                    Bottle b = new Bottle
                    {
                        Code = code,
                        Brand = c.Brand,
                        CaseBarcode = c.Barcode,
                        LastCase = c.Barcode,
                        Location = c.Location,
                        Status = "IN CASE",
                        Damaged = c.DamagedBottles.Contains(code)
                    };
                    b.History.Add("Seeded in case " + c.Barcode + (b.Damaged ? " (damaged)" : ""));
                    s.Bottles[code] = b;
                }
            }
            foreach (LooseBottle lb in seed.LooseBottles)
            {
                Bottle b = new Bottle { Code = lb.Code, Brand = lb.Brand, Location = lb.Location, Status = "LOOSE" };
                b.History.Add("Seeded loose at " + lb.Location);
                s.Bottles[lb.Code] = b;
            }
            s.Tps = seed.Tps;
            s.Asns = seed.Asns;
            s.Permits = seed.Permits;
            return s;
        }

        #region Look-ups

        public Case FindCase(string barcode)
        {
            Case c;
            return barcode != null && Cases.TryGetValue(barcode, out c) ? c : null;
        }

        public Bottle FindBottle(string code)
        {
            Bottle b;
            return code != null && Bottles.TryGetValue(code, out b) ? b : null;
        }

        public ProductType Product(string brand)
        {
            ProductType p;
            return brand != null && Products.TryGetValue(brand, out p) ? p : new ProductType { Brand = brand, Name = brand, Size = "" };
        }

        /// <summary>A TP by its id, or an ASN by its id with or without the "ASN" prefix.</summary>
        public Transport FindTransport(List<Transport> list, string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            id = id.Trim();
            foreach (Transport t in list)
            {
                if (string.Equals(t.Id, id, StringComparison.OrdinalIgnoreCase)) return t;
            }
            foreach (Transport t in list)
            {
                if (string.Equals(t.Id, t.Kind + id, StringComparison.OrdinalIgnoreCase)) return t;
            }
            return null;
        }

        public Permit FindPermit(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            return Permits.FirstOrDefault(p => string.Equals(p.Id, id.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Any document by barcode: a TP, an ASN (with or without "ASN") or a permit.</summary>
        public Document FindDocument(string id)
        {
            Document d = FindTransport(Tps, id);
            if (d == null) d = FindTransport(Asns, id);
            if (d == null) d = FindPermit(id);
            return d;
        }

        /// <summary>
        /// The transit document the handheld names as "asnid": an ASN id, or "ASN" put before a scanned TP or ID
        /// barcode (SelectDamage, RePack and Sortage do that), or an IM barcode as it is.
        /// </summary>
        public Document FindTransitDocument(string asnid)
        {
            if (string.IsNullOrEmpty(asnid)) return null;
            Document d = FindDocument(asnid);
            if (d == null && asnid.StartsWith("ASN", StringComparison.OrdinalIgnoreCase))
            {
                d = FindDocument(asnid.Substring(3));
            }
            return d;
        }

        /// <summary>The TPs and ASNs that carry a case.</summary>
        public IEnumerable<Transport> TransportsOfCase(string barcode)
        {
            return Tps.Concat(Asns).Where(t => t.Cases.Contains(barcode, StringComparer.OrdinalIgnoreCase));
        }

        public List<Bottle> BottlesIn(Case c)
        {
            return c.Bottles.Select(FindBottle).Where(b => b != null).ToList();
        }

        public int DamagedCount(Case c)
        {
            return BottlesIn(c).Count(b => b.Damaged);
        }

        #endregion
    }

    #endregion
}
