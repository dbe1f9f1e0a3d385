/*
 * Shows the end-of-run panel for the solo timed mode, where a lower time is better. Awake hides
 * the panel at once, so Start runs only after GameOver first activates it; that is when it plays
 * the entry sound and registers the back key. GameOver compares the run with the saved best time,
 * fills in either the record layout or the fail layout, and freezes game time. On a record, Update
 * then counts the reward text up toward the granted gold. OnClick returns to the menu or pays the
 * entry cost to replay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverAloneScript : MonoBehaviour
{
    public static GameOverAloneScript Instance { get; private set; }
    public Text RewardText;
    /// <summary>
    /// Key returned when the back-key handler is registered; OnDestroy passes it back to remove
    /// that handler.
    /// </summary>
    private string backKey;
    private BasePlayer player1;
    private BasePlayer player2;
    private bool newRecord;
    private int showReward;
    private int reward;

    void Awake()
    {
        Instance = this;
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/in"));
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
    }

    private bool BackKeyPressed(string key)
    {
        SceneManager.LoadScene("Menu");
        return false;
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(backKey);
    }

    public void GameOver(float time,int combo,float hitrate)
    {
        newRecord = false;
        // The old best is capped at 400 so its term in the reward formula is zero when there was
        // no earlier best, or when it was 400 s or slower.
        float lastTime = Mathf.Min(400f, GameDataManager.GameData.BestTime_Alone);
        if (GameDataManager.GameData.BestTime_Alone > time)
        {
            // float.MaxValue here means no best time existed before, so the rate prompt is skipped
            // on the very first record.
            if (GameDataManager.GameData.BestTime_Alone != float.MaxValue) PoolGameController.GameInstance.PopupRate();
            GameDataManager.GameData.BestTime_Alone = time;
            newRecord = true;
        }
        // Update counts the reward in fixed steps per frame rather than by deltaTime, so it still
        // runs while game time is frozen.
        Time.timeScale = 0f;
        if (newRecord)
        {
            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/win"));
            transform.Find("bg/Secc/line3r").GetComponent<Text>().text = combo.ToString();
            transform.Find("bg/Secc/line4r").GetComponent<Text>().text = ((int)(hitrate*100)).ToString()+"%";
            transform.Find("bg/Secc").gameObject.SetActive(true);
            transform.Find("bg/Secc/line2").GetComponent<Text>().text = "" + ((int)(time / 60)).ToString("00") + ":" + ((int)(time % 60)).ToString("00");
            // Example: time 200 with no earlier best gives 5000*(200/400)^4 = 312.5, minus 0,
            // which truncates to 312, plus 10, for a reward of 322. Finishing at 400 s or later
            // adds nothing from the first term.
            reward = ((int)(5000 * Mathf.Pow(Mathf.Max(0, 400f - time) / 400f, 4) - 5000 * Mathf.Pow(Mathf.Max(0, 400f - lastTime) / 400f, 4))+10);
            RewardText.text = "0";
            // The gold is granted right away; the counter in Update only animates the displayed
            // number.
            GameDataManager.Init.GoldIncomeAndExpenses(reward, "NewRecord");
        }
        else
        {
            transform.Find("bg/Fail/line3r").GetComponent<Text>().text = combo.ToString();
            transform.Find("bg/Fail/line4r").GetComponent<Text>().text = ((int)(hitrate * 100)).ToString() + "%";
            transform.Find("bg/Fail").gameObject.SetActive(true);
            transform.Find("bg/Fail/line1r").GetComponent<Text>().text = ((int)(time / 60)).ToString("00") + ":" + ((int)(time % 60)).ToString("00");
            transform.Find("bg/Fail/line2r").GetComponent<Text>().text = ((int)(GameDataManager.GameData.BestTime_Alone / 60)).ToString("00") + ":" + ((int)(GameDataManager.GameData.BestTime_Alone % 60)).ToString("00");
        }
        transform.Find("btn_again/cost").GetComponent<Text>().text = XmlConfigManager.Init._XmlConfig.Common.SingleCost.ToString();
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    // Update is called once per frame
    void Update()
    {
        if (newRecord && showReward < reward)
        {
            // Counts up by 9 per frame and clamps at the target, so a reward of 322 takes 36
            // frames to reach.
            showReward += 9;
            if (showReward > reward) showReward = reward;
            RewardText.text = showReward.ToString();
        }
    }

    public void OnClick(string btn_name)
    {
        AudioManager.Init.PlayBtnClick();
        switch (btn_name)
        {
            case "btn_back":
                SceneManager.LoadScene("Menu");
                break;
            case "btn_again":
                if (GameDataManager.Init.GoldIncomeAndExpenses(-XmlConfigManager.Init._XmlConfig.Common.SingleCost,"SinglePlay"))
                {
                    SceneManager.LoadScene("Main");
                    // Game time was frozen in GameOver and must be restored for the replay.
                    Time.timeScale = 1;
                }
                else
                {
                    Global.ShopShowType = PropertyType.Gold;
                    // Loaded additively so the shop opens on top of this panel when the player
                    // can't pay for a replay.
                    SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                }

                break;
        }
    }
}
