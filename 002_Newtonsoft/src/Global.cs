/*
 * Holds game-wide state as static fields that any code can read or write without an instance, and
 * updates achievement progress. CheckAchieve changes the saved counter for one achievement
 * according to the value type. It then compares that counter with the three configured tier
 * targets, marks the first unmet tier that has been reached, and notifies subscribers through
 * GetAchieve.
 */
using UnityEngine;

public class Global
{
	public delegate void AchieveDelegate(AchieveType at);

	public static StoreTab StoreTab;

	public static bool BackToSelect = false;

	public static int LevelPackage = 1;

	public static int Level = 1;

	public static GameMode Mode = GameMode.teach;

	public static bool showHelp = false;

	public static bool getIPSecc = false;

	public static bool LoginComplete = false;

	public static bool LoginSecc = false;

	public static bool Pause = false;

	public static int pocketedBallCount = 0;

	public static bool Strike = false;

	public static string backScene;

	public static bool Init = false;

	public static bool Login = false;

	public static bool DailyPopup = false;

	public static bool Loading = true;

	public static float LoadingProgress = 0f;

	public static string UserIp = string.Empty;

	public static bool ShowShop = false;

	public static int Force = 65;

	public static int Aim = 50;

	public static bool LevelWin = false;

	public static bool LevelFail = false;

	public static bool Drag = false;

	public static PropertyType ShopShowType = PropertyType.Gold;

	public static int lastMode = 360;

	public static bool CheckSleep = false;

	public static int QualityLevel = -1;

	public static int DefaultRoom = 0;

	public static bool TapjoyAD = false;

	public static string VersionCode = "1";

	public static string Country = "unknown";

	public static string AndroidVersion = "6.0";

	public static SplashState splashState;

	public static float LoginProgress;

	public static Texture2D clothTexture;

	public static Texture2D frameTexture;

	public static GameObject frame;

	public static byte[] portraitbytes;

	public static Sprite portrait;

	public static string otherName;

	public static Sprite otherPortrait;

	public static int otherCue;

	public static Global.AchieveDelegate GetAchieve;

	/// <summary>
	/// Does nothing when no args are passed; args[0] must be a boxed int, since the cast throws
	/// InvalidCastException for any other type.
	/// </summary>
	public static void CheckAchieve(AchieveType at, AchieveValueType vt = AchieveValueType.accumulative, params object[] args)
	{
		if (args.Length > 0)
		{
			// The enum value indexes both the saved values and the configured achievement list, so
			// their orders must match.
			int achieveIndex = (int)at;
			if (vt == AchieveValueType.accumulative)
			{
				// Adds to the saved total, for example stored 4 plus args[0] 3 gives 7.
				GameDataManager.GameData.PlayerAchieve.Value[achieveIndex] += (int)args[0];
			}
			else if (vt == AchieveValueType.cover)
			{
				GameDataManager.GameData.PlayerAchieve.Value[achieveIndex] = (int)args[0];
			}
			else
			{
				// This branch keeps only the highest value seen: stored 10 and new 8 leaves 10.
				int newValue = (int)args[0];
				if (newValue > GameDataManager.GameData.PlayerAchieve.Value[achieveIndex])
				{
					GameDataManager.GameData.PlayerAchieve.Value[achieveIndex] = newValue;
				}
			}
			// Tiers are checked in order and the loop stops after marking one, so one call marks
			// at most one tier. With targets 5, 10, 20 and a value jumping from 0 to 12, only tier
			// 0 is marked now; tier 1 is marked on the next call, even if the value does not
			// change.
			for (int i = 0; i < 3; i++)
			{
				if (!GameDataManager.GameData.PlayerAchieve.LevelData[achieveIndex].IsAchieved[i] && GameDataManager.GameData.PlayerAchieve.Value[achieveIndex] >= XmlConfigManager.Init._XmlConfig.AchievementList.AItem[achieveIndex].ALevel[i].Target)
				{
					GameDataManager.GameData.PlayerAchieve.LevelData[achieveIndex].IsAchieved[i] = true;
					if (Global.GetAchieve != null)
					{
						// Subscribers get only the achievement type, once for each newly marked
						// tier.
						Global.GetAchieve(at);
					}
					break;
				}
			}
		}
	}
}
