using UnityEngine;
using System;

/// <summary>
/// 玩家数据类
/// </summary>
public class PlayerData
{
    /// <summary>
    /// Only TName and Email get values here; other strings stay null, flags false, DailyCoins zero.
    /// </summary>
    public PlayerData()
    {
        // UnityEngine.Random.Range with ints excludes the upper bound, so names run from
        // Player1000 to Player9998 and always carry four digits. Names are not unique between
        // players.
        TName = string.Format("Player{0}", UnityEngine.Random.Range(1000, 9999));
        // Email starts as "unknown" rather than null, so a profile without an email is marked by
        // that string.
        Email = "unknown";
    }

    /// <summary>
    /// BelveLio验证标识
    /// </summary>
    public string BelveLioToken { get; set; }

    /// <summary>
    /// BelveLio玩家ID
    /// </summary>
    public string BelveLioDataId { get; set; }

    /// <summary>
    /// 社交平台名
    /// </summary>
    public string SocialPlatform { get; set; }

    /// <summary>
    /// 用户名
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 社交平台Token
    /// </summary>
    public string SocialToken { get; set; }

    /// <summary>
    /// Token过期日期
    /// </summary>
    public DateTime ExpirationDate { get; set; }

    /// <summary>
    /// 用户Id
    /// </summary>
    public string UserId
    {
        get;
        set;
    }
    /// <summary>
    /// 是否绑定社交平台
    /// </summary>
    public bool SocialBound
    {
        get;
        set;
    }
    /// <summary>
    /// 每日金币
    /// </summary>
    public int DailyCoins
    {
        get;
        set;
    }
    /// <summary>
    /// 是否登陆
    /// </summary>
    public bool IsLogon
    {
        get;
        set;
    }
    /// <summary>
    /// 玩家名
    /// </summary>
    public string TName
    {
        get;
        set;
    }
    /// <summary>
    /// 邮箱
    /// </summary>
    public string Email
    {
        get;
        set;
    }
}
