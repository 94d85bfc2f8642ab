// Stands in for the ELDADEX/TORDEZO back-end's mobile.php sync service (http://<ipv4>/<location type>/mobile.php/sync/<Endpoint>), which can't be had: its HTTP front, on HttpListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// The back-end stand-in. <see cref="Start"/> loads seed.json (beside the assembly) and listens on
    /// http://127.0.0.1:port/; <see cref="Stop"/> ends it. Each Start begins from the seed again.
    /// </summary>
    public partial class BackEnd
    {
        #region Fields

        private HttpListener mListener;
        private Thread mThread;
        private readonly object mLock = new object();
        private State mState;
        private byte[] mUpdateCab;
        private int mPort;
        private volatile bool mRunning;

        #endregion

        #region Properties

        /// <summary>The port it listens on.</summary>
        public int Port { get { return mPort; } }

        /// <summary>Where to write one line per request; Console.Out unless changed, null for none.</summary>
        public TextWriter Log { get; set; }

        #endregion

        #region Start / Stop

        /// <summary>Loads the seed data and starts listening on http://127.0.0.1:<paramref name="port"/>/ (and localhost).</summary>
        public static BackEnd Start(int port)
        {
            BackEnd objBackEnd = new BackEnd();
            objBackEnd.Log = Console.Out;
            objBackEnd.mPort = port;
            objBackEnd.mState = State.Load(Encoding.UTF8.GetString(ReadFile("seed.json")));
            objBackEnd.mUpdateCab = ReadFile("Update.CAB");
            objBackEnd.mListener = new HttpListener();
            objBackEnd.mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            objBackEnd.mListener.Prefixes.Add("http://localhost:" + port + "/");
            objBackEnd.mListener.Start();
            objBackEnd.mRunning = true;
            objBackEnd.mThread = new Thread(objBackEnd.Listen) { IsBackground = true, Name = "BackEnd:" + port };
            objBackEnd.mThread.Start();
            return objBackEnd;
        }

        /// <summary>Stops listening and ends the listening thread.</summary>
        public void Stop()
        {
            try
            {
                mRunning = false;
                if (mListener != null)
                {
                    mListener.Stop();
                    mListener.Close();
                }
                if (mThread != null && mThread != Thread.CurrentThread)
                {
                    mThread.Join(5000);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>A file kept beside the assembly (or where it was copied from), else the copy embedded in it.</summary>
        private static byte[] ReadFile(string name)
        {
            List<string> dirs = new List<string>();
            Assembly asm = typeof(BackEnd).Assembly;
            try { dirs.Add(Path.GetDirectoryName(asm.Location)); } catch (Exception) { }
            try { dirs.Add(Path.GetDirectoryName(new Uri(asm.CodeBase).LocalPath)); } catch (Exception) { }
            try { dirs.Add(AppDomain.CurrentDomain.BaseDirectory); } catch (Exception) { }
            foreach (string dir in dirs)
            {
                if (string.IsNullOrEmpty(dir)) continue;
                string path = Path.Combine(dir, name);
                if (File.Exists(path)) return File.ReadAllBytes(path);
            }
            using (Stream s = asm.GetManifestResourceStream("Server." + name))
            {
                if (s == null) throw new FileNotFoundException("The back-end stand-in's " + name + " is neither beside " + asm.Location + " nor embedded in it.");
                using (MemoryStream m = new MemoryStream())
                {
                    s.CopyTo(m);
                    return m.ToArray();
                }
            }
        }

        #endregion

        #region HTTP

        private void Listen()
        {
            while (mRunning)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = mListener.GetContext();
                }
                catch (Exception)
                {
                    if (!mRunning) break;
                    continue;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            string what = ctx.Request.HttpMethod + " " + ctx.Request.RawUrl;
            try
            {
                // Mono's HttpListener has already answered 411 to a POST with neither Content-Length nor chunks
                // (what Mono's HttpWebRequest sends for a POST whose body is never written): change nothing.
                if (Same(ctx.Request.HttpMethod, "POST") && ctx.Request.Headers["Content-Length"] == null
                    && !(ctx.Request.Headers["Transfer-Encoding"] ?? string.Empty).ToLowerInvariant().Contains("chunked"))
                {
                    WriteLog(what + " -> 411 Length Required (answered by HttpListener; not served)");
                    return;
                }

                string raw = ctx.Request.RawUrl ?? "/";
                int q = raw.IndexOf('?');
                string path = q < 0 ? raw : raw.Substring(0, q);
                string query = q < 0 ? string.Empty : raw.Substring(q + 1);
                string[] segs = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < segs.Length; i++) segs[i] = Unescape(segs[i]);

                // GET /<location type>/HH/2180/Update.CAB (CheckUpdate.cs)
                if (segs.Length == 4 && Same(segs[1], "HH") && segs[2] == "2180" && Same(segs[3], "Update.CAB"))
                {
                    Reply(ctx, 200, "application/octet-stream", mUpdateCab, what + " -> " + mUpdateCab.Length + " bytes");
                    return;
                }

                // /<location type>/mobile.php/sync/<Endpoint>
                if (segs.Length != 4 || !Same(segs[1], "mobile.php") || !Same(segs[2], "sync"))
                {
                    ReplyJson(ctx, 404, Error("No such path: " + path + " (expected /<location type>/mobile.php/sync/<Endpoint>)."), what);
                    return;
                }
                string locationType = segs[0];
                string endpoint = segs[3];

                Dictionary<string, string> args = ParseQuery(query);
                JObject body = null;
                if (ctx.Request.HasEntityBody)
                {
                    string text;
                    using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    {
                        text = r.ReadToEnd();
                    }
                    if (text.Trim().Length > 0)
                    {
                        try
                        {
                            body = JObject.Parse(text);
                        }
                        catch (Exception)
                        {
                            ReplyJson(ctx, 200, Error("The request body is not a JSON object."), what);
                            return;
                        }
                    }
                }

                JToken answer;
                lock (mLock)
                {
                    answer = Dispatch(endpoint, locationType, new Args(args, body));
                }
                if (answer == null)
                {
                    ReplyJson(ctx, 404, Error("Unknown endpoint " + endpoint + "."), what);
                    return;
                }
                ReplyJson(ctx, 200, answer, what);
            }
            catch (Exception ex)
            {
                try
                {
                    ReplyJson(ctx, 500, Error("Server error: " + ex.Message), what);
                }
                catch (Exception)
                {
                }
            }
        }

        private void ReplyJson(HttpListenerContext ctx, int status, JToken answer, string what)
        {
            string text = answer.ToString(Formatting.None);
            string note = text.Length > 160 ? text.Substring(0, 160) + "..." : text;
            Reply(ctx, status, "text/json; charset=utf-8", Encoding.UTF8.GetBytes(text), what + " -> " + status + " " + note);
        }

        private void Reply(HttpListenerContext ctx, int status, string contentType, byte[] data, string logLine)
        {
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = contentType;
                ctx.Response.ContentLength64 = data.Length;
                ctx.Response.OutputStream.Write(data, 0, data.Length);
                ctx.Response.OutputStream.Close();
            }
            finally
            {
                WriteLog(logLine);
            }
        }

        private void WriteLog(string line)
        {
            TextWriter log = Log;
            if (log == null) return;
            try
            {
                lock (log) { log.WriteLine(line); log.Flush(); }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The query's keys and values, unescaped and trimmed ("format%20=json" gives the key "format"), the
        /// "format" key left out; the first of repeated keys wins. Keys are matched without regard to case.
        /// </summary>
        private static Dictionary<string, string> ParseQuery(string query)
        {
            Dictionary<string, string> args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in query.Split('&'))
            {
                if (part.Length == 0) continue;
                int eq = part.IndexOf('=');
                string key = Unescape(eq < 0 ? part : part.Substring(0, eq)).Trim();
                string value = eq < 0 ? string.Empty : Unescape(part.Substring(eq + 1)).Trim();
                if (key.Length == 0 || Same(key, "format")) continue;
                if (!args.ContainsKey(key)) args[key] = value;
            }
            return args;
        }

        private static string Unescape(string s)
        {
            try
            {
                return Uri.UnescapeDataString(s.Replace('+', ' '));
            }
            catch (Exception)
            {
                return s;
            }
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Arguments

        /// <summary>A call's arguments: the query's keys, then the JSON body's.</summary>
        private class Args
        {
            private readonly Dictionary<string, string> mQuery;
            private readonly JObject mBody;

            public Args(Dictionary<string, string> query, JObject body)
            {
                mQuery = query;
                mBody = body;
            }

            /// <summary>The text of a key (query first, then body), trimmed; null when absent or empty.</summary>
            public string Get(string key)
            {
                string v;
                if (mQuery.TryGetValue(key, out v) && v.Length > 0) return v;
                JToken t = Token(key);
                if (t == null || t.Type == JTokenType.Null || t.Type == JTokenType.Array || t.Type == JTokenType.Object) return null;
                string s = t.ToString().Trim();
                return s.Length > 0 ? s : null;
            }

            /// <summary>A list of strings from the body (an array, or one string).</summary>
            public List<string> List(string key)
            {
                List<string> list = new List<string>();
                JToken t = Token(key);
                if (t == null || t.Type == JTokenType.Null) return list;
                if (t.Type == JTokenType.Array)
                {
                    foreach (JToken item in (JArray)t)
                    {
                        if (item.Type == JTokenType.Null) continue;
                        string s = item.ToString().Trim();
                        if (s.Length > 0) list.Add(s);
                    }
                }
                else
                {
                    string s = t.ToString().Trim();
                    if (s.Length > 0) list.Add(s);
                }
                return list;
            }

            private JToken Token(string key)
            {
                if (mBody == null) return null;
                foreach (JProperty p in mBody.Properties())
                {
                    if (Same(p.Name.Trim(), key)) return p.Value;
                }
                return null;
            }
        }

        #endregion
    }
}
