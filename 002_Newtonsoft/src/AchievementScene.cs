using System;
using Language;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Controller of the Achievement scene: one row per achievement with its progress against the
/// first tier whose reward is not taken yet; an achieved tier's reward is paid once.
/// </summary>
public class AchievementScene : MonoBehaviour
{
    public GameObject Item;
    private string backKey;

    void Start()
    {
        foreach (AItem item in XmlConfigManager.Init._XmlConfig.AchievementList.AItem)
        {
            GameObject go = Instantiate(Item);
            go.transform.SetParent(transform.Find("Grid"), false);
            go.name = item.AchieveType.ToString();
            go.transform.Find("Title").GetComponent<Text>().text = LanguageService.Instance.GetFromFile("Achieve", go.name + ".Title");
            go.transform.Find("btn_get").GetComponent<Button>().onClick.AddListener(() => OnClick(go.name));
            Refresh(item.AchieveType);
        }
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
    }

    bool BackKeyPressed(string key)
    {
        SceneManager.LoadScene("Menu");
        return false;
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(backKey);
    }

    /// <summary>
    /// The tier shown: the first whose reward is not taken, or the last once all are taken.
    /// </summary>
    int Tier(int at)
    {
        int i = Array.IndexOf(GameDataManager.GameData.PlayerAchieve.LevelData[at].IsGetReward, false);
        return i < 0 ? 2 : i;
    }

    void Refresh(AchieveType at)
    {
        AchieveLevelData data = GameDataManager.GameData.PlayerAchieve.LevelData[(int)at];
        int tier = Tier((int)at);
        ALevel level = XmlConfigManager.Init._XmlConfig.AchievementList.AItem[(int)at].ALevel[tier];
        Transform row = transform.Find("Grid/" + at);
        row.Find("Progress").GetComponent<Text>().text = (int)GameDataManager.GameData.PlayerAchieve.Value[(int)at] + "/" + level.Target;
        row.Find("Reward").GetComponent<Text>().text = level.Reward.ToString();
        row.Find("btn_get").gameObject.SetActive(data.IsAchieved[tier] && !data.IsGetReward[tier]);
    }

    public void OnClick(string btnName)
    {
        AudioManager.Init.PlayBtnClick();
        if (btnName == "back")
        {
            BackKeyPressed(backKey);
            return;
        }
        AchieveType at = (AchieveType)Enum.Parse(typeof(AchieveType), btnName);
        AchieveLevelData data = GameDataManager.GameData.PlayerAchieve.LevelData[(int)at];
        int tier = Tier((int)at);
        if (data.IsAchieved[tier] && !data.IsGetReward[tier])
        {
            data.IsGetReward[tier] = true;
            ALevel level = XmlConfigManager.Init._XmlConfig.AchievementList.AItem[(int)at].ALevel[tier];
            GameDataManager.Init.IncomeAndExpenses(level.RewardType, level.Reward, "Achievement");
            Refresh(at);
            // ADProb_Achieve is a percentage of claims that show a fullscreen ad.
            if (UnityEngine.Random.Range(0, 100) < XmlConfigManager.Init._XmlConfig.Common.ADProb_Achieve)
            {
                IAPInterface.Init.FullscreenAD();
            }
        }
    }
}
