/*
 * Static helpers download a URL into a directory, launch a file through the shell, and delete a
 * file. Each returns a bool and swallows any exception. When no target directory is given,
 * Download falls back to a storage-card update folder and creates it if needed. Two private
 * helpers launch the path held in the static filePath field and write TCP/IP registry values. An
 * instance only keeps a reference to a Setting form.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;

namespace AT.UI
{
    public class AutoUpdate
    {
        private static string fullAppName = System.Reflection.Assembly.GetExecutingAssembly().Location;
        private static string fullAppPath = Path.GetDirectoryName(fullAppName);
        private static string fullDownloadPath = @"\Storage Card\Update";
        private static string filePath;
        private Setting objSettingFrm;
        
        public AutoUpdate(Setting _form1)
        {
            objSettingFrm = _form1;
        }

        public static bool Download(string _url, string _fileName, string _destPath)
        {
            Stream stream = null;
            FileStream fs = null;
            try
            {
                // Assigns a process-wide policy on the static ServicePointManager, so it also
                // stays in force for later requests.
                System.Net.ServicePointManager.CertificatePolicy = new CertificatePolicy();
                System.Net.HttpWebRequest webReq =
                       (System.Net.HttpWebRequest)System.Net.WebRequest.Create(_url);
                // The timeout is in milliseconds, so 200000 allows 200 seconds.
                webReq.Timeout = 200000;

                webReq.AllowWriteStreamBuffering = true;
                webReq.Credentials = System.Net.CredentialCache.DefaultCredentials;

                System.Net.HttpWebResponse resp = (System.Net.HttpWebResponse)webReq.GetResponse();

                // Copies in 32 KB chunks until Read returns 0 at the end of the stream.
                byte[] bytes = new byte[32768];
                int bytesRead = 0;

                stream = resp.GetResponseStream();

                if (_destPath == null)
                    _destPath = fullDownloadPath;
                //Check if directory exists
                if (!Directory.Exists(_destPath))
                {
                    //Create the directory if it does not exist
                    Directory.CreateDirectory(_destPath);
                }
                // An existing file of the same name is overwritten; for example, a null destPath
                // with name x.bin writes \Storage Card\Update\x.bin.
                fs = new FileStream((_destPath + "\\" + _fileName), FileMode.Create);
                while ((bytesRead = stream.Read(bytes, 0, bytes.Length)) > 0)
                {
                    fs.Write(bytes, 0, bytesRead);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the request, the directory or the file steps all yield false
                // instead of propagating.
                return false;
            }
            finally
            {
                // Runs on both the success and the failure paths.
                if (fs != null)
                    fs.Close();
                if (stream != null)
                    stream.Close();
            }
        }

        public static bool Execute(string _filePath, string _fileName)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(_filePath + @"\" + _fileName, "");
                // Shell execution lets the file type's associated handler open non-executable
                // files too.
                startInfo.UseShellExecute = true;
                Process.Start(startInfo);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private static void CabInstalled()
        {
            try
            {
                // Uses the static filePath field, which must be set beforehand; any launch error
                // is discarded.
                ProcessStartInfo startInfo = new ProcessStartInfo(filePath, "");
                startInfo.UseShellExecute = true;
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
            }
            
        }
        public static bool RemoveUpdate(string _filePath, string _fileName)
        {
            try
            {
                // This default differs from the Download default, so a null path targets the
                // SQLiteDB update folder.
                string path = @"\Storage Card\SQLiteDB\Update";
                if (_filePath != null)
                    path = _filePath;
                // A missing directory still returns true, and File.Delete does not throw for a
                // missing file.
                if (Directory.Exists(path))
                {
                    File.Delete(path + "\\" + _fileName);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        private static void SetRegistry()
        {
            try
            {
                string keyPath = @"\comm\Tcpip\Parms\";
                // OpenSubKey returns null for a missing key, making SetValue throw, and the empty
                // catch swallows that.
                RegistryKey root = Registry.LocalMachine.OpenSubKey(keyPath, true);
                // Both values are stored as strings, not as DWORDs.
                root.SetValue("MTU", "1500");
                root.SetValue("EnablePMTUDiscovery", "0");
                root.Close();
            }
            catch (Exception ex)
            {
            }
        }
    }

}
