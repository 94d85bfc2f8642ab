// Stand-in for the handheld's scan engine and trigger key (the hardware behind the Symbol and
// ATID SDKs). There is no scanner here: each line on the program's standard input is one trigger
// pull followed by a decode of that line's text. One background thread reads standard input for
// all stand-in types; DeviceInput.Feed puts a line through the same path without standard input.
//
// One pull, in this order (each event on the SynchronizationContext of the object raising it):
//   1. every live Trigger raises Stage2Notify with TriggerState.Pressed
//      (the program's handler starts a read here: Reader.Actions.Read / Barcode2.Scan);
//   2. every read pending at that point is completed with the line and its owner notified
//      (Reader.ReadNotify, Barcode2.OnScan, the ScannerApi callback);
//   3. every live Trigger raises Stage2Notify with TriggerState.Released.
// A line that no read took by step 2 is dropped, as a pull with no read started is on the device.
// Pulls run one after another; lines that arrive meanwhile wait in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Symbol.ResourceCoordination;

namespace Symbol
{
    /// <summary>
    /// Entry point for barcodes: standard input lines, or Feed.
    /// </summary>
    public static class DeviceInput
    {
        #region Private variables
        internal static readonly object Sync = new object();

        private static Thread mStdinThread;
        private static readonly Queue<string> mLines = new Queue<string>();
        private static bool mBusy;
        private static readonly List<WeakReference> mTriggers = new List<WeakReference>();
        private static readonly List<PendingRead> mPending = new List<PendingRead>();
        #endregion

        #region Public
        /// <summary>
        /// Feeds one barcode line as if it had been typed on standard input (one trigger pull).
        /// Several lines separated by line breaks are several pulls; blank lines are ignored.
        /// </summary>
        public static void Feed(string line)
        {
            try
            {
                if (line == null)
                    return;

                lock (Sync)
                {
                    foreach (string part in line.Split('\n'))
                    {
                        string text = part.TrimEnd('\r');
                        if (text.Trim().Length > 0)
                            mLines.Enqueue(text);
                    }
                }
                BeginNextPull();
            }
            catch (Exception e)
            {
                Report("Feed", e);
            }
        }
        #endregion

        #region Stand-in internals
        /// <summary>
        /// Starts the standard input reader thread once (called by every stand-in constructor).
        /// </summary>
        internal static void Start()
        {
            try
            {
                lock (Sync)
                {
                    if (mStdinThread != null)
                        return;

                    mStdinThread = new Thread(ReadStandardInput);
                    mStdinThread.IsBackground = true;
                    mStdinThread.Name = "Devices stdin reader";
                    mStdinThread.Start();
                }
            }
            catch (Exception e)
            {
                Report("Start", e);
            }
        }

        internal static void AddTrigger(Trigger trigger)
        {
            lock (Sync)
            {
                mTriggers.RemoveAll(w => !w.IsAlive);
                mTriggers.Add(new WeakReference(trigger));
            }
        }

        internal static void AddPending(PendingRead read)
        {
            lock (Sync)
            {
                mPending.Add(read);
            }
        }

        /// <summary>
        /// Removes the pending reads of owner (all of them when key is null) and returns them.
        /// </summary>
        internal static List<PendingRead> RemovePending(object owner, object key)
        {
            lock (Sync)
            {
                List<PendingRead> removed = mPending.FindAll(p => p.Owner == owner && (key == null || p.Key == key));
                mPending.RemoveAll(p => removed.Contains(p));
                return removed;
            }
        }

        internal static bool HasPending(object owner, object key)
        {
            lock (Sync)
            {
                return mPending.Exists(p => p.Owner == owner && (key == null || p.Key == key));
            }
        }

        /// <summary>
        /// Runs action on context (posted), or directly when there is no context.
        /// </summary>
        internal static void Raise(SynchronizationContext context, string what, Action action)
        {
            Action guarded = () =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Report(what, e);
                }
            };

            if (context == null)
            {
                guarded();
                return;
            }

            try
            {
                context.Post(state => guarded(), null);
            }
            catch (Exception)
            {
                // the UI thread is gone: deliver here rather than lose the event
                guarded();
            }
        }

        internal static void Report(string what, Exception e)
        {
            try
            {
                Console.Error.WriteLine("device stand-in: " + what + ": " + e.GetType().Name + ": " + e.Message);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Standard input
        private static void ReadStandardInput()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Console.OpenStandardInput(), Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        Feed(line);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // the program is ending
            }
            catch (Exception e)
            {
                Report("standard input", e);
            }
        }
        #endregion

        #region Trigger pull
        private struct Step
        {
            public SynchronizationContext Context;
            public string What;
            public Action Action;
        }

        private static void BeginNextPull()
        {
            string line;
            lock (Sync)
            {
                if (mBusy || mLines.Count == 0)
                    return;

                mBusy = true;
                line = mLines.Dequeue();
            }

            try
            {
                RunPull(line);
            }
            catch (Exception e)
            {
                Report("pull", e);
                EndPull();
            }
        }

        private static void EndPull()
        {
            lock (Sync)
            {
                mBusy = false;
            }
            BeginNextPull();
        }

        private static void RunPull(string line)
        {
            List<Trigger> triggers = new List<Trigger>();
            lock (Sync)
            {
                foreach (WeakReference w in mTriggers)
                {
                    Trigger t = w.Target as Trigger;
                    if (t != null)
                        triggers.Add(t);
                }
            }

            List<Step> pressed = new List<Step>();
            List<Step> released = new List<Step>();
            foreach (Trigger t in triggers)
            {
                Trigger trigger = t;
                pressed.Add(new Step { Context = trigger.Context, What = "Stage2Notify", Action = () => trigger.RaiseStage2(TriggerState.Pressed) });
                released.Add(new Step { Context = trigger.Context, What = "Stage2Notify", Action = () => trigger.RaiseStage2(TriggerState.Released) });
            }

            RunSteps(pressed, 0, () =>
            {
                // the pressed handlers have run: hand the line to every read pending now
                List<Step> notify = new List<Step>();
                lock (Sync)
                {
                    foreach (PendingRead p in mPending.ToArray())
                    {
                        try
                        {
                            p.Complete(line);
                            notify.Add(new Step { Context = p.Context, What = p.What, Action = p.Notify });
                        }
                        catch (Exception e)
                        {
                            Report(p.What, e);
                        }
                        if (!p.Persistent)
                            mPending.Remove(p);
                    }
                }

                RunSteps(notify, 0, () => RunSteps(released, 0, EndPull));
            });
        }

        /// <summary>
        /// Runs the steps one after another, each on its own context, then calls done.
        /// </summary>
        private static void RunSteps(List<Step> steps, int index, Action done)
        {
            if (index >= steps.Count)
            {
                done();
                return;
            }

            Step step = steps[index];
            Raise(step.Context, step.What, () =>
            {
                try
                {
                    step.Action();
                }
                catch (Exception e)
                {
                    Report(step.What, e);
                }
                RunSteps(steps, index + 1, done);
            });
        }
        #endregion
    }

    /// <summary>
    /// A read waiting for the next trigger pull.
    /// </summary>
    internal sealed class PendingRead
    {
        public object Owner;
        public object Key;
        /// <summary>Stays registered after a line (a callback rather than a single read).</summary>
        public bool Persistent;
        public SynchronizationContext Context;
        public string What;
        /// <summary>Takes the line (called under DeviceInput.Sync, no events here).</summary>
        public Action<string> Complete;
        /// <summary>Raises the owner's event (on Context).</summary>
        public Action Notify;
    }
}
