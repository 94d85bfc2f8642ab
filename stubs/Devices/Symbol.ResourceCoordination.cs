// Stand-in for the Symbol device SDK's trigger key access (Symbol.ResourceCoordination):
// TriggerDevice, Trigger with its Stage2Notify event and Dispose. Every standard input line is
// one pull of the trigger (see DeviceInput): Pressed, then the decode, then Released.
using System;
using System.Threading;

namespace Symbol.ResourceCoordination
{
    /// <summary>
    /// Which trigger keys a TriggerDevice stands for.
    /// </summary>
    public enum TriggerID
    {
        ALL_TRIGGERS = 0xFFFF
    }

    /// <summary>
    /// State of the trigger; the screens compare the int value of Pressed with 0xFF00.
    /// </summary>
    public enum TriggerState
    {
        Released = 0,
        Pressed = 0xFF00
    }

    public class TriggerEventArgs : EventArgs
    {
        private TriggerState mNewState;

        public TriggerEventArgs(TriggerState newState)
        {
            mNewState = newState;
        }

        public TriggerState NewState
        {
            get { return mNewState; }
        }
    }

    /// <summary>
    /// The trigger key(s) to watch.
    /// </summary>
    public class TriggerDevice
    {
        private TriggerID mID;

        public TriggerDevice(TriggerID id, object triggers)
        {
            mID = id;
        }
    }

    /// <summary>
    /// Raises Stage2Notify for each pull, on the SynchronizationContext current when it was made.
    /// </summary>
    public class Trigger
    {
        public delegate void TriggerEventHandler(object sender, TriggerEventArgs e);

        public event TriggerEventHandler Stage2Notify;

        private TriggerDevice mDevice;
        private SynchronizationContext mContext;
        private bool mDisposed;

        public Trigger(TriggerDevice device)
        {
            try
            {
                mDevice = device;
                mContext = SynchronizationContext.Current;
                Symbol.DeviceInput.AddTrigger(this);
                Symbol.DeviceInput.Start();
            }
            catch (Exception e)
            {
                Symbol.DeviceInput.Report("Trigger", e);
            }
        }

        internal SynchronizationContext Context
        {
            get { return mContext; }
        }

        /// <summary>
        /// Called on Context by DeviceInput.
        /// </summary>
        internal void RaiseStage2(TriggerState state)
        {
            if (mDisposed)
                return;

            TriggerEventHandler handler = Stage2Notify;
            if (handler != null)
                handler(this, new TriggerEventArgs(state));
        }

        /// <summary>
        /// Releases the trigger: no more Stage2Notify.
        /// </summary>
        public void Dispose()
        {
            mDisposed = true;
        }
    }
}
