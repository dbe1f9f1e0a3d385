/*
 * Compile-time constants; AchieveCount sizes the achievement arrays that GameData builds.
 */
using UnityEngine;

public class Config {

	public const int DATA_VERSION_ID = 1;
    public const int Config_Version_ID = 100;
    public const int AB_Version_ID = 0;
    public const int AchieveCount = 15;
}
