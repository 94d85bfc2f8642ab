// Stand-in for the ATID handheld's scanner API (NScannerApi): ScannerApi with Open, SetCallback,
// Start/Stop, GetScannedData and Close. Every standard input line (a trigger pull, see
// Symbol.DeviceInput) is handed to each open ScannerApi that has a callback: the callback is
// called on the SynchronizationContext current when the ScannerApi was made, and
// GetScannedData then hands over that line. Start/Stop (the soft trigger) are only recorded.
using System;
using System.Collections.Generic;
using System.Threading;
using Symbol;

namespace NScannerApi
{
    public enum SCAN_RESULT
    {
        SUCCESS = 0,
        FAILURE
    }

    public delegate void ScanCallback();

    public class ScannerApi
    {
        private SynchronizationContext mContext;
        private ScanCallback mCallback;
        private Queue<string> mLines = new Queue<string>();
        private bool mOpen;
        private bool mStarted;

        public ScannerApi()
        {
            try
            {
                mContext = SynchronizationContext.Current;
                DeviceInput.Start();
            }
            catch (Exception e)
            {
                DeviceInput.Report("ScannerApi", e);
            }
        }

        public SCAN_RESULT Open()
        {
            lock (DeviceInput.Sync)
            {
                mOpen = true;
                Listen();
            }
            return SCAN_RESULT.SUCCESS;
        }

        public void SetCallback(ScanCallback callback)
        {
            lock (DeviceInput.Sync)
            {
                mCallback = callback;
                Listen();
            }
        }

        public void Start()
        {
            mStarted = true;
        }

        public void Stop()
        {
            mStarted = false;
        }

        /// <summary>
        /// Hands over the oldest line not yet taken: the text in codeId and buff, "1" in status
        /// (all empty when there is none).
        /// </summary>
        public void GetScannedData(ref string codeId, ref string buff, ref string status)
        {
            string line = null;
            lock (DeviceInput.Sync)
            {
                if (mLines.Count > 0)
                    line = mLines.Dequeue();
            }

            codeId = line ?? string.Empty;
            buff = line ?? string.Empty;
            status = line == null ? "0" : "1";
        }

        public void Close()
        {
            lock (DeviceInput.Sync)
            {
                mOpen = false;
                DeviceInput.RemovePending(this, null);
                mLines.Clear();
            }
        }

        /// <summary>
        /// Registers for lines once open with a callback (under DeviceInput.Sync).
        /// </summary>
        private void Listen()
        {
            if (!mOpen || mCallback == null || DeviceInput.HasPending(this, null))
                return;

            DeviceInput.AddPending(new PendingRead
            {
                Owner = this,
                Persistent = true,
                Context = mContext,
                What = "ScannerApi callback",
                Complete = line => mLines.Enqueue(line),
                Notify = RaiseCallback
            });
        }

        private void RaiseCallback()
        {
            ScanCallback callback = mCallback;
            if (mOpen && callback != null)
                callback();
        }
    }
}
