// Stands in for the Unity engine's WWW and UnityWebRequest: real HTTP GETs through System.Net.Http.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal class Response
    {
        public byte[] body;
        public string error;
        public Dictionary<string, string> headers = new Dictionary<string, string>();

        static readonly HttpClient client = new HttpClient();
        internal static async Task<Response> Get(string url)
        {
            var res = new Response();
            try
            {
                using (var r = await client.GetAsync(url))
                {
                    foreach (var h in r.Headers.Concat(r.Content.Headers)) res.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    res.body = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) res.error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { res.error = e.Message; }
            return res;
        }
        internal static string Text(byte[] b) { return b == null ? "" : new StreamReader(new MemoryStream(b), Encoding.UTF8, true).ReadToEnd(); }
    }

    public class WWW : CustomYieldInstruction
    {
        readonly Task<Response> task;
        public WWW(string url) { this.url = url; task = Response.Get(url); }
        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        Response R { get { return isDone ? task.Result : new Response(); } }
        public byte[] bytes { get { return R.body ?? new byte[0]; } }
        public string text { get { return Response.Text(R.body); } }
        public string error { get { return R.error; } }
        public Dictionary<string, string> responseHeaders { get { return R.headers; } }

        // Only the size is read: a PNG's IHDR, else Unity's 8x8 placeholder.
        public Texture2D texture
        {
            get
            {
                var b = bytes;
                bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G' && Encoding.ASCII.GetString(b, 12, 4) == "IHDR";
                return png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
            }
        }
        static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

        // The length comes from a RIFF/WAVE header; other data gives null.
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            // threeD and audioType are ignored here; Unity uses audioType to pick a decoder and
            // can load formats besides WAV.
            var b = bytes;
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return null;
            int channels = 0, rate = 0, align = 0;
            for (int p = 12; p + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, p, 4);
                int size = BitConverter.ToInt32(b, p + 4);
                if (id == "fmt " && p + 24 <= b.Length) { channels = BitConverter.ToInt16(b, p + 10); rate = BitConverter.ToInt32(b, p + 12); align = BitConverter.ToInt16(b, p + 20); }
                else if (id == "data" && align > 0 && rate > 0) return AudioClip.Create(Path.GetFileNameWithoutExtension(url), size / align, channels, rate, stream);
                if (size < 0) break;
                p += 8 + size + (size & 1);
            }
            return null;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal Task<Response> task;
        public byte[] data { get { return task != null && task.IsCompleted ? task.Result.body : null; } }
        public string text { get { return Response.Text(data); } }
    }

    public class UnityWebRequest
    {
        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();
        public bool isDone { get { return downloadHandler.task != null && downloadHandler.task.IsCompleted; } }
        public string error { get { return isDone ? downloadHandler.task.Result.error : null; } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }
        public AsyncOperation Send()
        {
            downloadHandler.task = Response.Get(url);
            return new AsyncOperation(() => isDone);
        }
    }
}
