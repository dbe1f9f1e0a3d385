/*
 * Drives the level counter, which is either a countdown clock in seconds or a remaining-stroke
 * count. Restart sets the mode and starting value and switches the Time or Stroke child on.
 * Penalties subtracts from the counter and reports failure. In clock mode, Update ticks the
 * counter down each frame and, once it passes zero, fails the current player and hands the turn
 * on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortraitLevelScript : MonoBehaviour
{
    private Text counterlabel;

    /// <summary>
    /// 倒计时所达到的局数
    /// </summary>
    public float upperLimit { get; private set; }
    /// <summary>
    /// 倒计时累积值
    /// </summary>
    public float counter { get; private set; }
    /// <summary>
    /// 是否为倒计时关卡
    /// </summary>
    public bool timelimit = false;

    private float time = 0;
    // Use this for initialization
    void Start()
    {
        //默认放在背景UI的后面
        transform.SetAsFirstSibling();
        counterlabel = transform.Find("Counter/BG/Text").GetComponent<Text>();
        if (timelimit)
        {
            transform.Find("Counter/Time").gameObject.SetActive(true);
            transform.Find("Counter/Stroke").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Counter/Time").gameObject.SetActive(false);
            transform.Find("Counter/Stroke").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 重设关卡
    /// </summary>
    /// <param name="timelimit"></param>
    /// <param name="value"></param>
    public void Restart(bool timelimit, int value)
    {
        this.timelimit = timelimit;
        if (timelimit)
        {
            counter = value;
            upperLimit = value;
            if (transform.Find("Counter/Time") != null)
            {
                transform.Find("Counter/Time").gameObject.SetActive(true);
            }
            if (transform.Find("Counter/Stroke") != null)
            {
                transform.Find("Counter/Stroke").gameObject.SetActive(false);
            }
        }
        else
        {
            counter = value;
            upperLimit = value;
            if (transform.Find("Counter/Time") != null)
            {
                transform.Find("Counter/Time").gameObject.SetActive(false);
            }
            if (transform.Find("Counter/Stroke") != null)
            {
                transform.Find("Counter/Stroke").gameObject.SetActive(true);
            }
        }
        // Restart may be called before Start has run, so the label is fetched here if it is still
        // unset.
        if (counterlabel == null)
        {
            counterlabel = transform.Find("Counter/BG/Text").GetComponent<Text>();
        }
        counterlabel.text = value.ToString();
    }

    /// <summary>
    /// 惩罚, 主球进洞
    /// </summary>
    /// <param name="value"></param>
    /// <returns>是否过关</returns>
    public bool Penalties(int value)
    {
        bool failed = false;
        if (timelimit)
        {
            // No label update is needed here because Update redraws the clock each frame. Failure
            // needs the clock to go below zero, and a clamped zero still fails on the next frame
            // when Update subtracts the frame time.
            counter -= value;
            failed = counter < 0;
            counter = Mathf.Max(counter, 0);
            return failed;
        }
        else
        {
            counter -= value;
            // A stroke count that reaches exactly zero already fails: 1 stroke left minus 1 gives
            // 0 and returns true.
            failed = counter <= 0;
            counter = Mathf.Max(counter, 0);
            counterlabel.text = counter.ToString();
            return failed;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (timelimit && counter >= 0)
        {
            counter -= Time.deltaTime;
            if (counter >= 0)
            {
                // One second is added so the display rounds up: 59.3 seconds left shows "01:00"
                // and 0.4 shows "00:01".
                time = counter + 1f;
                counterlabel.text = ((int)(time / 60.0f)).ToString("00") + ":" + ((int)(time % 60.0f)).ToString("00");
            }
            else
            {
                // This branch runs once, since the negative counter fails the outer check on later
                // frames.
                counterlabel.text = "00:00";
                PoolGameController.GameInstance.CurrentPlayer.CombeFail = true;
                Global.LevelFail = true;
                PoolGameController.GameInstance.NextPlayer();
            }
        }
    }
}
