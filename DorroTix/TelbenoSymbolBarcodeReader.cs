using System;
using System.Text;
using Symbol.Barcode;
using Symbol.Barcode2;
using Symbol.ResourceCoordination;
using Symbol.Audio;
using Symbol;
using Symbol.StandardForms;

namespace DorroTix
{
    /// <summary>
    /// Wraps the Symbol scanner for the app. Decodes from Symbol.Barcode.Reader reach the tag
    /// callback as a one-element string array. Trigger key presses and releases reach the trigger
    /// callback as int values of TriggerState. Symbol.Audio plays sounds.
    /// </summary>
    public class TelbenoSymbolBarcodeReader : Reader
    {
        /// Reader object
        private Symbol.Barcode.Reader MyReader = null;

        /// <summary>
        /// Made on the first StartCamScan call and kept for later calls; TermReader disposes it.
        /// </summary>
        private Symbol.Barcode2.Barcode2 myBarcode2;

        /// <summary>
        /// ReaderData object
        /// </summary>
        private ReaderData MyReaderData;

        /// <summary>
        /// Event handler
        /// </summary>
        private EventHandler MyEventHandler;

        /// <summary>
        /// The single data callback; while it is null, HandleData drops decoded text.
        /// </summary>
        private Reader.CallbackFunc tagIdCb = null;

        private TelbenoSymbolBarcodeReader.TriggerStateCallbackFunc triggerStateCb = null;

        /// <summary>
        /// Made on the first PlayAudio call, not in the constructor.
        /// </summary>
        private Symbol.Audio.Controller MyAudioController = null;

        private Symbol.ResourceCoordination.Trigger MyTrigger;
        private Symbol.ResourceCoordination.Trigger.TriggerEventHandler MyTriggerHandler;
        private Symbol.ResourceCoordination.TriggerDevice TriggerDev;

        private int mTriggerState;

        /// <summary>
        /// 
        /// </summary>
        private bool doScan = false;

        public bool DoScan
        {
            get { return doScan; }
            set { doScan = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TelbenoSymbolBarcodeReader()
        {
            // Any failure here is swallowed, so construction always succeeds even without a
            // scanner. The reader is made before the trigger is hooked.
            try
            {
                InitReader();

                SetupTriggerResource();
            }
            catch (Exception e)
            {
                RxException rxe = new RxException(e.Message, e);
            }
        }

        /// <summary>
        /// Initializer
        /// </summary>
        private void InitReader()
        {
            try
            {
                // A second call keeps the existing reader and its single ReadNotify subscription.
                if (MyReader != null)
                    return;

                MyReader = new Symbol.Barcode.Reader();
                // This one ReaderData is reused for every read StartScan submits, so at most one
                // read on it is outstanding.
                MyReaderData = new ReaderData(ReaderDataTypes.Text, ReaderDataLengths.MaximumLabel);
                // Kept in a field so TermReader removes the same delegate it added.
                MyEventHandler = new EventHandler(MyReader_ReadNotify);
                MyReader.ReadNotify += MyEventHandler;
                // Reads are only submitted after this enable.
                MyReader.Actions.Enable();
            }
            catch (Exception e)
            {
            }
        }

        public void SetupTriggerResource()
        {
            try
            {
                // All triggers, so any trigger key on the device raises Stage2Notify.
                TriggerDev = new Symbol.ResourceCoordination.TriggerDevice(TriggerID.ALL_TRIGGERS, null);//65535 //very important
                MyTrigger = new Trigger(TriggerDev);
                // Kept in a field so TermReader can unsubscribe this exact delegate.
                MyTriggerHandler = new Trigger.TriggerEventHandler(MyTriggerH);
                MyTrigger.Stage2Notify += MyTriggerHandler;
            }
            catch (Exception e)
            {
                // Close only clears isOpen and the tag callback, and MyReader stays as made.
                // Fields left null here are skipped by TermReader.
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
                // Only Pressed and Released are forwarded; any other new state reaches no
                // callback.
                if (evt.NewState == TriggerState.Pressed)
                {
                    if (triggerStateCb != null)
                    {
                        // Sent as the int of the enum value, so the receiver compares against
                        // (int)TriggerState.Pressed and (int)TriggerState.Released.
                        triggerStateCb.Invoke((int)TriggerState.Pressed);
                    }
                }
                else
                {
                    if (evt.NewState == TriggerState.Released)
                    {
                        if (triggerStateCb != null)
                        {
                            triggerStateCb.Invoke((int)TriggerState.Released);
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Picks an audio device through the Symbol selection form; PlayAudio calls this on first
        /// use.
        /// </summary>
        private void InitializeAudio()
        {

            // Create the SelectDevice form to allow the user to select a device.
            Symbol.Audio.Device device = (Symbol.Audio.Device)SelectDevice.Select(Symbol.Audio.Controller.Title, Symbol.Audio.Device.AvailableDevices);

            // If no devices are available, no dialog will be displayed.
            if (device == null)
                return;

            // Any other audio type leaves MyAudioController null, so the next PlayAudio call runs
            // this selection again.
            switch (device.AudioType)
            {
                case AudioType.STANDARD:
                    // Create a Standard Audio Controller
                    MyAudioController = new StandardAudio(device);
                    break;
                case AudioType.SIMULATED:
                    // Create a Simulated Audio Controller
                    MyAudioController = new SimulatedAudio(device);
                    break;
            }
        }

        /// <summary>
        /// The trigger goes first so no Stage2Notify arrives mid-teardown. Every field is nulled
        /// after disposal, so a second call does nothing.
        /// </summary>
        private void TermReader()
        {
            if (MyTrigger != null)
            {
                MyTrigger.Stage2Notify -= MyTriggerHandler;
                MyTrigger.Dispose();
                MyTrigger = null;
            }
            if (myBarcode2 != null)
            {
                myBarcode2.Dispose();
                myBarcode2 = null;
            }
            if (MyAudioController != null)
            {
                MyAudioController.Dispose();
                MyAudioController = null;
            }
            if (MyReader != null)
            {
                // Unsubscribed before the flush and Dispose, so no ReadNotify reaches
                // MyReader_ReadNotify while the reader is torn down.
                MyReader.ReadNotify -= MyEventHandler;
                StopScan();
                MyReader.Dispose();
                MyReader = null;
            }
            // Disposed after the reader, once no read can still be holding it.
            if (MyReaderData != null)
            {
                MyReaderData.Dispose();
                MyReaderData = null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void StartScan()
        {
            try
            {
                if (MyReader != null && MyReaderData != null)
                {
                    // The soft trigger is toggled even when a read is already pending.
                    ToggleTrigger();

                    // The same ReaderData is never submitted while its read is outstanding, so a
                    // repeat StartScan then only toggles the trigger.
                    if (!MyReaderData.IsPending)
                    {
                        MyReader.Actions.Read(MyReaderData);
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    // Recovery cancels the read on MyReaderData and submits a fresh ReaderData
                    // instead. ReadNotify takes whichever completes through GetNextReaderData, so
                    // both reach HandleData alike.
                    MyReader.Actions.CancelRead(MyReaderData);
                    MyReader.Actions.Read(MyReader.Actions.NewReaderData());
                }
                catch (Exception ex)
                {
                }
            }
        }

        public void StartCamScan()
        {
            try
            {
                if (myBarcode2 == null)
                {
                    // With no supported device, index 0 throws and the catch below runs.
                    myBarcode2 = new Symbol.Barcode2.Barcode2(Symbol.Barcode2.Barcode2.Devices.SupportedDevices[0]);
                }
                myBarcode2.Config.TriggerMode = TRIGGERMODES.SOFTALWAYS;
                myBarcode2.Config.ScanDataSize = 7905;
                myBarcode2.Scan(5000);

                // After the Barcode2 scan request, the reader read is started as in StartScan.
                if (MyReader != null && MyReaderData != null)
                {
                    ToggleTrigger();

                    if (!MyReaderData.IsPending)
                    {
                        MyReader.Actions.Read(MyReaderData);
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    MyReader.Actions.CancelRead(MyReaderData);
                    MyReader.Actions.Read(MyReader.Actions.NewReaderData());
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void StopScan()
        {
            try
            {
                if (MyReader != null)
                {
                    // Flush cancels outstanding reads, so MyReaderData is no longer pending and
                    // the next StartScan can submit it again.
                    MyReader.Actions.Flush();
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyReader_ReadNotify(Object sender, System.EventArgs e)
        {
            try
            {
                // GetNextReaderData takes the completed read. No new read is submitted here, so
                // each StartScan yields at most one decode.
                Symbol.Barcode.ReaderData TheReaderData = MyReader.GetNextReaderData();

                /// Get the raw data and decode it if necessary. 
                if (TheReaderData.Result == Symbol.Results.SUCCESS)
                {
                    HandleData(TheReaderData);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The text is passed on unparsed; its format is left to the client.
        /// </summary>
        private void HandleData(Symbol.Barcode.ReaderData TheReaderData)
        {
            try
            {
                /// Get raw byte data from reader 
                string[] tagId = { TheReaderData.Text }; // contains EPC codes
                // Fire event when it is time to do so
                // Client is the only one who knows what format the 'Text' (aka data)
                // has come in... FIPS or EPC or something else
                if (tagIdCb != null)
                {
                    tagIdCb(tagId);
                }
            }
            catch (Exception e)
            {
            }
        }

        public override string About()
        {
            string aboutStr = "Telbeno RFID Sample App" +
                                "\r\nTelbeno Version: 0.1" + "\r\nAPI Version - " + MyReader.Version.CAPI +
                                "\r\nHardware Version - " + MyReader.Version.Hardware + "\r\nDecoder Version - " +
                                MyReader.Version.Decoder + "\r\nMDD - " + MyReader.Version.MDD + "\r\nPDD - " +
                                MyReader.Version.PDD + "\r\n";
            return aboutStr;
        }
        #region Telbeno Common Methods

        /// <summary>
        /// Initialize Reader, called once at app initialization
        /// </summary>
        /// <returns>0 on success, other on failure</returns>
        public override int Open()
        {
            try
            {
                // Open only sets the flag, since the reader was already made in the constructor; 0
                // is always returned.
                if (!isOpen)
                {
                    isOpen = true;
                }
            }
            catch (Exception e)
            {
            }

            return 0;
        }

        /// <summary>
        /// Open The Symbol Barcode Scanner
        /// </summary>
        public void OpenScanner()
        {
            try
            {
                // Shares isOpen with Open and Close, so after Open this does nothing; the enable
                // only runs when the flag was clear.
                if (!isOpen)
                {
                    isOpen = true;
                    MyReader.Actions.Enable();
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Clears the entire inventory LIST in the API
        /// NOTE: Depending on vsrsion of API, this could actually
        /// send command to reader to clear its buffers as well...
        /// This call does NOT clear the telbeno level inventory list.
        /// That is a higher level function
        /// </summary>
        public override void ClearInventory()
        {
        }

        /// <summary>
        /// Toggles the soft trigger of the reader
        /// </summary>
        public void ToggleTrigger()
        {
            if (MyReader == null)
            {
                return;
            }

            MyReader.Actions.ToggleSoftTrigger();
        }

        /// <summary>
        /// Shut down reader
        /// </summary>
        /// <returns></returns>
        public override int Close()
        {
            try
            {
                // Close leaves the hardware alone, and Dispose releases it. Always returns 0.
                if (isOpen)
                {
                    isOpen = false;
                    // Null out the reference
                    tagIdCb = null;
                }
            }
            catch (Exception e)
            {
                RxException rxe = new RxException(e.Message, e);
            }

            return 0;
        }

        /// <summary>
        /// Close the Symbol Barcode Scanner
        /// </summary>
        public void CloseScanner()
        {
            try
            {
                // Shares isOpen with Close, so after Close the flush here is skipped.
                if (isOpen)
                {
                    isOpen = false;
                    MyReader.Actions.Flush();
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Sets the callback func when new tag data is available
        /// Only one handler per collection method.... not to be used
        /// for a delegate list, or anything to call multiple client
        /// delegates
        /// </summary>
        /// <param name="func">the tag data callback</param>
        /// <returns></returns>
        public override int SetTagIdEventHandler(CallbackFunc cb)
        {
            // Replaces the single handler, and null removes it. Always returns 0.
            if (cb != null)
            {
                isDataEventHandlerSet = true;
                tagIdCb = cb;
            }
            else
            {
                isDataEventHandlerSet = false;
                tagIdCb = null;
            }

            return 0;
        }

        /// <summary>
        /// Tells reader to start an inventory (once) 
        /// </summary>
        /// <returns></returns>
        public override int Trigger()
        {
            try
            {
                // The soft trigger is only toggled while isOpen is set.
                if (isOpen)
                {
                    // just do a soft trigger
                    MyReader.Actions.ToggleSoftTrigger();
                }
            }
            catch (Exception e)
            {
                RxException rxe = new RxException(e.Message, e);
            }

            return 0;
        }

        /// <summary>
        /// Play a sound
        /// </summary>
        public override void PlayAudio()
        {
            try
            {
                // Play the drag drop wav file synchronously
                if (MyAudioController == null)
                {
                    InitializeAudio();
                }
                if (MyAudioController != null)
                {
                    MyAudioController.PlayWaveFile("DRAGDROP.WAV");
                }
            }
            catch (Exception e)
            {
                RxException rxe = new RxException(e.Message, e);
            }
        }

        /// <summary>
        /// So client can call dispose
        /// </summary>
        public override void Dispose()
        {
            TermReader();
        }
        #endregion

        public int SetTriggerEventHandler(TriggerStateCallbackFunc trigerCallbackFunc)
        {
            try
            {
                // Returns 0 when a handler is set and -1 when null clears it.
                if (trigerCallbackFunc != null)
                {
                    triggerStateCb = trigerCallbackFunc;
                    return 0;
                }
                else
                {
                    triggerStateCb = null;
                    return -1;
                }
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Receives (int)TriggerState.Pressed or (int)TriggerState.Released from MyTriggerH.
        /// </summary>
        public delegate void TriggerStateCallbackFunc(int intTriggerState);

    }
}
