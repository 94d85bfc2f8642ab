// Stand-in for the Symbol device SDK's barcode reader (Symbol.Barcode): Reader, its Actions,
// ReaderData and Version. A Read leaves the ReaderData pending; the next trigger pull (a standard
// input line, see DeviceInput) completes it with the line's text and raises ReadNotify on the
// SynchronizationContext current when the Reader was made; GetNextReaderData then returns it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Symbol.Barcode
{
    public enum ReaderDataTypes
    {
        Text
    }

    public enum ReaderDataLengths
    {
        MaximumLabel
    }

    /// <summary>
    /// One read: pending until a line completes it.
    /// </summary>
    public class ReaderData : IDisposable
    {
        private ReaderDataTypes mType;
        private ReaderDataLengths mLength;

        public ReaderData(ReaderDataTypes type, ReaderDataLengths length)
        {
            mType = type;
            mLength = length;
            Result = Symbol.Results.NO_DATA;
            Text = string.Empty;
        }

        public bool IsPending { get; internal set; }

        public Symbol.Results Result { get; internal set; }

        public string Text { get; internal set; }

        internal ReaderData Copy()
        {
            ReaderData copy = new ReaderData(mType, mLength);
            copy.Result = Result;
            copy.Text = Text;
            return copy;
        }

        public void Dispose()
        {
        }
    }

    public class ReaderVersion
    {
        public string CAPI { get { return "stand-in"; } }
        public string Hardware { get { return "stand-in (standard input)"; } }
        public string Decoder { get { return "stand-in"; } }
        public string MDD { get { return "stand-in"; } }
        public string PDD { get { return "stand-in"; } }
    }

    /// <summary>
    /// Reader.Actions
    /// </summary>
    public class ReaderActions
    {
        private Reader mReader;

        internal ReaderActions(Reader reader)
        {
            mReader = reader;
        }

        public void Enable()
        {
            mReader.IsEnabled = true;
        }

        public ReaderData NewReaderData()
        {
            return new ReaderData(ReaderDataTypes.Text, ReaderDataLengths.MaximumLabel);
        }

        /// <summary>
        /// Leaves readerData pending until the next trigger pull.
        /// </summary>
        public void Read(ReaderData readerData)
        {
            if (readerData == null || mReader.IsDisposed)
                return;

            Reader reader = mReader;
            lock (Symbol.DeviceInput.Sync)
            {
                if (Symbol.DeviceInput.HasPending(reader, readerData))
                    return;

                readerData.IsPending = true;
                readerData.Result = Symbol.Results.PENDING;
                readerData.Text = string.Empty;

                Symbol.DeviceInput.AddPending(new PendingRead
                {
                    Owner = reader,
                    Key = readerData,
                    Context = reader.Context,
                    What = "ReadNotify",
                    Complete = line => reader.Complete(readerData, line),
                    Notify = reader.RaiseReadNotify
                });
            }
        }

        public void CancelRead(ReaderData readerData)
        {
            if (readerData != null)
                mReader.Cancel(readerData);
        }

        /// <summary>
        /// Cancels every pending read of this reader.
        /// </summary>
        public void Flush()
        {
            mReader.Cancel(null);
        }

        /// <summary>
        /// The soft trigger: nothing to do, a pull only comes from a standard input line.
        /// </summary>
        public void ToggleSoftTrigger()
        {
        }
    }

    public class Reader : IDisposable
    {
        public event EventHandler ReadNotify;

        private ReaderActions mActions;
        private ReaderVersion mVersion = new ReaderVersion();
        private SynchronizationContext mContext;
        private Queue<ReaderData> mDone = new Queue<ReaderData>();

        public Reader()
        {
            try
            {
                mContext = SynchronizationContext.Current;
                mActions = new ReaderActions(this);
                Symbol.DeviceInput.Start();
            }
            catch (Exception e)
            {
                Symbol.DeviceInput.Report("Reader", e);
            }
        }

        public ReaderActions Actions
        {
            get { return mActions; }
        }

        public ReaderVersion Version
        {
            get { return mVersion; }
        }

        internal bool IsEnabled { get; set; }

        internal bool IsDisposed { get; private set; }

        internal SynchronizationContext Context
        {
            get { return mContext; }
        }

        /// <summary>
        /// The oldest completed read not yet taken (Result NO_DATA when there is none).
        /// </summary>
        public ReaderData GetNextReaderData()
        {
            lock (Symbol.DeviceInput.Sync)
            {
                if (mDone.Count > 0)
                    return mDone.Dequeue();
            }
            return new ReaderData(ReaderDataTypes.Text, ReaderDataLengths.MaximumLabel);
        }

        /// <summary>
        /// Called by DeviceInput under its lock.
        /// </summary>
        internal void Complete(ReaderData readerData, string line)
        {
            readerData.Text = line;
            readerData.Result = Symbol.Results.SUCCESS;
            readerData.IsPending = false;
            // a copy, so that a new Read on the same ReaderData cannot change what is handed out
            mDone.Enqueue(readerData.Copy());
        }

        internal void RaiseReadNotify()
        {
            if (IsDisposed)
                return;

            EventHandler handler = ReadNotify;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        internal void Cancel(ReaderData readerData)
        {
            lock (Symbol.DeviceInput.Sync)
            {
                foreach (PendingRead p in Symbol.DeviceInput.RemovePending(this, readerData))
                {
                    ReaderData data = (ReaderData)p.Key;
                    data.IsPending = false;
                    data.Result = Symbol.Results.CANCELLED;
                }
                if (readerData != null && readerData.IsPending)
                {
                    readerData.IsPending = false;
                    readerData.Result = Symbol.Results.CANCELLED;
                }
            }
        }

        public void Dispose()
        {
            try
            {
                Cancel(null);
                IsDisposed = true;
                lock (Symbol.DeviceInput.Sync)
                {
                    mDone.Clear();
                }
            }
            catch (Exception e)
            {
                Symbol.DeviceInput.Report("Reader.Dispose", e);
            }
        }
    }
}
