using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AT.Tests
{
    /// <summary>
    /// One UI thread with a message loop for every screen the tests make, as the program has one.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// The UI thread starts the first time Ui is used.
        /// </summary>
        private static readonly Form mHost = StartHost();

        private static Form StartHost()
        {
            Form host = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                host = new Form();
                // Reading Handle creates the window on this thread, which Invoke from other
                // threads needs, so it must come before ready.Set.
                IntPtr handle = host.Handle;
                ready.Set();
                // The loop runs with no main form until the process ends; the background flag
                // keeps it from holding the test run open.
                Application.Run();
            });
            thread.IsBackground = true;
            // Windows Forms needs an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return host;
        }

        public static T Run<T>(Func<T> func)
        {
            // This blocks until func has run on the UI thread, and its exceptions reach the
            // caller.
            return (T)mHost.Invoke(func);
        }

        public static void Run(Action action)
        {
            mHost.Invoke(action);
        }

        /// <summary>Polls condition on the UI thread until it holds or 15 s pass.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            // The condition is checked every 50 ms for up to 15 s.
            DateTime end = DateTime.Now.AddSeconds(15);
            while (DateTime.Now < end)
            {
                if (Run(condition))
                    return true;
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>Makes a screen on the UI thread and shows it, as the program does.</summary>
        public static T Show<T>(Func<T> create) where T : Form
        {
            return Run(() => { T form = create(); form.Show(); return form; });
        }

        public static T Field<T>(object obj, string name)
        {
            // Non-public fields are included. An unknown name throws, because GetField returns
            // null.
            return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(obj);
        }

        public static Control Find(Control parent, string name)
        {
            // The search is depth-first and returns the first control with that name.
            foreach (Control control in parent.Controls)
            {
                if (control.Name == name)
                    return control;
                Control found = Find(control, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Clicks the named button of form and waits for its handler; a message box it shows fails the test.</summary>
        public static void Click(Form form, string name)
        {
            bool done = false;
            // BeginInvoke keeps this thread free, since a modal message box would block Invoke.
            // done is set only once the handler returns.
            mHost.BeginInvoke((Action)(() => { ((Button)Find(form, name)).PerformClick(); done = true; }));
            Assert.True(WaitFor(() => done || MessageBoxOpen()), name + " did not return");
            // Not done means a message box is open: it is closed and its text fails the test.
            if (!done)
                Assert.True(false, name + " showed: " + CloseMessageBox());
        }

        private static bool MessageBoxOpen()
        {
            foreach (Form form in Application.OpenForms)
            {
                // Message boxes are found by their type name.
                if (form.GetType().Name == "MessageBoxForm")
                    return true;
            }
            return false;
        }

        /// <summary>Clicks the named button without waiting for its handler, which may show a message box.</summary>
        public static void Post(Form form, string name)
        {
            // Follow this with CloseMessageBox or WaitFor, since nothing here waits.
            mHost.BeginInvoke((Action)(() => ((Button)Find(form, name)).PerformClick()));
        }

        /// <summary>
        /// Waits for a message box and returns its text; answers it with the button of that text,
        /// or closes it (its answer is then Cancel).
        /// </summary>
        public static string CloseMessageBox(string button = null)
        {
            string text = null;
            Assert.True(WaitFor(() =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType().Name != "MessageBoxForm")
                        continue;
                    // The message text is read from the box's private field.
                    text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    if (button == null)
                        form.Close();
                    // Control.Text is never null, so with no button given nothing is clicked.
                    foreach (Control control in form.Controls)
                    {
                        if (control.Text == button)
                            ((Button)control).PerformClick();
                    }
                    // Only the first message box found is handled per call.
                    return true;
                }
                return false;
            }), "no message box");
            return text;
        }

        public static T OpenForm<T>() where T : Form
        {
            return Run(() =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is T && !form.IsDisposed)
                        return (T)form;
                }
                return null;
            });
        }

        /// <summary>Closes every open screen, so each test starts from none.</summary>
        public static void CloseAll()
        {
            Run(() =>
            {
                // The forms are copied first, because disposing them changes OpenForms during the
                // loop.
                List<Form> forms = new List<Form>();
                foreach (Form form in Application.OpenForms)
                {
                    // The host form stays open, as every Invoke goes through it.
                    if (form != mHost)
                        forms.Add(form);
                }
                foreach (Form form in forms)
                    form.Dispose();
                // free the shared reader as a screen does on leaving, so no disposed screen takes the next scans
                DorroTix.TelbenoSymbolBarcodeReader reader = Data.SharedResourcePool.Instance.mBarCodeReader;
                if (reader != null)
                {
                    reader.SetTagIdEventHandler(null);
                    reader.SetTriggerEventHandler(null);
                }
            });
        }

        public static int FreePort()
        {
            // Port 0 makes the system choose a free port. The listener is stopped so the caller
            // can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
