// Stand-in for the game's web servers on loopback: time, IP, reports, stats, cloud save. Config and bundle downloads get 404 (the game keeps the configs it ships).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
    public static class WebServer
    {
        /// <summary>
        /// gate guards listener and baseUrl. The stored saves are static, so they survive Stop and
        /// a later Start.
        /// </summary>
        private static readonly object gate = new object();
        private static readonly ConcurrentDictionary<string, byte[]> store = new ConcurrentDictionary<string, byte[]>();
        private static HttpListener listener;
        private static string baseUrl;

        public static string Start()
        {
            lock (gate)
            {
                // A second Start while running returns the same base URL and starts no second
                // thread.
                if (listener != null)
                {
                    return baseUrl;
                }
                // Binding port 0 lets the system pick a free loopback port. The probe reads that
                // port and frees it, then the HttpListener takes it.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                baseUrl = "http://127.0.0.1:" + port;
                HttpListener l = new HttpListener();
                l.Prefixes.Add(baseUrl + "/");
                l.Start();
                listener = l;
                // The thread is given the listener itself, not the field. After Stop nulls the
                // field, the loop still holds the closed listener and ends through its exception.
                Thread thread = new Thread(() => Serve(l));
                thread.IsBackground = true;
                thread.Start();
                return baseUrl;
            }
        }

        public static void Stop()
        {
            lock (gate)
            {
                if (listener != null)
                {
                    listener.Close();
                    listener = null;
                    baseUrl = null;
                }
            }
        }

        private static void Serve(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch
                {
                    // Any failure to get a request, such as the one Close causes, ends this
                    // thread.
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    // A failure while handling one request is logged, and the loop goes on to the
                    // next.
                    Console.WriteLine("[WebServer] " + e.Message);
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            // The key is the last path segment: "/x/userdata/slot1" gives "slot1". Userdata paths
            // ending in the same segment share one entry.
            string key = path.Substring(path.LastIndexOf('/') + 1);
            bool post = request.HttpMethod == "POST";
            MemoryStream body = new MemoryStream();
            // The body is read for every request, GET included, so it is at hand for both the save
            // and the report branches.
            request.InputStream.CopyTo(body);
            byte[] success = Encoding.UTF8.GetBytes("SUCCESS");
            byte[] answer = null;
            if (path == "/time")
            {
                // The current time is returned as whole Unix seconds in decimal text.
                answer = Encoding.UTF8.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            }
            else if (path == "/ip")
            {
                answer = Encoding.UTF8.GetBytes("{\"ip\":\"" + request.RemoteEndPoint.Address + "\",\"country\":{\"code\":\"unknown\",\"name\":\"unknown\"}}");
            }
            else if (path.Contains("/userdata/"))
            {
                if (post)
                {
                    // A POST replaces any earlier value under the key and answers "SUCCESS".
                    store[key] = body.ToArray();
                    answer = success;
                }
                else
                {
                    // A GET for a key never saved leaves answer null, which becomes a 404 below.
                    store.TryGetValue(key, out answer);
                }
            }
            else if (post && path.StartsWith("/v1/"))
            {
                // POSTs under /v1/ are logged with their form body URL-decoded and always
                // acknowledged. A GET there falls through to 404.
                Console.WriteLine("[WebServer] " + key + ": " + WebUtility.UrlDecode(Encoding.UTF8.GetString(body.ToArray())));
                answer = success;
            }
            HttpListenerResponse response = context.Response;
            // Every path no branch answered, such as config and bundle downloads, gets 404 with an
            // empty body.
            response.StatusCode = answer == null ? 404 : 200;
            answer = answer ?? new byte[0];
            response.ContentLength64 = answer.Length;
            response.OutputStream.Write(answer, 0, answer.Length);
            response.Close();
        }
    }
}
