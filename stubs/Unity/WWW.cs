// Stand-in for the Unity engine (UnityEngine.WWW, AssetBundle): downloads over file:// and http(s)://; bundles hold a blank model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// file:// is read at once; http(s):// runs on a shared HttpClient in the background. A
    /// coroutine that yields the WWW waits for the request itself, so a request always ends
    /// between two frames, however slow it is in real time.
    /// The environment variable UNITY_WWW_HOSTS ("host=base,host=base", base e.g.
    /// http://127.0.0.1:8081 or file:///srv/files) sends the URLs of a host to that base,
    /// keeping path and query.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly string _url;
        private readonly Task _request;
        private readonly CancellationTokenSource _cancel;
        private volatile bool _done;
        private byte[] _bytes;
        private string _error;
        private Texture2D _texture;
        private AssetBundle _assetBundle;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _url = url ?? string.Empty;
            string target = MapHost(_url);
            if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile(target);
                _done = true;
            }
            else if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Dictionary<string, string> sent = headers == null ? null : new Dictionary<string, string>(headers);
                _cancel = new CancellationTokenSource();
                CancellationToken token = _cancel.Token;
                _request = Task.Run(() => Send(target, postData, sent, token));
            }
            else
            {
                _error = "Unsupported URL: " + _url;
                _done = true;
            }
        }

        public string error
        {
            get { return _done ? _error : null; }
        }

        public byte[] bytes
        {
            get { return _done && _bytes != null ? _bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                if (!_done || _bytes == null)
                {
                    return string.Empty;
                }
                // Always decoded as UTF-8 with a leading byte order mark removed; Unity follows
                // the charset given in the response headers.
                return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF');
            }
        }

        /// <summary>A blank picture, like placeholder art, once data has arrived (nothing is decoded).</summary>
        public Texture2D texture
        {
            get
            {
                if (_texture == null && _done && _error == null && _bytes != null)
                {
                    _texture = new Texture2D(100, 100);
                    _texture.name = FileName(_url);
                }
                return _texture;
            }
        }

        /// <summary>
        /// A downloaded .assetbundle holds one blank model: an inactive prefab named after the file.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && _done && _error == null && _bytes != null
                    && StripQuery(_url).EndsWith(".assetbundle", StringComparison.OrdinalIgnoreCase))
                {
                    string name = FileName(_url);
                    GameObject model = new GameObject(name);
                    model.SetActive(false);
                    _assetBundle = new AssetBundle(Player.Prefab(model), name);
                }
                return _assetBundle;
            }
        }

        public override bool keepWaiting
        {
            get
            {
                if (!_done && _request != null)
                {
                    try
                    {
                        _request.Wait();
                    }
                    catch (AggregateException)
                    {
                    }
                }
                return !_done;
            }
        }

        public void Dispose()
        {
            if (_cancel != null && !_done)
            {
                _cancel.Cancel();
            }
        }

        private void ReadFile(string fileUrl)
        {
            string path = Uri.UnescapeDataString(fileUrl.Substring("file://".Length));
            if (Path.DirectorySeparatorChar == '\\')
            {
                // file:///C:/x gives /C:/x
                path = path.TrimStart('/');
            }
            else
            {
                path = "/" + path.TrimStart('/');
            }
            try
            {
                _bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                _error = "Couldn't open file " + path;
            }
        }

        private async Task Send(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in headers)
                        {
                            if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                            {
                                request.Content.Headers.Remove(header.Key);
                                request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            }
                        }
                    }
                    using (HttpResponseMessage response = await Http.SendAsync(request, token).ConfigureAwait(false))
                    {
                        _bytes = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                _error = token.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                _error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                _done = true;
            }
        }

        private static string MapHost(string url)
        {
            string hosts = Environment.GetEnvironmentVariable("UNITY_WWW_HOSTS");
            Uri uri;
            if (string.IsNullOrEmpty(hosts) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || string.IsNullOrEmpty(uri.Host))
            {
                return url;
            }
            foreach (string entry in hosts.Split(','))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0 || !string.Equals(entry.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string mapped = entry.Substring(eq + 1).Trim().TrimEnd('/');
                if (mapped.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    return mapped + uri.AbsolutePath;
                }
                return mapped + uri.PathAndQuery;
            }
            return url;
        }

        private static string StripQuery(string url)
        {
            int cut = url.IndexOfAny(new[] { '?', '#' });
            return cut >= 0 ? url.Substring(0, cut) : url;
        }

        private static string FileName(string url)
        {
            string path = StripQuery(url);
            string last = path.Substring(path.LastIndexOf('/') + 1);
            return Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(last));
        }
    }

    public sealed class AssetBundle : Object
    {
        private Object _mainAsset;

        internal AssetBundle(Object mainAsset, string bundleName)
        {
            _mainAsset = mainAsset;
            name = bundleName;
        }

        public Object mainAsset
        {
            get { return _mainAsset; }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && _mainAsset != null)
            {
                Destroy(_mainAsset);
            }
            _mainAsset = null;
        }
    }
}
