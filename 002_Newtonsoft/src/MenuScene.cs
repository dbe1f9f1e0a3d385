/*
 * Drives the main menu: it restores menu state, loads the ad list, shows a timed gold refill
 * button and handles button clicks by name in OnClick. TimeSynComplete runs once synced time is
 * ready, Popup sets a countdown that Update ticks down, and a click on the ready button starts the
 * Salary coroutine and advances the claim count and timestamp kept in GameDataManager.GameData.
 * Start attaches the Social, TimeManager and BackKeyManager hooks and OnDestroy removes them, also
 * saving the grid position that Start restores.
 */
using DG.Tweening;
using Facebook.Unity;
using Language;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityUtilities;
using UnityEngine.Purchasing;

public class MenuScene : MonoBehaviour
{
    public GameObject Panel, Grid, SelectMode;
    public GameObject Info;
    private float ScreenScale;
    public Sprite[] salarySprite;
    public Text text_salary;
    public Image im_salary;
    public GameObject btn_salary;
    public Sprite[] modeSprite;
    public GameObject SettingPrefabs;
    GameObject setting_go;

    /// <summary>
    /// Time left until the next refill step can be claimed; Update subtracts real elapsed time from
    /// it while countdown is true.
    /// </summary>
    private TimeSpan salaryTime;
    private bool countdown = false;

    public static AdData adFull;
    public static AdDataList adDataList;
    /// <summary>
    /// Index into adFull.AdItem picked by refreshAD; both the quit panel picture and the link
    /// opened by btn_ad or btn_try use it, so the link matches the picture.
    /// </summary>
    private int fullAdIndex;
    /// <summary>
    /// Which pair of modes the shared SelectMode panel offers: 0 after Mode1 (paid single and
    /// two-player practice), 1 after Mode5 (slot and HiLo); sec_mode1 and sec_mode2 branch on it.
    /// </summary>
    private int Fir_Mode;

    void Start()
    {
        // The time scale is global and carries over between scenes, so it is set back to normal
        // speed here.
        Time.timeScale = 1;
        QualitySettings.SetQualityLevel(4);

        // Until TeachPractice1 is set, a tutorial pointer is attached under the level button; the
        // Mode2 click sets the flag and removes the pointer.
        if (!GameDataManager.GameData.TeachPractice1)
        {
            GameObject teach1_go = Instantiate(Resources.Load("Prefabs/UI/TeachClickBall")) as GameObject;
            teach1_go.transform.SetParent(transform.Find("mode/Grid/btn_level"), false);
            teach1_go.name = "Teach";
            teach1_go.transform.localPosition = new Vector3(13, -23, 0);
        }

        ReportManager.Init.Working();

        ScreenScale = Screen.height / 480f;

        GameObject mode = transform.Find("mode").gameObject;
        SetNewName();

        // Restores the horizontal grid scroll saved by OnDestroy, so returning to the menu shows
        // the same mode page.
        Grid.transform.localPosition = new Vector3(Global.lastMode, Grid.transform.localPosition.y, 0);

        Image headImage = transform.Find("portrait/bg2/icon").GetComponent<Image>();
        headImage.sprite = Global.portrait;

        // If time is already synced the refill check runs now; otherwise it waits for SyncSucc,
        // and TimeSynComplete unsubscribes itself after its first call.
        if (TimeManager.Init.Sync)
        {
            TimeSynComplete();
        }
        else
        {
            TimeManager.Init.SyncSucc += TimeSynComplete;
        }
        SerializeHelper<AdDataList> helper = new SerializeHelper<AdDataList>();

        TextAsset textAsset = (Resources.Load("AD/AdConfig") as TextAsset);

        adDataList = helper.DeserializeObjectToString(textAsset.text);

        // When several entries are flagged IsFull the last one wins; adFull is static, so it keeps
        // its value across menu visits.
        for (int i = 0; i < adDataList.AdData.Count; i++)
        {
            if (adDataList.AdData[i].IsFull)
                adFull = adDataList.AdData[i];
        }

        refreshAD();

        if (GameDataManager.GameData.state == (int)InterfaceType.Facebook)
        {
            transform.Find("btn_facebook/bubble").gameObject.SetActive(false);
        }

        // The Facebook button is hidden when no user IP is known or the account is already logged
        // in; LoginChanged toggles it later.
        if (string.IsNullOrEmpty(Global.UserIp) || FB.IsLoggedIn)
            transform.Find("btn_facebook").gameObject.SetActive(false);

        Social.InfoChanged += InfoChanged;
        Social.OnFacebookLoginComple += OnFacebookLoginComple;
        Social.Init.LoginChanged += LoginChanged;

        BackKeyManager.Init.ReceiveDelegateArgsFunc("MenuScene", BackKeyPressed, false);

        // Global.TapjoyAD is set before showing, so the fullscreen ad appears only on a menu load
        // that finds the flag still false.
        if (!Global.TapjoyAD)
        {
            Global.TapjoyAD = true;
            UnityUtilities.AdManager.Instance.ShowFullscreen();
        }
    }
    //Social.Provider.Facebook登入後
    void OnFacebookLoginComple()
    {
        if (transform.Find("btn_facebook") != null)
        {
            transform.Find("btn_facebook").gameObject.SetActive(false);
        }
    }
    //Social.Provider.Facebook，登入,登出改變主要用來切換登入(顯示)，登出(隱藏)
    void LoginChanged(bool login)
    {
        if (login)
        {
            if (transform.Find("btn_facebook") != null)
            {
                transform.Find("btn_facebook").gameObject.SetActive(false);
            }
        }
        else
        {
            if (transform.Find("btn_facebook") != null)
            {
                transform.Find("btn_facebook").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Refreshes the name and portrait when Social reports changed profile data.
    /// </summary>
    void InfoChanged()
    {
        SetNewName();
        Image headImage = transform.Find("portrait/bg2/icon").GetComponent<Image>();
        headImage.sprite = Global.portrait;
    }

    /// <summary>
    /// Decides whether to show the refill button once synced time is known. A first launch shows
    /// nothing; the same day with steps left resumes the current step; a later calendar day resets
    /// the claim count and restarts timing from now. Today with every step claimed matches neither
    /// branch, so nothing is shown.
    /// </summary>
    public void TimeSynComplete()
    {
        // Removing the handler keeps a later sync from running the check again.
        if (TimeManager.Init.SyncSucc != null)
            TimeManager.Init.SyncSucc -= TimeSynComplete;

        if (GameDataManager.GameData.LaunchCount <= 1)
            return;

        if (GameDataManager.GameData.SalaryTime.Date == TimeManager.Init.Now().Date && GameDataManager.GameData.SalaryCount < XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem.Count)
        {
            Popup();
        }
        else if (TimeManager.Init.Now().Date - GameDataManager.GameData.SalaryTime.Date >= TimeSpan.FromDays(1))
        {
            GameDataManager.GameData.SalaryCount = 0;
            GameDataManager.GameData.SalaryTime = TimeManager.Init.Now();
            Popup();
        }
    }

    void Popup()
    {
        // Clamps the step to the last configured one so the index stays in range, then measures
        // its wait from the last claim. Example: claimed at 10:00, step time 30 minutes, now
        // 10:20, gives 10 minutes left and a countdown starting at 00:10:00.
        var salarycount = Mathf.Min(GameDataManager.GameData.SalaryCount, XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem.Count - 1);
        btn_salary.SetActive(true);
        salaryTime = GameDataManager.GameData.SalaryTime + TimeSpan.FromMinutes(XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem[salarycount].time) - TimeManager.Init.Now();
        if (salaryTime > TimeSpan.Zero)
        {
            im_salary.sprite = salarySprite[0];
            im_salary.SetNativeSize();
            countdown = true;
            text_salary.text = salaryTime.Hours.ToString("00") + ":" + salaryTime.Minutes.ToString("00") + ":" + salaryTime.Seconds.ToString("00");
        }
        else
        {
            // The wait has passed, so the ready sprite and the step's gold amount replace the
            // timer.
            im_salary.sprite = salarySprite[1];
            im_salary.SetNativeSize();
            text_salary.text = XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem[salarycount].amount.ToString();
        }
    }

    //後退键 以及BackKeyManager的委托
    bool BackKeyPressed(string key)
    {
        // The menu key opens the quit panel with a fresh ad picture and registers a Quit key whose
        // press closes it again.
        switch (key)
        {
            case "MenuScene":
                GameObject Quit = transform.Find("Quit").gameObject;
                Quit.SetActive(true);
                refreshAD();
                BackKeyManager.Init.ReceiveDelegateArgsFunc("Quit", BackKeyPressed, true);
                break;
            case "Quit":
                GameObject Quit1 = (transform.Find("Quit")).gameObject;
                Quit1.SetActive(false);
                BackKeyManager.Init.RescindDelegate("Quit");
                break;
            default:
                break;
        }
        return false;
    }


    void refreshAD()
    {
        // Integer Random.Range excludes its upper bound, so with 3 ad items it yields 0 to 299,
        // and dividing by 100 gives 0, 1 or 2, each equally likely.
        fullAdIndex = UnityEngine.Random.Range(0, adFull.AdItem.Count * 100) / 100;

        var btn_ad = transform.Find("Quit/btn_ad").GetComponent<Button>();
        btn_ad.image.sprite = (Resources.Load(adFull.AdItem[fullAdIndex].Image, typeof(Sprite)) as Sprite);
    }

    private void OnDestroy()
    {
        // Detaches each handler Start attached, so the static events stop calling into this
        // destroyed menu.
        Social.OnFacebookLoginComple -= OnFacebookLoginComple;
        Social.InfoChanged -= InfoChanged;
        Social.Init.LoginChanged -= LoginChanged;
        TimeManager.Init.SyncSucc -= TimeSynComplete;
        // Saves the grid scroll for Start to restore on the next visit.
        Global.lastMode = (int)Grid.transform.localPosition.x;
        BackKeyManager.Init.RescindDelegate("MenuScene");
    }

    public void SetNewName()
    {
        transform.Find("portrait/bg/Name_Text").GetComponent<Text>().text = GameDataManager.GameData.Name;
    }

    /// <summary>
    /// Clamps Panel's local x to the range -1030 to 200 and reports whether it had to; x = -1100
    /// becomes -1030 and returns true, while x = 0 is left alone and returns false.
    /// </summary>
    private bool restrictionPanel()
    {
        if (Panel.transform.localPosition.x < -1030)
        {
            Panel.transform.localPosition = new Vector3(-1030, Panel.transform.localPosition.y, Panel.transform.localPosition.z);
            return true;
        }

        if (Panel.transform.localPosition.x > 200)
        {
            Panel.transform.localPosition = new Vector3(200, Panel.transform.localPosition.y, Panel.transform.localPosition.z);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Plays the claim animation and pays refill step count. A clone of the button runs salaryAnim
    /// while the real button is hidden; after one real second the clone goes and the gold is added,
    /// and two seconds later either the next step's countdown starts, measured from the SalaryTime
    /// that OnClick just set, or the button stays hidden when no step is left.
    /// </summary>
    private IEnumerator Salary(int count)
    {
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/coins_fly"));
        GameObject go = Instantiate(btn_salary);
        go.transform.SetParent(transform, false);
        Animator anim = go.GetComponent<Animator>();
        anim.enabled = true;
        anim.Play("salaryAnim", 0, 0);
        btn_salary.SetActive(false);
        yield return GameDataManager.Init.StartCoroutine(GameHelper.Init.WaitForRealSeconds(1));
        Destroy(go);
        GameDataManager.Init.GoldIncomeAndExpenses(XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem[count].amount, "GoldRefill");
        yield return GameDataManager.Init.StartCoroutine(GameHelper.Init.WaitForRealSeconds(2));
        // The menu may be destroyed during the waits; Unity's null check on this stops the
        // coroutine before it touches the menu's fields.
        if (!this)
            yield break;
        if (count + 1 < XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem.Count)
        {
            im_salary.sprite = salarySprite[0];
            im_salary.SetNativeSize();
            btn_salary.SetActive(true);
            countdown = true;
            salaryTime = GameDataManager.GameData.SalaryTime + TimeSpan.FromMinutes(XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem[count + 1].time) - TimeManager.Init.Now();
        }
        else
        {
            btn_salary.SetActive(false);
        }
    }

    //SelectMode的后退键委托
    bool SelectModeBackKeyPressed(string key)
    {
        transform.Find("mode").gameObject.SetActive(true);
        SelectMode.SetActive(false);
        BackKeyManager.Init.RescindDelegate("SelectMode");
        return false;
    }

    /// <summary>
    /// Handles menu buttons by the name string passed in; unknown names do nothing, as do Mode4 and
    /// Mode6.
    /// </summary>
    public void OnClick(string btn_name)
    {
        AudioManager.Init.PlayBtnClick();
        switch (btn_name)
        {
            // btn_1 and btn_2 both close the Facebook waiting panel; btn_1 also logs out of
            // Facebook, and btn_2 returns to the Splash scene.
            case "btn_1":
                Social.Init.LoginOut(Social.Provider.Facebook);
                transform.Find("Facebook_wait").gameObject.SetActive(false);
                break;
            case "btn_2":
                transform.Find("Facebook_wait").gameObject.SetActive(false);
                SceneManager.LoadScene("Splash");
                break;
            case "Facebook":
                if (!FB.IsLoggedIn)
                {
                    Social.Init.Login(Social.Provider.Facebook);
                }
                break;
            case "btn_salary":
                // The step index is clamped so the lookup stays in range after the last step; the
                // count check then refuses a claim once every step is taken, and the time check
                // refuses one whose wait has not passed.
                int salarycount = Mathf.Min(XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem.Count - 1, GameDataManager.GameData.SalaryCount);
                if (GameDataManager.GameData.SalaryTime + TimeSpan.FromMinutes(XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem[salarycount].time) < TimeManager.Init.Now()
                    && GameDataManager.GameData.SalaryCount < XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem.Count)
                {
                    // The coroutine gets the count before it is incremented, so it pays the step
                    // just claimed; it runs on GameDataManager, so leaving the menu does not lose it.
                    GameDataManager.Init.StartCoroutine(Salary(GameDataManager.GameData.SalaryCount));
                    // Advancing the count and stamping now makes the next step's wait run from
                    // this claim.
                    GameDataManager.GameData.SalaryCount++;
                    GameDataManager.GameData.SalaryTime = TimeManager.Init.Now();
                }
                break;
            case "closeSelect":
                transform.Find("mode").gameObject.SetActive(true);
                SelectMode.SetActive(false);
                BackKeyManager.Init.RescindDelegate("SelectMode");
                break;

            case "btn_ad":
            case "btn_try":
                Application.OpenURL(adFull.AdItem[fullAdIndex].Link);
                break;
            case "btn_no":
                GameObject Quit = (transform.Find("Quit")).gameObject;
                Quit.SetActive(false);
                BackKeyManager.Init.RescindDelegate("Quit");
                break;
            case "btn_quit":
                Application.Quit();
                break;

            case "info":
                GameObject go = Instantiate(Info);
                go.transform.SetParent(transform, false);
                go.name = "info";
                break;
            // Mode1 and Mode5 share the SelectMode panel; Mode1 turns titles, costs and cost icons
            // back on because Mode5 hides them, and fills the costs from config.
            case "Mode1":
                AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/in"));
                SelectMode.SetActive(true);
                BackKeyManager.Init.ReceiveDelegateArgsFunc("SelectMode", SelectModeBackKeyPressed, false);
                Panel.SetActive(false);
                Image mode = SelectMode.transform.Find("bg/mode1").GetComponent<Image>();
                mode.sprite = modeSprite[0];
                Image mode2 = SelectMode.transform.Find("bg/mode2").GetComponent<Image>();
                mode2.sprite = modeSprite[1];

                GameObject mode1Title = SelectMode.transform.Find("bg/mode1/Text").gameObject;
                GameObject mode2Title = SelectMode.transform.Find("bg/mode2/Text").gameObject;
                mode1Title.SetActive(true);
                mode2Title.SetActive(true);

                GameObject mode1_text = SelectMode.transform.Find("bg/mode1/cost").gameObject;
                GameObject mode2_text = SelectMode.transform.Find("bg/mode2/cost").gameObject;
                mode1_text.SetActive(true);
                mode2_text.SetActive(true);
                mode1_text.GetComponent<Text>().text = XmlConfigManager.Init._XmlConfig.Common.SingleCost.ToString();
                mode2_text.GetComponent<Text>().text = XmlConfigManager.Init._XmlConfig.Common.DoubleCost.ToString();

                SelectMode.transform.Find("bg/mode1/Image").gameObject.SetActive(true);
                SelectMode.transform.Find("bg/mode2/Image").gameObject.SetActive(true);

                mode1Title.GetComponent<Text>().text = LanguageService.Instance.GetFromFile("Select&Menu", "Single", string.Empty);
                mode2Title.GetComponent<Text>().text = LanguageService.Instance.GetFromFile("Select&Menu", "2-Play", string.Empty);

                Fir_Mode = 0;

                break;
            case "Mode2":
                // LoadScene does not swap scenes until the next frame, so the tutorial flag and
                // pointer are still handled here.
                SceneManager.LoadScene("Select");
                if (!GameDataManager.GameData.TeachPractice1)
                {
                    GameDataManager.GameData.TeachPractice1 = true;
                    if (transform.Find("mode/Grid/btn_level/Teach") != null)
                        Destroy(transform.Find("mode/Grid/btn_level/Teach").gameObject);
                }
                break;
            case "Mode3":
                SceneManager.LoadScene("VSSelectRoom");
                break;
            case "Mode4":
                break;
            // Mode5 turns the same panel into a slot and HiLo chooser with no costs or titles.
            case "Mode5":
                AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/in"));
                SelectMode.SetActive(true);
                BackKeyManager.Init.ReceiveDelegateArgsFunc("SelectMode", SelectModeBackKeyPressed, false);
                Panel.SetActive(false);
                SelectMode.transform.Find("bg/mode1/cost").gameObject.SetActive(false);
                SelectMode.transform.Find("bg/mode2/cost").gameObject.SetActive(false);

                SelectMode.transform.Find("bg/mode1/Image").gameObject.SetActive(false);
                SelectMode.transform.Find("bg/mode2/Image").gameObject.SetActive(false);

                mode = SelectMode.transform.Find("bg/mode1").GetComponent<Image>();
                mode.sprite = modeSprite[2];
                mode2 = SelectMode.transform.Find("bg/mode2").GetComponent<Image>();
                mode2.sprite = modeSprite[3];
                mode.transform.Find("Text").gameObject.SetActive(false);
                mode2.transform.Find("Text").gameObject.SetActive(false);

                Fir_Mode = 1;
                break;
            case "Mode6":
                break;
            case "Shop":
                SceneManager.LoadScene("Store");
                break;
            // In paid mode the gold cost is charged first; if the charge returns false, the shop
            // opens over the menu on its gold page instead of starting play.
            case "sec_mode1":
                if (Fir_Mode == 0)
                {
                    if (GameDataManager.Init.GoldIncomeAndExpenses(-XmlConfigManager.Init._XmlConfig.Common.SingleCost, "SinglePlay"))
                    {
                        // 本地单机一人模式
                        Global.Mode = GameMode.one_person_practice;
                        SceneManager.LoadScene("Main");
                    }
                    else
                    {
                        Global.ShopShowType = PropertyType.Gold;
                        SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                    }
                }
                else if (Fir_Mode == 1)
                {
                    SceneManager.LoadScene("slot");
                }
                break;
            case "sec_mode2":
                if (Fir_Mode == 0)
                {
                    if (GameDataManager.Init.GoldIncomeAndExpenses(-XmlConfigManager.Init._XmlConfig.Common.DoubleCost, "2-PlayMode"))
                    {
                        // 本地两人模式
                        Global.Mode = GameMode.two_person_practice;
                        SceneManager.LoadScene("Main");
                    }
                    else
                    {
                        Global.ShopShowType = PropertyType.Gold;
                        SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                    }
                }
                else if (Fir_Mode == 1)
                {
                    SceneManager.LoadScene("HiLo");
                }
                break;

            // The settings panel is built once and afterwards only shown again.
            case "btn_setting":
                {
                    if (setting_go == null)
                    {
                        setting_go = Instantiate(SettingPrefabs);
                        setting_go.transform.SetParent(this.transform, false);
                    }
                    setting_go.SetActive(true);
                }
                break;
            case "Achievement":
                SceneManager.LoadScene("Achievement");
                break;
        }
    }

    void Update()
    {
        // Unscaled delta time keeps the countdown running even when the time scale is zero.
        if (countdown)
        {
            salaryTime -= TimeSpan.FromSeconds(Time.unscaledDeltaTime);
            text_salary.text = salaryTime.Hours.ToString("00") + ":" + salaryTime.Minutes.ToString("00") + ":" + salaryTime.Seconds.ToString("00");
            // Once the wait runs out the timer stops and the button shows the claimable amount.
            if (salaryTime < TimeSpan.Zero)
            {
                im_salary.sprite = salarySprite[1];
                im_salary.SetNativeSize();
                countdown = false;
                text_salary.text = XmlConfigManager.Init._XmlConfig.GoldRefill.GRItem[GameDataManager.GameData.SalaryCount].amount.ToString();
            }
        }
    }
}
