/*
 * Queues analytics reports as encoded form bodies in a persisted list and uploads them on a retry
 * schedule, while a second family of reports (Login2, UserInfo2, Pay2, CoinItem2) is sent once
 * without queuing. One instance survives scene loads, and on wake it restores the saved queue from
 * CryptoPrefs only if it was saved under the same device identifier. Working starts the upload
 * loop and sends the login reports and pending coin totals. AddData, Affirm and the upload loop
 * each rewrite the saved queue through SaveData, which also stores the per-reason coin totals
 * gathered by CoinDelayReport.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using UnityEngine;

public class ReportManager : MonoBehaviour
{
    public const bool AutoCommit = true;

    string fileName = "PostData";

    /// <summary>
    /// Holds the surviving instance. Awake sets it on the first instance, and any later instance
    /// destroys its own GameObject.
    /// </summary>
    public static ReportManager Init;

    public ReportDataList PostData { get; set; }

    /// <summary>
    /// Running coin total per reason, positive for gains and negative for losses. It is persisted
    /// as a string inside PostData.CoinRecord and emptied by UploadCoinRecord.
    /// </summary>
    Dictionary<string, int> CoinRecord = new Dictionary<string, int>();

    SerializeHelper<ReportDataList> serializer = new SerializeHelper<ReportDataList>();

    void Awake()
    {
        if (Init == null)
        {
            //Load Data
            PostData = new ReportDataList();
            // MyKey is set before LoadData so that LoadData can reject a saved queue whose key
            // differs from this device's identifier.
            PostData.MyKey = SystemInfo.deviceUniqueIdentifier;
			LoadData();

            DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Lets the body of Working run only once per instance, because nothing sets this back to
    /// false.
    /// </summary>
    private bool working;

    public void Working()
    {
		if (working == false)
		{
			working = true;
			StartCoroutine(PostUpdate());
			Login();
			// Login2 is sent when more than six hours have passed since LastLogin, which
			// Report2WWWUpload updates only after a Login upload that finishes with no error.
			if (TimeManager.Init.UtcNow() - PostData.LastLogin > TimeSpan.FromHours(6))
			{
				Login2();
			}
            UploadCoinRecord();
		}
    }

    public void Pay(string OrderId, string PayType, string goodsID, int goodsAmount, string currency, int buyAmount, int balance)
    {
        var guid = Guid.NewGuid().ToString();

        WWWForm form = new WWWForm();

        form.AddField("UserId", GameDataManager.GameData.DataID.ToString());
        form.AddField("DeviceId", SystemInfo.deviceUniqueIdentifier);
        form.AddField("OrderId", OrderId);
        // The invariant culture keeps the timestamp format independent of the device locale.
        form.AddField("Time", TimeManager.Init.UtcNow().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture.DateTimeFormat));
        form.AddField("Version", UWPUnityUtilities.PackageManager.GetAppVersion());
        form.AddField("Country", string.IsNullOrEmpty(GameDataManager.GameData.Country) ? Global.Country : GameDataManager.GameData.Country);
        form.AddField("PayType", PayType);
        form.AddField("Lang", Application.systemLanguage.ToString());
        form.AddField("GoodsId", goodsID);
        form.AddField("Num", goodsAmount);
        // Packs three values joined by colons, for example currency "gem", bought 100 and balance
        // 350 give "gem:100:350".
        form.AddField("Currency", currency + ":" + buyAmount.ToString() + ":" + balance.ToString());

        // Queued with up to five send attempts.
        AddData(form.data, guid, 5, "IAP");
    }

    public void LevelEnd(int lp, int level, int star, float step)
    {
        var guid = Guid.NewGuid().ToString();
        WWWForm form = new WWWForm();
        form.AddField("userid", GameDataManager.GameData.DataID.ToString());
        form.AddField("versionid", UWPUnityUtilities.PackageManager.GetAppVersion());
        // Combines package and level, for example lp 2 and level 15 give "215". Codes stay
        // distinct only while level is below 100.
        form.AddField("level", (lp * 100 + level).ToString());
        form.AddField("score", 0);
        // A negative star is sent as 0, and any star above 0 marks the level as won.
        form.AddField("star", Mathf.Max(0, star).ToString());
        form.AddField("step", step.ToString());
        form.AddField("useProp", "false");
        form.AddField("levelPass", star > 0 ? "win" : "lose");
        AddData(form.data, guid, 3, "levelsmall");
    }

    public void Login()
    {

        var guid = Guid.NewGuid().ToString();

        const int count = 4;
        // Each counter starts at 1, and every level with at least one star adds one to its package
        // slot. Package values 1 to 4 map to indexes 0 to 3.
        var levelSum = new int[count] {1, 1, 1, 1};
        for (int i = 0; i < GameDataManager.GameData.LevelDataList.Count; i++)
        {
            var data = GameDataManager.GameData.LevelDataList[i];
            if (data.star > 0) levelSum[data.package - 1]++;
        }

        for (int i = 0; i < count; i++)
        {
            // Caps each count at the configured level count, for example 12 passed levels plus the
            // starting 1 make 13, which becomes 12 when levelCount is 12.
            levelSum[i] = Mathf.Min(levelSum[i], XmlConfigManager.Init._LevelSetting.List[i].levelCount);
        }

        WWWForm loginForm = new WWWForm();
        loginForm.AddField("UserId", GameDataManager.GameData.DataID.ToString());
        loginForm.AddField("DeviceId", SystemInfo.deviceUniqueIdentifier);
        loginForm.AddField("LoginTime", TimeManager.Init.UtcNow().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture.DateTimeFormat));
        loginForm.AddField("Binding", (GameDataManager.GameData.state == (int) InterfaceType.Facebook).ToString());
        if (!string.IsNullOrEmpty(GameDataManager.GameData.Email))
            loginForm.AddField("Facebook", GameDataManager.GameData.Email);
        loginForm.AddField("version", Filter(UWPUnityUtilities.PackageManager.GetAppVersion()));
        loginForm.AddField("Gem", GameDataManager.GameData.Diamond.ToString());
        loginForm.AddField("Coin", GameDataManager.GameData.Gold.ToString());
        loginForm.AddField("Model", Filter(SystemInfo.deviceName));
        loginForm.AddField("Language", Filter(Application.systemLanguage.ToString()));
        loginForm.AddField("Country", Filter(string.IsNullOrEmpty(GameDataManager.GameData.Country) ? Global.Country : GameDataManager.GameData.Country));
        loginForm.AddField("OS", Filter(SystemInfo.operatingSystem));
        loginForm.AddField("Premium", GameDataManager.GameData.Premium.ToString());
        loginForm.AddField("Beginner", levelSum[0]);
        loginForm.AddField("Puzzle", levelSum[1]);
        loginForm.AddField("Racing", levelSum[2]);
        loginForm.AddField("Fancy", levelSum[3]);
        AddData(loginForm.data, guid, 2, "login");
    }

    private string Filter(string str)
    {
        // Removes every character except letters, digits, underscore, colon, parentheses, dot and
        // hyphen, so "Windows 10 (x64)" becomes "Windows10(x64)".
        return System.Text.RegularExpressions.Regex.Replace(str, "[^a-zA-Z0-9_:().-]", string.Empty);
    }

    void LoadData()
    {
        if (CryptoPrefs.HasKey(fileName))
        {
            var str = CryptoPrefs.GetString(fileName, string.Empty);

            // SaveData stores the serialized text without its first two characters, and a single
            // "<" is put back here before deserializing.
            str = "<" + str;
            ReportDataList data = serializer.DeserializeObjectToString(str);
            // On a key mismatch the fresh, empty PostData and the empty CoinRecord from field
            // initialization are kept.
            if (data.MyKey == PostData.MyKey)
            {
                PostData = data;
                if (!string.IsNullOrEmpty(PostData.CoinRecord))
                {
                    CoinRecord = Extensions.ToDictionary(PostData.CoinRecord);
                }
                else
                {
                    CoinRecord = new Dictionary<string, int>();
                }
            }
        }
        else if (PostData != null)
        {
            // With no saved entry yet, the empty queue is written so that a record exists on the
            // next launch.
            SaveData();
        }
    }

    public void SaveData()
    {
        // Coin totals are folded into PostData before serializing so that they persist together
        // with the queue.
        PostData.CoinRecord = CoinRecord.ToFormatString();
        string str = serializer.SerializeObjectToString(PostData);
        str = str.Substring(2, str.Length - 2);
        CryptoPrefs.SetString(fileName, str);
        CryptoPrefs.Save();
    }

	public void AddData(byte[] form, string guid, int retry, string table)
    {
        // A null or empty body is dropped without being queued or saved.
        if (form == null || form.Length == 0) return;
        if (PostData == null) PostData = new ReportDataList();
        var data = new ReportData();
        data.form = form;
        data.guid = guid;
        // Starting at zero attempts with PostTime set to now makes the entry due on the next
        // PostUpdate pass after that moment.
        data.retryCount = 0;
        data.retryMaxCount = retry;
        data.PostTime = TimeManager.Init.Now();

        data.table = table;

        // Only a table named exactly "Login" skips clearing the key. The callers in this class
        // pass "login", "IAP" and "levelsmall", so each of their entries gets a null key.
        switch (table)
        {
            case "Login":
                break;
            default:
                data.key = null;
                break;
        }

        PostData.List.Add(data);
        SaveData();
    }

    /// <summary>
    /// Removes every entry whose guid matches, and i-- keeps the loop on the element that slid into
    /// the removed slot. It runs after every upload, receiving a null guid on failure, and always
    /// saves afterwards.
    /// </summary>
    void Affirm(bool succ, string guid)
    {
        if (PostData.List != null)
            for (int i = 0; i < PostData.List.Count; i++)
            {
                if (PostData.List[i].guid == guid)
                {
                    PostData.List.RemoveAt(i);
                    i--;
                }
            }

        SaveData();
    }

	void Post(byte[] form, string table, string key, string guid)
    {
		string url = "http://reports.example/v1/ballpool/" + table;
        // Affirm is the completion callback, so an upload answered with "SUCCESS" drops its entry
        // from the queue.
        StartCoroutine(WWWUpload(url, form, key, guid, Affirm));
    }

    IEnumerator WWWUpload(string url, byte[] form, string key, string guid, Action<bool, string> callback)
    {

        Dictionary<string, string> headers = new Dictionary<string, string>();
        // The x-key header is sent only for a non-empty key.
        if (!string.IsNullOrEmpty(key))
            headers.Add("x-key", key);
        headers.Add("Content-Length", form.Length.ToString());
        headers.Add("x-version", "release");
        WWW www = new WWW(url, form, headers);
        yield return www;

        // An upload counts as confirmed only when there is no error and the body is exactly
        // "SUCCESS". Any other outcome reports false with a null guid.
        if (string.IsNullOrEmpty(www.error) && callback != null && !string.IsNullOrEmpty(www.text) && www.text == "SUCCESS")
            callback.Invoke(true, guid);
        else if (callback != null) callback.Invoke(false, null);
        www.Dispose();
    }

    IEnumerator PostUpdate()
    {
        while (true)
        {
            // Because of the break below, each five-second tick sends at most one due entry.
            for (int i = 0; i < PostData.List.Count; i++)
            {
                if (PostData.List[i].PostTime < TimeManager.Init.Now())
                {
                    // The delay doubles with each attempt: after 0, 1, 2 and 3 prior sends the
                    // next try waits 30, 60, 120 and 240 seconds. It is set before Post because
                    // the upload finishes asynchronously.
                    PostData.List[i].PostTime = TimeManager.Init.Now() + TimeSpan.FromSeconds(30 * Mathf.Pow(2, PostData.List[i].retryCount));
                    PostData.List[i].retryCount++;
                    Post(PostData.List[i].form, PostData.List[i].table,
						PostData.List[i].key, PostData.List[i].guid);
                    // Once retryCount reaches its maximum, the entry is removed right after its
                    // final send whatever that send's outcome, so a later Affirm finds nothing to
                    // remove.
                    if (PostData.List[i].retryCount >= PostData.List[i].retryMaxCount)
                    {
                        PostData.List.RemoveAt(i);
                        SaveData();
                    }
                    else if (PostData.List.Count - 1 > i)
                    {
                        // Otherwise the entry moves to the end of the list, so other due entries
                        // get a turn on later ticks. Inserting at Count appends.
                        ReportData data = PostData.List[i];
                        PostData.List.RemoveAt(i);
                        PostData.List.Insert(PostData.List.Count, data);
                    }
                    break;
                }
            }
            // The loop has no exit and ends only when the coroutine or its GameObject is stopped.
            yield return new WaitForSeconds(5);
        }
    }

    /// <summary>
    /// Reports in this family are not queued. Each is sent once through Report2WWWUpload and is not
    /// retried if it fails.
    /// </summary>
    public void Login2()
    {
        WWWForm loginForm = new WWWForm();
        loginForm.AddField("PackageId", getPackageName());
        loginForm.AddField("ServerId", XmlConfigManager.Init.Group.ToString());
        loginForm.AddField("UserId", GameDataManager.GameData.DataID.ToString());
        loginForm.AddField("Country", Filter(string.IsNullOrEmpty(GameDataManager.GameData.Country) ? Global.Country : GameDataManager.GameData.Country));
        loginForm.AddField("Lang", Application.systemLanguage.ToString());
        loginForm.AddField("Brand", SystemInfo.deviceName);
        loginForm.AddField("OsVersion", Filter(SystemInfo.operatingSystem));
        // Sent as width x height, for example "1920x1080".
        loginForm.AddField("Resolution", Screen.width + "x" + Screen.height);
        loginForm.AddField("Version", Filter(UWPUnityUtilities.PackageManager.GetAppVersion()));
        StartCoroutine(Report2WWWUpload("Login", loginForm));
    }

    public void UserInfo2()
    {
        WWWForm form = new WWWForm();
        form.AddField("PackageId", getPackageName());
        form.AddField("ServerId", XmlConfigManager.Init.Group.ToString());
        form.AddField("UserId", GameDataManager.GameData.DataID.ToString());
        StartCoroutine(Report2WWWUpload("UserInfo", form));
    }

    public void Pay2(string OrderId, string PayType, string goodsID, int goodsAmount, string currency, int buyAmount, int balance)
    {
        WWWForm form = new WWWForm();
        form.AddField("PackageId", getPackageName());
        form.AddField("ServerId", XmlConfigManager.Init.Group.ToString());
        form.AddField("UserId", GameDataManager.GameData.DataID.ToString());

        form.AddField("OrderId", OrderId);
        form.AddField("Version", Filter(UWPUnityUtilities.PackageManager.GetAppVersion()));
        form.AddField("Country", Filter(string.IsNullOrEmpty(GameDataManager.GameData.Country) ? Global.Country : GameDataManager.GameData.Country));
        form.AddField("PayType", Filter(PayType));
        form.AddField("Lang", Application.systemLanguage.ToString());
        form.AddField("GoodsId", goodsID);
        form.AddField("Num", goodsAmount);
        form.AddField("Coin", currency + ":" + buyAmount.ToString() + ":" + balance.ToString());
        StartCoroutine(Report2WWWUpload("Pay", form));
    }

    public static string getPackageName()
    {
        // On Android the name is read from the current activity through the Java bridge, and every
        // other platform returns a fixed identifier.
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            return context.Call<string>("getPackageName");
        }
        return "com.velsanor.games.ball.pool.billiards";
    }

    public void UploadCoinRecord()
    {
        // Positive totals are sent as gains with the reason as GainReason, and negative totals as
        // losses using the absolute value. Zero totals are skipped. The dictionary is cleared
        // after the uploads are started, and that clearing is persisted only on the next SaveData.
        if (CoinRecord != null && CoinRecord.Count > 0)
        {
            foreach (var pair in CoinRecord)
            {
                if (pair.Value > 0)
                {
                    // For example reason "shop" with total 500 and gold 1200 gives
                    // "Coin:500:1200".
                    var info = "Coin:" + pair.Value.ToString() + ":" + GameDataManager.GameData.Gold.ToString();
                    CoinItem2(null, null, null, null, info, pair.Key);
                }
                else if (pair.Value < 0)
                {
                    var info = "Coin:" + Mathf.Abs(pair.Value).ToString() + ":" + GameDataManager.GameData.Gold.ToString();
                    CoinItem2(null, info, pair.Key, null, null, null);
                }
            }
            CoinRecord.Clear();
        }
    }

    public void CoinDelayReport(int amount, string reason)
    {
        // Amounts sharing a reason are summed, so +100 and then -30 leave 70 to report.
        if (CoinRecord == null) CoinRecord = new Dictionary<string, int>();
        if (CoinRecord.ContainsKey(reason))
            CoinRecord[reason] += amount;
        else
            CoinRecord.Add(reason, amount);
    }

    public void CoinItem2(string LostItem, string LostCoin, string LostReason, string GainItem, string GainCoin, string
        GainReason)
    {
        // Any exception while building the form or starting the upload is swallowed, so this
        // method never throws to its caller.
        try
        {
                  
            WWWForm form = new WWWForm();
            form.AddField("PackageId", getPackageName());
            form.AddField("ServerId", XmlConfigManager.Init.Group.ToString());
            form.AddField("UserId", GameDataManager.GameData.DataID.ToString());
            form.AddField("Version", Filter(UWPUnityUtilities.PackageManager.GetAppVersion()));
            form.AddField("Lang", Filter(Application.systemLanguage.ToString()));
            // Only non-empty optional fields are added to the form.
            if (!string.IsNullOrEmpty(LostItem))
                form.AddField("LostItem", LostItem);
            if (!string.IsNullOrEmpty(LostCoin))
                form.AddField("LostCoin", LostCoin);
            if (!string.IsNullOrEmpty(LostReason))
                form.AddField("LostReason", LostReason);
            if (!string.IsNullOrEmpty(GainItem))
                form.AddField("GainItem", GainItem);
            if (!string.IsNullOrEmpty(GainCoin))
                form.AddField("GainCoin", GainCoin);
            if (!string.IsNullOrEmpty(GainReason))
                form.AddField("GainReason", GainReason);

            	StartCoroutine(Report2WWWUpload("CoinItem", form));
                  
        }
        catch
        {
        }
    }

    public void Announcement2()
    {
    }

    IEnumerator
        Report2WWWUpload(string table, WWWForm form)
    {
        // This upload sends no custom headers, and its result is used only to refresh LastLogin.
        WWW www = new WWW("http://stats.example/v1/" + table, form);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && table == "Login")
            PostData.LastLogin = TimeManager.Init.UtcNow();
        www.Dispose();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
