/*
 * Downloads an update cabinet from the configured server and installs it. Each step is reported on
 * the Setting form that creates this object. Setting runs DownloadCabFile on a worker thread, and
 * every status line goes through Setting.UpdatingMessage, which moves the change onto the UI
 * thread. The server address and location are read from the shared pool at call time.
 */
using System;
using System.Threading;

namespace AT.UI
{
    public class CheckUpdate
    {
        #region Variables
        private Setting objSettingFrm;
        #endregion

        #region COnstructor
        public CheckUpdate(Setting _form1)
        {
            objSettingFrm = _form1;
        }
        #endregion
        public void SomethingToDo()
        {
            for (int i = 0; i < 10; i++)
            {
                objSettingFrm.UpdatingMessage("Update Count " + i.ToString());
                Thread.Sleep(1000);
            }
        }

        public void DownloadCabFile()
        {
            try
            {
                objSettingFrm.UpdatingMessage("Checking please wait..");
                // With HHoperatingLoc "DEPOT", the path becomes "/depot/HH/2180/Update.CAB",
                // because the location is lowercased.
                string strFileName2Download = "http://" + Data.SharedResourcePool.Instance.ServerIP + "/" +
                Data.SharedResourcePool.Instance.HHoperatingLoc.ToLower() + "/HH/2180/Update.CAB";

                if (AutoUpdate.Download(strFileName2Download, "Update.CAB", @"\Program Files\Update"))
                {
                    objSettingFrm.UpdatingMessage("Download Successful..");
                    Thread.Sleep(1000);
                    objSettingFrm.UpdatingMessage("Installing Update..");
                    if (AutoUpdate.Execute(@"\Program Files\Update", "Update.CAB"))
                    {
                        try
                        {
                            System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();
                            p.Close();
                            p.Dispose();
                            System.Windows.Forms.Application.Exit();
                        }
                        catch (System.Exception)
                        { }
                        // Exit is requested again after the catch, so the application still closes
                        // if the process calls above throw.
                        System.Windows.Forms.Application.Exit();
                    }
                }
                else
                {
                    // Shown only when the download fails; a failed install leaves the button
                    // reading "Installing Update..".
                    objSettingFrm.UpdatingMessage("Update Failed.. Retry?");
                }
            }
            catch (Exception)
            {
                

            }
        }
    }
}
