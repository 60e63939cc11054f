// Stand-in for UnityEngine (outside code): WWW, a download run in the background (http, https
// or file URLs) that a coroutine can wait on, and its URL escaping.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly string address;
        readonly Task<byte[]> download;
        readonly Hash128? version;
        AssetBundle bundle;

        public WWW(string url) : this(url, null) { }

        WWW(string url, Hash128? version)
        {
            address = url;
            this.version = version;
            download = Fetch(url);
        }

        /// <summary>Downloads; the bundle is then kept in Caching under that version.</summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
        {
            return new WWW(url, hash);
        }

        static Task<byte[]> Fetch(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { return Task.FromException<byte[]>(new ArgumentException(url + " is not a valid URL")); }
            if (uri.IsFile) { return Task.Run(() => File.ReadAllBytes(uri.LocalPath)); }
            if (uri.Scheme != "http" && uri.Scheme != "https") { return Task.FromException<byte[]>(new ArgumentException("unsupported URL " + url)); }
            return client.GetByteArrayAsync(uri);
        }

        public string url { get { return address; } }

        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

        public bool isDone { get { return download.IsCompleted; } }

        public float progress { get { return download.IsCompleted ? 1f : 0f; } }

        /// <summary>Null while downloading and on success; the failure's message otherwise.</summary>
        public string error
        {
            get
            {
                if (!download.IsCompleted || download.Status == TaskStatus.RanToCompletion) { return null; }
                Exception e = download.Exception == null ? null : download.Exception.GetBaseException();
                return e == null ? "Cancelled" : e.Message;
            }
        }

        public byte[] bytes
        {
            get { return download.Status == TaskStatus.RanToCompletion ? download.Result : new byte[0]; }
        }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>The downloaded bundle (kept in Caching when loaded by version). Its contents
        /// are engine data this stand-in cannot read, so it holds no assets.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && download.Status == TaskStatus.RanToCompletion)
                {
                    bundle = new AssetBundle { name = address };
                    if (version.HasValue) { Caching.Keep(address, version.Value); }
                }
                return bundle;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>Form-style escaping: spaces become "+", other reserved characters %XX.</summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
