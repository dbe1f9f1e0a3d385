/*
 * Keeps one instance across scene loads and updates achievement progress. CheckAchieve adds or
 * assigns the first argument to the stored value, then marks the lowest unachieved of three tiers
 * whose configured target is met and runs the callback.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
	public static AchievementManager Init;
	
	// Use this for initialization
	void Awake () {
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
    /// args[0] must be a boxed int for the cast; with no args nothing changes and the callback
    /// never runs.
    /// </summary>
    public void CheckAchieve(AchieveType index, System.Action callback, bool accumulated = false, params object[] args)
    {
        if(args.Length > 0)   //检查成就参数是否为空？
        {
            if (accumulated)     //当数据累加检查成就是否触发？
            {
                GameDataManager.GameData.PlayerAchieve.Value[(int)index] += (int)args[0];   //把参数的值累加到对应的成就ID上
            }
            else                //当数据赋值检查成就是否触发？
            {
                GameDataManager.GameData.PlayerAchieve.Value[(int)index] = (int)args[0];    //把参数的值直接赋值到对应的成就ID上
            }

            for (int i = 0; i < 3; i++)    //从低级到高级逐级检查成就是否完成，完成就发放对应的奖励
            {
                if (!GameDataManager.GameData.PlayerAchieve.LevelData[(int)index].IsAchieved[i]
					&& GameDataManager.GameData.PlayerAchieve.Value[(int)index] >= XmlConfigManager.Init._XmlConfig.AchievementList.AItem[(int)index].ALevel[i].Target)
                {
                    GameDataManager.GameData.PlayerAchieve.LevelData[(int)index].IsAchieved[i] = true;
                    if (callback != null) callback();
                    // At most one tier is marked per call. Example: with targets 10, 30 and 100
                    // and a value jumping from 0 to 50, tier 0 is marked now, and tier 1 on the
                    // next call that reaches this loop.
                    break;
                }
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
