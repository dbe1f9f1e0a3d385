/*
 * Shows the result panel for a level in a level package. GameOver registers the back key, reports
 * the level's end and freezes game time. It then fills either the fail layout (negative star
 * count) or the success layout, and saves the game data. ShowButton waits one real second, may
 * show a fullscreen ad, then reveals the buttons. On success, Update uses unscaled time to reveal
 * the stars one at a time while the award counter climbs. OnClick goes back to level select, or
 * pays the package's cost to play the next level or to retry.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Language;
using DG.Tweening;

public class GameOverLevelScript : MonoBehaviour
{
    public static GameOverLevelScript Instance { get; private set; }
    private GameObject btn_back;
    private GameObject btn_again;
    private string backKey;
    private float animtime;
    private float animTotaltime;
    private float goldNumtime;
    private int award;
    private int star;
    private bool pass;
    /// <summary>
    /// One-based index of the next star image to reveal; GameOver resets it to 1.
    /// </summary>
    private int nextStar = 1;

    private BasePlayer player1;
    private BasePlayer player2;
    private Text awarttext;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        transform.localPosition = Vector3.zero;
        btn_back = transform.Find("btn_back").gameObject;
        btn_again = transform.Find("btn_again").gameObject;
        gameObject.SetActive(false);
    }

    private bool BackKeyPressed(string key)
    {
        // As on retry, a pause still set (time ran out with the spin picker open) is cleared, or
        // the next table would start frozen.
        Global.Pause = false;
        Global.BackToSelect = true;
        SceneManager.LoadScene("Select");
        return false;
    }

    void OnDestroy()
    {
        // backKey is only set once GameOver has run, so a panel that was never shown has no
        // handler to remove.
        if (!string.IsNullOrEmpty(backKey)) BackKeyManager.Init.RescindDelegate(backKey);
    }

    public void GameOver(int star, int award,bool time,int value,int combo,float hitrate,int residue, int consume)
    {
        gameObject.SetActive(true);
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/in"));
        // The back key is registered here, not in Start, so it only acts while the results are on
        // screen.
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
        ReportManager.Init.LevelEnd(Global.LevelPackage, Global.Level,star, consume);
        nextStar = 1;
        Time.timeScale = 0f;
        this.award = award;
        this.star = star;
        // Only a positive star count counts as a pass. A star count of 0 still uses the success
        // layout, but the again button then works as a retry.
        pass = star > 0;
        // LevelPackage is one-based, hence the -1 when indexing the settings list.
        var cost = XmlConfigManager.Init._LevelSetting.List[Global.LevelPackage - 1].cost;
        transform.Find("btn_again/cost").GetComponent<Text>().text = cost.ToString();
        if (star < 0)
        {
            StartCoroutine(ShowButton(true));
            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/lose"));
            transform.Find("bg/Fail").gameObject.SetActive(true);
            animtime = 0;
            transform.Find("bg/line2r").GetComponent<Text>().text = residue.ToString();
            transform.Find("bg/line2l").GetComponent<Text>().text = LanguageService.Instance.GetFromFile("GameOver", "RemainingBalls", "Remaining Balls");
            transform.Find("btn_again/Text").GetComponent<Text>().text = LanguageService.Instance.GetFromFile("Common", "Retry", "Retry");
        }
        else
        {
            StartCoroutine(ShowButton(false));
            if (star == 3) PoolGameController.GameInstance.PopupRate();
            // coverNum counts every level entry with a star value of 0 or more. challengeStar sums
            // the positive stars earned in the current package only.
            int challengeStar = 0, coverNum = 0;
            for (int i = 0; i < GameDataManager.GameData.LevelDataList.Count; i++)
            {
                var data = GameDataManager.GameData.LevelDataList[i];
                if (data.star >= 0) coverNum++;
                if (data.star > 0 && data.package == Global.LevelPackage)
                    challengeStar += data.star;
            }
            Global.CheckAchieve(AchieveType.Talent, AchieveValueType.cover, coverNum);
            // Only packages 1 to 4 have a star achievement; any other package checks none.
            switch (Global.LevelPackage)
            {
                case 1: Global.CheckAchieve(AchieveType.PoolStar, AchieveValueType.cover, challengeStar); break;
                case 2: Global.CheckAchieve(AchieveType.Holmes, AchieveValueType.cover, challengeStar); break;
                case 3: Global.CheckAchieve(AchieveType.RaceAgainstTime, AchieveValueType.cover, challengeStar); break;
                case 4: Global.CheckAchieve(AchieveType.MasterOfBillards, AchieveValueType.cover, challengeStar); break;
            }
            

            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/win"));
            transform.Find("bg/Secc").gameObject.SetActive(true);
            goldNumtime = 0;
            // A 1.1 s lead-in comes before the first star, then each star takes another 0.35 s.
            // For three stars that totals 1.1 + 3*0.35 = 2.15 s, which is also the divisor for the
            // coin counter. Zero stars run no animation and show no star.
            animtime = star > 0 ? 1.1f : 0;
            goldNumtime = animTotaltime = animtime + 0.35f*star;
            awarttext = transform.Find("bg/Secc/line1r").GetComponent<Text>();
            awarttext.text = "0";
            if (time)
            {
                transform.Find("bg/line2l").GetComponent<Text>().text = LanguageService.Instance.GetFromFile("GameOver", "RemainingTime", "Remaining Time");
                // value is in seconds; for example 125 shows as 02:05.
                transform.Find("bg/line2r").GetComponent<Text>().text = (value / 60).ToString("00") + ":" + (value % 60).ToString("00");
            }
            else
            {
                transform.Find("bg/line2l").GetComponent<Text>().text = LanguageService.Instance.GetFromFile("GameOver", "RemainingCues", "Remaining Cues");
                transform.Find("bg/line2r").GetComponent<Text>().text = value.ToString();
            }
            transform.Find("btn_again/Text").GetComponent<Text>().text = LanguageService.Instance.GetFromFile("Common", "NEXT", "NEXT");
        }
        transform.Find("bg/line3r").GetComponent<Text>().text = combo.ToString();
        // hitrate is a fraction; 0.876 truncates to 87%.
        transform.Find("bg/line4r").GetComponent<Text>().text = ((int)(hitrate * 100)).ToString() + "%";
        transform.SetAsLastSibling();
        GameDataManager.Init.SaveData();
    }

    IEnumerator ShowButton(bool retry)
    {
        btn_back.SetActive(false);
        btn_again.SetActive(false);
        // Real-time wait, because timeScale is 0 and a scaled wait would never end.
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(1));
        if(UnityEngine.Random.Range(0,100)<XmlConfigManager.Init._XmlConfig.Common.ADProb_LevelGameOver) IAPInterface.Init.FullscreenAD();
        // If levels remain in the package, or this is a retry, both buttons show with back moved
        // left to x = -100. Past the package's last level only back shows, centred at x = 0.
        if (Global.Level < XmlConfigManager.Init._LevelSetting.List[Global.LevelPackage - 1].levelCount || retry)
        {
            var backPosition = btn_back.transform.localPosition;
            btn_back.transform.localPosition = new Vector3(-100, backPosition.y, 0);
            btn_back.SetActive(true);
            btn_again.SetActive(true);
        }
        else
        {
            var backPosition = btn_back.transform.localPosition;
            btn_back.transform.localPosition = new Vector3(0, backPosition.y, 0);
            btn_back.SetActive(true);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // star doubles as the count of stars still to reveal and is decremented on each reveal.
        // animtime counts down to the next reveal.
        if (animtime > 0)
        {
            animtime -= Time.unscaledDeltaTime;
            // The counter starts only in the last 0.4 s before the first star; every later 0.35 s
            // gap falls inside that window, so it keeps running.
            if (animtime < 0.4f)
            {
                goldNumtime -= Time.unscaledDeltaTime;
                // The amount shown is the award scaled by the time elapsed out of the whole
                // animation, so it counts up.
                awarttext.text = ((int)(award * (animTotaltime - goldNumtime) / animTotaltime)).ToString();
                if (animtime <= 0)
                {
                    var img = transform.Find("bg/Secc/Star/Star" + nextStar.ToString()).GetComponent<Image>();
                    // SetUpdate(true) makes the tweens run on unscaled time; otherwise they would
                    // stay frozen at timeScale 0.
                    img.DOFade(1, 0.3f).SetUpdate(true);
                    img.transform.DOScale(Vector3.one, 0.3f).SetUpdate(true);
                    nextStar++;
                    star--;
                    if (star > 0)
                    {
                        animtime = 0.35f;
                    }
                    else
                    {
                        // After the last star the exact award is written, whatever point the
                        // count-up had reached.
                        awarttext.text = award.ToString();
                    }
                }
            }
        }
    }

    public void OnClick(string btn_name)
    {
        AudioManager.Init.PlayBtnClick();
        switch (btn_name)
        {
            case "btn_back":
                // Clears any leftover pause, as the back key handler does.
                Global.Pause = false;
                Global.BackToSelect = true;
                SceneManager.LoadScene("Select");
                break;
            case "btn_again":
                if (pass)
                {
                    if (Global.Level < XmlConfigManager.Init._LevelSetting.List[Global.LevelPackage - 1].levelCount)
                    {
                        if (GameDataManager.Init.GoldIncomeAndExpenses(-XmlConfigManager.Init._LevelSetting.List[Global.LevelPackage - 1].cost,"Challenge,NextLevel"))
                        {
                            // Global.Level is advanced only after the cost has been paid, then
                            // Main is loaded.
                            Global.Level++; SceneManager.LoadScene("Main");
                        }
                        else
                        {
                            // When the cost can't be paid, the shop opens additively on its gold
                            // page, over this panel.
                            Global.ShopShowType = PropertyType.Gold;
                            SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                        }
                    }
                    else
                    {
                        // After the package's last level the button leads to level select at no
                        // cost.
                        SceneManager.LoadScene("Select");
                    }
                }
                else
                {
                    if (GameDataManager.Init.GoldIncomeAndExpenses(-XmlConfigManager.Init._LevelSetting.List[Global.LevelPackage - 1].cost,"Challenge,Retry"))
                    {
                        Global.Pause = false;
                        // Game time was frozen in GameOver and must be restored before the retry
                        // loads.
                        Time.timeScale = 1;
                        SceneManager.LoadScene("Main");
                    }
                    else
                    {
                        Global.ShopShowType = PropertyType.Gold;
                        SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                    }
                }
                break;
        }
    }
}
