/*
 * Owns the single GameData instance. It loads and saves that data locally through CryptoPrefs,
 * applies gold and diamond changes, and uploads or downloads the data for an account bound to
 * Facebook. Awake creates default data, loads the saved copy over it and puts back missing
 * defaults; currency changes then flag an upload that Update sends after a countdown. An upload is
 * the gzipped XML behind a 50-byte header of version, time and device id, followed by a 16-byte
 * MD5 signature. DownloadComplete reads that header back and, by comparing DataID and device id,
 * keeps the local data, replaces it, resets it, or lets the player choose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameDataManager : MonoBehaviour
{
	public static GameData GameData;

	/// <summary>
	/// Raised with the new gold total after each accepted gold change; DiamondChange does the same
	/// for diamonds.
	/// </summary>
	public GameDataManager.IntDelegate GoldChange;

	public GameDataManager.IntDelegate DiamondChange;

	public GameObject ChooseData;

	public GameObject LowVersion;

	public static GameDataManager Init;

	/// <summary>
	/// Set while a change is waiting to be uploaded; Update clears it when the countdown runs out.
	/// </summary>
	private bool needToUpload;

	private SerializeHelper<GameData> serializer = new SerializeHelper<GameData>();

	/// <summary>
	/// Seconds left before the pending upload; the first countdown runs 115 seconds, counting only
	/// while needToUpload is set.
	/// </summary>
	private float UploadTime = 115f;

	/// <summary>
	/// Appended to the packet before hashing; it must hold at least 16 bytes, because UploadData
	/// copies exactly 16.
	/// </summary>
	private byte[] BaseKey = Encoding.UTF8.GetBytes("UPLOAD_SIGN_KEY!");

	/// <summary>
	/// The CryptoPrefs key under which the serialized data is saved and loaded.
	/// </summary>
	private static string fileName = "Guest";

	private void Awake()
	{
		if (GameDataManager.Init == null)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			GameDataManager.Init = this;
			// Defaults are created before LoadData, so when no saved copy exists, LoadData writes
			// these defaults out.
			GameDataManager.GameData = new GameData();
			this.LoadData();
			if (!string.IsNullOrEmpty(GameDataManager.GameData.Language))
			{
				CurrentLanguage.Language = GameDataManager.GameData.Language;
			}
			// Saved data may lack these entries, so the default cloth, the default cushion and a
			// default owned cue with durability -1 are put back after loading.
			if (GameDataManager.GameData.Cloth.Count == 0)
			{
				GameDataManager.GameData.Cloth.Add(0);
			}
			if (GameDataManager.GameData.Cushion.Count == 0)
			{
				GameDataManager.GameData.Cushion.Add(0);
			}
			if (GameDataManager.GameData.Cue.Count == 0)
			{
				GameDataManager.GameData.Cue.Add(new CueData
				{
					id = 0,
					Durability = -1,
					Purchased = true
				});
			}
			if (GameDataManager.GameData.LevelPackagedUnLock == null)
			{
				GameDataManager.GameData.LevelPackagedUnLock = new bool[]
				{
					true,
					false,
					false,
					false
				};
			}
			// Counted on every launch in memory; the new count reaches storage with the next
			// SaveData.
			GameDataManager.GameData.LaunchCount++;
		}
		else if (GameDataManager.Init != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Start()
	{
		base.StartCoroutine(this.GetIPAndCountry());
	}

	public void UploadDataImmediately(bool emergency)
	{
		// An emergency uploads now; when UploadData actually runs it zeroes the timer, so a second
		// upload follows about one second later. Otherwise the upload is only flagged: an expired
		// timer restarts at 30 seconds and a running one keeps counting, so with 20 seconds left a
		// normal change still uploads in 20 seconds.
		if (emergency)
		{
			this.UploadData();
			this.needToUpload = true;
			if (this.UploadTime <= 0f)
			{
				this.UploadTime = 1f;
			}
		}
		else
		{
			this.needToUpload = true;
			if (this.UploadTime <= 0f)
			{
				this.UploadTime = 30f;
			}
		}
	}

	private void Update()
	{
		// Only unscaled time counts, so the countdown keeps running while the game is paused
		// through timeScale.
		if (this.needToUpload && this.UploadTime > 0f)
		{
			this.UploadTime -= Time.unscaledDeltaTime;
			if (this.UploadTime <= 0f)
			{
				this.UploadData();
				this.needToUpload = false;
			}
		}
	}

	public bool IncomeAndExpenses(PropertyType pt, int value, string reason, string gainItem = null, int itemAmount = 0, string gainReason = null)
	{
		// Any type other than Gold is applied to diamonds.
		if (pt == PropertyType.Gold)
		{
			return this.GoldIncomeAndExpenses(value, reason, gainItem, itemAmount, gainReason);
		}
		return this.DiamondIncomeAndExpenses(value, reason, gainItem, itemAmount, gainReason);
	}

	public bool GoldIncomeAndExpenses(int value, string reason, string gainItem = null, int itemAmount = 0, string gainReason = null)
	{
		// A change that would leave a negative balance is refused and nothing changes: with 300
		// gold, -500 returns false, while -300 leaves 0 and succeeds.
		if (GameDataManager.GameData.Gold + value < 0)
		{
			return false;
		}
		GameDataManager.GameData.Gold += value;
		if (value > 0)
		{
			Global.CheckAchieve(AchieveType.Tycoon, AchieveValueType.max, new object[]
			{
				GameDataManager.GameData.Gold
			});
		}

		// Gains other than in-app purchases are reported as gains; zero and negative values are
		// reported as losses together with the item bought.
		if (value > 0)
		{
			if (reason != "IAP")
			{
				string gainCoin = "Gold:" + value + ":" + GameDataManager.GameData.Gold;
				ReportManager.Init.CoinItem2(null, null, null, null, gainCoin, reason);
			}
		}
		else
		{
			string lostCoin = "Gold:" + Mathf.Abs(value) + ":" + GameDataManager.GameData.Gold;
			string gainItemText = gainItem + ":" + itemAmount + ":" + itemAmount;
			ReportManager.Init.CoinItem2(null, lostCoin, reason, gainItemText, null, gainReason);
		}
		if (this.GoldChange != null)
		{
			this.GoldChange(GameDataManager.GameData.Gold);
		}
		// Changes of 500 gold or more, in either direction, upload at once; smaller ones wait for
		// the countdown.
		if (Mathf.Abs(value) >= 500)
		{
			this.UploadDataImmediately(true);
		}
		else
		{
			this.UploadDataImmediately(false);
		}
		return true;
	}

	public bool DiamondIncomeAndExpenses(int value, string reason, string gainItem = null, int itemAmount = 0, string gainReason = null)
	{
		if (GameDataManager.GameData.Diamond + value < 0)
		{
			return false;
		}
		GameDataManager.GameData.Diamond += value;

		if (value > 0)
		{
			if (reason != "IAP")
			{
				string gainCoin = "Diamond:" + value + ":" + GameDataManager.GameData.Diamond;
				ReportManager.Init.CoinItem2(null, null, null, null, gainCoin, reason);
			}
		}
		else
		{
			string lostCoin = "Diamond:" + Mathf.Abs(value) + ":" + GameDataManager.GameData.Diamond;
			// When diamonds buy gold, the report gives the gold total as current gold plus
			// itemAmount, because this method does not add the gold itself.
			if (gainItem == "Gold")
			{
				string gainCoin = string.Concat(new string[]
				{
					gainItem,
					":",
					itemAmount.ToString(),
					":",
					(GameDataManager.GameData.Gold + itemAmount).ToString()
				});
				ReportManager.Init.CoinItem2(null, lostCoin, reason, null, gainCoin, gainReason);
			}
			else
			{
				string gainItemText = gainItem + ":" + itemAmount + ":" + itemAmount;
				ReportManager.Init.CoinItem2(null, lostCoin, reason, gainItemText, null, gainReason);
			}
		}
		if (this.DiamondChange != null)
		{
			this.DiamondChange(GameDataManager.GameData.Diamond);
		}
		if (Mathf.Abs(value) >= 0)
		{
			this.UploadDataImmediately(true);
		}
		else
		{
			this.UploadDataImmediately(false);
		}
		return true;
	}

	/// <summary>
	/// Asks a web service for the device's country and keeps the code only if it is exactly two
	/// letters, in either case; an error or any other shape leaves Country unchanged.
	/// </summary>
	private IEnumerator GetIPAndCountry()
	{
		WWW www = new WWW("http://datatracking.example/ip");
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			GameDataManager.IPResult result = (GameDataManager.IPResult)JsonConvert.DeserializeObject(www.text, typeof(GameDataManager.IPResult));
			if (result != null && result.country != null && !string.IsNullOrEmpty(result.country.code) && result.country.code.Length == 2)
			{
				Regex regex = new Regex("^[A-Z]+$", RegexOptions.IgnoreCase);
				if (regex.Match(result.country.code).Success)
				{
					GameDataManager.GameData.Country = result.country.code;
				}
			}
		}
		www.Dispose();
		yield break;
	}

	public void LoadData()
	{
		// With no saved copy, the current GameData, which holds the defaults from Awake, is saved
		// instead.
		if (CryptoPrefs.HasKey(GameDataManager.fileName))
		{
			string value = CryptoPrefs.GetString(GameDataManager.fileName, string.Empty);
			// SaveData cuts the first two serialized characters and "<" is put in front again
			// here; SaveData, UploadData and the download path must keep this pairing.
			value = "<" + value;
			GameDataManager.GameData = this.serializer.DeserializeObjectToString(value);
		}
		else if (GameDataManager.GameData != null)
		{
			this.SaveData();
		}
	}

	/// <summary>
	/// The same UTF-8 bytes serve as key and IV, so the key string must encode to 16 bytes, the AES
	/// block size; any failure, including a wrong key or bad padding, returns null.
	/// </summary>
	public static byte[] Decrypt(byte[] buffer, string key)
	{
		byte[] result;
		using (AesManaged aes = new AesManaged())
		{
			byte[] keyBytes = Encoding.UTF8.GetBytes(key);
			try
			{
				ICryptoTransform transform = aes.CreateDecryptor(keyBytes, keyBytes);
				result = transform.TransformFinalBlock(buffer, 0, buffer.Length);
			}
			catch
			{
				result = null;
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the key the same way Decrypt does, but lets exceptions escape instead of returning
	/// null.
	/// </summary>
	public static byte[] Encrypt(byte[] buffer, string key)
	{
		byte[] result;
		using (AesManaged aes = new AesManaged())
		{
			byte[] keyBytes = Encoding.UTF8.GetBytes(key);
			ICryptoTransform transform = aes.CreateEncryptor(keyBytes, keyBytes);
			result = transform.TransformFinalBlock(buffer, 0, buffer.Length);
		}
		return result;
	}

	/// <summary>
	/// Returns a new array holding the 50-byte header from CreateHeader followed by data, so data
	/// starts at index 50.
	/// </summary>
	public byte[] SetHeader(byte[] data)
	{
		byte[] packet = new byte[data.Length + 50];
		byte[] header = this.CreateHeader();
		for (int i = 0; i < 50; i++)
		{
			packet[i] = header[i];
		}
		for (int i = 0; i < data.Length; i++)
		{
			packet[i + 50] = data[i];
		}
		return packet;
	}

	/// <summary>
	/// Reverses DateTimeToBytes; bytes that do not form a valid date make the DateTime constructor
	/// throw.
	/// </summary>
	private DateTime BytesToDateTime(byte[] bytes)
	{
		return new DateTime(Convert.ToInt32(bytes[0]) + 2000, Convert.ToInt32(bytes[1]), Convert.ToInt32(bytes[2]), Convert.ToInt32(bytes[3]), Convert.ToInt32(bytes[4]), Convert.ToInt32(bytes[5]));
	}

	/// <summary>
	/// Six bytes: years since 2000, then month, day, hour, minute and second; a year below 2000 or
	/// above 2255 makes Convert.ToByte throw.
	/// </summary>
	private byte[] DateTimeToBytes(DateTime time)
	{
		return new byte[]
		{
			Convert.ToByte(time.Year - 2000),
			Convert.ToByte(time.Month),
			Convert.ToByte(time.Day),
			Convert.ToByte(time.Hour),
			Convert.ToByte(time.Minute),
			Convert.ToByte(time.Second)
		};
	}

	/// <summary>
	/// Little-endian, the inverse of intToByte: bytes 2, 1, 0, 0 give 258.
	/// </summary>
	public static int bytesToInt(byte[] bytes)
	{
		return bytes[0] | bytes[1] << 8 | bytes[2] << 16 | bytes[3] << 24;
	}

	/// <summary>
	/// Splits i into four bytes, lowest first; 258 becomes 2, 1, 0, 0.
	/// </summary>
	public byte[] intToByte(int i)
	{
		byte[] bytes = new byte[4];
		bytes[0] = (byte)(255L & i);
		bytes[1] = (byte)((i & 65280L) >> 8);
		bytes[2] = (byte)((i & 16711680L) >> 16);
		bytes[3] = (byte)((i & 4278190080L) >> 24);
		return bytes;
	}

	/// <summary>
	/// Always 40 characters: shorter ids are padded with '0', longer ones are cut, and a null id
	/// becomes forty zeros.
	/// </summary>
	public string GetDeviceUniqueIdentifier()
	{
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		if (deviceId == null)
		{
			deviceId = string.Empty;
		}
		if (deviceId.Length < 40)
		{
			while (deviceId.Length < 40)
			{
				deviceId += "0";
			}
		}
		else if (deviceId.Length > 40)
		{
			deviceId = deviceId.Substring(0, 40);
		}
		return deviceId;
	}

	/// <summary>
	/// Bytes 0 to 3 hold version 1 little-endian, 4 to 9 the current time, and 10 to 49 the first
	/// 40 UTF-8 bytes of the device id; DownloadComplete reads the same offsets.
	/// </summary>
	public byte[] CreateHeader()
	{
		byte[] header = new byte[50];
		byte[] versionBytes = this.intToByte(1);
		byte[] timeBytes = this.DateTimeToBytes(TimeManager.Init.Now());
		byte[] deviceIdBytes = Encoding.UTF8.GetBytes(this.GetDeviceUniqueIdentifier());
		for (int i = 0; i < 4; i++)
		{
			header[i] = versionBytes[i];
		}
		for (int i = 0; i < 6; i++)
		{
			header[4 + i] = timeBytes[i];
		}
		for (int i = 0; i < 40; i++)
		{
			header[10 + i] = deviceIdBytes[i];
		}
		return header;
	}

	/// <summary>
	/// Any exception, such as a range running past the end of Source, a null Source or a negative
	/// Length, gives null instead of a partial array; for example, 30 bytes with StartIndex 10 and
	/// Length 40 return null.
	/// </summary>
	public byte[] SplitArray(byte[] Source, int StartIndex, int Length)
	{
		byte[] result;
		try
		{
			byte[] part = new byte[Length];
			for (int i = 0; i < Length; i++)
			{
				part[i] = Source[i + StartIndex];
			}
			result = part;
		}
		catch
		{
			result = null;
		}
		return result;
	}

	private static byte[] getMD5(byte[] data)
	{
		return MD5.Create().ComputeHash(data);
	}

	private void UploadData()
	{
		// Runs only for a logged-in social account whose data is bound to Facebook and has a
		// DataID; otherwise nothing is saved or sent and the timer is left as it is.
		if (Social.Init.IsSocialLogon && Global.LoginComplete && !string.IsNullOrEmpty(GameDataManager.GameData.DataID) && GameDataManager.GameData.state == (int)InterfaceType.Facebook)
		{
			// Saves locally first, and zeroes the timer so UploadDataImmediately can reschedule.
			this.SaveData();
			this.UploadTime = 0f;
			string xml = this.serializer.SerializeObjectToString(GameDataManager.GameData);
			// Cuts the same two leading characters that SaveData cuts.
			xml = xml.Substring(2, xml.Length - 2);
			byte[] compressed = GZipHelper.CompressToByte(xml);
			byte[] packet = this.SetHeader(compressed);
			// Packet plus the 16-byte BaseKey is hashed with MD5 and the hash then overwrites the
			// key bytes, so the data sent is the packet followed by MD5(packet + BaseKey).
			byte[] signedPacket = new byte[packet.Length + 16];
			Buffer.BlockCopy(packet, 0, signedPacket, 0, packet.Length);
			Buffer.BlockCopy(this.BaseKey, 0, signedPacket, packet.Length, 16);
			byte[] signature = GameDataManager.getMD5(signedPacket);
			Buffer.BlockCopy(signature, 0, signedPacket, packet.Length, 16);
			// The current tick count in the query string makes each upload URL differ.
			string url = string.Format("http://upload.storage.example/v2/8poolball/{0}/{1}?{2}", "userdata", GameDataManager.GameData.DataID, TimeManager.Init.Now().Ticks);
			base.StartCoroutine(this.WWWUpload(url, signedPacket, new Action<bool>(this.UploadComplete)));
		}
	}

	private void UploadComplete(bool secc)
	{
		if (secc)
		{
			UnityEngine.Debug.Log(string.Concat(new string[]
			{
				"[",
				TimeManager.Init.Now().ToShortTimeString(),
				"]  数据上传成功  [",
				GameDataManager.GameData.DataID,
				"]"
			}));
		}
		else
		{
			UnityEngine.Debug.Log(string.Concat(new string[]
			{
				"[",
				TimeManager.Init.Now().ToShortTimeString(),
				"]  数据上传失败  [",
				GameDataManager.GameData.DataID,
				"]"
			}));
		}
	}

	private IEnumerator WWWUpload(string url, byte[] data, Action<bool> callback)
	{
		// Counts as success only when the reply body is exactly SUCCESS; any other reply without
		// an error calls no callback.
		WWW www = new WWW(url, data);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			if (callback != null)
			{
				callback(false);
			}
		}
		else if (!string.IsNullOrEmpty(www.text) && www.text == "SUCCESS" && callback != null)
		{
			callback(true);
		}
		www.Dispose();
		yield break;
	}

	public void DownloadData(string guid)
	{
		// DownloadComplete handles the result and may call this method again after a delay.
		string url = string.Format("http://blob.storage.example/8poolball/userdata/{0}?t={1}", guid, TimeManager.Init.Now().Ticks);
		base.StartCoroutine(this.WWWDownload(guid, url, new Action<string, string, byte[]>(this.DownloadComplete)));
	}

	private void DownloadComplete(string dataid, string error, byte[] bytes)
	{
		if (string.IsNullOrEmpty(error))
		{
			// Each header field is sliced on its own; a body too short for any field ends the
			// login as failed through LoadError.
			byte[] versionBytes = this.SplitArray(bytes, 0, 4);
			if (versionBytes == null)
			{
				this.LoadError();
				return;
			}
			int dataVersion = GameDataManager.bytesToInt(versionBytes);
			byte[] deviceIdBytes = this.SplitArray(bytes, 10, 40);
			if (deviceIdBytes == null)
			{
				this.LoadError();
				return;
			}
			string uidInAE = Encoding.UTF8.GetString(deviceIdBytes, 0, deviceIdBytes.Length);
			byte[] timeBytes = this.SplitArray(bytes, 4, 6);
			if (timeBytes == null)
			{
				this.LoadError();
				return;
			}
			DateTime uploadTime = this.BytesToDateTime(timeBytes);
			// This code writes version 1, so a higher version shows the LowVersion prompt and
			// stops the login; the social session is logged out unless the local data already
			// belongs to this id and is bound to Facebook.
			if (dataVersion > 1)
			{
				GameObject lowVersion = UnityEngine.Object.Instantiate<GameObject>(this.LowVersion);
				lowVersion.transform.SetParent(base.transform, false);
				Global.LoginComplete = false;
				Global.LoginSecc = false;
				if (GameDataManager.GameData.state != (int)InterfaceType.Facebook || string.IsNullOrEmpty(GameDataManager.GameData.DataID) || GameDataManager.GameData.DataID != dataid)
				{
					Social.Init.LoginOut(Social.Provider.Facebook);
				}
				Social.Init.Waiting(false);
				return;
			}
			// Everything after the 50-byte header goes to decompression; a body of exactly 50
			// bytes gives an empty array, not null.
			byte[] compressed = this.SplitArray(bytes, 50, bytes.Length - 50);
			if (compressed == null)
			{
				this.LoadError();
				return;
			}
			string xml = GZipHelper.DecompressFromByte(compressed);
			try
			{
				// Same id: when the header's device id equals this device's, the local data is
				// kept as it is; otherwise the online data replaces it, the bundles are reloaded
				// and the Splash scene loads again.
				if (GameDataManager.GameData.DataID == dataid)
				{
					UnityEngine.Debug.LogWarning("#### AE中与本地DataID一致，查看DeviceId是否一致");
					string uidInDevice = this.GetDeviceUniqueIdentifier();
					if (uidInAE == uidInDevice)
					{
						Global.splashState = SplashState.LoadingData;
						Global.LoginProgress = 1f;
						UnityEngine.Debug.LogWarning("#### DeviceID一致，直接进入游戏");
						Global.LoginComplete = true;
						Global.LoginSecc = true;
						Social.Init.Waiting(false);
						Social.Init.GetUserProfile();
						Social.Init.SaveUID();
					}
					else
					{
						Global.splashState = SplashState.RecoveringData;
						Global.LoginProgress = 1f;
						UnityEngine.Debug.LogWarning("#### DeviceID不一致，加载线上数据到本地，完成后进入游戏");
						xml = "<" + xml;
						GameData = this.serializer.DeserializeObjectToString(xml);
						this.LoadAsset();
						Global.LoginComplete = true;
						Global.LoginSecc = true;
						SceneManager.LoadScene("Splash");
						Social.Init.GetUserProfile();
						Social.Init.SaveUID();
						Social.Init.Waiting(false);
					}
				}
				else
				{
					// Different id: the online data is only parsed and handed to the ChooseData
					// prompt with its upload time; GameData is not replaced here.
					Global.splashState = SplashState.ChoosingData;
					Global.LoginProgress = 0.9f;
					UnityEngine.Debug.LogWarning("#### AE中与本地DataID不一致，列出线上数据与本地数据，让玩家比较选择");
					xml = "<" + xml;
					GameData webData = this.serializer.DeserializeObjectToString(xml);
					UnityEngine.Debug.LogWarning("#### 解析数据正常");
					Social.Init.Waiting(false);
					GameObject chooseData = UnityEngine.Object.Instantiate<GameObject>(this.ChooseData);
					chooseData.transform.SetParent(base.transform, false);
					ChooseDataScript chooseDataScript = chooseData.GetComponent<ChooseDataScript>();
					chooseDataScript.WebData = webData;
					chooseDataScript.WebTime = uploadTime;
					if (!chooseDataScript.gameObject.activeSelf)
					{
						chooseDataScript.gameObject.SetActive(true);
					}
				}
				Global.LoginComplete = true;
				Global.LoginSecc = true;
				return;
			}
			catch
			{
				// A parse failure still completes the login, marked unsuccessful, and moves the
				// splash on to loading.
				UnityEngine.Debug.Log("数据还原失败");
				Global.LoginComplete = true;
				Global.LoginSecc = false;
				Social.Init.Waiting(false);
				Global.splashState = SplashState.LoadingData;
				Global.LoginProgress = 1f;
				return;
			}
		}

		// A 404 means nothing was stored online: a matching local id just continues, while any
		// other id resets local data, binds it to this id in Facebook state and turns the tutorial
		// on.
		if (error.Contains("404"))
		{
			UnityEngine.Debug.Log("#### 线上没有找到与AE DataID相关数据");
			if (GameDataManager.GameData.DataID == dataid)
			{
				UnityEngine.Debug.Log("没有在线数据，但是账号的data_id和本地一致，继续游戏");
				Social.Init.GetUserProfile();
				Social.Init.Waiting(false);
				Social.Init.SaveUID();
			}
			else
			{
				this.ResetGameData();
				GameDataManager.GameData.DataID = dataid;
				GameDataManager.GameData.state = (int)InterfaceType.Facebook;
				GameDataManager.GameData.Teach = true;
				Global.Mode = GameMode.one_person_practice;
				// The first two cues are marked owned, cue 1 with its configured durability, but
				// only when both the data and the cue settings list at least two.
				if (GameDataManager.GameData.Cue.Count >= 2 && XmlConfigManager.Init._CueSetting.cueItem.Count >= 2)
				{
					GameDataManager.GameData.Cue[0].Purchased = true;
					GameDataManager.GameData.Cue[1].Purchased = true;
					GameDataManager.GameData.Cue[1].Durability = XmlConfigManager.Init._CueSetting.cueItem[1].durability;
				}
				if (SceneManager.GetActiveScene().name != "Splash")
				{
					SceneManager.LoadScene("Splash");
				}
				UnityEngine.Debug.Log("没有在线数据，并且账号的data_id和本地不一致，初始化本地数据");
				Social.Init.GetUserProfile();
				Social.Init.SaveUID();
				Social.Init.Waiting(false);
			}
			Global.LoginComplete = true;
			Global.LoginSecc = true;
			Global.splashState = SplashState.LoadingData;
			Global.LoginProgress = 1f;
		}
		else
		{
			// Any other error retries the download after five seconds, as many times as it keeps
			// failing.
			base.StartCoroutine(this.DownloadDataLater(dataid));
		}
	}

	private IEnumerator DownloadDataLater(string dataid)
	{
		// WaitForSeconds uses scaled time, so while timeScale is 0 the retry waits indefinitely.
		yield return new WaitForSeconds(5f);
		this.DownloadData(dataid);
	}

	public void ResetGameData()
	{
		// A new GameData has Init false, so here the starting gold and diamonds always come from
		// the config.
		GameDataManager.GameData = new GameData();
		if (!GameDataManager.GameData.Init)
		{
			GameDataManager.GameData.Init = true;
			GameDataManager.GameData.Gold = XmlConfigManager.Init._XmlConfig.Common.SetUpGoldCount;
			GameDataManager.GameData.Diamond = XmlConfigManager.Init._XmlConfig.Common.SetUpDiamondCount;
		}
		// Pads AssetBundleVersion with 0 for each configured bundle, so ABManager can index every
		// slot.
		while (GameDataManager.GameData.AssetBundleVersion.Count < XmlConfigManager.Init._AssetBundleSetting.abList.Count)
		{
			GameDataManager.GameData.AssetBundleVersion.Add(0);
		}
		// Adds one unowned cue per configured cue, with id equal to its position; the default
		// owned cue below is added only when the config lists no cues.
		while (GameDataManager.GameData.Cue.Count < XmlConfigManager.Init._CueSetting.cueItem.Count)
		{
			GameDataManager.GameData.Cue.Add(new CueData
			{
				id = GameDataManager.GameData.Cue.Count,
				Durability = 0,
				Purchased = false
			});
		}
		this.LoadAsset();
		if (GameDataManager.GameData.Cloth.Count == 0)
		{
			GameDataManager.GameData.Cloth.Add(0);
		}
		if (GameDataManager.GameData.Cushion.Count == 0)
		{
			GameDataManager.GameData.Cushion.Add(0);
		}
		if (GameDataManager.GameData.Cue.Count == 0)
		{
			GameDataManager.GameData.Cue.Add(new CueData
			{
				id = 0,
				Durability = -1,
				Purchased = true
			});
		}
		Global.Mode = GameMode.teach;
		if (GameDataManager.GameData.LevelPackagedUnLock == null)
		{
			GameDataManager.GameData.LevelPackagedUnLock = new bool[]
			{
				true,
				false,
				false,
				false
			};
		}
		GameDataManager.Init.SaveData();
	}

	public void LoadAsset()
	{
		// Loads every configured bundle and passes its name as args, so the callback tells bundles
		// apart by name: sprite_cloth sets the current cloth texture, portrait sets the player's
		// portrait, and sprite_cushion sets the cushion texture and model.
		for (int i = 0; i < XmlConfigManager.Init._AssetBundleSetting.abList.Count; i++)
		{
			ABManager.Init.LoadAllAsset(XmlConfigManager.Init._AssetBundleSetting.abList[i].name, delegate(UnityEngine.Object[] assets, object args)
			{
				if (assets != null)
				{
					if (args.ToString() == "sprite_cloth")
					{
						for (int j = 0; j < assets.Length; j++)
						{
							if (assets[j].name == XmlConfigManager.Init._ClothSetting.Item[GameDataManager.GameData.currentCloth].texture)
							{
								Global.clothTexture = (assets[j] as Texture2D);
							}
						}
					}
					if (args.ToString() == "portrait")
					{
						for (int j = 0; j < assets.Length; j++)
						{
							// Portrait assets are named by index plus one, so Portrait 0 matches
							// an asset named "1"; a Texture2D is wrapped into a sprite that covers
							// the whole texture with a centred pivot.
							if (assets[j].name == (GameDataManager.GameData.Portrait + 1).ToString())
							{
								if (assets[j].GetType() == typeof(Texture2D))
								{
									Texture2D texture2D = assets[j] as Texture2D;
									Global.portrait = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
								}
								else if (assets[j].GetType() == typeof(Sprite))
								{
									Global.portrait = (assets[j] as Sprite);
								}
							}
						}
					}
					// Cushion assets are applied only when the current cushion's configured model
					// name is not empty.
					if (args.ToString() == "sprite_cushion" && !string.IsNullOrEmpty(XmlConfigManager.Init._CushionSetting.Item[GameDataManager.GameData.currentCushion].model))
					{
						for (int j = 0; j < assets.Length; j++)
						{
							if (assets[j].name == XmlConfigManager.Init._CushionSetting.Item[GameDataManager.GameData.currentCushion].texture)
							{
								Global.frameTexture = (assets[j] as Texture2D);
							}
							if (assets[j].name == XmlConfigManager.Init._CushionSetting.Item[GameDataManager.GameData.currentCushion].model)
							{
								Global.frame = (assets[j] as GameObject);
							}
						}
					}
				}
			}, XmlConfigManager.Init._AssetBundleSetting.abList[i].name);
		}
	}

	private void LoadError()
	{
		// Marks the login as finished but failed.
		Global.LoginSecc = false;
		Global.LoginComplete = true;
	}

	private IEnumerator WWWDownload(string dataid, string url, Action<string, string, byte[]> callback)
	{
		WWW www = new WWW(url);
		yield return www;
		// On failure the callback gets null bytes; on success the error it gets is null or empty.
		if (!string.IsNullOrEmpty(www.error))
		{
			UnityEngine.Debug.Log("下载失败" + www.error);
			if (callback != null)
			{
				callback(dataid, www.error, null);
			}
		}
		else if (callback != null)
		{
			callback(dataid, www.error, www.bytes);
		}
		www.Dispose();
		yield break;
	}

	public void CoverData()
	{
	}

	public void SaveData()
	{
		// The stored text drops the first two serialized characters; LoadData puts "<" in front
		// when reading it back.
		string value = this.serializer.SerializeObjectToString(GameDataManager.GameData);
		value = value.Substring(2, value.Length - 2);
		CryptoPrefs.SetString(GameDataManager.fileName, value);
		CryptoPrefs.Save();
	}

	private void OnApplicationQuit()
	{
		// Stamps the exit time, saves local and report data, then tries an upload, which runs only
		// when UploadData's conditions hold.
		GameDataManager.GameData.ExitTime = TimeManager.Init.Now();
		this.SaveData();
		ReportManager.Init.SaveData();
		GameDataManager.Init.UploadData();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Does the same as quitting, but only when the app pauses, not when it resumes.
		if (pauseStatus)
		{
			GameDataManager.GameData.ExitTime = TimeManager.Init.Now();
			this.SaveData();
			ReportManager.Init.SaveData();
			GameDataManager.Init.UploadData();
		}
	}

	public void ApplicationQuit(string args)
	{
		OnApplicationQuit();
	}

	public void ApplicationPause(string args)
	{
		// Saves like a pause, but starts no upload.
		GameDataManager.GameData.ExitTime = TimeManager.Init.Now();
		this.SaveData();
		ReportManager.Init.SaveData();
	}

	private void TimeSyncComplete()
	{
	}

	public void ApplicationResume(string args)
	{
		// Starts a time sync only when TimeManager is not synced; its completion handler does
		// nothing.
		if (!TimeManager.Init.Sync )
		{
			TimeManager.Init.SyncSucc = new TimeManager.VoidDelegate(this.TimeSyncComplete);
			TimeManager.Init.TimeSyn();
		}

	
	}

	/// <summary>
	/// The field names and nesting set the JSON shape that GetIPAndCountry reads; missing fields
	/// keep these defaults, and the default code "default" fails the two-letter check.
	/// </summary>
	private class IPResult
	{
		public string ip = "0.0.0.0";

		public GameDataManager.country country = new GameDataManager.country();
	}

	private class country
	{
		public string code = "default";

		public string name = "default";
	}

	public delegate void IntDelegate(int value);
}
