/*
 * Runs a hi-lo guessing mini-game on a carousel of 15 numbered balls laid out on an ellipse.
 * Paying diamonds on start triggers a short spin to a random base ball. After that, each "hi" or
 * "lo" guess has its outcome decided up front by RandomBall, and Spin and Update animate the
 * carousel to the chosen ball. SpinComplete then scores the guess: a correct guess lights a round
 * marker and raises the reward, and a wrong guess runs Restart. Cashing out credits gold while
 * Update counts the shown reward down, then either restarts or loads the menu. The flags spin,
 * init, cashOut and exiting are shared across all of these, and a guess is only possible after the
 * setup spin has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using System.Globalization;
using DG.Tweening;

public class HiLoScene : MonoBehaviour
{
    /// <summary>
    /// Prefab spawned by Fly; it must carry a ChipErupt component.
    /// </summary>
    public GameObject chipFly;
    public GameObject ball;
    public GameObject balls;
    public GameObject HelpPrefab;
    /// <summary>
    /// Ball faces indexed by ball number; Start reads entries 0 to 14, so at least 15 are needed.
    /// </summary>
    public Sprite[] sprite;
    /// <summary>
    /// Table backgrounds as used here: 0 neutral, 1 after a correct guess, 2 after a wrong one.
    /// </summary>
    public Sprite[] table_sprite;
    /// <summary>
    /// Round markers: 0 unlit, 1 for a round that was won.
    /// </summary>
    public Sprite[] point_sprite;
    public Image light;
    public Text light_text;
    /// <summary>
    /// Indicator light: 0 idle, 1 win, 2 lose.
    /// </summary>
    public Sprite[] light_sprite;
    public Image[] costButton;
    /// <summary>
    /// Tier button looks: 0 for the selected tier, 1 for the others.
    /// </summary>
    public Sprite[] btn_Sprite;
    /// <summary>
    /// Parallel arrays: entry i of BallList and BallImList is ball i, the same index as its sprite.
    /// </summary>
    private GameObject[] BallList;
    private Image[] BallImList;
    public Image im_lastBall;
    private GameObject point_bg;

    public Text rewardText;
    public Text rewardTitle;
    public Text moneyText;
    public Image table;
    public Text[] costText;

    /// <summary>
    /// Screen height relative to 480; used only to scale the chip burst speed in Fly.
    /// </summary>
    private float screenScale = 0;
    /// <summary>
    /// Selected tier, 0 to 2, indexing HiLo.Multiple for costs and the reward list.
    /// </summary>
    private int costID = 0;
    private string backKey;

    /// <summary>
    /// Number of correct guesses in the current run, and the index into the tier's reward list for
    /// the next guess.
    /// </summary>
    private int round = 0;
    private bool spin = false;
    /// <summary>
    /// Angle is the carousel angle in degrees. StartRotation, TargetRotation, a1, a2 and t drive
    /// the two-phase easing that Update applies while spin is true.
    /// </summary>
    private float TargetRotation = 0;
    private float Angle = 0;
    private float StartRotation = 0;
    private float a1;
    private float a2;
    private float t = 0;
    /// <summary>
    /// False while the spin started by Reset is running, so SpinComplete treats its end as setup
    /// rather than as a guess result.
    /// </summary>
    private bool init = false;
    /// <summary>
    /// Outcome chosen by RandomBall before the spin starts; SpinComplete reads it when the spin
    /// ends.
    /// </summary>
    private bool win = false;
    /// <summary>
    /// When a cash-out countdown finishes, true loads the menu and false restarts the game.
    /// </summary>
    private bool exiting = false;
    /// <summary>
    /// Ellipse center used by GetScreenPoint.
    /// </summary>
    private Vector3 center = new Vector3(0, 280, 0);
    private ChipErupt chipErupt;

    /// <summary>
    /// Ball indexes 0 to 14: currentBall is the ball at the front, and lastBall is the one shown in
    /// the thumbnail.
    /// </summary>
    private int lastBall = -1;
    private int currentBall = -1;
    private int maxNo = -1;

    /// <summary>
    /// True from start until the first guess, which is covered by the start payment.
    /// </summary>
    private bool freeSpin = false;
    /// <summary>
    /// Gold balance captured just before a cash-out credit, used as the base of the animated money
    /// display.
    /// </summary>
    private int gold = 0;
    private bool cashOut = false;
    /// <summary>
    /// winReward is the amount currently won; showReward is the animated number on screen that
    /// Update moves toward it or drains during cash-out.
    /// </summary>
    private int winReward = 0;
    private int showReward = 0;

    /// <summary>
    /// Spin duration in seconds: 8 for a guess, 2.5 for the Reset spin.
    /// </summary>
    private float time = 8f;
    /// <summary>
    /// Horizontal and vertical radii of the carousel ellipse.
    /// </summary>
    private float radiusX = 150f;
    private float radiusY = 55f;

    private GameObject hilo;
    /// <summary>
    /// Seconds to wait after the cash-out count reaches zero before restarting or leaving.
    /// </summary>
    private float quitDelay = 0f;

    void Start()
    {
        screenScale = Screen.height / 480f;
        BallList = new GameObject[15];
        BallImList = new Image[15];
        // Ball 7 starts at the front.
        currentBall = 7;
        for (int i = 0; i < 15; i++)
        {
            GameObject go = Instantiate(ball);
            // Each ball is 24 degrees apart, so 15 balls fill the full 360 degrees. Ball 7 sits at
            // -90 degrees, where sin is -1: y = 280 - 55 + 65 = 290, which is the bottom of the
            // ellipse.
            go.transform.localPosition = GetScreenPoint((((i - currentBall) * 24 - 90) % 360)) + new Vector3(0, 65, 0);
            // Lower balls are nearer and drawn larger. The front ball at y 290 gets 270/560 ≈
            // 0.48, and the back ball at y 400 gets 160/560 ≈ 0.29.
            float depthScale = (560 - go.transform.localPosition.y) / 560;
            go.transform.localScale = new Vector3(depthScale, depthScale, 0);
            go.name = "Ball" + (i + 1);
            Image im = go.GetComponent<Image>();
            im.sprite = sprite[i];
            im.SetNativeSize();
            // Brightness depends on the angular distance from the back. At the front (180 degrees
            // away), brightness = 180/300 + 0.3 = 0.9, which is lifted to 0.95. At the back, brightness is 0.3.
            float brightness = Mathf.Abs((((i - currentBall) * 24 + 720) % 360) - 180f) / 300f + 0.3f;
            if (brightness > 0.8f)
                brightness = 0.5f + 0.5f * brightness;
            im.color = new Color(brightness, brightness, brightness);
            BallList[i] = go;
            BallImList[i] = im;
        }

        // Writes the configured cost onto the three tier buttons; Multiple needs at least three
        // entries.
        for (int i = 0; i < 3; i++)
        {
            transform.Find("bg/choice/btn_" + i + "/Amount").GetComponent<Text>().text = XmlConfigManager.Init._XmlConfig.HiLo.Multiple[i].cost.ToString();
        }

        // Setting Angle to -168 makes Rotation(Angle) reproduce this layout, so the first spin
        // continues smoothly from it.
        Angle = -currentBall * 24;
        im_lastBall.sprite = sprite[currentBall];
        // The back ball is the one with the highest y.
        int backIndex = 0;
        float maxY = -100;
        for (int i = 0; i < BallList.Length; i++)
        {
            if (maxY < BallList[i].transform.localPosition.y)
            {
                maxY = BallList[i].transform.localPosition.y;
                backIndex = i;
            }
        }
        // SetParent appends the ball as the last sibling, and UI draws later siblings on top.
        // Adding the back ball first and then pairs stepping toward the front leaves the front
        // balls on top. Indexes wrap around 15: with back ball 3 and i = 5, the pair is 13 and 8.
        BallList[backIndex].transform.SetParent(balls.transform, false);
        for (int i = 0; i <= 7; i++)
        {
            BallList[(backIndex - i < 0 ? 15 + backIndex - i : backIndex - i)].transform.SetParent(balls.transform, false);
            BallList[(backIndex + i >= 15 ? backIndex + i - 15 : backIndex + i)].transform.SetParent(balls.transform, false);
        }

        // Must be looked up before InitPoint runs, because InitPoint fills it.
        point_bg = transform.Find("bg/table/point_bg").gameObject;
        table.sprite = table_sprite[0];
        StartCoroutine(InitPoint());
        // The handle is kept so OnDestroy can unregister this handler.
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, false);
    }

    /// <summary>
    /// Back-key handler, also called by the close button; it always returns false. While a spin is
    /// running it does nothing.
    /// </summary>
    private bool BackKeyPressed(string key)
    {
        if (cashOut)
        {
            // A cash-out countdown is already running: fire more chips and mark exiting, so Update
            // loads the menu instead of restarting.
            Fly();
            this.exiting = true;
        }
        else if (!spin)
        {
            if (this.winReward > 0)
            {
                AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/hilo_cashout"));
                Global.CheckAchieve(AchieveType.GodOfGambiers, AchieveValueType.accumulative, winReward);
                // quitDelay is not set on this path. It is still 0 or already spent, so the menu
                // loads as soon as the countdown reaches zero.
                cashOut = true;
                // Snapshot taken before the credit; Update displays gold + (winReward -
                // showReward), so the balance climbs from here as the reward drains.
                gold = GameDataManager.GameData.Gold;
                GameDataManager.Init.GoldIncomeAndExpenses(winReward, "HiLo");
                transform.Find("bg/money").gameObject.SetActive(true);
            }
            else
                SceneManager.LoadScene("Menu");
            this.exiting = true;
        }
        return false;
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(backKey);
    }

    /// <summary>
    /// Adds reward labels above the markers built by InitPoint, only for list entries flagged
    /// showReward; InitPoint calls it last.
    /// </summary>
    void ShowRewardText()
    {
        // Uses the same integer spacing as InitPoint so each label lines up with its marker.
        float distance = 340 / (XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].List.Count - 1);
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].List.Count; i++)
        {
            if (XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].List[i].showReward)
            {
                GameObject rewardText = new GameObject();
                rewardText.AddComponent<RectTransform>();
                rewardText.AddComponent<Text>();
                rewardText.name = "rewardText";
                Text label = rewardText.GetComponent<Text>();
                // 25000 becomes "25K" and 2500 becomes "2.5K".
                label.text = (XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].List[i].reward / 1000f).ToString() + "K";
                // The last entry is the top prize: it is colored gold and pushed to the reward
                // panel as the jackpot. If that entry is not flagged, the panel is not updated
                // here.
                if (i == XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].List.Count - 1)
                {
                    label.color = new Color(1, 0.83f, 0.164f);
                    SetJackPotVisable(true, XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].List[i].reward);
                }
                else
                    label.color = Color.white;
                label.alignment = TextAnchor.MiddleCenter;
                label.font = Resources.Load<Font>("Font/MyriadWebPro-Bold");
                label.fontSize = 12;
                rewardText.transform.SetParent(point_bg.transform, false);
                rewardText.transform.localPosition = new Vector3(-168 + distance * i, 20, 0);
            }

        }
    }

    /// <summary>
    /// Re-sorts draw order each spin frame. It finds the back ball, then moves balls to the end of
    /// the sibling list working outward from it, so the two front-most balls, seven steps away on
    /// each side, end up drawn on top.
    /// </summary>
    void Sequence()
    {
        int backIndex = 0;
        float maxY = -100;
        for (int i = 0; i < BallList.Length; i++)
        {
            if (maxY < BallList[i].transform.localPosition.y)
            {
                maxY = BallList[i].transform.localPosition.y;
                backIndex = i;
            }
        }
        if (maxNo != backIndex)
        {
            for (int i = 0; i <= 7; i++)
            {
                BallList[backIndex + i >= 15 ? backIndex + i - 15 : backIndex + i].transform.SetAsLastSibling();
                BallList[backIndex - i < 0 ? 15 + backIndex - i : backIndex - i].transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// Places every ball for a carousel angle. An angle of -24·k puts ball k at -90 degrees, the
    /// front, which is what Spin and Reset aim for. Scale and brightness follow the same rules as
    /// in Start.
    /// </summary>
    void Rotation(float angle)
    {
        for (int i = 0; i < 15; i++)
        {
            BallList[i].transform.localPosition = GetScreenPoint((i * 24 - 90 + angle)) + new Vector3(0, 65, 0);
            float depthScale = (560 - BallList[i].transform.localPosition.y) / 560;
            BallList[i].transform.localScale = new Vector3(depthScale, depthScale, 0);
            float brightness = Mathf.Abs(((i * 24 + angle) % 360) - 180) / 300 + 0.3f;
            if (brightness > 0.8f)
                brightness = 0.5f + 0.5f * brightness;
            BallList[i].transform.localScale = new Vector3(depthScale, depthScale, 0);
            BallImList[i].color = new Color(brightness, brightness, brightness);
        }
    }

    /// <summary>
    /// Starts a guess spin that ends with ball at the front; it is ignored while a spin is running.
    /// The ball is the one already chosen by RandomBall.
    /// </summary>
    void Spin(int ball)
    {
        if (!spin)
        {
            light_text.transform.DOKill();
            light_text.transform.DOScaleY(0, 0.3f).SetDelay(10);
            freeSpin = false;
            light.sprite = light_sprite[0];
            transform.Find("bg/btn_changeBall").gameObject.SetActive(false);
            time = 8f;
            AudioClip hilo_rollingBalls = Resources.Load<AudioClip>("Audio/hilo_rollingBalls");
            // The rolling sound is repeated to roughly fill the spin: a 2-second clip plays
            // (int)(8 / 2) = 4 times.
            AudioManager.Init.StartCoroutine(AudioManager.Init.PlayShot(hilo_rollingBalls, (int)(time / hilo_rollingBalls.length)));
            table.sprite = table_sprite[0];
            // The previous front ball becomes the thumbnail, so the player can compare the result
            // with the ball they guessed against.
            lastBall = currentBall;
            currentBall = ball;
            if (lastBall >= 0)
            {
                im_lastBall.GetComponent<Image>().sprite = sprite[lastBall];
            }

            t = 0;
            // Reducing Angle to within one turn keeps the numbers small. The target is the landing
            // angle for ball plus eight full turns (2880 degrees), and it is equal modulo 360 to
            // the angle that puts ball at the front.
            StartRotation = Angle = Angle % 360;
            spin = true;
            TargetRotation = (-ball * 24) + 2880;
            // Each phase covers half the travel. For example, going from 192 to ball 10 gives a
            // target of 2640 and a travel of 2448: a1 = 2448/3.2² ≈ 239.1 and a2 = 2448/4.8² ≈
            // 106.3, so 1224 degrees are covered in the first 3.2 s and the rest in 4.8 s, ending
            // at rest.
            this.a1 = (this.TargetRotation - this.StartRotation) / Mathf.Pow(time * 0.4f, 2);
            this.a2 = (this.TargetRotation - this.StartRotation) / Mathf.Pow(time * 0.6f, 2);
        }
    }

    /// <summary>
    /// Setup spin at the start of a run or after "change": it picks a new base ball over 2.5 s and
    /// three turns. Clearing init makes SpinComplete show the guess buttons instead of scoring.
    /// </summary>
    void Reset()
    {
        if (!spin)
        {
            time = 2.5f;
            this.init = false;
            AudioClip hilo_rollingBalls = Resources.Load<AudioClip>("Audio/hilo_rollingBalls");
            AudioManager.Init.StartCoroutine(AudioManager.Init.PlayShot(hilo_rollingBalls, (int)(time / hilo_rollingBalls.length)));
            t = 0;
            StartRotation = Angle = Angle % 360;
            spin = true;
            // The int Range gives 1 to 12, so the base ball is never 0, 13 or 14. Both fields are
            // set so the thumbnail shows the base ball.
            currentBall = lastBall = Random.Range(1, 13);
            TargetRotation = (-lastBall * 24) + 1080;
            this.a1 = (this.TargetRotation - this.StartRotation) / Mathf.Pow(time * 0.4f, 2);
            this.a2 = (this.TargetRotation - this.StartRotation) / Mathf.Pow(time * 0.6f, 2);
        }
    }

    /// <summary>
    /// Returns the next ball index and sets win. Prob is the share of the other 14 balls on the
    /// guessed side: with currentBall 4, "hi" gives 10/14 ≈ 0.714.
    /// </summary>
    int RandomBall(bool Hi, ProbType type, float winProb = 0.5f)
    {
        float Prob = (Hi ? 14 - currentBall : currentBall) / 14f;
        switch (type)
        {
            case ProbType.natural:
                winProb = Prob;
                break;
            case ProbType.fixation:
                // Uses the configured chance unless the guessed side has no balls, in which case
                // the chance becomes 0.
                winProb = Prob == 0 ? Prob : winProb;
                break;
            case ProbType.enhance:
            default:
                // For enhance, the configured value is added to the natural odds. For example, 0.29
                // + 0.1 gives 0.39.
                winProb = Prob + winProb;
                break;
        }
        // The outcome is decided before any ball is picked. The ball is then drawn from the
        // matching side. The int Random.Range upper bound is exclusive, so a "hi" win draws from
        // currentBall+1 to 14.
        if (Random.Range(0f, 1f) <= winProb)
        {
            win = true;
            // If currentBall is 0 on a "lo" win, Random.Range(0, 0) returns 0, which equals the
            // current ball.
            return Hi ? Random.Range(currentBall + 1, 15) : Random.Range(0, currentBall);
        }
        // A loss draws from the opposite side. Apart from the edge noted above, neither branch can
        // return currentBall itself.
        win = false;
        return Hi ? Random.Range(0, currentBall) : Random.Range(currentBall + 1, 15);
    }

    /// <summary>
    /// Maps degrees to a point on the ellipse: -90 is the bottom (front) and 90 is the top (back).
    /// For example, -90 gives (0, 225).
    /// </summary>
    Vector3 GetScreenPoint(float angle)
    {
        float radians = angle / 180 * Mathf.PI;
        float x = center.x + this.radiusX * Mathf.Cos(radians);
        float y = center.y + this.radiusY * Mathf.Sin(radians);
        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// Shows the selected tier's diamond cost on every cost label; SpinComplete calls it whenever
    /// the guess buttons return.
    /// </summary>
    void SetCost()
    {
        int cost = XmlConfigManager.Init._XmlConfig.HiLo.Multiple[this.costID].cost;
        for (int i = 0; i < costText.Length; i++)
        {
            costText[i].text = cost.ToString();
        }
    }

    /// <summary>
    /// Spawns a chip burst at the reward panel; Update later lowers Amount to 15 once the countdown
    /// reaches zero. Speed scales with screen height: a 960-pixel screen doubles the 10 to 20.
    /// </summary>
    void Fly()
    {
        GameObject go = Instantiate(chipFly);
        this.chipErupt = go.GetComponent<ChipErupt>();
        this.chipErupt.Amount = 100;
        Vector2 rewardPosition = transform.Find("bg/reward").position;
        this.chipErupt.start = new Rect(rewardPosition, Vector2.zero);
        this.chipErupt.Speed = new Rect(-5, 5, 10 * screenScale, 10 * screenScale);
        go.transform.SetParent(transform, false);
    }

    /// <summary>
    /// Handles UI buttons by name. Payments call DiamondIncomeAndExpenses with a negative amount
    /// and treat a false result as unpaid, which opens the shop additively over this scene.
    /// </summary>
    public void OnClick(string btnName)
    {
        AudioManager.Init.PlayBtnClick();
        switch (btnName)
        {
            case "btn_help":
                GameObject help = Instantiate(HelpPrefab);
                help.transform.SetParent(transform, false);
                HelpScript helpScript = help.transform.GetComponent<HelpScript>();
                helpScript.alpha = 1.0f;
                helpScript.textKey = new List<string>() { "hilo" };
                helpScript.current = 0;
                Transform helpBg = help.transform.Find("bg");
                helpBg.localPosition = new Vector3(0, -430, 0);
                helpBg.DOLocalMoveY(-30, 0.5f).SetUpdate(true);
                break;
            case "hi":
                if (!exiting && !spin && !cashOut)
                {
                    // freeSpin short-circuits the charge, so the first guess after start costs
                    // nothing.
                    if (freeSpin || GameDataManager.Init.DiamondIncomeAndExpenses(-XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].cost, "HiLo"))
                    {
                        // Called before Spin because Spin clears freeSpin, and the dimmed buttons
                        // shown here must still be the free variants.
                        this.SetChoiseVisable(true, 1);
                        // round selects this guess's config entry; value is in ten-thousandths, so
                        // 1500 becomes 0.15.
                        Spin(RandomBall(true, XmlConfigManager.Init._XmlConfig.HiLo.Multiple[this.costID].List[round].ProbType, XmlConfigManager.Init._XmlConfig.HiLo.Multiple[this.costID].List[round].value / 10000f));
                    }
                    else
                    {
                        Global.ShopShowType = PropertyType.Diamond;
                        SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                    }
                }
                break;
            case "lo":
                if (!exiting && !spin && !cashOut)
                {
                    if (freeSpin || GameDataManager.Init.DiamondIncomeAndExpenses(-XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].cost, "HiLo"))
                    {
                        this.SetChoiseVisable(true, -1);
                        Spin(RandomBall(false, XmlConfigManager.Init._XmlConfig.HiLo.Multiple[this.costID].List[round].ProbType, XmlConfigManager.Init._XmlConfig.HiLo.Multiple[this.costID].List[round].value / 10000f));
                    }
                    else
                    {
                        Global.ShopShowType = PropertyType.Diamond;
                        SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                    }
                }
                break;
            case "change":
                // Charges the change price, then Reset picks a new base ball; the button returns
                // at the next setup.
                if (GameDataManager.Init.DiamondIncomeAndExpenses(-XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].change, "HiLo,change"))
                {
                    transform.Find("bg/btn_changeBall").gameObject.SetActive(false);
                    Reset();
                }
                else
                {
                    Global.ShopShowType = PropertyType.Diamond;
                    SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                }
                break;
            case "close":
                BackKeyPressed(backKey);
                break;
            case "cashout":
                // Gives a 1-second pause after the countdown reaches zero. exiting is cleared
                // below so Update restarts rather than leaving.
                quitDelay = 1;
                if (!spin && !cashOut)
                {
                    // The chip burst plays even when nothing has been won.
                    Fly();
                    if (this.winReward > 0)
                    {
                        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/hilo_cashout"));
                        Global.CheckAchieve(AchieveType.GodOfGambiers, AchieveValueType.accumulative, winReward);
                        cashOut = true;
                        gold = GameDataManager.GameData.Gold;
                        GameDataManager.Init.GoldIncomeAndExpenses(winReward, "HiLo");
                        transform.Find("bg/money").gameObject.SetActive(true);
                    }
                    this.exiting = false;
                }
                break;
            // The selected tier gets btn_Sprite[0] at 130x68, the others 104x50; InitPoint then
            // rebuilds the markers for that tier's list.
            case "btn_0":
                costID = 0;
                this.costButton[0].sprite = btn_Sprite[0];
                this.costButton[1].sprite = btn_Sprite[1];
                this.costButton[2].sprite = btn_Sprite[1];
                this.costButton[0].rectTransform.sizeDelta = new Vector2(130, 68);
                this.costButton[1].rectTransform.sizeDelta = new Vector2(104, 50);
                this.costButton[2].rectTransform.sizeDelta = new Vector2(104, 50);
                StartCoroutine(InitPoint());
                break;
            case "btn_1":
                costID = 1;
                this.costButton[0].sprite = btn_Sprite[1];
                this.costButton[1].sprite = btn_Sprite[0];
                this.costButton[2].sprite = btn_Sprite[1];
                this.costButton[1].rectTransform.sizeDelta = new Vector2(130, 68);
                this.costButton[0].rectTransform.sizeDelta = new Vector2(104, 50);
                this.costButton[2].rectTransform.sizeDelta = new Vector2(104, 50);
                StartCoroutine(InitPoint());
                break;
            case "btn_2":
                costID = 2;
                this.costButton[0].sprite = btn_Sprite[1];
                this.costButton[1].sprite = btn_Sprite[1];
                this.costButton[2].sprite = btn_Sprite[0];
                this.costButton[2].rectTransform.sizeDelta = new Vector2(130, 68);
                this.costButton[0].rectTransform.sizeDelta = new Vector2(104, 50);
                this.costButton[1].rectTransform.sizeDelta = new Vector2(104, 50);
                StartCoroutine(InitPoint());
                break;
            case "btn_start":
                // Pays the entry, then sets freeSpin so it also covers the first guess. The tier
                // panel is hidden and Reset spins; guessing becomes possible only after
                // SpinComplete's setup branch.
                if (freeSpin || GameDataManager.Init.DiamondIncomeAndExpenses(-XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].cost, "HiLo"))
                {
                    Global.CheckAchieve(AchieveType.GameMaster, AchieveValueType.accumulative, 1);
                    this.freeSpin = true;
                    transform.Find("bg/choice").gameObject.SetActive(false);
                    Reset();
                }
                else
                {
                    Global.ShopShowType = PropertyType.Diamond;
                    SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds one marker per reward entry. Destroy takes effect at the end of the frame, so
    /// childCount stays nonzero; the loop waits and retries until it is empty. This also removes
    /// old reward labels, and because markers are created before the labels, GetChild(round) in
    /// SpinComplete reaches a marker.
    /// </summary>
    private IEnumerator InitPoint()
    {
        while (point_bg.transform.childCount != 0)
        {
            for (int i = 0; i < point_bg.transform.childCount; i++)
            {
                Destroy(point_bg.transform.GetChild(i).gameObject);
            }
            yield return new WaitForSeconds(0.1f);
        }

        // Integer division, and Count - 1 is the divisor, so at least two entries are needed. With
        // 10 entries the step is 340/9 = 37, so markers run from -168 to 165.
        float distance = 340 / (XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].List.Count - 1);
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].List.Count; i++)
        {
            GameObject go = new GameObject();
            go.AddComponent<RectTransform>();
            go.gameObject.AddComponent<Image>();
            go.name = "Point" + i;
            go.transform.SetParent(point_bg.transform, false);
            go.GetComponent<Image>().sprite = point_sprite[0];
            go.GetComponent<Image>().SetNativeSize();
            go.transform.localPosition = new Vector3(-168 + (distance * i), 0, 0);
        }
        ShowRewardText();
    }

    /// <summary>
    /// With show true, the title is set to BigWin and the amount is formatted with invariant group
    /// separators (1234567 becomes "1,234,567"). Otherwise the title is set to YourWin with the
    /// current winReward unformatted.
    /// </summary>
    public void SetJackPotVisable(bool show, int bigwin)
    {
        if (show)
        {
            rewardTitle.text = Language.LanguageService.Instance.GetFromFile("MiniGame", "BigWin");
            rewardText.text = bigwin.ToString("0,0", CultureInfo.InvariantCulture);
        }
        else
        {
            rewardTitle.text = Language.LanguageService.Instance.GetFromFile("MiniGame", "YourWin");
            rewardText.text = winReward.ToString();
        }
    }

    /// <summary>
    /// Called by Update when a spin ends; init selects between the setup case after Reset and
    /// scoring a guess.
    /// </summary>
    public void SpinComplete()
    {
        if (!init)
        {
            light.sprite = light_sprite[0];
            init = true;
            // Both buttons are shown undimmed; free variants appear while freeSpin is still true.
            SetChoiseVisable(true, 0);
            im_lastBall.gameObject.SetActive(true);
            transform.Find("bg/btn_changeBall").gameObject.SetActive(true);
            transform.Find("bg/btn_changeBall/Amount").GetComponent<Text>().text = XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].change.ToString();
            if (lastBall >= 0)
            {
                im_lastBall.GetComponent<Image>().sprite = sprite[lastBall];
            }
            this.SetCost();
            SetJackPotVisable(false, 0);
        }
        else
        {
            if (win)
            {
                light.sprite = light_sprite[1];
                light_text.transform.DOKill();
                light_text.text = Language.LanguageService.Instance.GetFromFile("MiniGame", "Correct", "Correct!");
                light_text.transform.DOScaleY(1, 0.3f);
                // The popup scales in and hides after 10 s; DOKill first cancels any pending hide
                // from the previous result.
                light_text.transform.DOScaleY(0, 0.3f).SetDelay(10);
                AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/hilo_correct"));
                // The reward is replaced by this round's configured amount, not added to; Update
                // animates the display up to it.
                winReward = XmlConfigManager.Init._XmlConfig.HiLo.Multiple[costID].List[round].reward;
                point_bg.transform.GetChild(round).GetComponent<Image>().sprite = point_sprite[1];
                table.sprite = table_sprite[1];
                transform.Find("bg/reward/get").GetComponent<Button>().enabled = true;
                transform.Find("bg/reward/get").GetComponent<Image>().color = Color.white;
                transform.Find("bg/reward/get/Text").GetComponent<Text>().color = Color.white;
                SetChoiseVisable(true, 0);
                // After the increment, round counts correct guesses. At 10 the guess panel is
                // hidden, leaving only cash-out.
                round++;
                if (round >= 10)
                {
                    transform.Find("bg/hilo").gameObject.SetActive(false);
                    transform.Find("bg/bigwin").gameObject.SetActive(true);
                }
            }
            else
            {
                light_text.transform.DOKill();
                light_text.text = Language.LanguageService.Instance.GetFromFile("MiniGame", "Youlose", "You lose!");
                light_text.transform.DOScaleY(1, 0.3f);
                light_text.transform.DOScaleY(0, 0.3f).SetDelay(10);
                light.sprite = light_sprite[2];
                table.sprite = table_sprite[2];
                AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/hilo_wrong"));
                winReward = 0;
                // A loss ends the run; Restart resets the state and, after a pause, shows the tier
                // panel again.
                StartCoroutine(Restart());
            }
            this.SetCost();
        }
    }

    /// <summary>
    /// Clears the run. The flags, rewards, cash-out button and guess panel are reset immediately;
    /// after 2 s round is zeroed, the tier panel returns and the markers are rebuilt.
    /// </summary>
    private IEnumerator Restart()
    {
        transform.Find("bg/bigwin").gameObject.SetActive(false);
        transform.Find("bg/reward/get").GetComponent<Button>().enabled = false;
        transform.Find("bg/reward/get").GetComponent<Image>().color = new Color(0.42f, 0.42f, 0.42f);
        transform.Find("bg/reward/get/Text").GetComponent<Text>().color = new Color(0.42f, 0.42f, 0.42f);
        transform.Find("bg/money").gameObject.SetActive(false);
        this.exiting = false;
        // Clearing cashOut here also stops Update's countdown branch.
        this.cashOut = false;
        this.showReward = 0;
        this.winReward = 0;
        SetChoiseVisable(false, 0);
        this.rewardText.text = "0";
        yield return new WaitForSeconds(2);
        round = 0;
        transform.Find("bg/choice").gameObject.SetActive(true);
        SetChoiseVisable(false, 0);
        light.sprite = light_sprite[0];
        table.sprite = table_sprite[0];
        this.im_lastBall.gameObject.SetActive(false);
        StartCoroutine(InitPoint());
    }

    /// <summary>
    /// Shows or hides the guess panel. When shown, it picks the free or paid pair according to
    /// freeSpin and tints it: 0 leaves both white, 1 dims "lo" to 0.5 grey, and -1 dims "hi". Any
    /// other value leaves the colors as they were.
    /// </summary>
    private void SetChoiseVisable(bool visable, int choice)
    {
        // The panel is found once and cached.
        if (!hilo)
        {
            hilo = transform.Find("bg/hilo").gameObject;
        }
        hilo.SetActive(visable);
        if (visable)
        {
            if (freeSpin)
            {
                hilo.transform.Find("btn_hi_Free").gameObject.SetActive(true);
                hilo.transform.Find("btn_lo_Free").gameObject.SetActive(true);
                hilo.transform.Find("btn_hi").gameObject.SetActive(false);
                hilo.transform.Find("btn_lo").gameObject.SetActive(false);
                switch (choice)
                {
                    case 0:
                        hilo.transform.Find("btn_hi_Free").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_lo_Free").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_hi_Free/Text").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_lo_Free/Text").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_hi_Free/Image").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_lo_Free/Image").GetComponent<Image>().color = Color.white;
                        break;
                    case 1:
                        hilo.transform.Find("btn_hi_Free").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_lo_Free").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_hi_Free/Text").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_lo_Free/Text").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_hi_Free/Image").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_lo_Free/Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                        break;
                    case -1:
                        hilo.transform.Find("btn_hi_Free").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_lo_Free").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_hi_Free/Text").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_lo_Free/Text").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_hi_Free/Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_lo_Free/Image").GetComponent<Image>().color = Color.white;
                        break;
                }
            }
            else
            {
                // The paid pair also has a cost label and a diamond icon, which get the same tint.
                hilo.transform.Find("btn_hi_Free").gameObject.SetActive(false);
                hilo.transform.Find("btn_lo_Free").gameObject.SetActive(false);
                hilo.transform.Find("btn_hi").gameObject.SetActive(true);
                hilo.transform.Find("btn_lo").gameObject.SetActive(true);
                switch (choice)
                {
                    case 0:
                        hilo.transform.Find("btn_hi").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_lo").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_hi/Text").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_lo/Text").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_hi/Image").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_lo/Image").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_hi/Amount").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_lo/Amount").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_hi/Icon_Diamond").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_lo/Icon_Diamond").GetComponent<Image>().color = Color.white;
                        break;
                    case 1:
                        hilo.transform.Find("btn_hi").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_lo").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_hi/Text").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_lo/Text").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_hi/Image").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_lo/Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_hi/Amount").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_lo/Amount").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_hi/Icon_Diamond").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_lo/Icon_Diamond").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                        break;
                    case -1:
                        hilo.transform.Find("btn_hi").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_lo").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_hi/Text").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_lo/Text").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_hi/Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_lo/Image").GetComponent<Image>().color = Color.white;
                        hilo.transform.Find("btn_hi/Amount").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_lo/Amount").GetComponent<Text>().color = Color.white;
                        hilo.transform.Find("btn_hi/Icon_Diamond").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
                        hilo.transform.Find("btn_lo/Icon_Diamond").GetComponent<Image>().color = Color.white;
                        break;
                }
            }

        }
    }

    /// <summary>
    /// Each frame, this either drains the reward during cash-out or counts it up after a win, and
    /// then advances any running spin.
    /// </summary>
    void Update()
    {
        if (cashOut)
        {
            // Drains by 8% or at least 31 per frame: 5000 becomes 4600. Below 388 the step is
            // always 31.
            showReward -= Mathf.Max((int)(showReward * 0.08f), 31);
            if (showReward < 0)
            {
                showReward = 0;
                // quitDelay only counts down once the display has reached zero.
                quitDelay -= Time.deltaTime;
                if (quitDelay <= 0)
                {
                    cashOut = false;
                    if (this.exiting)
                        SceneManager.LoadScene("Menu");
                    else
                        StartCoroutine(Restart());
                }
            }

            // As showReward falls to 0, the balance shown rises from the snapshot to snapshot +
            // winReward.
            moneyText.text = (gold + (winReward - showReward)).ToString();
            if (this.showReward != 0)
                this.rewardText.text = this.showReward.ToString("0,0", CultureInfo.InvariantCulture);
            else
            {
                this.rewardText.text = "0";
                // Once the count is finished, the chip burst is cut down to 15.
                if (chipErupt && chipErupt.Amount > 15)
                    chipErupt.Amount = 15;
            }
        }
        else if (showReward < winReward)
        {
            // Climbs by 5% of the gap or at least 31: from 0 toward 2000 that is +100, then +95,
            // and so on. Gaps under 620 move by 31, and the value is then clamped to winReward.
            showReward += Mathf.Max((int)((winReward - showReward) * 0.05f), 31);
            if (showReward > winReward)
                showReward = winReward;
            if (this.showReward != 0)
                this.rewardText.text = this.showReward.ToString("0,0", CultureInfo.InvariantCulture);
            else
            {
                this.rewardText.text = "0";
            }
        }

        if (spin)
        {
            t += Time.deltaTime;
            // The first phase accelerates from StartRotation; its end point is halfway to the
            // target.
            if (t <= time * 0.4f)
            {
                this.Angle = 0.5f * a1 * t * t + this.StartRotation;
            }
            else if (t <= time)
            {
                // The mirror of the first phase: it slows to zero speed exactly at TargetRotation
                // at time t = time.
                this.Angle = this.TargetRotation - 0.5f * a2 * (time - t) * (time - t);
            }
            else
            {
                this.Angle = this.TargetRotation;
                this.spin = false;
                // Runs after spin is cleared, so guess buttons pressed during SpinComplete's frame
                // are not blocked.
                SpinComplete();
            }

            Rotation(Angle % 360);

            // Runs after Rotation because it chooses draw order from the y positions just set.
            Sequence();
        }
    }
}
