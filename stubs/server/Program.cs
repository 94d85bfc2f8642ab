// Stands in for the ELDADEX/TORDEZO back-end's mobile.php sync service (which can't be had): the command that runs the stand-in, `mono Server.exe [port]`.
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        /// <summary>Starts the back-end on http://127.0.0.1:[port]/ (port 80 when none is given) and waits until killed or Ctrl+C.</summary>
        public static int Main(string[] args)
        {
            int port = 80;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
            {
                Console.Error.WriteLine("usage: mono Server.exe [port]   (default port 80)");
                return 2;
            }
            BackEnd objBackEnd;
            try
            {
                objBackEnd = BackEnd.Start(port);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Cannot listen on http://127.0.0.1:" + port + "/: " + ex.Message);
                return 1;
            }
            Console.WriteLine("Back-end stand-in listening on http://127.0.0.1:" + port + "/<location type>/mobile.php/sync/<Endpoint> (Ctrl+C stops it)");
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            objBackEnd.Stop();
            return 0;
        }
    }
}
