/*
 * Keeps a clock set from a network time service. Start runs a coroutine that reads Unix seconds
 * over HTTP. On success, that time shifted by a UTC offset saved in game data becomes the base
 * that Now advances using Environment.TickCount. Until a sync succeeds, Now returns the device
 * time. One instance persists across scenes, and SyncSucc is called after each successful sync.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public const bool DEBUG = false;
    /// <summary>
    /// The response body must be only a whole number of seconds since the Unix epoch, or the sync
    /// fails.
    /// </summary>
    private const string ntpServer = "http://time-service.example/time";
    public static TimeManager Init;
    public VoidDelegate SyncSucc;
    public bool Sync { get; private set; }

    private DateTime NetTimeNow = DateTime.Now;
    private static int TickCountSync;//紀錄點RTC同步到TickCount差值
    private static int Tick;//紀錄相差同步時間到現在時間的TickCount
    private void Awake()
    {
        // 如果init為空，或者不是当前脚本，销毁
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
        TimeSyn();
    }

    public void TimeSyn()
    {
        StartCoroutine(TimeSynCoroutine(TimeSynComplete));
    }

    private void TimeSynComplete(bool success, DateTime time)
    {
        if (success)
        {
            Sync = true;
            Debug.Log(time.ToString());

            if (!GameDataManager.GameData.TimeZoneFixed)
            {
                // The offset is local time minus UTC in ticks; it is taken from the device once
                // and saved, so later syncs reuse it even if the device time zone changes.
                GameDataManager.GameData.BaseUtcOffset = (DateTime.Now - DateTime.UtcNow).Ticks;
                GameDataManager.GameData.TimeZoneFixed = true;                
            }

            // TickCount is read right after the reply arrives, so the elapsed time added in Now
            // counts from this point.
            TickCountSync = Environment.TickCount;
            NetTimeNow = time + TimeSpan.FromTicks(GameDataManager.GameData.BaseUtcOffset);
            
            if (SyncSucc != null)
            {
                SyncSucc();
            }
        }
    }


    IEnumerator TimeSynCoroutine(Action<bool, DateTime> callback)
    {
        WWW www = new WWW(ntpServer);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            DateTime serverTime = new DateTime(1970, 1, 1);
            try
            {
                // A body of "3600" gives one hour past the epoch; text that does not parse goes to
                // the catch, which reports failure.
                long unixSeconds = long.Parse(www.text);
                serverTime = serverTime.AddSeconds(unixSeconds);
                if (callback != null)
                    callback(true, serverTime);
            }
            catch
            {
                if (callback != null)
                    callback(false, DateTime.UtcNow);
            }

        }
        else
        {
            if (callback != null)
                callback(false, DateTime.UtcNow);
        }
        www.Dispose();
    }

    public DateTime Now()
    {
        if (Sync)
        {
            try
            {
                int TickCountNow = Environment.TickCount;
                // TickCount is an int of milliseconds that wraps from int.MaxValue to
                // int.MinValue, and this branch adds the two pieces. Trace: sync at MaxValue - 10
                // and now at MinValue + 5 gives 10 + 5 = 15.
                if (TickCountNow <= TickCountSync)
                {
                    //计时器越出最大值范围了
                    Tick = int.MaxValue - TickCountSync + (TickCountNow - int.MinValue);
                }
                else
                {
                    Tick = TickCountNow - TickCountSync;
                }
                return NetTimeNow + TimeSpan.FromMilliseconds((double)Tick);
            }
            catch
            {
                return DateTime.Now;
            }
        }
        else
        {
            return DateTime.Now;
        }
    }

    /// <summary>
    /// Once TimeZoneFixed has been saved, the stored offset is subtracted even in a session that
    /// has not synced yet, when Now() returns the device's local time.
    /// </summary>
    public DateTime UtcNow()
    {
        // Before the first sync the offset is not known yet and Now() is the device's local time.
        return GameDataManager.GameData.TimeZoneFixed ? Now() - TimeSpan.FromTicks(GameDataManager.GameData.BaseUtcOffset) : DateTime.UtcNow;
    }


    void Update()
    {

    }
    public delegate void VoidDelegate();
}
