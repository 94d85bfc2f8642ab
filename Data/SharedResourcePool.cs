/*
 * Holds process-wide session state behind a single static instance: settings copied in by callers,
 * the current user and context IDs, working lists of locations, permits, cases, damages and repack
 * items, and the barcode reader. Most members are plain fields or properties that only store what
 * callers assign, and none of them takes a lock. Context IDs come from fresh GUIDs, and Version is
 * read lazily from a file beside the assembly. The reader must be set up with PreInitReader and
 * released with FreeReader, which nulls it so the next setup starts over.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DorroTix;
using System.Drawing;
using System.Collections;


namespace Data
{
    public sealed class SharedResourcePool //singleton
    {
        #region Constants
        /// <summary>
        /// Default for MethodInvocationTimeout here and for ConfigManager.TimeOut when the config
        /// file has no timeout element; it is widened to decimal in both places.
        /// </summary>
        public const int CONNECTTIMEOUT = 10000;
        public const string MATCHCHARCASE = "890";     //Case
        public const string MATCHCHARLOC = "LOC";      //Location
        public const string MATCHCHARTP = "TP";        //Transport Permit
        public const string MATCHCHARASN = "ASN";       //ASN
        public const string MATCHCHAREP = "EP";         //Exit Permit
        public const string MATCHCHARCSD = "CP";        //Customer Sales Delivery
        public const string MATCHCHARIMPORTPERMIT = "IM"; //Import Permit
        public const string MATCHCHARNW = "NW"; //New Warehouse
        public const string MATCHCHARINTERDEPOT = "ID"; //Inter Depot
        public const string MATCHCHARDEPOTRANSFER = "OFIDT"; //InterDepot Transfer
        public const int HeightBtn = 40;
        public const int HeightLbl = 20;
        private bool mHeartBeatStatus;
        /// <summary>
        /// Public, and null until PreInitReader creates it; FreeReader sets it back to null.
        /// </summary>
        public TelbenoSymbolBarcodeReader mBarCodeReader = null;
        #endregion

        public enum ConnectionState
        {
            DISCONNECTED = 0,
            CONNECTED = 1,
            BLOCKED = 2,
            CONNECTING = 3

        }

        /// <summary>
        /// These start as empty strings, and no member of this class assigns them; callers fill
        /// them in.
        /// </summary>
        public string URI_ASSOCIATECASEBARCODESWITHTP = string.Empty;
        public string URI_ASNCASEDETAILS = string.Empty;
        public string URI_ASNLIST = string.Empty;
        public string URI_PRODUCTTYPEFORCASEBARCODE = string.Empty;
        public string URI_ROLES = string.Empty;
        public string URI_TPCASEDETAILS = string.Empty;
        public string URI_GETTPLIST = string.Empty;
        public string URI_SERVICES = string.Empty;

     
        private bool connectionStatus = false;
        private bool reconnectStatus = false;
        /// <summary>
        /// Built when the type initializes, and Instance always returns this object. Because the
        /// constructor is public, new SharedResourcePool() gives a separate object whose fields are
        /// independent of this one.
        /// </summary>
        private static readonly SharedResourcePool instance = new SharedResourcePool();
	
	    // instance constructor
	    public SharedResourcePool()
	    {
	    }

        private decimal mTimeOut = SharedResourcePool.CONNECTTIMEOUT;
        /// <summary>
        /// Empty means not read yet; Version fills it on first access.
        /// </summary>
        private string mVersion = String.Empty; 
        /// <summary>
        /// User is a struct, so mUser always holds a value, but its string fields and its Role list
        /// start null.
        /// </summary>
        public User mUser;
        /// <summary>
        /// None of these lists is created here; each stays null until a caller assigns one.
        /// </summary>
        public List<Location> mLocationList;
        public List<Operation> mOperationList;
        public List<TransportPermit> mShipTPList;
        public List<TransportPermit> mRecieveTPList;
        public List<Damage> mDamageItemList;
        public List<Damage> mDamageCaseList;
        public List<ShipData> mShipDataList; //being used to store cases in Change Box
        public List<ShipData> mShipDataListNew; //being used to store cases in Transfer Permit
        public List<DamageResponse> mDamageResponseList;
        public List<ShipData> mReceiveDataList;
        public List<RePackItem> mRePackItemList;
        public List<Track> mTrackList;
        public List<Verify> mVerifyList;
        /// <summary>
        /// Backing values of CurrentTrack and CurrentVerify.
        /// </summary>
        private Track objTrack;
        private Verify objVerify;
        public RePackItem mRePackItem;
        public RePackItem mRePackItemInCase; 
        public TransportPermit mSelectedShipTP;
        public TransportPermit mSelectedReceiveTP;
        
        private int networkState;
        public string mSelectedShipType=string.Empty;
        public string mTransitDamageASN=string.Empty;
        public int mDamageType;
        private string mipaddress;
        private string mRawTag;
        public List<CaseData> mRePackCaseDataList;
        public List<CaseData> mPutAwayCaseDataList;
        public string mDamageTypeID;
        public string mDamageErrMsg=string.Empty;
        public List<string> mBarcodeList;
        private string mHandheldID;
        private string mSocketID;
        private string mSocketPWD;
        private string mPersonID;
        private Thread heartBeatThread;
        private string mHHoperatingLoc;
        private string mHHoperatingState;
        private string mAttenuation;
        public string mHttpHeaderID = string.Empty;
        public string mHttpHeaderPwd = string.Empty;
        /// <summary>
        /// ThemeBackColor and ThemeTextColor return fixed colors rather than these fields;
        /// mThemeFormColor backs MThemeFormColor.
        /// </summary>
        private Color mThemeColor;
        private Color mThemeTextColor;
        private Color mThemeFormColor;
        public int intEQty = 0;
        public int intSQty = 0;
        private string mPassword;
        private string mUname ;
        public bool mJoinTransaction = false;
        public string strOperationID;
        private string mContextID;
        private int mReaderType;
        private string mContextReturnID;
        private string mRepackCaseID;
        public string mContextIDJoin;
        public string mLocationName;
        public string mMAC;

        /// <summary>
        /// Reference set from outside. No member here reads settings through it, so values such as
        /// ServerIP and ConfigManager.IpAddress are held separately.
        /// </summary>
        private ConfigManager mConfigManager;
        private bool showComplete;
        public int mPageIndex;
        public int mScreenHeight;
        public int mScreenWidth;
        public int mPageSize;

        public string SocketID
        {
            get { return mSocketID; }
            set
            {
                    mSocketID = value;
            }
        }

        public string SocketPWD
        {
            get { return mSocketPWD; }
            set
            {
                    mSocketPWD = value;
            }
        }
            
        #region Setting
        public bool ShowComplete
        {
            get { return showComplete; }
            set {showComplete=value; }
        }

        public string ServerIP
        {
            get { return mipaddress; }
            set { mipaddress = value; }
        }

        public string HHoperatingLoc
        {
            get { return mHHoperatingLoc; }
            set { mHHoperatingLoc = value; }
        }

        public string HHoperatingState
        {
            get { return mHHoperatingState; }
            set { mHHoperatingState = value; }
        }

        public int ReaderType
        {
            get { return mReaderType; }
            set { mReaderType = value; }
        }

        public Thread HeartBeatThread
        {
            get { return heartBeatThread; }
            set { heartBeatThread = value; }
        }

        public Color ThemeBackColor
        {
            // Each get returns the same fixed color; FromArgb with three arguments sets alpha to
            // 255.
            get {return Color.FromArgb(2, 60, 89); }
        }

        public Color ThemeTextColor
        {
            get
            {
                return Color.White;
            }
        }

        public Color ThemeFormColor
        {
            get
            {
                // Fixed grey from this getter, whereas MThemeFormColor below returns whatever was
                // assigned, which is default(Color) until then.
                return Color.FromArgb(180, 180, 180);
            }
        }

        public Color MThemeFormColor
        {
            get { return mThemeFormColor; }
            set { mThemeFormColor = value; }
        }

        public bool ReconnectStatus
        {
            get { return reconnectStatus; }
            set { reconnectStatus = value; }
        }

        public ConfigManager ConfigManager
        {
            get { return mConfigManager; }
            set { mConfigManager = value; }
        }

        public bool HeartBeatStatus
        {
            get { return mHeartBeatStatus; }
            set
            {
                    mHeartBeatStatus = value;
            }
        }

        public string RawTag
        {
            get { return mRawTag; }
            set { mRawTag = value; }
        }
        public string PersonID
        {
            get { return mPersonID; }
            set { mPersonID = value; }
        }
        public string HandheldID
        {
            get { return mHandheldID; }
            set { mHandheldID = value; }
        }
        public decimal MethodInvocationTimeout
        {
            // Starts at CONNECTTIMEOUT (10000) and stays independent of ConfigManager.TimeOut
            // unless a caller copies one to the other.
            get { return mTimeOut; }
            set { mTimeOut = value; }
        }

        public string Attenuation
        {
            get { return mAttenuation; }
            set { mAttenuation = value; }
        }

        public string UserPassword
        {
            get { return mPassword; }
            set { mPassword = value; }
        }
            
        public string UserID
        {
            get { return mUname; }
            set { mUname = value; }
        }

        public string ContextID
        {
            get { return mContextID; }
            set { mContextID = value; }
        }

        public string ContextReturnID
        {
            get { return mContextReturnID; }
            set { mContextReturnID = value; }
        }

        public string RepackCaseID 
        {
            get { return mRepackCaseID; }
            set { mRepackCaseID = value; }
        }
        #endregion

        public string Version
        {
            get
            {
                // The result is cached after the first read, so the file is opened only while
                // mVersion is still empty.
                if (mVersion == string.Empty)
                {
                    // Path of the running assembly's file; version.txt is looked for in the same
                    // directory.
                    string execLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    string execDirectory = System.IO.Path.GetDirectoryName(execLocation);

                    string versionFile = System.IO.Path.Combine(execDirectory, "version.txt");
                    try
                    {
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(versionFile))
                        {
                            // Only the first line is taken. An empty file yields null, and because
                            // null is not string.Empty, that null is kept and returned on later
                            // calls without reading the file again.
                            mVersion = reader.ReadLine();
                        }

                    }
                    catch (Exception)
                    {
                        // Any failure to open or read caches "unknown", so the file is not retried
                        // later.
                        mVersion = "unknown";
                    }                
                }                
                return mVersion;
            }
        }

        public static SharedResourcePool Instance
        {
            get 
            {
                return instance; 
            }
        }

        public bool ConnectionStatus
        {
            get { return connectionStatus; }
            set { connectionStatus = value;  }
        }       

        public int NetworkState
        {
            get { return networkState; }
            set { networkState = value; }
        }

        #region Time Enumerators

        public enum DamageType
        {
            CASE = 1,
            BOTTLE = 2
        }

        public enum TagLength
        {
            CONTAIONERCODE=29,
            SHIPCODE=1,
            RECEIVECODE=2,
            ITEMCODE=26
        }
        #endregion

        #region Struct Define

        /// <summary>
        /// All these structs are value types. Assigning one, or reading it from a property or a
        /// List&lt;T&gt; indexer, gives a copy, so changing a field of that copy leaves the stored
        /// value unchanged until the whole struct is assigned back.
        /// </summary>
        public struct Location
        {
            public string ID;           //:LOC-011,
            public string Name;         //:Puchong
        }

        public struct User
        {
            public string ID;           //:userid
            public string LocID;        //LocationId  
            public string LocType;      //:HO,DC 
            public string FName;        //:FullName 
            public string Email;        //:email address,
            public string Mobile;       //:123456789,
            public string IsActive;     //:true,
            public List<Operation> Role;    
        }

        public struct Operation
        {
            public string ID;              //id of state
            public string Name;          //name of state 
            public string UserName;
            public string DisplayName;
        }

        public struct TransportPermit
        {
            public string ID;                //:TP1234567,
            public string DestinationLocID;   //:LOC-011,
            public string SourceLocID;       //:LOC_013,
            public string VehicleNo;          //:shu5830,
            public bool Pending;              //:false,
            public bool Completed;            //:true,
            public string Status;             //Created,Delivered,Completed,Verified
            public string PO;
            public string Synced;
            public string StartTime;
            public string EndTime;
            public string ValidPeriod;
        }

        public struct Damage
        {
            public string CaseID;
            public string ItemCode;
            public string Name;
            public string Volume;
            public string Qty;
        }

         public struct DamageResponse
        {
            public string ID;
            public bool Damage;
           
        }

        public struct ShipData //receive data will use this as well
        {
            public string ID; // Case or Item ID
            public string ItemCode; // Will use as CaseType if IsCase = true
            public string Name;
            public string Volume;
            public string ReturnCode;
            public string EQty;
            public string SQty;
            public string RQty;
            public string ValidPeriod;
            public bool Valid;
            public bool IsCase;
        }

        public struct CaseData
        {
            public string ItemCode;
            public string Name;
            public string Volume;
            public bool Valid;
            public string EQty;
            public string SQty;
        }

        public struct RePackItem
        {
            public string ItemCode;
            public string EQty;
            public string SQty;
            public string Name;
            public string Volume;
            public string CaseCode;
            public bool IsASN;
        }
        public struct Track
        {
            public string ID;                //PermitCode
            public string Date;              //Date
            public string Location;          //Check For FromLocationId or ToLocationId in TransportPermit
            public string Operaton;          //Depend on ActionType from Track
            public string Status;            //Status Of PermitCode
        }

        public struct Verify
        {
            public string ID;
            public string ItemCode;
            public string Name;
            public string Volume;
            public string Qty;
            public string Status;
            public string ToLocation;
            public string FromLocation;
            public string VehicleNo;

            public string TotalQty;
        }
        #endregion

        #region Enumerators

        public enum Volume
        {
            M=96,
            N=180,
            P=375,
            Q=750
        }

        public enum Trigger
        {
            PRESSED = 1,
            RELEASED = 0
        }
        #endregion

        #region Methods
        /// <summary>
        /// Replaces ContextID with a new GUID string in the default 36-character hyphenated form
        /// and returns true. It returns false only if an exception is caught, in which case
        /// ContextID keeps its old value.
        /// </summary>
        public bool ResetContextID()
        {
            bool ret;
            try
            {
                ContextID = System.Guid.NewGuid().ToString();
                ret = true; 
            }
            catch (Exception)
            {
                ret = false; 
            }

            return ret;
        }

        /// <summary>
        /// Unlike ResetContextID, this returns a new GUID string without storing it; "NotDefined"
        /// comes back only if an exception is caught.
        /// </summary>
        public string GenerateContextID()
        {
           string ret;
            try
            {
                ret = System.Guid.NewGuid().ToString();
            }
            catch (Exception)
            {
                ret = "NotDefined"; 
            }

            return ret;
        }
        #endregion

        #region Readers
        /// <summary>
        /// Creates the reader on first use, then runs Open, sets DoScan and calls OpenScanner in
        /// that order on every call, even when an earlier call already opened it. Any exception
        /// stops the sequence at that step and is not reported.
        /// </summary>
        public void PreInitReader()
        {
            try
            {
                if (mBarCodeReader == null)
                    mBarCodeReader = new TelbenoSymbolBarcodeReader();

                mBarCodeReader.Open();
                mBarCodeReader.DoScan = true;
                mBarCodeReader.OpenScanner();
            }
            catch (Exception ex)
            { 
            }
        }

        /// <summary>
        /// Undoes PreInitReader in reverse order: stops scanning, closes the scanner, then closes
        /// and disposes the reader. The finally clears mBarCodeReader even when a step throws, so
        /// the next PreInitReader always builds a new reader. False means a step failed; true
        /// covers both success and the case where there was no reader.
        /// </summary>
        public bool FreeReader()
        {
            if (mBarCodeReader != null)
            {
                try
                {
                    mBarCodeReader.DoScan = false;
                    mBarCodeReader.CloseScanner();
                    mBarCodeReader.Close();
                    mBarCodeReader.Dispose();
                }
                catch (Exception ex)
                {
                    return false; 
                }
                finally
                {
                    mBarCodeReader = null;
                }
            }
            return true; 
        }
        #endregion

        public string Error;
        public Hashtable objTable;

        /// <summary>
        /// Returns a copy of the stored Track; to change it, modify a local copy and assign it back
        /// through the setter.
        /// </summary>
        public Track CurrentTrack
        {
            get { return objTrack; }
            set { objTrack = value; }
        }

        public Verify CurrentVerify
        {
            get { return objVerify; }
            set { objVerify = value; }
        }

    }
}
