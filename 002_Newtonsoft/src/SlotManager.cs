/*
 * Runs a three-reel slot machine screen: dragging the btn_play handle charges gold and starts a
 * spin, Update animates the reels, and the payout is credited when the last reel stops. Spin draws
 * a bonus from the configured probabilities and fixes the symbol each reel must stop on. It also
 * precomputes per-reel start, target and acceleration values, which Update turns into positions
 * through Move. The shared spin flag blocks bet changes, leaving the scene and new pulls until
 * SpinComplete runs. rewardText counts up toward winReward a step per frame, and after a refused
 * charge it follows the gold balance while the additive Shop scene is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Globalization;

public class SlotManager : MonoBehaviour
{
    /// <summary>扣钱的倍数</summary>
    public int multiple = 1;
    public GameObject chipFly;
    /// <summary>
    /// Cumulative probability per bonus, built in Start; Dictionary.Add throws if two SlotItems
    /// share the same Bonus.
    /// </summary>
    Dictionary<Bonus, int> dic_bonus;

    public Button btn_play;
    public GameObject btn_Play_rod;
    public GameObject costBunble;
    public Text cost;
    public Image[] Arrows;
    public Sprite[] item_Sprite;
    /// <summary>
    /// Reel objects indexed [reel, row]; each is named "Ball" plus its symbol index, which Spin
    /// reads back with Substring(4, 1), so indices must stay single digits.
    /// </summary>
    GameObject[,] item;
    /// <summary>
    /// Symbol index placed at each [reel, row] in Start.
    /// </summary>
    int[,] order;
    public Transform balls;
    /// <summary>上一轮游戏获得的金币</summary>
    public Text rewardText;
    public Image[] costButton;
    public Sprite[] btn_Sprite;

    public GameObject[] frame;
    public GameObject paytable;

    /// <summary>
    /// Screen height relative to 480 px, e.g. 960 px gives 2; scales the ChipErupt speed in Fly.
    /// </summary>
    float screenScale;
    ChipErupt cf;
    /// <summary>
    /// Token returned when BackKeyPressed is registered, needed to rescind it in OnDestroy.
    /// </summary>
    string backKey;
    /// <summary>
    /// Arrow chase indices: head starts two ahead of tail, and Update advances both by one every
    /// 0.3 s, brightening the head and dimming the tail.
    /// </summary>
    int arrowHead = 2;
    int arrowTail;
    /// <summary>
    /// While false, Update stops cycling arrow fades; set through ShowArrows.
    /// </summary>
    bool ArrowFalsh;
    float arrowTime;
    /// <summary>
    /// True while a drag that began on the handle runs and has not yet reached the full pull.
    /// </summary>
    bool pressed;
    /// <summary>
    /// World y of the handle at rest; the pull range runs from here down by 14% of the screen
    /// height.
    /// </summary>
    float oPos;

    float rod_oPos;

    void Start()
    {
        screenScale = Screen.height / 480f;
        // Loaded once here and reused for every payout in reward.
        cashOutAudioClip = Resources.Load<AudioClip>("Audio/slot_coin");
        AudioClipLength = cashOutAudioClip.length;

        //初始化概率字典
        dic_bonus = new Dictionary<Bonus, int>();
        // Running sum of Prob, so each bonus maps to the upper bound of its range; e.g. Probs 10
        // and 20 give 10 and 30.
        int sum = 0;
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.Slot.SlotItem.Count; i++)
        {
            sum += XmlConfigManager.Init._XmlConfig.Slot.SlotItem[i].Prob;
            dic_bonus.Add(XmlConfigManager.Init._XmlConfig.Slot.SlotItem[i].Bonus, sum);
        }
        //初始化位移
        item = new GameObject[3, 5];
        order = new int[3, 5];
        // Each reel gets five rows spaced 100 apart at y = -103 down to -503; rows below -225 wrap
        // up by 500, giving -103, -203, 197, 97, -3 before the shift below.
        for (int i = 0; i < 3; i++)
        {
            List<int> sequence = new List<int>() { 0, 1, 2, 3, 4 };
            // Row that holds symbol 4 in this reel, turned into a row shift by the switch.
            int p = 0;
            for (int j = 0; j < 5; j++)
            {
                GameObject go = new GameObject();
                go.AddComponent<RectTransform>();
                go.AddComponent<Image>();
                int pick = Random.Range(0, sequence.Count);
                go.GetComponent<Image>().sprite = item_Sprite[sequence[pick]];
                order[i, j] = sequence[pick];
                if (sequence[pick] == 4)
                {
                    p = j;
                }
                // Removing the pick means each reel is a permutation of symbols 0-4 with no
                // repeats.
                sequence.RemoveAt(pick);
                go.name = "Ball" + order[i, j].ToString();
                go.GetComponent<Image>().SetNativeSize();
                go.transform.SetParent(balls, false);
                go.transform.localPosition = new Vector3(-105 + i * 105, -103 + j * -100, 0);

                if (go.transform.localPosition.y < -225)
                {
                    go.transform.localPosition += new Vector3(0, 500, 0);
                }
                item[i, j] = go;
            }
            // Maps the row of symbol 4 to a shift that puts it at y = -3, the line Spin later
            // stops result symbols on; e.g. row 2 at 197 with shift -2 gives -3, row 1 at -203
            // with shift 2 gives -3.
            switch (p)
            {
                case 0: p = 1; break;
                case 4: p = 0; break;
                case 1: p = 2; break;
                case 2: p = -2; break;
                case 3: p = -1; break;
            }
            for (int j = 0; j < 5; j++)
            {
                // Records the shift as the reel's current offset, which Spin reduces mod 500 into
                // its start.
                targetMove[i] = p * 100;
                item[i, j].transform.localPosition += new Vector3(0, p * 100, 0);
                // Wraps shifted rows back into the 500-unit band holding the five rows.
                if (item[i, j].transform.localPosition.y < -225)
                {
                    item[i, j].transform.localPosition += new Vector3(0, 500, 0);
                }
                if (item[i, j].transform.localPosition.y > 225)
                {
                    item[i, j].transform.localPosition += new Vector3(0, -500, 0);
                }
            }
        }
        // Default bet is multiple1; the three button labels show cost times each configured
        // multiplier.
        multiple = XmlConfigManager.Init._XmlConfig.Slot.multiple1;
        cost.text = (XmlConfigManager.Init._XmlConfig.Slot.cost * multiple).ToString();
        costButton[0].transform.Find("Text").GetComponent<Text>().text = (XmlConfigManager.Init._XmlConfig.Slot.cost * XmlConfigManager.Init._XmlConfig.Slot.multiple1).ToString();
        costButton[1].transform.Find("Text").GetComponent<Text>().text = (XmlConfigManager.Init._XmlConfig.Slot.cost * XmlConfigManager.Init._XmlConfig.Slot.multiple2).ToString();
        costButton[2].transform.Find("Text").GetComponent<Text>().text = (XmlConfigManager.Init._XmlConfig.Slot.cost * XmlConfigManager.Init._XmlConfig.Slot.multiple3).ToString();
        ShowArrows(true);

        //初始化文本
        rewardText.text = GameDataManager.GameData.Gold.ToString("0,0", CultureInfo.InvariantCulture);

        // Rest positions captured here are the reference for every drag clamp and return tween.
        oPos = btn_play.transform.position.y;
        rod_oPos = btn_Play_rod.transform.position.y;
        //注册拖拽
        EventTriggerListener.Get(gameObject).onDrag += OnOnDrag;
        // Drags are caught on this whole object; OnBeginDrag decides whether one hits the handle.
        EventTriggerListener.Get(gameObject).onEndDrag += OnEndDrag;
        EventTriggerListener.Get(gameObject).onBeginDrag += OnBeginDrag;

        // Loops for the object's lifetime; Unity stops the coroutine when the object is destroyed.
        StartCoroutine(bunbleSpringing());
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
    }
    /// <summary>抽奖特效</summary>
    void Fly()
    {
        // Spawns a ChipErupt of 40 chips from a 200 by 10 strip centred horizontally on the reels,
        // speed scaled by screenScale.
        GameObject go = Instantiate(chipFly);
        cf = go.GetComponent<ChipErupt>();
        cf.Amount = 40;
        Vector2 posi = transform.Find("Slot/Machine/Balls").position;
        cf.start = new Rect(posi + new Vector2(-100, 0), new Vector2(200, 10));
        cf.Speed = new Rect(-5, 5, 10 * screenScale, 10 * screenScale);
        go.transform.SetParent(transform, false);
    }
    private bool BackKeyPressed(string key)
    {
        // Back closes an open paytable first; otherwise it leaves for Menu only when no spin is
        // running.
        if (paytable.activeSelf)
        {
            paytable.SetActive(false);
        }
        else if (!spin)
        {
            SceneManager.LoadScene("Menu");
        }
        return false;
    }
    void OnDestroy()
    {
        // Releases the registration made in Start by its token.
        BackKeyManager.Init.RescindDelegate(backKey);
    }
    /// <summary>显隐箭头</summary>
    public void ShowArrows(bool visable)
    {
        // Turning off also stops the chase in Update; arrows keep whatever fade level they had.
        ArrowFalsh = visable;
        if (visable)
        { for (int i = 0; i < Arrows.Length; i++) { Arrows[i].gameObject.SetActive(true); } }
        else
        { for (int i = 0; i < Arrows.Length; i++) { Arrows[i].gameObject.SetActive(false); } }
    }
    /// <summary>
    /// Bet buttons are ignored during a spin because SpinComplete multiplies the payout by the
    /// current multiple, so a change mid-spin would pay at a different bet than was charged. The
    /// chosen button gets btn_Sprite[0], the others btn_Sprite[1].
    /// </summary>
    public void OnClick(string name)
    {
        AudioManager.Init.PlayBtnClick();
        switch (name)
        {
            case "btn_1":
                if (!spin)
                {
                    multiple = XmlConfigManager.Init._XmlConfig.Slot.multiple1;
                    cost.text = (XmlConfigManager.Init._XmlConfig.Slot.cost * multiple).ToString();
                    costButton[0].sprite = btn_Sprite[0];
                    costButton[1].sprite = btn_Sprite[1];
                    costButton[2].sprite = btn_Sprite[1];
                    costButton[0].SetNativeSize();
                    costButton[1].SetNativeSize();
                    costButton[2].SetNativeSize();
                }
                break;
            case "btn_2":
                if (!spin)
                {
                    multiple = XmlConfigManager.Init._XmlConfig.Slot.multiple2;
                    cost.text = (XmlConfigManager.Init._XmlConfig.Slot.cost * multiple).ToString();
                    costButton[0].sprite = btn_Sprite[1];
                    costButton[1].sprite = btn_Sprite[0];
                    costButton[2].sprite = btn_Sprite[1];
                    costButton[0].SetNativeSize();
                    costButton[1].SetNativeSize();
                    costButton[2].SetNativeSize();
                }
                break;
            case "btn_3":
                if (!spin)
                {
                    multiple = XmlConfigManager.Init._XmlConfig.Slot.multiple3;
                    cost.text = (XmlConfigManager.Init._XmlConfig.Slot.cost * multiple).ToString();
                    costButton[0].sprite = btn_Sprite[1];
                    costButton[1].sprite = btn_Sprite[1];
                    costButton[2].sprite = btn_Sprite[0];
                    costButton[0].SetNativeSize();
                    costButton[1].SetNativeSize();
                    costButton[2].SetNativeSize();
                }
                break;
            case "paytable":
                paytable.SetActive(true);
                break;
            case "close_paytable":
                paytable.SetActive(false);
                break;
            case "close":
                if (!spin)
                {
                    SceneManager.LoadScene("Menu");
                }
                break;
        }
    }
    IEnumerator bunbleSpringing()
    {
        while (true)
        {
            // SetUpdate(true) lets the shake ignore Time.timeScale, while the 5 s wait between
            // shakes uses scaled time.
            costBunble.transform.DOShakeScale(0.8f, 0.2f, 10, 90).SetUpdate(true);
            yield return new WaitForSeconds(5);
        }
    }
    #region 拖拽
    void OnBeginDrag(GameObject go, Vector2 pos)
    {
        if (!spin)
        {
            Vector2 position = new Vector2(btn_play.transform.position.x, btn_play.transform.position.y);
            // A drag counts as a pull only if it starts within 50 units of the handle's position;
            // other drags are ignored until the next begin.
            if (Vector2.Distance(pos, position) < 50)
            {
                pressed = true;
                ShowArrows(false);
            }
        }
    }
    void OnOnDrag(GameObject go, Vector2 pos)
    {
        if (pressed)
        {
            // The handle follows the pointer vertically; the branches below clamp it to [oPos -
            // 0.14 * Screen.height, oPos].
            btn_play.transform.position = new Vector3(btn_play.transform.position.x, pos.y, 0);
            if (pos.y > oPos)
            {
                btn_play.transform.position = new Vector3(btn_play.transform.position.x, oPos, 0);
                // At the top clamp y - oPos is 0, so the rod's scale and position return to 1 and
                // rod_oPos.
                btn_Play_rod.transform.localScale = new Vector3(1, 1 + 0.3f * (btn_play.transform.position.y - oPos) / (Screen.height * 0.14f), 1);
                btn_Play_rod.transform.position = new Vector3(btn_Play_rod.transform.position.x, rod_oPos + (btn_play.transform.position.y - oPos) * 0.5f, 0);
            }
            else if (pos.y < oPos - Screen.height * 0.14f)
            {
                // Full pull, e.g. 67.2 units below rest on a 480 px screen: the rod scales to 0.7
                // and drops by half the handle travel.
                btn_play.transform.position = new Vector3(btn_play.transform.position.x, oPos - Screen.height * 0.14f, 0);
                btn_Play_rod.transform.localScale = new Vector3(1, 1 + 0.3f * (btn_play.transform.position.y - oPos) / (Screen.height * 0.14f), 1);
                btn_Play_rod.transform.position = new Vector3(btn_Play_rod.transform.position.x, rod_oPos + (btn_play.transform.position.y - oPos) * 0.5f, 0);
                // Clearing pressed ends the drag as a pull, so OnEndDrag leaves the handle down
                // and SpinComplete tweens it back later.
                pressed = false;
                // The bet is cost times multiple; on success the display jumps to the reduced
                // balance before the spin starts.
                if (GameDataManager.Init.GoldIncomeAndExpenses(-multiple * XmlConfigManager.Init._XmlConfig.Slot.cost, "Slot"))
                {
                    showReward = GameDataManager.GameData.Gold;
                    rewardText.text = showReward.ToString("0,0", CultureInfo.InvariantCulture);
                    Spin();
                }
                else
                {
                    // When the charge is refused, the handle returns as on a released drag and the
                    // Shop scene loads additively on top.
                    costBunble.SetActive(true);
                    btn_play.transform.DOMoveY(oPos, 0.3f).SetUpdate(true);
                    btn_Play_rod.transform.DOMoveY(rod_oPos, 0.3f).SetUpdate(true);
                    btn_Play_rod.transform.DOScaleY(1, 0.3f).SetUpdate(true);
                    ShowArrows(true);

                    Debug.Log("金钱不够。跳转IAP");
                    Global.ShopShowType = PropertyType.Gold;
                    SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                    // While purchasing is set and no count-up runs, Update keeps rewardText in
                    // step with the balance, so changes made while the shop is open appear.
                    purchasing = true;
                }
            }
        }
    }
    void OnEndDrag(GameObject go, Vector2 pos)
    {
        if (pressed)
        {
            // Releasing before the full pull costs nothing: handle, rod and arrows return to rest.
            pressed = false;
            costBunble.SetActive(true);
            btn_play.transform.DOMoveY(oPos, 0.3f).SetUpdate(true);
            btn_Play_rod.transform.DOMoveY(rod_oPos, 0.3f).SetUpdate(true);
            btn_Play_rod.transform.DOScaleY(1, 0.3f).SetUpdate(true);
            ShowArrows(true);
        }
    }
    #endregion
    #region 开关机
    /// <summary>
    /// Symbol index each reel must stop on, chosen in Spin.
    /// </summary>
    int[] result = new int[3];
    /// <summary>
    /// Reels that are part of the win; SpinComplete shows frame[i] for each.
    /// </summary>
    bool[] winstate = new bool[3];
    /// <summary>
    /// Stop time in seconds per reel, so reels halt left to right at 7, 8 and 9 s; PlayStopAudio
    /// uses the same times.
    /// </summary>
    float[] time = new float[] { 7, 8, 9 };
    /// <summary>
    /// a1 is the acceleration over the first 3 s, a2 the deceleration until time[i]; each is set so
    /// its phase covers half the distance.
    /// </summary>
    float[] a1 = new float[3];
    float[] a2 = new float[3];
    /// <summary>
    /// targetMove holds each reel's final offset, startMove its offset when the spin begins.
    /// </summary>
    float[] targetMove = new float[3];
    float[] startMove = new float[3];
    /// <summary>开始转动</summary>
    void Spin()
    {
        // Hides costBunble until SpinComplete shows it again, then draws the bonus, fixes per-reel
        // results and precomputes the motion Update plays.
        costBunble.SetActive(false);
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/slot_pull"));
        AudioClip spin_Audio = Resources.Load<AudioClip>("Audio/slot_run");
        // Passes max(1, (int)(7 / length)) so the run sound covers about the 7 s until the first
        // stop; e.g. a 2.5 s clip gives 2.
        AudioManager.Init.StartCoroutine(AudioManager.Init.PlayShot(spin_Audio, Mathf.Max(1, (int)(7 / spin_Audio.length))));
        // Setting both equal stops any count-up still running, so the display holds the charged
        // balance.
        winReward = showReward = GameDataManager.GameData.Gold;
        for (int i = 0; i < winstate.Length; i++)
        {
            frame[i].SetActive(false);
        }

        //Main的Lottery里产奖的方式是以10000为分母，这种方式多次测试的结果是有和无的比例不正确，所以换成了XmlConfig/Slot/Probsum
        bonus = Bonus.NULL;
        // Random.Range on ints excludes probSum, so draw is 0 to probSum - 1, and subtracting each
        // Prob picks the first item whose range holds it. E.g. Probs 10 and 20 with probSum 100:
        // 0-9 picks the first, 10-29 the second, 30-99 leaves Bonus.NULL.
        int draw = Random.Range(0, XmlConfigManager.Init._XmlConfig.Slot.probSum);
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.Slot.SlotItem.Count; i++)
        {
            draw -= XmlConfigManager.Init._XmlConfig.Slot.SlotItem[i].Prob;
            if (draw < 0)
            {
                bonus = XmlConfigManager.Init._XmlConfig.Slot.SlotItem[i].Bonus;
                break;
            }
        }

        //确定结果
        switch (bonus)
        {
            // Three-of-a-kind bonuses put the same symbol on every reel and mark all reels as
            // winning.
            case Bonus.B_333:
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = 0;
                    winstate[i] = true;
                }
                break;
            case Bonus.B_444:
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = 1;
                    winstate[i] = true;
                }
                break;
            case Bonus.B_555:
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = 2;
                    winstate[i] = true;
                }
                break;
            case Bonus.B_666:
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = 3;
                    winstate[i] = true;
                }
                break;
            case Bonus.B_888:
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = 4;
                    winstate[i] = true;
                }
                break;
            case Bonus.B_8:
                // One 4 on a random reel; the others get 0-3 because the int upper bound is
                // exclusive, so no second 4 appears.
                int winReel = Random.Range(0, 3);
                result[winReel] = 4;
                winstate[winReel] = true;
                for (int i = 0; i < result.Length; i++)
                {
                    if (i != winReel)
                    {
                        result[i] = Random.Range(0, 4);
                        winstate[i] = false;
                    }
                }
                break;
            case Bonus.B_88:
                // Two 4s; the reel chosen as loser gets 0-3.
                int loseReel = Random.Range(0, 3);
                for (int i = 0; i < result.Length; i++)
                {
                    if (i == loseReel)
                    {
                        result[i] = Random.Range(0, 4);
                        winstate[i] = false;
                    }
                    else
                    {
                        result[i] = 4;
                        winstate[i] = true;
                    }
                }
                break;
            // No win: symbols 0-3 only, and if reels 0 and 1 match, reel 2 draws from the other
            // three, so no three-of-a-kind shows; e.g. 2, 2 leaves 0, 1 or 3.
            case Bonus.NULL:
                for (int i = 0; i < result.Length; i++)
                {
                    winstate[i] = false;
                    result[i] = Random.Range(0, 4);
                    if (i == 2 && result[0] == result[1])
                    {
                        List<int> sequence = new List<int> { 0, 1, 2, 3 };
                        sequence.Remove(result[0]);
                        result[i] = sequence[Random.Range(0, sequence.Count)];
                    }
                }
                break;
        }

        // Restarts the motion clock Update reads; spin gates motion, bet changes and leaving the
        // scene.
        t = 0;
        spin = true;
        //确定目标移动
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                // Finds the row holding the result symbol by parsing the digit after "Ball" in its
                // name.
                if (int.Parse(item[i, j].name.Substring(4, 1)) == result[i])
                {
                    // Reduces the last final offset into one 500-unit cycle, which gives the same
                    // layout since Move works mod 500.
                    startMove[i] = targetMove[i] % 500;
                    // Brings the found row to y = -3 after 27 full cycles downward (13500 = 27 *
                    // 500). E.g. row at 197 with start 0: target = -3 - 197 - 13500 = -13700.
                    targetMove[i] = -3 - item[i, j].transform.localPosition.y - 13500 + startMove[i];
                    // For distance D = target - start, 0.5 * (D / 9) * 3^2 = D / 2 in the first 3
                    // s; the second phase covers the other half over time[i] - 3 s.
                    a1[i] = (targetMove[i] - startMove[i]) / Mathf.Pow(3, 2);
                    a2[i] = (targetMove[i] - startMove[i]) / Mathf.Pow(time[i] - 3, 2);
                    break;
                }
            }
        }

        // Stop sounds run on their own timers, matching the reel times in Update.
        StartCoroutine(PlayStopAudio());
    }
    /// <summary>旋转</summary>
    void Move(float move, int reel)
    {
        // Places the five rows of one reel at base y plus move % 500, wrapped up by 500 while
        // below -225; C# % keeps the sign, so with move -13700 row 0 lands at -103 - 200 = -303,
        // wrapped to 197.
        for (int i = 0; i < 5; i++)
        {
            float y = -103 + i * -100 + move % 500;
            while (y < -225)
            {
                y += 500f;
            }
            item[reel, i].transform.localPosition = new Vector3(-105 + reel * 105, y, 0);
        }
    }
    /// <summary>
    /// Called once from Update when reel 2, the last to stop, reaches its target; it returns the
    /// handle, pays out and frames winning reels.
    /// </summary>
    void SpinComplete()
    {
        Global.CheckAchieve(AchieveType.GameMaster, AchieveValueType.accumulative, 1);

        costBunble.SetActive(true);
        btn_play.transform.DOMoveY(oPos, 0.3f).SetUpdate(true);
        btn_Play_rod.transform.DOScaleY(1, 0.3f).SetUpdate(true);
        btn_Play_rod.transform.DOMoveY(rod_oPos, 0.3f).SetUpdate(true);
        ShowArrows(true);

        int reward = 0;
        // Payout is Amount times multiple times cost from the first SlotItem with the drawn bonus;
        // if none matches, reward stays 0. E.g. Amount 5, multiple 2, cost 10 pays 100.
        for (int i = 0; i < XmlConfigManager.Init._XmlConfig.Slot.SlotItem.Count; i++)
        {
            if (XmlConfigManager.Init._XmlConfig.Slot.SlotItem[i].Bonus == bonus)
            {
                reward = XmlConfigManager.Init._XmlConfig.Slot.SlotItem[i].Amount * multiple * XmlConfigManager.Init._XmlConfig.Slot.cost;
                // The count-up restarts from the current balance and runs to the credited balance
                // in Update.
                showReward = GameDataManager.GameData.Gold;
                winReward = showReward + reward;
                GameDataManager.Init.GoldIncomeAndExpenses(reward, "Slot");
                StartCoroutine(this.reward(XmlConfigManager.Init._XmlConfig.Slot.SlotItem[i].Amount));
                break;
            }
        }
        // A zero reward plays the no-win sound; any other amount feeds the accumulating
        // achievement.
        if (reward == 0)
        {
            AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/slot_none"));
        }
        else
        {
            Global.CheckAchieve(AchieveType.GodOfGambiers, AchieveValueType.accumulative, reward);
        }
        //显示框框
        for (int i = 0; i < winstate.Length; i++)
        {
            if (winstate[i])
            {
                frame[i].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Shows the "X" label for 1.5 s, then the chip effect and coin sound, and hides the label a
    /// second later; both waits use scaled time.
    /// </summary>
    IEnumerator reward(int amount)
    {
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/slot_reward_1"));
        Transform reward = transform.Find("Slot/Machine/reward");
        reward.GetComponent<Text>().text = "X" + amount.ToString();
        reward.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        //----特效
        Fly();
        AudioManager.Init.PlayOneShot(cashOutAudioClip);

        yield return new WaitForSeconds(1);
        reward.gameObject.SetActive(false);
    }
    /// <summary>
    /// Plays a stop sound at each reel's stop time by waiting the gaps between consecutive time
    /// entries: 7 s, then 1 s, then 1 s.
    /// </summary>
    IEnumerator PlayStopAudio()
    {
        yield return new WaitForSeconds(time[0]);
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/slot_stop"));
        yield return new WaitForSeconds(time[1] - time[0]);
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/slot_stop"));
        yield return new WaitForSeconds(time[2] - time[1]);
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/slot_stop"));
    }
    #endregion
    #region 数字跑动动画
    float AudioClipLength;
    AudioClip cashOutAudioClip;
    float cashoutAudioTime;
    Bonus bonus;
    /// <summary>
    /// Target of the gold count-up; showReward is the value on screen.
    /// </summary>
    int winReward;
    int showReward;
    /// <summary>
    /// Set after the shop opens on a refused charge; cleared when a count-up starts.
    /// </summary>
    bool purchasing;
    #endregion
    void Update()
    {
        //-------------下方的数字转动-------------
        if (showReward < winReward)
        {
            // Count-up adds 31 per frame and clamps at the target; e.g. a rise of 100 shows +31,
            // +62, +93, then +100.
            purchasing = false;
            showReward += 31;
            if (showReward >= winReward)
            {
                showReward = winReward;
            }
            rewardText.text = showReward.ToString("0,0", CultureInfo.InvariantCulture);
        }
        else
        {
            if (purchasing)
            {
                rewardText.text = GameDataManager.GameData.Gold.ToString("0,0", CultureInfo.InvariantCulture);
            }
        }

        //-------------箭头闪烁特效-------------
        if (ArrowFalsh)
        {
            // Unscaled time keeps the arrows cycling whatever Time.timeScale is.
            arrowTime += Time.unscaledDeltaTime;
            if (arrowTime > 0.3f)
            {
                arrowTime = 0;
                arrowHead += 1;
                if (arrowHead >= Arrows.Length)
                {
                    arrowHead = 0;
                }
                Arrows[arrowHead].DOFade(1, 0.1f).SetUpdate(true);
                arrowTail += 1;
                if (arrowTail >= Arrows.Length)
                {
                    arrowTail = 0;
                }
                Arrows[arrowTail].DOFade(0.4f, 0.25f).SetUpdate(true);
            }
        }

        //-------------转动处理-------------
        if (spin)
        {
            // Scaled time, like the stop-sound waits, so reels and sounds stay in step.
            t += Time.deltaTime;
            for (int i = 0; i < 3; i++)
            {
                // Both phases give start + D / 2 at t = 3, so the position is continuous between
                // acceleration and easing into targetMove at time[i].
                if (t <= 3)
                {
                    move = 0.5f * a1[i] * t * t + startMove[i];
                }
                else if (t <= time[i])
                {
                    move = targetMove[i] - 0.5f * a2[i] * (time[i] - t) * (time[i] - t);
                }
                else
                {
                    move = targetMove[i];
                    // Reel 2 has the largest stop time, so its arrival means every reel is done;
                    // clearing spin makes SpinComplete run once.
                    if (i == 2)
                    {
                        SpinComplete();
                        spin = false;
                    }
                }
                Move(move, i);
            }
        }
    }
    /// <summary>
    /// Set in Spin, cleared after SpinComplete; read by input handlers, the back key and Update.
    /// </summary>
    bool spin;
    float t, move;
}
