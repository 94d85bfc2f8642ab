using System;
using System.IO;

namespace DorroTix
{
    public static class Logging
    {
        /// <summary>
        /// Writes one line, the local time, a space and the message, to Log.txt beside the
        /// executing assembly; returns false instead of throwing when any step fails.
        /// </summary>
        public static bool write(string strLog)
        {
            string strCodeBase;

            try
            {
                // get the current directory (exe file)
                strCodeBase = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string strDirName = System.IO.Path.GetDirectoryName(strCodeBase);
                // log file - how to check if the file exists - just write a test file which will discover
                string strPath = System.IO.Path.Combine(strDirName, "Log.txt");

                // The first entry creates the file and later entries are appended.
                if (!File.Exists(strPath))
                {
                    // Create a file to write to. 
                    using (StreamWriter sw = File.CreateText(strPath))
                    {
                        // Append new log entry to the file
                        sw.WriteLine(DateTime.Now.ToLocalTime() + " " + strLog);
                    }
                    return true;
                }

                // Append new log entry to the file
                using (StreamWriter sw = File.AppendText(strPath))
                {
                    // Append new log entry to the file
                    sw.WriteLine(DateTime.Now.ToLocalTime() + " " + strLog);
                }
                // Close the File
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }
}
