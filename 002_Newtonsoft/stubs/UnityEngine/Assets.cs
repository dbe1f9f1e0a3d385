// Plain stand-in for Unity's assets: Resources (files under Resources/), TextAsset, blank art, AssetBundle (a zip archive), WWW over HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        /// <summary>
        /// The array is kept as passed in, and bytes returns that same array.
        /// </summary>
        readonly byte[] data;

        public TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes { get { return data; } }

        /// <summary>
        /// Decoding with UTF8Encoding(false) leaves a leading byte-order mark in the string as
        /// U+FEFF. The trim removes it, so text never starts with it.
        /// </summary>
        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }

        public override string ToString()
        {
            return text;
        }
    }

    public class Texture : Object
    {
        /// <summary>
        /// Textures made without a size report 64 by 64.
        /// </summary>
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Private, yet Resources.Blank can still use it, because Activator.CreateInstance there is
        /// asked for non-public constructors too.
        /// </summary>
        Texture2D() : this(64, 64)
        {
        }

        public bool LoadImage(byte[] data)
        {
            // Data that is null, shorter than 24 bytes, or whose second byte is not 'P' returns
            // false and leaves the size unchanged.
            if (data == null || data.Length < 24 || data[1] != 'P')
            {
                return false;
            }
            // Each size is four bytes read big-endian. Bytes 0,0,1,0 give 256 and bytes 0,0,0,64
            // give 64.
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The sprite takes the texture's name; the pivot is not kept.
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Every clip reports a length of one second.
        /// </summary>
        public float length { get { return 1f; } }
    }

    public sealed class Font : Object
    {
    }

    public static class Resources
    {
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            // An untyped Load asks for a GameObject. With a matching file it gets a TextAsset;
            // otherwise it gets a prefab from Engine.Prefab.
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            // The cast gives null whenever the object returned is not a T.
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            // Path "Configs/levels" looks in Resources/Configs for any file named "levels" with
            // some extension and takes the first one found.
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // A file is returned only as a TextAsset named after the last path segment, and only
            // when a TextAsset, Object or GameObject is asked for.
            if (file != null && (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)))
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            // A missing text asset is null; any other missing type gets a blank object below.
            if (systemTypeInstance == typeof(TextAsset))
            {
                return null;
            }
            // A request for Object is treated as one for GameObject.
            return Blank(systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance, path);
        }

        internal static Object Blank(Type type, string path)
        {
            if (type == typeof(GameObject))
            {
                return Engine.Prefab(path);
            }
            // The true argument allows non-public parameterless constructors, such as Texture2D's.
            // The blank is named after the last path segment.
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            return o;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// Entries keep archive order and full paths, and names may repeat; lookups by name return
        /// the first match.
        /// </summary>
        readonly List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();
        static readonly string[] textExtensions = { ".xml", ".txt", ".bytes", ".json" };

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            AssetBundle bundle = new AssetBundle();
            // The whole archive is read into memory up front, so the zip can be disposed before
            // the bundle is used.
            using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = entry.Open())
                    {
                        s.CopyTo(ms);
                    }
                    bundle.entries.Add(new KeyValuePair<string, byte[]>(entry.FullName, ms.ToArray()));
                }
            }
            return bundle;
        }

        Object Asset(KeyValuePair<string, byte[]> entry, Type type)
        {
            // The extension is lowercased, so ".XML" is also text.
            string ext = Path.GetExtension(entry.Key).ToLowerInvariant();
            string assetName = Path.GetFileNameWithoutExtension(entry.Key);
            if (textExtensions.Contains(ext))
            {
                return new TextAsset(entry.Value) { name = assetName };
            }
            // With no type asked for, the extension chooses: ".prefab" gives a GameObject,
            // ".sprite" a Sprite, and anything else a Texture2D. "ui/button.png" becomes a
            // Texture2D named "button".
            type = type ?? (ext == ".prefab" ? typeof(GameObject) : ext == ".sprite" ? typeof(Sprite) : typeof(Texture2D));
            if (type == typeof(GameObject))
            {
                // The prefab path is this bundle's own name joined to the asset name.
                return Engine.Prefab(name + "/" + assetName);
            }
            return Resources.Blank(type, assetName);
        }

        /// <summary>
        /// The main asset is the first entry in the archive, or null for an empty one.
        /// </summary>
        public Object mainAsset { get { return entries.Count == 0 ? null : Asset(entries[0], null); } }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, null);
        }

        public Object LoadAsset(string name, Type type)
        {
            // The name is compared without directory or extension, case-sensitively. When nothing
            // matches, the default pair has a null Key, and LoadAsset returns null.
            var entry = entries.FirstOrDefault(e => Path.GetFileNameWithoutExtension(e.Key) == name);
            return entry.Key == null ? null : Asset(entry, type);
        }

        public Object[] LoadAllAssets()
        {
            return entries.Select(e => Asset(e, null)).ToArray();
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            // The asset is loaded before the request object exists, so it is ready at once.
            return new AssetBundleRequest { asset = LoadAsset(name, type) };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public sealed class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            // Names and values are escaped and joined with '&': AddField("a","x y") then
            // AddField("b",2) gives "a=x%20y&b=2". A null value becomes empty.
            body.Append(body.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        /// <summary>
        /// The text is encoded again on every read.
        /// </summary>
        public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
    }

    /// <summary>WWW: the request runs at once; GAME_SERVER replaces scheme, host and port of every http(s) URL.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// One client serves all requests; a request that gets no answer within 10 seconds fails
        /// with an error.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public bool isDone { get { return true; } }
        /// <summary>
        /// The request has finished when the constructor returns, so a coroutine yielding on it
        /// resumes at once.
        /// </summary>
        public override bool keepWaiting { get { return false; } }

        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        /// <summary>
        /// The archive is parsed again on each access and is null after any error.
        /// </summary>
        public AssetBundle assetBundle { get { return error == null ? AssetBundle.LoadFromMemory(bytes) : null; } }

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            try
            {
                if (!url.StartsWith("http"))
                {
                    bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
                    return;
                }
                // Any non-null postData makes a POST, even an empty array.
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    // Posted data is always labelled as a URL-encoded form, whatever the caller's
                    // headers say.
                    request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                foreach (var header in headers ?? new Dictionary<string, string>())
                {
                    // Content-Length is not copied; the request's length comes from the
                    // ByteArrayContent.
                    if (header.Key != "Content-Length")
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                // The calling thread blocks until the response arrives or the client's time-out
                // ends it.
                HttpResponseMessage response = client.SendAsync(request).GetAwaiter().GetResult();
                // The body is kept even for an error status, so text shows what the server sent
                // with the error.
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    // For example "404 Not Found".
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                // Any failure, a time-out or a missing file included, ends here with bytes left as
                // they were, so text is "" if nothing was read.
                error = e.Message;
            }
        }

        internal static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                return url;
            }
            Uri uri = new Uri(url);
            // Only the path and query of the original URL are kept: "/v1/stats?a=1" is appended to
            // GAME_SERVER, with one trailing slash removed from it.
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is not used; there is no cache, so every call downloads again.
            return new WWW(url);
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            // The result of LoadImage is dropped, and bytes it rejects leave the texture's size
            // unchanged.
            texture.LoadImage(bytes);
        }

        public void Dispose()
        {
        }
    }
}
