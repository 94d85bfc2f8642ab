using System;
using System.IO;
using Data;
using Server;

namespace AT.Tests
{
    /// <summary>
    /// A test against a back-end stand-in of its own, fresh from the seed, with the program set up
    /// as Setting leaves it: IP address, device ID and location type in Config.xml, and the service URL.
    /// </summary>
    public abstract class JobTest : IDisposable
    {
        protected readonly BackEnd mBackEnd;

        protected JobTest()
        {
            // Each test gets its own free port and a back-end loaded fresh from the seed, so no
            // state is shared between tests.
            mBackEnd = BackEnd.Start(Ui.FreePort());
            mBackEnd.Log = null;
            Ui.Run(() =>
            {
                string path = Path.Combine(Path.GetDirectoryName(typeof(AT.UI.Login).Assembly.Location), "Config.xml");
                // The file is deleted so that ConfigManager does not read back settings from an
                // earlier run.
                File.Delete(path);
                ConfigManager config = new ConfigManager(path);
                config.IpAddress = "127.0.0.1:" + mBackEnd.Port;
                config.PDAId = "HH01";
                config.HHLocType = "distillery";
                config.GetUriService = "http://" + config.IpAddress + "/" + config.HHLocType + config.URLPATH;
                config.SaveConfig();
                SharedResourcePool.Instance.ConfigManager = config;
                SharedResourcePool.Instance.ServerIP = config.IpAddress;
                SharedResourcePool.Instance.HandheldID = config.PDAId;
                SharedResourcePool.Instance.HHoperatingLoc = config.HHLocType;
                SharedResourcePool.Instance.URI_SERVICES = config.GetUriService;
                SharedResourcePool.Instance.ShowComplete = false;
                SharedResourcePool.Instance.Error = string.Empty;
            });
        }

        public void Dispose()
        {
            Ui.CloseAll();
            mBackEnd.Stop();
        }
    }
}
