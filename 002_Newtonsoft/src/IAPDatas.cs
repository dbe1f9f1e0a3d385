/*
 * Plain data holders for store products, purchases and their verification, user profiles,
 * leaderboard scores, account bindings and achievement progress; apart from the ordering of
 * ScoreData they carry no logic.
 */
using System;

public class SkusInfo
{
	public SkusInfo ()
	{
	}

	public string title { get; set; }
	public string price { get; set; }
	public string type { get; set; }
	public string description { get; set; }
	public string price_amount_micros { get; set; }
	public string price_currency_code { get; set; }
	public string productId { get; set; }
}

public class GooglePurchaseInfo
{
	public GooglePurchaseInfo ()
	{
	}
	public string orderId { get; set; }
	public string packageName { get; set; }
	public string productId { get; set; }
	public string purchaseTime { get; set; }
	public string purchaseState { get; set; }
	public string developerPayload { get; set; }
	public string purchaseToken { get; set; }
	public string signature { get; set; }
}

public class PurchaseInfo
{
	public PurchaseInfo ()
	{
	}

	public string orderId { get; set; }
	public string packageName { get; set; }
	public string productId { get; set; }
	public string purchaseTime { get; set; }
	public string purchaseState { get; set; }
	public string developerPayload { get; set; }
	public string purchaseToken { get; set; }
}

public class VerificationInfo
{
	public VerificationInfo ()
	{
	}

	public string PurchaseInfo { get; set; }
	public string Signature { get; set; }
	public string AppId { get; set; }
	public string Provider { get; set; }
}

public class ResultInfo
{

	public ResultInfo ()
	{
	}

	public string Result { get; set; }
	public string Signature { get; set; }
}

public class UserProfile
{
	public UserProfile ()
	{
	}

	public string ID { get; set; }
	public string Name { get; set; }
	public string PicUrl { get; set; }
	public UnityEngine.Texture2D Pic { get; set; }
	public int Score { get; set; }
	public bool InitCpld { get; set; }
}

public class ScoreData : System.IComparable <ScoreData>
{
	public ScoreData ()
	{
	}
	public string userId { get; set; }
	public string playerName { get; set; }
	public float score { get; set; }
	public int rank { get; set; }
	public string region { get; set; }
	public string platform { get; set; }
	
	
	/// <summary>
	/// Compares the other score against this one, so sorting puts the highest score first: this at
	/// 10 against another at 20 gives 1, which places this after it. A null argument counts as
	/// equal.
	/// </summary>
	public int CompareTo(ScoreData scoreData)
	{
		if(scoreData == null) return 0;
			return scoreData.score.CompareTo(this.score);
	}
}

public class BindingData
{
	public BindingData ()
	{
	}

	public string DataId { get; set; }
	public string Score { get; set; }
	public string Rank { get; set; }
	public string Region { get; set; }
	public string Platform { get; set; }
}

/// <summary>
/// A struct, so copies share the same two arrays: changing an element through a copy changes the
/// original's data too, while assigning a new array to a copy does not. GameData sizes both arrays
/// to Config.AchieveCount.
/// </summary>
public struct PlayerAchieve
{
    public float[] Value { get; set; }
    public AchieveLevelData[] LevelData { get; set; }
}
/// <summary>
/// Also a struct; GameData gives each instance two arrays of three flags.
/// </summary>
public struct AchieveLevelData
{
    public bool[] IsGetReward { get; set; }
    public bool[] IsAchieved { get; set; }
}
