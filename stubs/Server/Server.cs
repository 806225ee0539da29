// Stand-in for the product's web server (the real one is out of reach): on 127.0.0.1 only, it serves the files of a folder
// and answers the API calls the code makes. Access and licence questions are always refused; purchase questions are
// answered unpaid. Answers to API calls set a PHPSESSID cookie, as the real server's session does.
// Usage: Server <folder> <port>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WebServerStandIn
{
    public static partial class WebServer
    {
        const string Refused = "{\"valid\":false,\"ret\":false,\"access\":{\"show_dialog\":true,\"reason\":\"no_access\",\"premium_type\":\"\"}}";
        static readonly string session = Guid.NewGuid().ToString("N");

        public static int Main(string[] args)
        {
            if (args.Length < 2) { Console.Error.WriteLine("usage: Server <folder> <port>"); return 2; }
            Start(args[0], int.Parse(args[1]));
            Console.WriteLine("serving " + Path.GetFullPath(args[0]) + " on http://127.0.0.1:" + args[1] + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public static HttpListener Start(string folder, int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string root = Path.GetFullPath(folder);
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Answer(context, root));
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // The API's answer to a path (any language prefix before it), or null for a file.
        static string Api(string path)
        {
            if (path.EndsWith("/Mobile/api/mwid")) return "{\"mwid\":\"" + Guid.NewGuid().ToString("N") + "\"}";
            if (path.EndsWith("/Mobile/api/mw_config")) return "{\"base_server\":{\"id\":\"local_1\"}}";
            if (path.EndsWith("/ping.php")) return "pong";
            if (path.EndsWith("/Mobile/api/scene_access") || path.EndsWith("/Mobile/api/log_open_event") || path.EndsWith("/Mobile/api/init_m3d_app")
                || path.EndsWith("/Mobile/api/authorization")) return Refused;
            if (path.EndsWith("/shop.php")) return "{\"paid\":false,\"subscription_success\":false}";
            return null;
        }

        static void Answer(HttpListenerContext context, string root)
        {
            var response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath, api = Api(path) ?? Account(path, context.Request.QueryString);
                byte[] body;
                if (api != null)
                {
                    response.AppendHeader("Set-Cookie", "PHPSESSID=" + session + "; path=/");
                    response.ContentType = "application/json; charset=utf-8";
                    body = Encoding.UTF8.GetBytes(api);
                }
                else
                {
                    string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
                    if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file)) body = File.ReadAllBytes(file);
                    else { response.StatusCode = 404; body = Encoding.UTF8.GetBytes("not found: " + path); }
                    response.ContentType = file.EndsWith(".ogg") ? "audio/ogg" : file.EndsWith(".txt") || response.StatusCode == 404 ? "text/plain; charset=utf-8" : "application/octet-stream";
                }
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception) { }
            finally { response.Close(); }
        }
    }
}
