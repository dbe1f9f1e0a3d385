/*
 * Drives the level-select screen. Start totals each package's stars from saved level data, fills
 * the four package buttons with progress or unlock price from config, and registers the back-key
 * handler. Choosing an unlocked package runs SkipToPackage, which builds a grid of level buttons
 * with InitLevels and slides it in. Choosing a locked package opens the StageUnlock popup, whose
 * unlock button spends gold or diamonds and reruns Start. The drag handlers scroll the level grid
 * vertically, and Update applies inertia and eases it back inside its bounds. Tapping a level
 * charges its gold cost, animates a coin and loads the Main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectScene : MonoBehaviour
{
    public GameObject LevelPackage, Panel, Rate,LevelBtnPrefabs,Spend;
    /// <summary>
    /// Stars earned in each package, indexed by package number minus one, and rebuilt from saved
    /// data on each Start.
    /// </summary>
    int[] starList;
    int[] levelCountList;
    int[] unlockstarList;
    /// <summary>
    /// Screen height divided by 480, used to turn drag distances in pixels into panel units.
    /// </summary>
    float ScreenScale;
    string backKey;
    /// <summary>
    /// Previous drag position; Vector2.zero means no position has been recorded for the current
    /// gesture.
    /// </summary>
    Vector2 lastpos;
    /// <summary>
    /// While true, after a drag ends, Update keeps moving the panel with a decaying speed.
    /// </summary>
    bool damp = false;
    /// <summary>
    /// Current vertical speed of the level panel, smoothed across drag events and decayed in
    /// Update.
    /// </summary>
    float move = 0;
    /// <summary>
    /// While true, Update eases the panel back toward its resting range.
    /// </summary>
    bool panelReset = false;
    /// <summary>
    /// Package whose unlock the StageUnlock popup offers; it is set only when enough stars have
    /// been earned.
    /// </summary>
    int unlock_package;
    bool unlockEnable;
    bool Loading;
    /// <summary>
    /// True while the level grid is showing; it gates dragging and decides what the back key does.
    /// </summary>
    bool DragEnable;
    GameObject Teach_Click;
	// Use this for initialization
	void Start ()
    {
        QualitySettings.SetQualityLevel(4);
        // Reallocated on each run, so a rerun of Start recounts stars from zero instead of adding
        // to earlier totals.
        starList = new int[4];
        // These starting values are replaced from the level settings for each of the four packages
        // in the loop below.
        levelCountList = new int[] { 24, 24, 24, 24 };
        unlockstarList = new int[] { 0,20, 20, 20 };
        Time.timeScale = 1.0f;
        // For example, a 960-pixel-tall screen gives 2, so a 20-pixel drag moves the panel 10
        // units.
        ScreenScale = Screen.height / 480.0f;
        GameObject dragPanel = transform.Find("DragPanel").gameObject;
        // Assigned rather than added, so a re-run of Start leaves one handler for each drag event.
        EventTriggerListener.Get(dragPanel).onDrag = OnOnDrag;
        EventTriggerListener.Get(dragPanel).onEndDrag = OnEndDrag;
        EventTriggerListener.Get(dragPanel).onBeginDrag = OnBeginDrag;

        for(int i = 0; i < GameDataManager.GameData.LevelDataList.Count; i++)
        {
            LevelData levelData = GameDataManager.GameData.LevelDataList[i];
            // Only levels with positive stars count. Package is 1-based, so a package 2 level adds
            // into index 1.
            if(levelData.star > 0)
            {
                starList[levelData.package - 1] += levelData.star;
            }
        }
        for(int i = 0; i < 4; i++)
        {
            levelCountList[i] = XmlConfigManager.Init._LevelSetting.List[i].levelCount;
            unlockstarList[i] = XmlConfigManager.Init._LevelSetting.List[i].unlockstar;
            if(GameDataManager.GameData.LevelPackagedUnLock[i])
            {
                // Progress reads as stars earned over three per level; 24 levels gives "x/72".
                transform.Find("LevelPackage/LevelPackageBtn" + (i + 1) + "/Unlock/bottomBg/Text").GetComponent<Text>().text = starList[i] + "/" + (levelCountList[i]*3);
                transform.Find("LevelPackage/LevelPackageBtn" + (i + 1) + "/Unlock").gameObject.SetActive(true);
                transform.Find("LevelPackage/LevelPackageBtn" + (i + 1) + "/Lock").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("LevelPackage/LevelPackageBtn" + (i + 1) + "/Unlock").gameObject.SetActive(false);
                transform.Find("LevelPackage/LevelPackageBtn" + (i + 1) + "/Lock").gameObject.SetActive(true);
                // A locked button shows the star threshold and the price, with the icon of the
                // configured currency.
                transform.Find("LevelPackage/LevelPackageBtn" + (i + 1) + "/Lock/Text").GetComponent<Text>().text = unlockstarList[i].ToString();
                if(XmlConfigManager.Init._LevelSetting.List[i].PropertyType == PropertyType.Diamond)
                {
                    transform.Find("LevelPackage/LevelPackageBtn" + (i + 1) + "/Lock/Diamond_Icon").gameObject.SetActive(true);                    
                }
                else
                {
                    transform.Find("LevelPackage/LevelPackageBtn" + (i + 1) + "/Lock/Gold_Icon").gameObject.SetActive(true);                    
                }
                transform.Find("LevelPackage/LevelPackageBtn" + (i + 1) + "/Lock/Text2").GetComponent<Text>().text = XmlConfigManager.Init._LevelSetting.List[i].Price.ToString();
            }
        }

        // Until the package tutorial step is done, a pointing hint is attached to the first
        // package button; clicking that button marks the step done and removes the hint.
        if(!GameDataManager.GameData.TeachPractice2)
        {
            GameObject help = GameObject.Instantiate(Resources.Load("Prefabs/UI/TeachClickBall")) as GameObject;
            help.transform.SetParent(transform.Find("LevelPackage/LevelPackageBtn1"), false);
            help.name = "Teach";
            help.transform.localPosition = new Vector3(15, -23, 0);
        }

        // Coming back from a game reopens the grid of the last played package directly, with the
        // package list moved out of view and dragging enabled.
        if(Global.BackToSelect)
        {
            InitLevels(Global.LevelPackage);
            DragEnable = true;
            LevelPackage.transform.localPosition = new Vector3(0, 500, 0);
        }
        Global.BackToSelect = false;
        // A re-run of Start first rescinds the handler the earlier run registered.
        BackKeyManager.Init.RescindDelegate(backKey);
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
    }
    /// <summary>
    /// With the grid open, the back key slides the grid out and the package list back in, and may
    /// show a fullscreen ad with the configured percent chance. Otherwise it closes the unlock
    /// popup if it is open, or else loads the Menu scene.
    /// </summary>
    bool BackKeyPressed(string key)
    {
        if(DragEnable)
        {
            panelReset = damp = false;
            // The panel's exit takes longer the further it is scrolled up. At y = 250 the delay is
            // 1.0, so the package list starts returning after 0.5 s while the panel takes 1.0 s to
            // reach -500.
            float delay = 0.5f;
            if (Panel.transform.localPosition.y > 0)
            {
                delay += Panel.transform.localPosition.y / 500;
            }
            LevelPackage.transform.DOLocalMoveY(0, 0.5f).SetDelay(delay - 0.5f);
            Panel.transform.DOLocalMoveY(-500, delay);
            DragEnable = false;
            if (UnityEngine.Random.Range(0, 100) < XmlConfigManager.Init._XmlConfig.Common.ADProb_SelectLevel)
            {
                IAPInterface.Init.FullscreenAD();
            }
        }
        else 
        {
            if (transform.Find("StageUnlock").gameObject.activeSelf)
            {
                transform.Find("StageUnlock").gameObject.SetActive(false);
            }
            else
            {
                SceneManager.LoadScene("Menu");
            }
            
        }
        return false;
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(backKey);
    }
    /// <summary>
    /// Each new gesture stops inertia and easing and records its start position, so speed is
    /// measured from this gesture only.
    /// </summary>
    void OnBeginDrag(GameObject go, Vector2 pos)
    {
        damp = false;
        lastpos = pos;
        panelReset = false;
        move = 0;
    }
    void OnOnDrag(GameObject go, Vector2 pos)
    {
        if (DragEnable)
        {
            // The first event after the recorded position was cleared only records a position.
            if (lastpos == Vector2.zero)
            {
                lastpos = pos;
                return;
            }
            // Speed is a running average that weights the old value three to one; with move 8 and
            // a new step of 4, move becomes (24 + 4) × 0.25 = 7.
            if (move == 0)
            {
                move = (pos.y - lastpos.y) / ScreenScale;
            }
            else
            {
                move = (move * 3.0f + (pos.y - lastpos.y) / ScreenScale) * 0.25f;
            }
            Panel.transform.localPosition += new Vector3(0, move, 0);
            restrictionPanel();
            lastpos = pos;
            damp = false;
        }
    }
    /// <summary>
    /// Applies the final step as OnOnDrag does, then clears lastpos and hands the remaining speed
    /// to Update as inertia.
    /// </summary>
    void OnEndDrag(GameObject go, Vector2 pos)
    {
        if (DragEnable)
        {
            if (lastpos == Vector2.zero)
            {
                lastpos = pos;
                return;
            }
            if (move == 0)
            {
                move = (pos.y - lastpos.y) / ScreenScale;
            }
            else
            {
                move = (move * 3.0f + (pos.y - lastpos.y) / ScreenScale) * 0.25f;
            }
            Panel.transform.localPosition += new Vector3(0, move, 0);
            restrictionPanel();
            lastpos = Vector2.zero;
            damp = true;
        }
    }
    /// <summary>
    /// Hard limits: the panel may go down to -200 and up to 180 for each full row of five below the
    /// first child. With 24 children, 23 / 5 = 4 in integer division, so the top is 720. Returns
    /// true when it clamped, which stops inertia in Update.
    /// </summary>
    bool restrictionPanel()
    {
        if(Panel.transform.localPosition.y < -200)
        {
            Panel.transform.localPosition = new Vector3(Panel.transform.localPosition.x, -200, Panel.transform.localPosition.z);
            return true;
        }
        else if(Panel.transform.localPosition.y > (Panel.transform.childCount - 1) / 5 * 180)
        {
            Panel.transform.localPosition = new Vector3(Panel.transform.localPosition.x, (Panel.transform.childCount - 1) / 5 * 180, Panel.transform.localPosition.z);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Handles UI button clicks by name, and each package button first hides the unlock popup.
    /// Package 1 needs no unlock check, while the others open the popup while they are locked.
    /// </summary>
    public void OnClick(string btnName)
    {
        AudioManager.Init.PlayBtnClick();
        switch(btnName)
        {
            case "btn_unlock_close":
                transform.Find("StageUnlock").gameObject.SetActive(false);
                break;
            case "LevelPackageBtn1":
                transform.Find("StageUnlock").gameObject.SetActive(false);
                StartCoroutine(SkipToPackage(1));
                if (!GameDataManager.GameData.TeachPractice2)
                {
                    GameDataManager.GameData.TeachPractice2 = true;
                    if (transform.Find("LevelPackage/LevelPackageBtn1/Teach") != null)
                    {
                        Destroy(transform.Find("LevelPackage/LevelPackageBtn1/Teach").gameObject);
                    }
                }
                break;
            case "LevelPackageBtn2":
                transform.Find("StageUnlock").gameObject.SetActive(false);
                if(GameDataManager.GameData.LevelPackagedUnLock[1])
                {
                    StartCoroutine(SkipToPackage(2));
                }
                else
                {
                    PopupStageUnlock(2);
                }
                break;
            case "LevelPackageBtn3":
                transform.Find("StageUnlock").gameObject.SetActive(false);
                if (GameDataManager.GameData.LevelPackagedUnLock[2])
                {
                    StartCoroutine(SkipToPackage(3));
                }
                else
                {
                    PopupStageUnlock(3);
                }
                break;
            case "LevelPackageBtn4":
                transform.Find("StageUnlock").gameObject.SetActive(false);
                if (GameDataManager.GameData.LevelPackagedUnLock[3])
                {
                    StartCoroutine(SkipToPackage(4));
                }
                else
                {
                    PopupStageUnlock(4);
                }
                break;
            case "btn_unlock":
                // unlockEnable is false when the popup showed too few stars, so the button then
                // only closes the popup.
                if(unlockEnable)
                {
                    bool result = false;
                    int price = XmlConfigManager.Init._LevelSetting.List[unlock_package - 1].Price;
                    
                    // Only a priced package is paid for; one without a price unlocks free of
                    // charge below.
                    if (price > 0)
                    {
                        PropertyType n = XmlConfigManager.Init._LevelSetting.List[unlock_package - 1].PropertyType;
                        switch (n)
                        {
                            case PropertyType.Diamond:
                                result = GameDataManager.Init.DiamondIncomeAndExpenses(-price, "Unlock,LP" + unlock_package);
                                transform.Find("diamond").GetComponent<PropertyUIScript>().SetValue(GameDataManager.GameData.Diamond);
                                Debug.Log("扣除钻石:" + price);
                                break;
                            default:
                                result = GameDataManager.Init.GoldIncomeAndExpenses(-price, "Unlock,LP" + unlock_package);
                                transform.Find("money").GetComponent<PropertyUIScript>().SetValue(GameDataManager.GameData.Gold);
                                Debug.Log("扣除金钱:" + price);
                                break;
                        }
                    }

                    // On success the package is saved as unlocked and Start redraws the buttons. A
                    // rating prompt appears if the game is not yet rated and the rating time has
                    // passed.
                    if (result || price <= 0)
                    {
                        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/scene_unlock"));
                        Debug.Log("扣款成功,解锁");
                        GameDataManager.GameData.LevelPackagedUnLock[unlock_package - 1] = true;
                        this.Start();
                        if (!GameDataManager.GameData.Rated && TimeManager.Init.Now() > GameDataManager.GameData.RateTime)
                        {
                            GameObject ui = Instantiate<GameObject>(Rate);
                            ui.transform.SetParent(transform, false);
                        }
                    }
                    else
                    {
                        // When payment fails, the shop opens on top of this scene, showing the
                        // currency the package costs.
                        Global.ShopShowType = XmlConfigManager.Init._LevelSetting.List[unlock_package - 1].PropertyType;
                        Debug.Log("扣款失败,弹出IAP页面");
                        SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                    }
                }
                // The popup closes whichever branch was taken.
                transform.Find("StageUnlock").gameObject.SetActive(false);
                break;
            case "back":
                BackKeyPressed(backKey);
                break;
        }
    }
    /// <summary>
    /// Fills the unlock popup for packages 2 to 4 by comparing the stars earned in the previous
    /// package (index package - 2) against this package's threshold. For example, 15 stars against
    /// a threshold of 20 disables unlocking and labels the button CLOSE.
    /// </summary>
    void PopupStageUnlock(int package)
    {
        transform.Find("StageUnlock").gameObject.SetActive(true);
        transform.Find("StageUnlock/Star_Text1").GetComponent<Text>().text = starList[package - 2].ToString();
        transform.Find("StageUnlock/Star_Text2").GetComponent<Text>().text = "/" + unlockstarList[package - 1].ToString();
        transform.Find("StageUnlock/Gold_Text").GetComponent<Text>().text = XmlConfigManager.Init._LevelSetting.List[package - 1].Price.ToString();
        if (XmlConfigManager.Init._LevelSetting.List[package - 1].PropertyType == PropertyType.Diamond)
        {
            transform.Find("StageUnlock/Gold_Icon").gameObject.SetActive(false);
            transform.Find("StageUnlock/Diamond_Icon").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("StageUnlock/Gold_Icon").gameObject.SetActive(true);
            transform.Find("StageUnlock/Diamond_Icon").gameObject.SetActive(false);
        }

        if (starList[package - 2] < unlockstarList[package - 1])
        {
            unlockEnable = false;
            transform.Find("StageUnlock/btn_unlock/Text").GetComponent<Text>().text = Language.LanguageService.Instance.GetFromFile("Common", "CLOSE", "CLOSE");
        }
        else
        {
            unlock_package = package;
            unlockEnable = true;
            transform.Find("StageUnlock/btn_unlock/Text").GetComponent<Text>().text = Language.LanguageService.Instance.GetFromFile("Common", "UNLOCK", "UNLOCK");
        }

        // The tip for the current language is switched on, showing the star threshold.
        if(CurrentLanguage.Language.Contains("Chinese"))
        {
            transform.Find("StageUnlock/TipCN").gameObject.SetActive(true);
            transform.Find("StageUnlock/TipCN/Text").GetComponent<Text>().text = unlockstarList[package - 1].ToString();
        }
        else
        {
            transform.Find("StageUnlock/TipEN").gameObject.SetActive(true);
            transform.Find("StageUnlock/TipEN/Text").GetComponent<Text>().text = unlockstarList[package - 1].ToString();
        }
    }
    /// <summary>
    /// Ignored once a level is loading, so repeated taps don't pay twice. Package 4 plays in 9-ball
    /// mode and the others in the normal level mode.
    /// </summary>
    public void LevelClick(Vector3 pos, int package, int level)
    {
        if (!Loading)
        {
            // Clicking a level while its hint exists marks the level tutorial step done.
            if(!GameDataManager.GameData.TeachPractice3 && Teach_Click)
            {
                GameDataManager.GameData.TeachPractice3 = true;
                if (Teach_Click != null)
                {
                    Destroy(Teach_Click);
                }
            }

            if(package == 4)
            {
                Global.Mode = GameMode.level_9Ball;
            }
            else
            {
                Global.Mode = GameMode.level;
            }
            
            Global.LevelPackage = package;
            Global.Level = level;

            // The entry cost is the package's configured gold cost; if that gold can't be spent,
            // the shop opens on top, set to gold.
            int cost = XmlConfigManager.Init._LevelSetting.List[Global.LevelPackage - 1].cost;
            if (GameDataManager.Init.GoldIncomeAndExpenses(-cost, "Challenge,Menu"))
            {
                AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/coins_fly"));
                Loading = true;
                var spendCoin = Instantiate<GameObject>(Spend);
                spendCoin.transform.SetParent(transform, false);
                spendCoin.transform.Find("Text").GetComponent<Text>().text = cost.ToString();
                // A coin showing the cost flies to the tapped button over 0.6 s and shrinks at 0.5
                // s, and the Main scene loads when it arrives.
                spendCoin.transform.DOMove(pos, 0.6f).OnComplete(() =>
                {
                    Global.showHelp = true;
                    SceneManager.LoadScene("Main");
                });
                spendCoin.transform.DOScale(0.8f, 0.1f).SetDelay(0.5f);
            }
            else
            {
                Global.ShopShowType = PropertyType.Gold;
                SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
            }
        }
    }
    /// <summary>
    /// Builds the grid and waits for the end of the frame. Then it slides the package list up to
    /// 500 while the panel rises from -500 to 0, and dragging is enabled only when that tween
    /// completes.
    /// </summary>
    IEnumerator SkipToPackage(int package)
    {
        InitLevels(package);
        yield return new WaitForEndOfFrame();
        LevelPackage.transform.DOLocalMoveY(500, 0.5f);
        Panel.transform.localPosition = new Vector3(0, -500, 0);
        Panel.transform.DOLocalMoveY(0, 0.55f).OnComplete(() => { DragEnable = true; });
    }
    /// <summary>
    /// Replaces the panel's buttons with one per level of the package, five to a row, 150 units
    /// apart across and 180 down from (-300, 108). Level 7 lands at row 1, column 1, which is
    /// (-150, -72).
    /// </summary>
    void InitLevels(int package)
    {
        for (int i = 0; i < Panel.transform.childCount; i++)
        {
            GameObject levelButton = Panel.transform.GetChild(i).gameObject;
            Destroy(levelButton);
        }
        // The first level is unlocked. Each later level is unlocked only if the previous level has
        // a saved entry with a star value of 0 or more.
        bool unlock = true;
        int count = XmlConfigManager.Init._LevelSetting.List[package - 1].levelCount;
        // count / 5 + 1 rows cover a partial last row, and the check below skips the empty slots.
        for (int i = 0; i < count / 5 + 1; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (j + i * 5 < count)
                {
                    GameObject go_level = Instantiate<GameObject>(LevelBtnPrefabs);
                    go_level.transform.SetParent(Panel.transform, false);
                    go_level.transform.localPosition = new Vector3(-300 + j * 150, 108 - i * 180, 0);
                    // The level tutorial hint goes on the first button until that step is done.
                    if(!GameDataManager.GameData.TeachPractice3 && j == 0 && i == 0)
                    {
                        Teach_Click = GameObject.Instantiate(Resources.Load("Prefabs/UI/TeachClickBall")) as GameObject;
                        Teach_Click.transform.SetParent(go_level.transform, false);
                        Teach_Click.name = "Teach";
                        Teach_Click.transform.localPosition = new Vector3(0, 0, 0);
                    }
                    LevelBtnScript levelBtn = go_level.GetComponent<LevelBtnScript>();
                    levelBtn.Level = j + i * 5 + 1;
                    levelBtn.Package = package; 
                    levelBtn.unlock = unlock;
                    // The listener passes the button's world position so the coin animation in
                    // LevelClick flies to it.
                    go_level.GetComponent<Button>().onClick.AddListener(() => { LevelClick(go_level.transform.position, levelBtn.Package, levelBtn.Level); });
                    unlock = false;
                    for (int k = 0; k < GameDataManager.GameData.LevelDataList.Count; k++)
                    {
                        // star is set only when a saved entry matches both this package and this
                        // level number.
                        if(GameDataManager.GameData.LevelDataList[k].package == package && GameDataManager.GameData.LevelDataList[k].id == levelBtn.Level)
                        {
                            levelBtn.star = GameDataManager.GameData.LevelDataList[k].star;
                            if(levelBtn.star >= 0)
                            {
                                unlock = true;
                            }
                            break;
                        }
                    }
                   
                }
                
            }
        }
    }
    // Update is called once per frame
    void Update ()
    {
	    // Inertia shrinks the speed by 10% per frame until it is under 1 or the panel hits a
	    // limit, and then easing begins.
	    if(damp)
        {
            move *= 0.9f;
            Panel.transform.localPosition += new Vector3(0, move, 0);
            if(restrictionPanel() || Mathf.Abs(move) < 1)
            {
                move = 0;
                damp = false;
                panelReset = true;
            }
        }
        // Easing pulls the panel 10% of the way per frame: toward 0 while y is below 3, or else
        // toward one row less than the hard top, ((childCount - 1) / 5 - 1) × 180, which is 540
        // with 24 children.
        if (panelReset)
        {
            if (Panel.transform.localPosition.y < 3)
            {
                Panel.transform.localPosition -= new Vector3(0, Panel.transform.localPosition.y * 0.1f, 0);
            }
            else if(Panel.transform.localPosition.y > ((Panel.transform.childCount - 1) / 5 - 1) * 180)
            {
                Panel.transform.localPosition -= new Vector3(0, (Panel.transform.localPosition.y - ((Panel.transform.childCount - 1) / 5 - 1) * 180) * 0.1f, 0);
            }
            else
            {
                panelReset = false;
            }
        }
	}
}
