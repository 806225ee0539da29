// Stand-in for UnityEngine.WWW (Unity's engine is not available here): real HTTP through HttpClient in the background, and file://.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });
        static readonly List<Task> pending = new List<Task>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;
        byte[] data = new byte[0];
        string failure, charset, headerLines = "";
        Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        long received, total = -1;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var sent = headers == null ? null : new Dictionary<string, string>(headers);
            task = Task.Run(() => Fetch(Redirected(url), postData, sent));
            lock (pending) { pending.RemoveAll(t => t.IsCompleted); pending.Add(task); }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

        // Host side: waits until every download started so far has finished (or the time is up).
        public static bool WaitForPending(int milliseconds)
        {
            Task[] all; lock (pending) all = pending.ToArray();
            return Task.WaitAll(all, milliseconds);
        }

        // Host side: "from=to" pairs, space separated; a URL starting with a from is fetched from its to instead
        // (e.g. a host the product names, sent to the local server stand-in).
        public static string redirect = "";
        static string Redirected(string address)
        {
            foreach (var pair in (redirect ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && address.StartsWith(pair.Substring(0, eq))) return pair.Substring(eq + 1) + address.Substring(eq);
            }
            return address;
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public float progress { get { return isDone ? 1f : total > 0 ? (float)Interlocked.Read(ref received) / total : 0f; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? data : new byte[0]; } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? headers : new Dictionary<string, string>(); } }
        // Read through reflection by the public UnityCookies utility: the status line and every header, one a line.
        internal string responseHeadersString { get { return isDone ? headerLines : null; } }

        public string text
        {
            get
            {
                if (!isDone) return "";
                Encoding enc = Encoding.UTF8;
                try { if (!string.IsNullOrEmpty(charset)) enc = Encoding.GetEncoding(charset.Trim('"')); } catch (ArgumentException) { }
                string s = enc.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        // A new texture each call; data that is not a picture leaves Unity's 8x8 error image (Texture2D.LoadImage).
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public void LoadImageIntoTexture(Texture2D tex) { if (tex != null) tex.LoadImage(bytes); }

        public AssetBundle assetBundle
        {
            get { return isDone && failure == null ? new AssetBundle(Path.GetFileName(url.Split('?')[0]), data) : null; }
        }

        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false, AudioType.UNKNOWN); }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD, stream, AudioType.UNKNOWN); }
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            return AudioDecoder.Decode(Path.GetFileNameWithoutExtension(url.Split('?')[0]), bytes, audioType, threeD, stream);
        }

        public void Dispose() { cancel.Cancel(); }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                if (b == 32) sb.Append('+');
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.IndexOf('%') < 0 && s.IndexOf('+') < 0) return s;
            var raw = new List<byte>();
            byte[] src = Encoding.ASCII.GetBytes(s);
            for (int i = 0; i < src.Length; i++)
            {
                if (src[i] == '+') raw.Add(32);
                else if (src[i] == '%' && i + 2 < src.Length && Uri.IsHexDigit((char)src[i + 1]) && Uri.IsHexDigit((char)src[i + 2]))
                { raw.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
                else raw.Add(src[i]);
            }
            return e.GetString(raw.ToArray());
        }

        async Task Fetch(string address, byte[] postData, Dictionary<string, string> sent)
        {
            try
            {
                if (address.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) { ReadFile(address); return; }
                using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address))
                {
                    if (postData != null) request.Content = new ByteArrayContent(postData);
                    foreach (var h in sent ?? new Dictionary<string, string>())
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        else if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                            request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    if (postData != null && request.Content.Headers.ContentType == null)
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    {
                        string status = (int)response.StatusCode + " " + response.ReasonPhrase;
                        var lines = new StringBuilder("HTTP/" + response.Version + " " + status + "\n");
                        var found = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["STATUS"] = "HTTP/" + response.Version + " " + status };
                        foreach (var h in response.Headers.NonValidated.Concat(response.Content.Headers.NonValidated))
                        {
                            foreach (var v in h.Value) lines.Append(h.Key).Append(": ").Append(v).Append('\n');
                            found[h.Key] = string.Join(", ", h.Value);
                        }
                        charset = response.Content.Headers.ContentType?.CharSet;
                        total = response.Content.Headers.ContentLength ?? -1;
                        var body = new MemoryStream();
                        using (var stream = await response.Content.ReadAsStreamAsync(cancel.Token))
                        {
                            var buffer = new byte[16384];
                            int n;
                            while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                            { body.Write(buffer, 0, n); Interlocked.Add(ref received, n); }
                        }
                        data = body.ToArray();
                        headers = found; headerLines = lines.ToString();
                        if ((int)response.StatusCode >= 400) failure = status;
                    }
                }
            }
            catch (OperationCanceledException) when (cancel.IsCancellationRequested) { failure = "Aborted"; }
            catch (Exception e) { failure = e.InnerException is System.Net.Sockets.SocketException s ? s.Message : e.Message; }
        }

        void ReadFile(string address)
        {
            string path = UnEscapePath(address.Substring(5));
            while (path.StartsWith("//")) path = path.Substring(1);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            if (!File.Exists(path)) { failure = "Couldn't open file " + path; return; }
            data = File.ReadAllBytes(path);
            total = received = data.Length;
        }
        static string UnEscapePath(string s) { return Uri.UnescapeDataString(s); }
    }
}
