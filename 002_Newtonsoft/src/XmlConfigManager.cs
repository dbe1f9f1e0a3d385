/*
 * Loads the game's configuration at startup and keeps it in one scene-surviving instance reached
 * through Init. Load picks a persisted group of 1 or 2, which selects the bundled config file. It
 * reads the main config and bundle list from the encrypted prefs cache, or else from encrypted
 * resources, and starts downloads that may replace both and refresh the cache. It then seeds
 * first-run currency, pads per-bundle save data and loads every listed bundle; each callback
 * parses that bundle's Setting asset, picks the current cloth, cushion and portrait graphics, and
 * advances progress until the last one ends loading. XmlHelper reads and writes XML files in
 * persistent storage, filling a missing file from Resources.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.IO;

public class XmlConfigManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances destroy their own object in Awake. Other
    /// code, including the static GetABVersion, reaches the loaded settings through it.
    /// </summary>
    public static XmlConfigManager Init;

    private const string ConfigCache = "Config";
    private const string ConfigCacheVersion = "CacheVersion";
    private const string ABSettingCache = "ABSettingConfig";
    private const string ABSettingVersion = "ABSettingCacheVersion";

    /// <summary>
    /// These two are filled during Load and may be replaced when a download finishes. The five
    /// settings below stay null until their bundle's callback runs.
    /// </summary>
    public XmlConfig _XmlConfig { get; private set; }
    public AssetBundleSetting _AssetBundleSetting { get; private set; }
    public Cue _CueSetting { get; private set; }
    public StoreItemList _ClothSetting { get; private set; }
    public StoreItemList _CushionSetting { get; private set; }
    public LevelSetting _LevelSetting { get; private set; }
    public PortraitConfig _PortraitSetting { get; private set; }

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

    void Start()
    {
        Global.splashState = SplashState.Config;
        Load();
    }

    /// <summary>
    /// Counts finished bundle callbacks. Load never resets it, so a second call would keep counting
    /// from the earlier total.
    /// </summary>
    private int assetLoadCounter = 0;
    public void Load()
    {
        LoadGroup();

        // The group number picks the bundled file, e.g. group 2 reads DataConfig/config2.
        string localPath = "DataConfig/config" + Group.ToString();
        _XmlConfig = ParseCacheConfig<XmlConfig>(ConfigCache, localPath, ConfigCacheVersion);

        localPath = "DataConfig/assetBundleSetting";
        _AssetBundleSetting = ParseCacheConfig<AssetBundleSetting>(ABSettingCache, localPath, ABSettingVersion);

        //load www config
        string wwwPath = "http://www.config-server.example/8ball/config_" + 100 + "_" + Group.ToString() + ".bytes";
        // StartCoroutine runs each download only until its first yield, so neither field changes
        // before Load returns. The rest of this call uses the cached or bundled configs;
        // downloaded text lands in the fields later and reaches later launches through the cache.
        StartCoroutine(LoadWWWConfig<XmlConfig>(wwwPath, ConfigCacheVersion, ConfigCache));
        wwwPath = "http://www.config-server.example/8ball/assetBundleSetting.bytes";
        StartCoroutine(LoadWWWConfig<AssetBundleSetting>(wwwPath, ABSettingVersion, ABSettingCache));

        Global.LoadingProgress = 0.08f;

        // Runs once per save: the first launch takes starting gold and diamonds from the config,
        // and the Init flag stops later launches from resetting them.
        if (!GameDataManager.GameData.Init)
        {
            GameDataManager.GameData.Init = true;
            GameDataManager.GameData.Gold = _XmlConfig.Common.SetUpGoldCount;
            GameDataManager.GameData.Diamond = _XmlConfig.Common.SetUpDiamondCount;
        }

        // Keeps one version slot per listed bundle by appending 0 for each new one, e.g. 3 saved
        // and 5 listed adds two zeros. The list is never shortened here.
        while (GameDataManager.GameData.AssetBundleVersion.Count < _AssetBundleSetting.abList.Count)
        {
            GameDataManager.GameData.AssetBundleVersion.Add(0);
        }

        Global.splashState = SplashState.AssetBundle;
        // Counted against this list: a downloaded one may replace _AssetBundleSetting before the callbacks end.
        int abCount = _AssetBundleSetting.abList.Count;
        for (int i = 0; i < _AssetBundleSetting.abList.Count; i++)
		{
            // The bundle name is passed as the last argument and comes back as args, which tells
            // each callback whose assets it received.
            ABManager.Init.LoadAllAsset(_AssetBundleSetting.abList[i].name, delegate(UnityEngine.Object[] assets, object args)
            {
                if (assets != null)
                {
                    for (int j = 0; j < assets.Length; j++)
                    {
                        // Only the first asset named Setting is parsed; the break after the switch
                        // ends the search. Bundle names the switch doesn't list are ignored.
                        if (assets[j].name == "Setting")
                        {
                            switch (args.ToString())
                            {
                                case "cueprefab":
                                    SerializeHelper<Cue> helper = new SerializeHelper<Cue>();
                                    _CueSetting = helper.DeserializeObjectToString(assets[j].ToString());
                                    // Pads saved cue data to one entry per configured cue, with id
                                    // equal to its position. For example, 2 saved and 4 configured
                                    // adds ids 2 and 3, unowned and at zero durability.
                                    while (GameDataManager.GameData.Cue.Count < Init._CueSetting.cueItem.Count)
                                    {
                                        GameDataManager.GameData.Cue.Add(new CueData { id = GameDataManager.GameData.Cue.Count, Durability = 0, Purchased = false});
                                    }
                                    break;
                                case "level":
                                    SerializeHelper<LevelSetting> level_helper = new SerializeHelper<LevelSetting>();
                                    _LevelSetting = level_helper.DeserializeObjectToString(assets[j].ToString());
                                    break;
                                case "sprite_cushion":
                                    SerializeHelper<StoreItemList> cushion_helper = new SerializeHelper<StoreItemList>();
                                    _CushionSetting = cushion_helper.DeserializeObjectToString(assets[j].ToString());
                                    break;
                                case "sprite_cloth":
                                    SerializeHelper<StoreItemList> cloth_helper = new SerializeHelper<StoreItemList>();
                                    _ClothSetting = cloth_helper.DeserializeObjectToString(assets[j].ToString());
                                    break;
                                case "portrait":
                                    SerializeHelper<PortraitConfig> portrait_helper = new SerializeHelper<PortraitConfig>();
                                    _PortraitSetting = portrait_helper.DeserializeObjectToString(assets[j].ToString());
                                    break;
                            }
                            break;
                        }
                    }
                    // Reads the _ClothSetting just parsed from this bundle and indexes it by the
                    // saved current cloth. If several assets share the texture name, the last one
                    // wins.
                    if (args.ToString() == "sprite_cloth")
                    {
                        for (int m = 0; m < assets.Length; m++)
                        {
                            if (assets[m].name == _ClothSetting.Item[GameDataManager.GameData.currentCloth].texture)
                            {
                                Global.clothTexture = assets[m] as Texture2D;
                            }
                        }
                    }
                    if (args.ToString() == "portrait")
                    {
                        // A cached social avatar takes precedence over the built-in portraits.
                        Texture2D cachedAvatar = Social.Init.GetCachedAvatar(Social.Provider.Facebook, GameDataManager.GameData.UId);
                        if (cachedAvatar != null)
                        {
                            Global.portrait = Sprite.Create(cachedAvatar, new Rect(0, 0, cachedAvatar.width, cachedAvatar.height), new Vector2(0.5f, 0.5f));
                        }
                        else
                        {
                            for (int k = 0; k < assets.Length; k++)
                            {
                                // Built-in portraits are named by the saved index plus one, e.g.
                                // Portrait 0 matches asset "1". A texture becomes a full-size
                                // sprite with a centered pivot, a sprite is used as it is, and
                                // other types are skipped.
                                if (assets[k].name == (GameDataManager.GameData.Portrait + 1).ToString())
                                {
                                    if (assets[k].GetType() == typeof(Texture2D))
                                    {
                                        Texture2D tempTexture = assets[k] as Texture2D;
                                        Global.portrait = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f));
                                    }
                                    else if (assets[k].GetType() == typeof(Sprite))
                                    {
                                        Global.portrait = assets[k] as Sprite;
                                    }
                                }
                            }
                        }
                    }
                    // Only a cushion with a non-empty model name updates the frame texture and
                    // model; otherwise both globals keep their previous values.
                    if (args.ToString() == "sprite_cushion" && !string.IsNullOrEmpty(_CushionSetting.Item[GameDataManager.GameData.currentCushion].model))
                    {
                        for (int n = 0; n < assets.Length; n++)
                        {
                            if (assets[n].name == _CushionSetting.Item[GameDataManager.GameData.currentCushion].texture)
                            {
                                Global.frameTexture = assets[n] as Texture2D;
                            }
                            if (assets[n].name == _CushionSetting.Item[GameDataManager.GameData.currentCushion].model)
                            {
                                Global.frame = assets[n] as GameObject;
                            }
                        }
                    }
                }
                // Counts even when assets is null, so a bundle that failed still lets loading
                // finish. Progress runs from 0.10 to 1.00 across the bundles, e.g. 2 of 4 done
                // gives 0.10 + 0.5 × 0.90 = 0.55.
                assetLoadCounter++;
                Global.LoadingProgress = 0.10f + (float)assetLoadCounter / abCount * 0.90f;
                if (assetLoadCounter == abCount)
                {
                    // Reached only by the callback that brings the count to the bundle total; with
                    // an empty bundle list no callback runs and the loading flag stays as it was.
                    Global.LoadingProgress = 1.00f;
                    Global.Loading = false;
                    ABManager.LoadCache = true;
                }
            }, _AssetBundleSetting.abList[i].name);
		}
    }

    /// <summary>
    /// Leaves version and index unchanged when no bundle has this name, so callers must set defaults first.
    /// </summary>
    public static void GetABVersion(string abname, ref int version, ref int index)
    {
        // Linear search in which the first matching name wins. It needs Init set and Load already
        // run.
        for (int i = 0; i < Init._AssetBundleSetting.abList.Count; i++)
		{
            if (Init._AssetBundleSetting.abList[i].name == abname)
            {
                version = Init._AssetBundleSetting.abList[i].version;
                index = i;
                break;
            }
		}
    }

    public int Group { get; private set; }
    private void SaveGroup()
    {
        CryptoPrefs.SetString("Group", Group.ToString());
        CryptoPrefs.Save();
    }
    private void RandomGroup()
    {
        // Random.Range with ints excludes 10000, so 5000 of the 10000 values give group 1 and the
        // rest give group 2, an even split.
        Group = (Random.Range(0, 10000) < 5000) ? 1 : 2;
        SaveGroup(); 
    }
    private void LoadGroup()
    {
        // A stored value that fails to parse, or is not 1 or 2, is replaced by a new random group
        // and saved. A valid stored value is kept without saving again.
        if (CryptoPrefs.HasKey("Group"))
        {
            try
            {
                string groupStr = CryptoPrefs.GetString("Group", string.Empty);
                Group = int.Parse(groupStr);
                if (Group != 1 && Group != 2)
                {
                    RandomGroup();
                }
            }
            catch
            {
                RandomGroup();
            }
        }
        else
        {
            RandomGroup();
        }
    }

    #region loadxml
    /// <summary> 
    /// 加载配置文件
    /// </summary> 
    /// <param name="path">地址</param> 
    private IEnumerator LoadWWWConfig<T>(string path, string cacheVersion, string cache)
    {
        // Any download, decrypt or parse failure leaves the fields and cache untouched; the catch
        // swallows parse errors on purpose and unloads the bundle.
        WWW bundle = new WWW(path);
        yield return bundle;

        if (bundle.error == null)
        {
            if (bundle.bytes != null)
            {
                byte[] bytesDecrypt = null;
                try
                {
                    // Uses the same decryption as ParseLocalConfig. A failure leaves bytesDecrypt
                    // null, which skips parsing.
                    bytesDecrypt = GameDataManager.Decrypt(bundle.bytes, "BilliardsCfgKey1");
                }
                catch
                {
                    Debug.LogError("在线配置解密错误");
                }
                if (bytesDecrypt != null)
                {
                    AssetBundle xmlbundle = null;
                    try
                    {
                        xmlbundle = AssetBundle.LoadFromMemory(bytesDecrypt);
                        TextAsset ta = xmlbundle.mainAsset as TextAsset;
                        SerializeHelper<T> config = new SerializeHelper<T>();
                        // Only XmlConfig and AssetBundleSetting update a field; for any other T
                        // the text is still cached.
                        if (typeof(T) == typeof(XmlConfig))
                        {
                            _XmlConfig = config.DeserializeObjectToString(ta.text) as XmlConfig;
                        }
                        else if (typeof(T) == typeof(AssetBundleSetting))
                        {
                            _AssetBundleSetting = config.DeserializeObjectToString(ta.text) as AssetBundleSetting;
                        }
                        // Reached only after parsing succeeds, so a bad download never overwrites
                        // the last good cached text.
                        SaveCache(ta.text, cacheVersion, cache);
                        // Unload(true) also frees the text asset, whose text has already been
                        // parsed and cached.
                        xmlbundle.Unload(true);
                    }
                    catch
                    {
                        if (xmlbundle != null)
                        {
                            xmlbundle.Unload(true);
                        }
                    }
                }
            }
        }
        bundle.Dispose();
    }

    private void SaveCache(string xml, string cacheVersion, string cache)
    {
        CryptoPrefs.SetString(cache, xml);
        // Writes the same version constant that ParseCacheConfig accepts, which marks the cached
        // text as usable.
        CryptoPrefs.SetInt(cacheVersion, 100);
        CryptoPrefs.Save();
    }
    public T ParseCacheConfig<T>(string cache, string localpath, string cacheVersion)
    {
        // Both keys must exist. A different version or any parse exception falls back to the
        // bundled resource, and exceptions from that fallback are not caught here.
        if (CryptoPrefs.HasKey(cache) && CryptoPrefs.HasKey(cacheVersion))
        {
            try
            {
                string config_xml = CryptoPrefs.GetString(cache, string.Empty);
                int config_version = CryptoPrefs.GetInt(cacheVersion, 0);
                if (config_version == 100)
                {
                    SerializeHelper<T> config = new SerializeHelper<T>();
                    return config.DeserializeObjectToString(config_xml);
                }
                else
                {
                    return ParseLocalConfig<T>(localpath);
                }
            }
            catch
            {
                return ParseLocalConfig<T>(localpath);
            }
        }
        else
        {
            return ParseLocalConfig<T>(localpath);
        }
    }

    public void loadLevelCount()
    {
    }

    public T ParseLocalConfig<T>(string path)
    {
        // The resource is decrypted, opened as an in-memory asset bundle and its main text asset
        // deserialized. The bundle is unloaded only after the object is built.
        TextAsset ta = Resources.Load(path) as TextAsset;
        byte[] bytesDecrypt = GameDataManager.Decrypt(ta.bytes, "BilliardsCfgKey1");
        AssetBundle xmlbundle = AssetBundle.LoadFromMemory(bytesDecrypt);
        TextAsset ta2 = xmlbundle.mainAsset as TextAsset;
        SerializeHelper<T> config = new SerializeHelper<T>();
        T result = config.DeserializeObjectToString(ta2.text);
        xmlbundle.Unload(true);
        return result;
    }

    #endregion
}

public class XmlHelper<T>
{
    public static readonly string basePath = Application.persistentDataPath;    //获取当前Web数据资料存放的文件夹 

    #region 序列化与反序列化
    /// <summary>
    ///序列化对象
    /// </summary>
    /// <param name="pObject">泛型对象</param>
    /// <param name="pXmlizedFile">目标文件全路径</param>
    public void SerializeObject(T pObject, string pXmlizedFile)
    {
        XmlSerializer _xmlSerializer = new XmlSerializer(typeof(T));
        // FileMode.Create replaces any existing file at that path.
        FileStream fileStream = new FileStream(pXmlizedFile, FileMode.Create);
        _xmlSerializer.Serialize(fileStream, pObject);
        fileStream.Close();
    }

    /// <summary>
    /// 反序列泛型对象
    /// </summary>
    /// <param name="pXmlizedFile">目标文件全路径</param>
    public T DeserializeObject(string pXmlizedFile)
    {
        XmlSerializer _xmlSerializer = new XmlSerializer(typeof(T));
        using (FileStream fileStream = new FileStream(pXmlizedFile, FileMode.Open))
        {
            T _returnObject = (T)_xmlSerializer.Deserialize(fileStream);
            fileStream.Close();
            return _returnObject;
        }
    }
    #endregion

    /// <summary>
    /// 以指定文件名读取对象泛型
    /// </summary>
    /// <param name="_fileNameEx"></param>
    /// <returns></returns>
    public T ReadData(string _fileNameEx)
    {
        // The file name must contain a dot; without one, LastIndexOf gives -1 below and Substring
        // throws.
        string path = XmlHelper<T>.basePath + "//" + _fileNameEx;
        FileInfo file = new FileInfo(path);
        T _returnObject = default(T);
        //如果y配置文件存在
        if (file.Exists)
        {
            _returnObject = this.DeserializeObject(path);
        }
        else//不存在
        {
            // For example, ads.xml becomes ads, which is loaded from Resources as AD/ads, written
            // to the persistent path as UTF-8 text and then read back through DeserializeObject
            // like an existing file.
            string filename = _fileNameEx.Substring(0, _fileNameEx.LastIndexOf("."));    

            //这个文件的配置文件放在Resources目录下
            Object resource = Resources.Load<Object>("AD/" + filename);
            //将读取到的文件储存到指定路径   
            FileStream stream = File.OpenWrite(path);
            try
            {
                byte[] date = new System.Text.UTF8Encoding(true).GetBytes(resource.ToString());
                stream.Write(date, 0, date.Length);
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
            _returnObject = this.DeserializeObject(path);
        }
        return _returnObject;
    }    
} 
