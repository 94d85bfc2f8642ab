using System;
using Symbol.Barcode2;
using Symbol;
using Symbol.ResourceCoordination;

namespace DorroTix
{
    /// <summary>
    /// Reader over Symbol.Barcode2. The constructor hooks the hardware trigger. Open creates the
    /// Barcode2 for the device at index BarcodeType and attaches the scan handler. Each successful
    /// or timed-out read is restarted from the scan handler, so reading continues until it is
    /// cancelled.
    /// </summary>
    public class TelbenoSymbolBarcode2Reader : Reader
    {
        /// <summary>
        /// Receives TriggerState cast to int, and only ever Pressed or Released.
        /// </summary>
        public delegate void TriggerStateCallbackFunc(int intTriggerState);

        private Barcode2 myBarcode2;
        private Barcode2.OnScanHandler myScanNotifyHandler;
        private Barcode2.OnStatusHandler myStatusNotifyHandler;
        private Reader.CallbackFunc MyTagIdCbFunc;
        private int mBarcodeType;
        private TelbenoSymbolBarcode2Reader.TriggerStateCallbackFunc MyTriggerStateCBFunc = null;

        private Symbol.ResourceCoordination.Trigger MyTrigger;
        private Symbol.ResourceCoordination.Trigger.TriggerEventHandler MyTriggerHandler;
        private Symbol.ResourceCoordination.TriggerDevice TriggerDev;

        /// <summary>
        /// Index of the barcode device to use
        /// </summary>
        public int BarcodeType
        {
            get { return mBarcodeType; }
            set { mBarcodeType = value; }
        }

        #region Constructors
        /// <summary>
        /// Constructor, does basic configuration
        /// </summary>
        public TelbenoSymbolBarcode2Reader()
        {
            // SetupTriggerResource catches its own exceptions, so construction completes even
            // without a trigger device.
            try
            {
                InitReader();

                // Enable the trigger.
                SetupTriggerResource();
            }
            catch (Exception e)
            {
                RxException rxe = new RxException(e.Message, e);
            }
        }
        #endregion

        /// <summary>
        /// Only reports whether myBarcode2 is still unset; it creates nothing.
        /// </summary>
        private bool InitReader()
        {
            // don't create it if already created
            if (myBarcode2 != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Setup the Trigger Resource 
        /// this will detect when user wants to scan a barcode
        /// </summary>
        public void SetupTriggerResource()
        {
            try
            {
                TriggerDev = new TriggerDevice(TriggerID.ALL_TRIGGERS, null);//65535 //very important
                MyTrigger = new Trigger(TriggerDev);
                MyTriggerHandler = new Trigger.TriggerEventHandler(MyTriggerH);
                MyTrigger.Stage2Notify += MyTriggerHandler;
            }
            catch (Exception e)
            {
                // At this point Close is harmless: with myBarcode2 still null, the detach and
                // TermReader both skip their work.
                Close();
            }
        }

        /// <summary>
        /// Event handler for event MyTrigger.Stage2Notify - event will be triggered PRE-HEADTRIGGER
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="evt">Trigger event arguments</param>
        private void MyTriggerH(Object sender, TriggerEventArgs evt)
        {
            try
            {
                // Trigger states other than Pressed and Released are not forwarded.
                if (evt.NewState == TriggerState.Pressed)
                {
                    if (MyTriggerStateCBFunc != null)
                    {
                        MyTriggerStateCBFunc((int)TriggerState.Pressed);
                    }
                }
                else
                {
                    if (evt.NewState == TriggerState.Released)
                    {
                        if (MyTriggerStateCBFunc != null)
                        {
                            MyTriggerStateCBFunc((int)TriggerState.Released);
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Select Device Property of Barcode2 Object
        /// </summary>
        /// <param name="Title"></param>
        /// <param name="AvailableDevices"></param>
        /// <param name="BarcodeType"></param>
        /// <returns></returns>
        public Device Select(string Title, Device[] AvailableDevices, int BarcodeType)
        {
            // Title is ignored. An out-of-range BarcodeType throws IndexOutOfRangeException, which
            // Open catches and turns into -1.
            return AvailableDevices[BarcodeType];
        }

        #region Event Notify Methods
        private void myBarcode2_ScanNotify(ScanDataCollection scanDataCollection)
        {
            //You should always first get a ScanData object before any others.
            ScanData sd = scanDataCollection.GetFirst;
            Symbol.Barcode2.Results res;

            // Always need to check the result property 
            res = sd.Result;

            // After a device failure the pending read is cancelled and a new one started.
            if (res == Symbol.Barcode2.Results.E_SCN_DEVICEFAILURE)
            {
                StopScan();
                StartScan();
            }
            // Get the data...
            else if (res == Symbol.Barcode2.Results.SUCCESS)
            {
                // The client callback runs before the read is re-armed. HandleData swallows
                // callback exceptions, so the restart always happens.
                HandleData(sd);
                // restart scan so new barcode can be scanned
                StartScan();
            }
                // the read was cancelled - nothing to do
            else if (res == Symbol.Barcode2.Results.E_SCN_READCANCELLED)
            {
            }
                // the read timed out - restart scan so user can take action
            else if (res == Symbol.Barcode2.Results.E_SCN_READTIMEOUT)
            {
                // A timeout re-arms the read. A cancelled read, for example from StopScan, is not
                // restarted, which is what stops the scan loop.
                StartScan();
            }
        }

        private void myBarcode2_StatusNotify(StatusData statusData)
        {
            switch (statusData.State)
            {
                case States.STATE_SCAN_ENABLED:
                    break;
                case States.STATE_SCAN_DISABLED:
                    break;
                case States.STATE_INTERFACE_READY:
                    break;
            }
        }

        #endregion

        private void HandleData(Symbol.Barcode2.ScanData scanData)
        {
            try
            {
                // The client always receives a one-element array holding the decoded text.
                string[] tagId = { scanData.Text };
                // callback into client to handle data
                if (MyTagIdCbFunc != null)
                {
                    MyTagIdCbFunc(tagId);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Cancels any pending read before disposing, then nulls myBarcode2 so every null-guarded
        /// method becomes a no-op.
        /// </summary>
        private void TermReader()
        {
            if (myBarcode2 != null)
            {
                try
                {
                    StopScan();
                    myBarcode2.Dispose();
                    myBarcode2 = null;
                }

                catch (OperationFailureException)
                {
                }
                catch (InvalidRequestException)
                {
                }
                catch (InvalidIndexerException)
                {
                }
            }
        }

        /// <summary>
        /// NOTE: this does NOT call a trigger pull
        /// So basically calls the property SoftTrigger = ON
        /// unless triggermode = SOFTALWAYS - THEN IT WILL
        /// CALL A TRIGGER PULL
        /// </summary>
        public void StartScan()
        {
            // make sure obj created....
            if (myBarcode2 != null)
            {
                // This overload always resets TriggerMode to SOFT. Each restart from the scan
                // handler therefore drops a SOFTALWAYS mode set by StartScan(true).
                try
                {
                    // this should always be default - we can change it through api + fw
                    myBarcode2.Config.TriggerMode = TRIGGERMODES.SOFT;
                    // we have to specify a large enough "buffer" so that we can read the complete tag bytes
                    myBarcode2.Config.ScanDataSize = 7905;
                    // timeout in millisec - 0 = infinite
                    myBarcode2.Scan(5000);
                }
                catch (Symbol.Exceptions.OperationFailureException)
                {
                    // ex from scan...
                }
                catch (Symbol.Exceptions.InvalidRequestException)
                {
                    // thrown when already scanning - we don't care
                }

                catch (Symbol.Exceptions.InvalidIndexerException)
                {
                }
            }
        }

        /// <summary>
        /// StartScan which allows caller to specifiy if
        /// the device should always SoftTrigger
        /// </summary>
        /// <param name="TriggerSoftAlways"></param>
        public void StartScan(bool TriggerSoftAlways)
        {
            // make sure obj created....
            if (myBarcode2 != null)
            {
                try
                {

                    if (TriggerSoftAlways)
                    {
                        // TriggerMode is written only when it differs from SOFTALWAYS.
                        if (myBarcode2.Config.TriggerMode != TRIGGERMODES.SOFTALWAYS)
                        {
                            // then we need to put it in soft - always mode
                            myBarcode2.Config.TriggerMode = TRIGGERMODES.SOFTALWAYS;
                        }
                    }
                    else
                    {
                        // any other kind of scanning
                        myBarcode2.Config.TriggerMode = TRIGGERMODES.SOFT;
                    }
                    // we have to specify a large enough "buffer" so that we can read the complete tag bytes
                    myBarcode2.Config.ScanDataSize = 7905;
                    // timeout in millisec - 0 = infinite
                    myBarcode2.Scan(5000);
                }
                catch (Symbol.Exceptions.OperationFailureException)
                {
                    // ex from scan...
                }
                catch (Symbol.Exceptions.InvalidRequestException)
                {
                    // thrown when already scanning - we don't care
                }

                catch (Symbol.Exceptions.InvalidIndexerException)
                {
                }
            }
        }

        public void StopScan()
        {
            if (myBarcode2 != null)
            {
                try
                {
                    // The pending read ends. The scan handler does not restart a cancelled read.
                    myBarcode2.ScanCancel();
                }
                catch (OperationFailureException)
                {
                }
                catch (InvalidRequestException)
                {
                }
                catch (InvalidIndexerException)
                {
                }
            }
        }

        /// <summary>
        /// Null before Open and after Close or Dispose.
        /// </summary>
        public Barcode2 Barcode2
        {
            get { return myBarcode2; }
        }

        private void AttachScanNotify(Barcode2.OnScanHandler ScanNotifyHandler)
        {
            if (myBarcode2 != null)
            {
                // The += adds another subscription on each call. Open attaches only while isOpen
                // is false, so it attaches once per open.
                myBarcode2.OnScan += ScanNotifyHandler;
            }
        }

        private void DetachScanNotify(Barcode2.OnScanHandler ScanNotifyHandler)
        {
            if (myBarcode2 != null)
            {
                myBarcode2.OnScan -= ScanNotifyHandler;
            }
        }

        private void AttachStatusNotify(Symbol.Barcode2.Barcode2.OnStatusHandler StatusNotifyHandler)
        {
            if (myBarcode2 != null)
            {
                myBarcode2.OnStatus += StatusNotifyHandler;
            }
        }

        private void DetachStatusNotify(Symbol.Barcode2.Barcode2.OnStatusHandler StatusNotifyHandler)
        {
            if (myBarcode2 != null)
            {
                myBarcode2.OnStatus -= StatusNotifyHandler;
            }
        }

        #region Overrides
        /// <summary>
        /// Initializes the device for startup
        /// </summary>
        /// <returns></returns>
        public override int Open()
        {
            try
            {
                // When already open, Open does nothing and returns 0.
                if (!isOpen)
                {
                    Symbol.Barcode2.Device mdevice = Select("Barcode", Barcode2.Devices.SupportedDevices, BarcodeType);

                    // Only a null entry reaches this branch. An index outside the array throws and
                    // is caught below.
                    if (mdevice == null)
                    {
                        // no barcode found...
                        return -1;
                    }
                    else
                    {
                        myBarcode2 = new Barcode2(mdevice);

                        // Aiming is turned off for imager and laser readers, while other reader
                        // types keep their settings. The change takes effect only once
                        // Reader.Set() is called below.
                        switch (myBarcode2.Config.Reader.ReaderType)
                        {
                            case READER_TYPES.READER_TYPE_IMAGER:
                                myBarcode2.Config.Reader.ReaderSpecific.ImagerSpecific.AimType = AIM_TYPE.AIM_TYPE_OFF; // turn off by default...should be set on form load
                                break;
                            case READER_TYPES.READER_TYPE_LASER:
                                myBarcode2.Config.Reader.ReaderSpecific.LaserSpecific.AimType = AIM_TYPE.AIM_TYPE_OFF;
                                break;
                        }
                        // Save changes....
                        myBarcode2.Config.Reader.Set();
                        // We ALWAYS need the notify for scan - this create's the notify handler
                        myScanNotifyHandler = new Barcode2.OnScanHandler(myBarcode2_ScanNotify);
                        // This attaches it to the barcode engine
                        AttachScanNotify(myScanNotifyHandler);

                        // NOTE: there is no status notify for noWan
                        // They won't tell us when the laser beam is on
                        isOpen = true;
                    }
                }
            }
            catch (Exception e)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Shut down reader
        /// </summary>
        /// <returns></returns>
        public override int Close()
        {
            // Close can be called repeatedly. The tag callback is cleared only on the
            // open-to-closed transition, so a client must call SetTagIdEventHandler again after
            // reopening.
            if (isOpen)
            {
                isOpen = false;
                // Null out the reference
                MyTagIdCbFunc = null;
            }
            // Must run before TermReader. TermReader nulls myBarcode2, and DetachScanNotify skips
            // when it is null, so the reversed order would leave the handler attached.
            DetachScanNotify(myScanNotifyHandler);
            TermReader();

            return 0;
        }

        /// <summary>
        /// Sets a callback method to fire when new tags are 
        /// added to the inventory.   This gives applications
        /// the ability to respond to low level events.   
        /// </summary>
        /// <param name="func">the callback method</param>
        /// <returns>0 on success, non-zero on failure</returns>
        public override int SetTagIdEventHandler(Reader.CallbackFunc cbFunc)
        {
            // Add the Event handler if non-null
            if (cbFunc != null)
            {
                isDataEventHandlerSet = true;
                MyTagIdCbFunc = cbFunc;
            }
            else
            {
                // we are removing the event handler
                // null out the stored reference
                isDataEventHandlerSet = false;
                MyTagIdCbFunc = null;
            }

            return 0;
        }

        /// <summary>
        /// Sets a callback method to fire when Trigger.Pressed
        /// </summary>
        /// <param name="func">the callback method</param>
        /// <returns>0 on success, non-zero on failure</returns>
        public int SetTriggerEventHandler(TriggerStateCallbackFunc trigerCallbackFunc)
        {
            try
            {
                // Passing null clears the handler but returns -1, the same code an exception
                // gives.
                if (trigerCallbackFunc != null)
                {
                    // Add the Event handler
                    MyTriggerStateCBFunc = trigerCallbackFunc;
                    return 0;
                }
                else
                {
                    // remove the event handler
                    MyTriggerStateCBFunc = null;
                    return -1;
                }
            }
            catch (Exception e)
            {
                return -1;
            }	
        }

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
            // Unlike Close, Dispose also releases the trigger, but it leaves isOpen unchanged.
            if (MyTrigger != null)
            {
                // Unsubscribing first keeps trigger events from reaching this object while the
                // trigger is being disposed.
                MyTrigger.Stage2Notify -= MyTriggerHandler;
                MyTrigger.Dispose();
                MyTrigger = null;
            }
            TermReader();
        }

        public void OpenScanner()
        {
            try
            {
                // Requires Open to have created myBarcode2. Otherwise the exception is swallowed
                // and isOpen keeps its value.
                myBarcode2.ScanBufferStart();
                myBarcode2.Enable();
                isOpen = true;
            }
            catch (Exception e)
            {
            }
        }

        public void CloseScanner()
        {
            try
            {
                // isOpen is cleared before the calls, so it stays false even if ScanBufferStop or
                // Disable throws. A later Open then creates a new Barcode2.
                isOpen = false;
                myBarcode2.ScanBufferStop();
                myBarcode2.Disable();
            }
            catch (Exception e)
            {
            }
        }
        #endregion
    }
}
