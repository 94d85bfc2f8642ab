using System;
using System.Runtime.InteropServices;
using NScannerApi;

namespace DorroTix
{
    /// <summary>
    /// Scan results arrive in ScanAppCallBack and are forwarded to the callback set by
    /// SetTagIdEventHandler.
    /// </summary>
    public class TelbenoATIDBarcodeReader : Reader
    {
        private ScannerApi mScannerApi;
        private SCAN_RESULT mSCAN_RESULT;
        private Reader.CallbackFunc tagIdCB;

        /// <summary>
        /// 
        /// </summary>
        private bool doScan = false;

        public bool DoScan
        {
            get { return doScan; }
            set { doScan = value; }
        }

        /// Play Sound Function
        [DllImport("coredll.dll")]
        private static extern Int32 PlaySound(string szSound, IntPtr hModule, Int32 flags);

        private enum PlaySoundFlags
        {
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_NODEFAULT = 0x0002,
            SND_MEMORY = 0x0004,
            SND_LOOP = 0x0008,
            SND_NOSTOP = 0x0010,
            SND_NOWAIT = 0x00002000,
            SND_ALIAS = 0x00010000,
            SND_ALIAS_ID = 0x00110000,
            SND_FILENAME = 0x00020000,
            SND_RESOURCE = 0x00040004
        }

        /// <summary>
        /// Play Sound
        /// </summary>
        /// <param name="fileName"></param>
        public void Play_Sound(string fileName)
        {
            // SND_ASYNC returns at once, and SND_FILENAME treats the argument as a file path; the
            // combined flag value is 0x20001.
            PlaySound(fileName, IntPtr.Zero, (int)PlaySoundFlags.SND_ASYNC | (int)PlaySoundFlags.SND_FILENAME);
        }

        public void Play_Sound_NOSTOP(string fileName)
        {
            // With SND_NOSTOP, a sound that is already playing is not interrupted by this call.
            PlaySound(fileName, IntPtr.Zero, (int)PlaySoundFlags.SND_ASYNC | (int)PlaySoundFlags.SND_FILENAME | (int)PlaySoundFlags.SND_NOSTOP);
        }

        /// <summary>
        /// Initializes the device for startup
        /// </summary>
        /// <returns></returns>
        public override int Open()
        {
            // Returns 0 only when the scanner opens and the callback is registered; a failed open
            // result or any exception gives -1.
            try
            {
                mScannerApi = new ScannerApi();

                mSCAN_RESULT = mScannerApi.Open();
                if (mSCAN_RESULT != SCAN_RESULT.SUCCESS)
                {
                    return -1;
                }

                // The callback is registered only after a successful open, so a failed open never
                // delivers scan data.
                mScannerApi.SetCallback(ScanAppCallBack);

                return 0;

            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override int Close()
        {
            try
            {
                // If Open was never called, mScannerApi is null; the exception is caught and -1 is
                // returned.
                mScannerApi.Close();
                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
           
        }

        /// <summary>
        /// Sets a callback method to fire when new tags are 
        /// added to the inventory.   This gives applications
        /// the ability to respond to low level events.   
        /// </summary>
        /// <param name="cbFunc">the callback method</param>
        /// <returns>0 on success, non-zero on failure</returns>
        public override int SetTagIdEventHandler(Reader.CallbackFunc cb)
        {
            try
            {
                // Add the Event handler if non-null
                if (cb != null)
                {
                    isDataEventHandlerSet = true;
                    tagIdCB = cb;
                }
                else
                {
                    // we are removing the event handler
                    // null out the stored reference
                    isDataEventHandlerSet = false;
                    tagIdCB = null;
                }

                return 0;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void ScanAppCallBack()
        {
            String lpstrType = new String(' ', 0x200);
            String lpstrBuff = new String(' ', 0x200);
            String lpstrScanstatus = new String(' ', 2);
            String lpstrCodeId = String.Empty;

            mScannerApi.GetScannedData(ref lpstrCodeId, ref  lpstrBuff, ref lpstrScanstatus);

            string strReadData = lpstrCodeId;

            // Removes NUL padding from both ends of the code id.
            strReadData = strReadData.Trim('\0');

            // The sound plays on every scan, whether or not a tag callback is set.
            Play_Sound_NOSTOP("\\Windows\\Success.wav");

            // ATID API DOES NOT RETURN A COMPLETE HEX string, Therefore just return it as it is
            if (tagIdCB != null)
            {
                // The client always receives a one-element array holding the trimmed code id.
                string[] tagId = { strReadData };
                tagIdCB(tagId);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void StartScan()
        {
            try
            {
                mScannerApi.Start();
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void StopScan()
        {
            try
            {
                mScannerApi.Stop();
            }
            catch (Exception e)
            {
            }
        }

        #region Overrides

        /// <summary>
        /// Tells reader to start an inventory (once) 
        /// </summary>
        /// <returns></returns>
        public override int Trigger()         
        {
            return 0;
        }

        /// <summary>
        /// Clear inventory...
        /// </summary>
        public override void ClearInventory()
        {
        }

        /// <summary>
        /// Client can call dispose
        /// </summary>
        public override void Dispose()         
        {
            // Dispose only closes the scanner and leaves the tag callback set.
            Close();
        }

        public void OpenScanner()
        {
        }

        public void CloseScanner()
        {
            try
            {
                
            }
            catch (Exception e)
            {
            }
        }
        #endregion
    }
}
