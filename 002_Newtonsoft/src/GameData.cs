/*
 * Holds the player's saved state: profile, account and social links, settings, currencies, shop
 * items, level progress, achievements and per-bundle versions. The constructor fills in starting
 * values. GameDataManager's load, reset and download code replaces or extends them, and it
 * serializes the whole object to save it locally and to upload it.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class GameData
{
    public GameData()
    {
        PowerBarLeft = true;

        Gold = 1000;

        Diamond = 10;

        Music = true;

        Sound = true;

        DataID = String.Empty;

        Name = "Guest";


        AssetBundleVersion = new List<int>();

        Cue = new List<CueData>();

        Cloth = new List<int>();

        Cushion = new List<int>();

        currentCloth = 0;
        currentCushion = 0;
        currentCue = 0;
        LevelDataList = new List<LevelData>();

        // Starts at the largest float, so any recorded time counts as a better one.
        BestTime_Alone = float.MaxValue;

        PlayerAchieve = new PlayerAchieve();
        // PlayerAchieve is a struct held in a field, so its members can be set in place here; both
        // arrays get one entry per achievement, Config.AchieveCount of them.
        PlayerAchieve.LevelData = new AchieveLevelData[Config.AchieveCount];
        PlayerAchieve.Value = new float[Config.AchieveCount];
        for(int i =0 ;i < PlayerAchieve.LevelData.Length;i++)
        {
            // Each achievement's level record gets three reward flags and three achieved flags,
            // all false.
            PlayerAchieve.LevelData[i] = new AchieveLevelData() { IsAchieved = new bool[3], IsGetReward = new bool[3] };
        }


        HistoryOrderID = new List<string>();
        
    }

    public PlayerAchieve PlayerAchieve;

    public string Name { get; set; }
    public int Portrait { get; set; }

    /// <summary>
    /// GameDataManager compares this with InterfaceType.Facebook to decide whether uploads run and
    /// whether downloaded data belongs to this account.
    /// </summary>
    public int state { get; set; } // 好友状态

    public string Email { get; set; }

    public string Language { get; set; } // 0 中文 1 英文

    public DateTime ExitTime { get; set; }

    public DateTime FacebookRemindTime { get; set;}

    public DateTime DailylReward_TheLastTime;

    public int DailylReward_DayCounter;

    #region Register

    /// <summary>
    /// Empty until an account is bound; uploads are skipped while it is empty, and downloaded data
    /// is matched against it.
    /// </summary>
    public string DataID { get; set; }
    public string UId { get; set; } // 后台返回的ID值未加密前
    public DateTime ExpirationDate { get; set; }// 有效截止日期
    public string SocialPlatform { get; set; }// 社交平台账号
    public string SocialToken { get; set; }// 社交平台账号Token值
    public string GuestID { get; set; }// 游客ID
    public int LaunchCount { get; set; }//游戏启动次数
    public bool Rated { get; set; }//是否已经评价过
    public DateTime RateTime { get; set; }//记录游戏评价次数
    public string Country {get;set;}
    public bool TimeZoneFixed { get; set; }
    public long BaseUtcOffset { get; set; }
    #endregion

    public bool Music { get; set; }
    public bool Sound { get; set; }
    public bool PowerBarLeft { get; set; }
    public DateTime SalaryTime { get; set; }
    public int SalaryCount { get; set; }

    public bool Teach { get; set; }
    /// <summary>
    /// 练习关卡指导
    /// </summary>
    public bool TeachPractice1 { get; set; }
    public bool TeachPractice2 { get; set; }
    public bool TeachPractice3 { get; set; }

    public bool Init { get; set; }
    public bool Premium;
    public int Gold { get; set; }

    public int Diamond { get; set; }
    public string Error;

    //*************************新商店**************************
    public List<CueData> Cue { get; set; }
    public int currentCue { get; set; }

    public List<int> Cloth { get; set; }
    public int currentCloth { get; set; }

    public List<int> Cushion { get; set; }
    public int currentCushion { get; set; }

    public float BestTime_Alone{ get; set; }

    public List<LevelData> LevelDataList { get; set; }
    ///*******************2016.9.7 ***************
    public bool[] LevelPackagedUnLock { get; set; }//第二个包后面的才会使用到
    public List<string> HistoryOrderID;//最近的几个订单号

    //********************************
    #region Activity
    public int ADCPlayCount { get; set; }
    public int ADCDiamond { get; set; }
    public DateTime ADCLastTime { get; set; }
    #endregion

    /// <summary>
    /// One version per AssetBundle, indexed by the slot XmlConfigManager.GetABVersion returns;
    /// ABManager reads and writes it by that slot, and ResetGameData pads it to one entry per
    /// configured bundle.
    /// </summary>
    public List<int> AssetBundleVersion;
    //*********************************
}

#region Shop
public class CueData
{
    /// <summary>
    /// Durability -1 marks the default cue that GameDataManager adds; other cues get their
    /// durability from the cue settings.
    /// </summary>
    public int id;
    public int Durability;
    public bool Purchased;
}
#endregion

#region LevelData
public class LevelData
{
    public int package;
    public int id;
    public int star;
    public int tryCount;//第一局没有胜利失败也记录
}
#endregion
