// Stand-in for the Symbol device SDK's second barcode API (Symbol.Barcode2): Barcode2 with its
// Devices list, Config, Scan/ScanCancel and the OnScan/OnStatus events. Scan leaves a scan
// pending; the next trigger pull (a standard input line, see DeviceInput) completes it through
// OnScan on the SynchronizationContext current when the Barcode2 was made. The timeout given to
// Scan is not simulated: a scan waits for the next line. Config values are only held.
using System;
using System.Threading;

namespace Symbol.Barcode2
{
    #region Enums
    public enum Results
    {
        SUCCESS = 0,
        E_SCN_DEVICEFAILURE,
        E_SCN_READCANCELLED,
        E_SCN_READTIMEOUT
    }

    public enum States
    {
        STATE_SCAN_DISABLED = 0,
        STATE_SCAN_ENABLED,
        STATE_INTERFACE_READY
    }

    public enum TRIGGERMODES
    {
        SOFT = 0,
        SOFTALWAYS
    }

    public enum READER_TYPES
    {
        READER_TYPE_LASER = 0,
        READER_TYPE_IMAGER
    }

    public enum AIM_TYPE
    {
        AIM_TYPE_OFF = 0
    }
    #endregion

    #region Data
    /// <summary>
    /// A scanning device, as listed by Barcode2.Devices.SupportedDevices.
    /// </summary>
    public class Device
    {
        private string mName;

        internal Device(string name)
        {
            mName = name;
        }

        public override string ToString()
        {
            return mName;
        }
    }

    public class ScanData
    {
        public ScanData(Results result, string text)
        {
            Result = result;
            Text = text;
        }

        public Results Result { get; private set; }

        public string Text { get; private set; }
    }

    public class ScanDataCollection
    {
        private ScanData mFirst;

        public ScanDataCollection(ScanData first)
        {
            mFirst = first;
        }

        public ScanData GetFirst
        {
            get { return mFirst; }
        }
    }

    public class StatusData
    {
        public StatusData(States state)
        {
            State = state;
        }

        public States State { get; private set; }
    }
    #endregion

    #region Config
    public class AimConfig
    {
        public AIM_TYPE AimType { get; set; }
    }

    public class ReaderSpecificConfig
    {
        private AimConfig mImager = new AimConfig();
        private AimConfig mLaser = new AimConfig();

        public AimConfig ImagerSpecific
        {
            get { return mImager; }
        }

        public AimConfig LaserSpecific
        {
            get { return mLaser; }
        }
    }

    public class ReaderConfig
    {
        private ReaderSpecificConfig mSpecific = new ReaderSpecificConfig();

        public READER_TYPES ReaderType
        {
            get { return READER_TYPES.READER_TYPE_IMAGER; }
        }

        public ReaderSpecificConfig ReaderSpecific
        {
            get { return mSpecific; }
        }

        /// <summary>
        /// Applies the reader settings: nothing to apply here.
        /// </summary>
        public void Set()
        {
        }
    }

    public class Config
    {
        private ReaderConfig mReader = new ReaderConfig();

        public TRIGGERMODES TriggerMode { get; set; }

        public int ScanDataSize { get; set; }

        public ReaderConfig Reader
        {
            get { return mReader; }
        }
    }
    #endregion

    public class Barcode2 : IDisposable
    {
        public delegate void OnScanHandler(ScanDataCollection scanDataCollection);
        public delegate void OnStatusHandler(StatusData statusData);

        public event OnScanHandler OnScan;
        public event OnStatusHandler OnStatus;

        /// <summary>
        /// The scanning devices: one.
        /// </summary>
        public static class Devices
        {
            private static readonly Device[] mSupported = { new Device("Standard input scanner (stand-in)") };

            public static Device[] SupportedDevices
            {
                get { return (Device[])mSupported.Clone(); }
            }
        }

        private Device mDevice;
        private Config mConfig = new Config();
        private SynchronizationContext mContext;
        private bool mDisposed;

        public Barcode2(Device device)
        {
            try
            {
                mDevice = device;
                mContext = SynchronizationContext.Current;
                Symbol.DeviceInput.Start();
            }
            catch (Exception e)
            {
                Symbol.DeviceInput.Report("Barcode2", e);
            }
        }

        public Config Config
        {
            get { return mConfig; }
        }

        public void Enable()
        {
        }

        public void Disable()
        {
        }

        public void ScanBufferStart()
        {
        }

        public void ScanBufferStop()
        {
        }

        /// <summary>
        /// Waits for the next line; does nothing when a scan is already pending.
        /// </summary>
        public void Scan(int timeout)
        {
            if (mDisposed)
                return;

            lock (Symbol.DeviceInput.Sync)
            {
                if (Symbol.DeviceInput.HasPending(this, null))
                    return;

                ScanData data = null;
                Symbol.DeviceInput.AddPending(new PendingRead
                {
                    Owner = this,
                    Context = mContext,
                    What = "OnScan",
                    Complete = line => data = new ScanData(Results.SUCCESS, line),
                    Notify = () => RaiseOnScan(data)
                });
            }
        }

        /// <summary>
        /// Cancels a pending scan; OnScan reports it with E_SCN_READCANCELLED.
        /// </summary>
        public void ScanCancel()
        {
            if (Symbol.DeviceInput.RemovePending(this, null).Count > 0 && !mDisposed)
            {
                Symbol.DeviceInput.Raise(mContext, "OnScan", () => RaiseOnScan(new ScanData(Results.E_SCN_READCANCELLED, string.Empty)));
            }
        }

        private void RaiseOnScan(ScanData data)
        {
            if (mDisposed)
                return;

            OnScanHandler handler = OnScan;
            if (handler != null)
                handler(new ScanDataCollection(data));
        }

        public void Dispose()
        {
            mDisposed = true;
            Symbol.DeviceInput.RemovePending(this, null);
        }
    }
}
