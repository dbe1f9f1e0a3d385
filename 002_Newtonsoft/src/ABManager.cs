using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// AssetBundle管理
/// </summary>
public class ABManager : MonoBehaviour
{

    public static ABManager Init = null;

    /// <summary>
    /// The first instance becomes Init and survives scene loads; any later copy destroys its own
    /// GameObject, so Init keeps pointing at the first one.
    /// </summary>
    void Awake()
    {
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Static and shared by every load: once any fetch fails it turns true, and from then on remote
    /// loads ask for the version stored in GameData.AssetBundleVersion instead of the configured
    /// one.
    /// </summary>
    public static bool LoadCache = false;//使用本地缓存？
    public string BundleURL;
    public string AssetName;

    public int version;

    /// <summary>
    /// Keyed by the bundle name followed directly by the asset name, so asset "icon" from bundle
    /// "ui" is stored under "uiicon"; it keeps a reference to every asset LoadWWW has finished
    /// until UnrefAsset removes it.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> dicAsset = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Names of bundles that a LoadWWW coroutine currently has open; a second request for the same
    /// name waits a frame at a time until the first one removes it.
    /// </summary>
    private List<string> dicLoadingReq = new List<string>();




    /// <summary>
    /// 获取资源
    /// </summary>
    public UnityEngine.Object GetResource(string name)
    {
        UnityEngine.Object res = null;
        // An absent key is logged and answered with null, so callers must treat null as "not
        // cached".
        if (!dicAsset.TryGetValue(name, out res))
        {
            Debug.Log("<GetResource Failed> Res not exist, res.Name = " + name);
        }
        return res;
    }
    /// <summary>
    /// 注销资源
    /// </summary>
    public void UnrefAsset(string name)
    {
        // Only drops the dictionary reference; removing a name that is not present does nothing.
        dicAsset.Remove(name);
    }
    /// <summary>
    /// 获取头像
    /// </summary>
    public void GetPortrait(string abName, int pid, Action<Sprite> LoadComple)
    {
        // The asset name is pid plus one, so pid 0 loads the asset named "1" from the bundle.
        LoadAsset(abName, (pid + 1).ToString(), typeof(Sprite),
            (asset, args) =>
            {
                Sprite sp = null;
                // Only an exact Sprite type passes; a Texture2D, any other asset or a failed load
                // reaches the callback as null.
                if (asset != null && asset.GetType() == typeof(Sprite))
                {
                    sp = asset as Sprite;
                }
                if (LoadComple != null)
                {
                    LoadComple(sp);
                }
            }, null);
    }

    /// <summary>
    /// 加载AssetBundle所有资源
    /// </summary>
    public void LoadAllAsset(string abName, Action<UnityEngine.Object[], object> LoadComple, object args = null)
    {
        int v = 0;
        int slot = 0;
        // GetABVersion fills v with the configured version and slot with its index in
        // GameData.AssetBundleVersion. v <= 0 means load from StreamingAssets instead of the
        // server.
        XmlConfigManager.GetABVersion(abName, ref v, ref slot);

        string url = Application.streamingAssetsPath + "/";
        string wwwUrl = "https://cdn.example/8ball/Asset/";
        if (v <= 0)
        {
            wwwUrl = url;
            Debug.Log("加载资源[本地]：" + wwwUrl + abName + "版本：" + v.ToString());
        }
        else
        {
            // After any earlier failure, a remote load asks for the version last recorded for this
            // slot instead of the configured one.
            if (LoadCache)
            {
                v = GameDataManager.GameData.AssetBundleVersion[slot];
                Debug.Log("加载资源[缓存]：" + wwwUrl + abName + "版本：" + v.ToString());
            }
            else
            {
                Debug.Log("加载资源[自动]：" + wwwUrl + abName + "版本：" + v.ToString());
            }
        }
        // url is always the StreamingAssets base, so the coroutine can tell whether a failing
        // source was the remote one.
        StartCoroutine(LoadAllWWW(url, wwwUrl, abName, LoadComple, v, slot, args));
    }

    private IEnumerator LoadAllWWW(string url, string wwwUrl, string abName, Action<UnityEngine.Object[], object> LoadComple, int v, int slot, object args = null)
    {
        // With a URL and version already cached, LoadFromCacheOrDownload returns the cached copy;
        // a different version makes it fetch again.
        WWW www = WWW.LoadFromCacheOrDownload(wwwUrl + abName, v);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("加载资源失败：" + wwwUrl + abName + "版本：" + v.ToString());
            // Sets LoadCache for every later load, not only this bundle.
            LoadCache = true;
            // A remote failure retries: if the failing version is 0 or less, or already equals the
            // stored one, the bundle is fetched from StreamingAssets with the same version;
            // otherwise the remote fetch repeats with the stored version. For example, configured
            // 5 and stored 3: remote 5 fails, remote 3 is tried, and if that fails too,
            // StreamingAssets with 3.
            if (wwwUrl != url)
            {
                if (v <= 0 || GameDataManager.GameData.AssetBundleVersion[slot] == v)
                {
                    StartCoroutine(LoadAllWWW(url, url, abName, LoadComple, v, slot, args));
                }
                else
                {
                    StartCoroutine(LoadAllWWW(url, wwwUrl, abName, LoadComple, GameDataManager.GameData.AssetBundleVersion[slot], slot, args));
                }
            }
            // The callback gets null only when no retry was started; otherwise the retry answers it.
            else if (LoadComple != null)
            {
                LoadComple(null, args);
            }
        }
        else
        {
            Debug.Log("加载资源成功：" + wwwUrl + abName + "版本：" + v.ToString());
            AssetBundle ab = www.assetBundle;

            // Records the version that loaded, so later cached loads and retries use it; slot must
            // lie inside the list, which ResetGameData pads to the bundle count.
            GameDataManager.GameData.AssetBundleVersion[slot] = v;

            // The bundle is null when it is already loaded elsewhere; the callback then gets null.
            if (LoadComple != null)
            {
                LoadComple(ab != null ? ab.LoadAllAssets() : null, args);
            }
            if (ab != null)
            {
                // Unload(false) frees the bundle but keeps the assets already handed to the
                // callback alive.
                ab.Unload(false);
            }
        }
        www.Dispose();
    }

    public void LoadAsset(string abName, string name, Type type, Action<UnityEngine.Object, object> LoadComple, object args = null)
    {
        // A cached asset is answered at once, before this method returns, and no coroutine is
        // started.
        if (dicAsset.ContainsKey(abName + name))
        {
            if (LoadComple != null)
            {
                LoadComple(GetResource(abName + name), args);
            }
            return;
        }
        int v = 0;
        int slot = 0;
        XmlConfigManager.GetABVersion(abName, ref v, ref slot);

        string url = Application.streamingAssetsPath + "/";
        string wwwUrl = "https://cdn.example/8ball/Asset/";
        if (v <= 0)
        {
            wwwUrl = url;
            Debug.Log("加载资源[本地]：" + wwwUrl + abName + "版本：" + v.ToString());
        }
        else
        {
            if (LoadCache)
            {
                v = GameDataManager.GameData.AssetBundleVersion[slot];
                Debug.Log("加载资源[缓存]：" + wwwUrl + abName + "版本：" + v.ToString());
            }
            else
            {
                Debug.Log("加载资源[自动]：" + wwwUrl + abName + "版本：" + v.ToString());
            }
        }

        StartCoroutine(LoadWWW(url, wwwUrl, abName, name, type, LoadComple, v, slot, args));
    }

    private IEnumerator LoadWWW(string url, string wwwUrl, string abName, string name, Type type, Action<UnityEngine.Object, object> LoadComple, int v, int slot, object args = null)
    {
        // Waits for any other LoadWWW that has this bundle open, because Unity does not load the
        // same bundle twice at the same time.
        while (dicLoadingReq.Contains(abName))
        {
            yield return null;
        }
        WWW www = WWW.LoadFromCacheOrDownload(wwwUrl + abName, v);
        dicLoadingReq.Add(abName);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("加载资源失败：" + wwwUrl + abName + "版本：" + v.ToString());
            LoadCache = true;
            // The name leaves the loading list before the retry starts, so the retry's own wait
            // loop does not block on this request.
            dicLoadingReq.Remove(abName);
            if (wwwUrl != url)
            {
                if (v <= 0 || GameDataManager.GameData.AssetBundleVersion[slot] == v)
                {
                    StartCoroutine(LoadWWW(url, url, abName, name, type, LoadComple, v, slot, args));
                }
                else
                {
                    StartCoroutine(LoadWWW(url, wwwUrl, abName, name, type, LoadComple, GameDataManager.GameData.AssetBundleVersion[slot], slot, args));
                }
            }
            else if (LoadComple != null)
            {
                LoadComple(null, args);
            }
        }
        else
        {
            Debug.Log("加载资源成功：" + wwwUrl + abName + "版本：" + v.ToString());
            AssetBundle ab = www.assetBundle;
            // Null when the bundle is already loaded elsewhere: the name leaves the loading list and
            // the callback gets null, as on a failure.
            if (ab == null)
            {
                dicLoadingReq.Remove(abName);
                if (LoadComple != null)
                {
                    LoadComple(null, args);
                }
                www.Dispose();
                yield break;
            }
            // The version is recorded only after the bundle opened and before the asset itself
            // loads.
            GameDataManager.GameData.AssetBundleVersion[slot] = v;
            // The asset is found by name and type; a missing name completes with req.asset null.
            AssetBundleRequest req = ab.LoadAssetAsync(name, type);
            while (!req.isDone)
            {
                yield return null;
            }
            // Stored even when null, so a later LoadAsset for the same key is answered with null
            // from the cache without loading again.
            dicAsset[abName + name] = req.asset;
            if (LoadComple != null)
            {
                LoadComple(req.asset, args);
            }
            // The bundle leaves the loading list only after the callback runs, so a waiting
            // request starts after it.
            dicLoadingReq.Remove(abName);
            ab.Unload(false);
        }
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Loads the bundle named by the inspector fields BundleURL and version, then instantiates one
    /// asset: the bundle's main asset when AssetName is empty, otherwise the asset with that name;
    /// on a network error it logs and instantiates nothing.
    /// </summary>
    IEnumerator DownloadAndCache()
    {
        while (!Caching.ready)   // Wait for the cache system to be ready  
            yield return null;   // 等待缓存系统初始化。

        using (WWW www = WWW.LoadFromCacheOrDownload(BundleURL, version))
        {
            // 等待下载完成。  
            yield return www;
            if (www.error != null)    
            {
                Debug.LogWarning("网络异常");
                yield break;
            }
            AssetBundle bundle = www.assetBundle;
            // 加载AssetBundle。  
            if (AssetName == string.Empty)
                Instantiate(bundle.mainAsset);
            else
                Instantiate(bundle.LoadAsset(AssetName));

            bundle.Unload(false);
        }     
    }
}
