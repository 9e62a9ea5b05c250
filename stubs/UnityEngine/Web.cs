// Stand-in for Unity networking: WWW, WWWForm and UnityWebRequest doing real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // One HTTP request on a background task (a new HttpClient each, so HttpClient.DefaultProxy and
    // http_proxy apply); the main loop reads the result once the task is done.
    class WebJob
    {
        readonly Task task;
        public long code;
        public byte[] data = new byte[0];
        public string error;
        public bool networkError;

        public WebJob(string method, string url, WWWForm form)
        {
            if (!Engine.Online)
            {
                error = "Cannot resolve destination host";
                networkError = true;
                task = Task.CompletedTask;
                return;
            }
            HttpContent content = form?.Content();
            task = Task.Run(async () =>
            {
                try
                {
                    // A fixed 30-second timeout, while UnityWebRequest by default has none.
                    using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) })
                    using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), url) { Content = content })
                    using (HttpResponseMessage resp = await client.SendAsync(req))
                    {
                        data = await resp.Content.ReadAsByteArrayAsync();
                        code = (long)resp.StatusCode;
                        if (code >= 400) error = code + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    error = e.InnerException?.Message ?? e.Message;
                    networkError = true;
                }
            });
        }

        public bool Done => task.IsCompleted;

        public Texture2D Texture(string url)
        {
            Texture2D t = new Texture2D(8, 8);
            if (!t.LoadImage(data)) return null;
            try { t.name = Path.GetFileName(new Uri(url).AbsolutePath); } catch (UriFormatException) { }
            return t;
        }
    }

    public class WWWForm
    {
        readonly List<(string name, string value, byte[] bytes, string file, string mime)> fields = new List<(string, string, byte[], string, string)>();

        public void AddField(string fieldName, string value) => fields.Add((fieldName, value ?? "", null, null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
            => fields.Add((fieldName, null, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));

        // Form-urlencoded, or multipart/form-data once binary data is in it.
        internal HttpContent Content()
        {
            if (fields.All(f => f.bytes == null))
                return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
            MultipartFormDataContent mp = new MultipartFormDataContent();
            foreach (var f in fields)
            {
                if (f.bytes == null) { mp.Add(new StringContent(f.value), f.name); continue; }
                ByteArrayContent c = new ByteArrayContent(f.bytes);
                c.Headers.TryAddWithoutValidation("Content-Type", f.mime);
                mp.Add(c, f.name, f.file);
            }
            return mp;
        }
    }

    public class WWW : YieldInstruction
    {
        readonly WebJob job;

        public WWW(string url) : this(url, "GET", null) { }
        public WWW(string url, WWWForm form) : this(url, "POST", form) { }
        WWW(string url, string method, WWWForm form)
        {
            this.url = url;
            job = new WebJob(method, url, form);
        }

        public string url { get; }
        public bool isDone => job.Done;
        internal override bool KeepWaiting => !isDone;
        public string error => isDone ? job.error : null;
        public byte[] bytes => isDone ? job.data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture => (isDone ? job.Texture(url) : null) ?? new Texture2D(8, 8);
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (isDone) tex.LoadImage(job.data);
        }
        // Releases the downloaded data; a texture already taken from it stays.
        public void Dispose() => job.data = new byte[0];
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        readonly string method;
        WWWForm form;
        DownloadHandler handler;
        internal WebJob job;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            // The stub always attaches a download handler, while Unity's two-argument constructor
            // leaves downloadHandler null.
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST") { form = formData };

        public string url { get; set; }
        public DownloadHandler downloadHandler
        {
            get => handler;
            set { handler = value; if (value != null) value.request = this; }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Each call starts a new request, while Unity throws when a request is sent a second
            // time.
            job = new WebJob(method, url, form);
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        public bool isDone => job != null && job.Done;
        public bool isNetworkError => isDone && job.networkError;
        public bool isHttpError => isDone && !job.networkError && job.code >= 400;
        public string error => isDone ? job.error : null;
        /// <summary>
        /// Clears the downloaded bytes but does not stop a request that is still running, while
        /// Unity's Dispose aborts it.
        /// </summary>
        public void Dispose() { if (job != null) job.data = new byte[0]; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone => webRequest.isDone;
    }

    public class DownloadHandler
    {
        internal UnityWebRequest request;
        public byte[] data => request != null && request.isDone ? request.job.data : new byte[0];
        public string text => Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;
        public Texture2D texture => tex ?? (tex = request != null && request.isDone ? request.job.Texture(request.url) : null);
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}
