/*
 * Drives a store screen with three tabs (cues, cloths, cushions) whose rows are built from
 * XmlConfigManager settings and the saved GameDataManager.GameData, with icons loaded from asset
 * bundles through ABManager. Start builds the panel for Global.StoreTab, and skipTab builds or
 * reuses another tab's panel on demand and slides it in. PanelList and itemList cache each tab's
 * panel and its content, indexed by the tab's integer value. Each row's buttons call OnClick_Buy,
 * OnClick_Use, OnClick_Preview or OnClick_Repair, which read the item index back from the row name
 * "ItemN", update the saved data and switch the row's buttons. Chosen cloth and cushion assets are
 * written into Global fields.
 */
using DG.Tweening;
using Language;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StoreScene : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned once per tab; it must hold a child named "Panel", which becomes the container
    /// for that tab's rows.
    /// </summary>
    public GameObject Panel;
    /// <summary>
    /// Row prefab for cloth and cushion items; CreateStoreItem expects children Icon, Name,
    /// Text_using, btn_use and btn_buy (with gold, diamond and Text under it), and a Button on the
    /// root.
    /// </summary>
    public GameObject Item;
    /// <summary>
    /// Row prefab for cues; CreateCueItem also expects Force and Aim groups with Fill, bar and
    /// bar2, a Repair group with Fill, bar, bar2 and btn, and a frame child.
    /// </summary>
    public GameObject CueItem;
    /// <summary>
    /// Repair dialog prefab; it must carry a RepairScript, which is given the cue index, the row
    /// and RepairComplete as its callback.
    /// </summary>
    public GameObject CueRepair;
    /// <summary>
    /// Content object of the panel most recently built by CreatePanel, used while sizing and
    /// positioning it.
    /// </summary>
    private GameObject panel;
    public GameObject slider;
    /// <summary>
    /// Content objects per tab, indexed by (int)StoreTab, so the three slots assume the tab values
    /// are 0 to 2; rows are parented here and later found by name.
    /// </summary>
    private GameObject[] itemList = new GameObject[3];
    /// <summary>
    /// Whole panel instances per tab, with the same indexing; a non-null slot tells CreatePanel
    /// that the tab is already built.
    /// </summary>
    private GameObject[] PanelList = new GameObject[3];
    /// <summary>
    /// Screen height relative to a 480-pixel reference, e.g. a 1080-pixel screen gives 2.25.
    /// </summary>
    private float ScreenScale;
    /// <summary>
    /// Key returned when BackKeyPressed is registered; OnDestroy needs it to remove the handler.
    /// </summary>
    private string backKey;
    /// <summary>
    /// Panel on screen; skipTab replaces it with NewPanel only when the outgoing slide tween
    /// completes.
    /// </summary>
    private GameObject CurrentPanel;
    private GameObject NewPanel;
    /// <summary>
    /// Cleared while a tab slide runs, so further tab clicks are ignored until the tween's
    /// OnComplete sets it back.
    /// </summary>
    private bool skipEnable = true;
    /// <summary>
    /// True while an enlarged icon is shown over the mask; the back key and btn_mask then close the
    /// preview instead of leaving the scene.
    /// </summary>
    private bool preview = false;
    private GameObject previewicon;

    void Start()
    {
        // With a time scale of 0, scaled-time tweens and the fixed-update wait in skipTab would
        // not advance; setting 1 keeps them moving.
        Time.timeScale = 1;

        ScreenScale = Screen.height / 480f;

        // Only the opening tab is built here; the other tabs are built the first time skipTab
        // switches to them.
        CurrentPanel = CreatePanel(Global.StoreTab);

        // Moves the tab highlight slider under the opening tab.
        setTabBtn(Global.StoreTab, false);

        // The returned key is kept so OnDestroy can remove exactly this handler.
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, false);
    }

    /// <summary>
    /// Back key handler: the first press closes an open preview; otherwise it leaves for
    /// Global.backScene, or for the Menu scene when that is null or empty. It returns false in
    /// every case.
    /// </summary>
    private bool BackKeyPressed(string key)
    {
        if (preview)
        {
            preview = false;
            Destroy(previewicon);
            // Hides the mask that covers the rows while the preview is shown.
            transform.Find("mask").gameObject.SetActive(false);
        }
        else
        {
            if (!string.IsNullOrEmpty(Global.backScene))
            {
                SceneManager.LoadScene(Global.backScene);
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
        // Removes the handler registered in Start, using the key stored there.
        BackKeyManager.Init.RescindDelegate(backKey);
    }

    /// <summary>
    /// Returns the panel for a tab and builds it on first use. A cached panel is returned as is,
    /// with only its itemList slot refreshed. A new panel is sized from the configured item count,
    /// the saved cue list is padded, and the rows are created inside an asset-bundle callback, so
    /// they exist only once ABManager has invoked it.
    /// </summary>
    private GameObject CreatePanel(StoreTab tab)
    {
        if (PanelList[(int)tab])
        {
            itemList[(int)tab] = PanelList[(int)tab].transform.Find("Panel").gameObject;
            return PanelList[(int)tab];
        }
        else
        {
            GameObject go = Instantiate(Panel);
            go.transform.SetParent(transform, false);

            itemList[(int)tab] = go.transform.Find("Panel").gameObject;
            panel = go.transform.Find("Panel").gameObject;

            switch (tab)
            {
                case StoreTab.Cue:
                    // Cue rows are 88 apart, and the content is sized and shifted from the count.
                    // With 5 cues the height is 5*98-70 = 420 and the y position is -5*49-18 =
                    // -263.
                    panel.GetComponent<RectTransform>().sizeDelta = new Vector2(800, (XmlConfigManager.Init._CueSetting.cueItem.Count * 98 - 70));
                    panel.transform.localPosition = new Vector3(0, -XmlConfigManager.Init._CueSetting.cueItem.Count * 49 - 18, 0);
                    break;
                case StoreTab.Cloth:
                    // Cloth rows hold 4 items each, and (Count-1)/4 uses integer division to count
                    // the extra rows. With 9 items (9-1)/4 = 2, so the height is 2*240+320 = 800
                    // and y is -0.5*(480+260) = -370. Cushions use the same formula.
                    panel.GetComponent<RectTransform>().sizeDelta = new Vector2(800, (XmlConfigManager.Init._ClothSetting.Item.Count - 1) / 4 * 240 + 320);
                    panel.transform.localPosition = new Vector3(0, -0.5f * ((XmlConfigManager.Init._ClothSetting.Item.Count - 1) / 4 * 240 + 260), 0);
                    break;
                case StoreTab.Cushion:
                    panel.GetComponent<RectTransform>().sizeDelta = new Vector2(800, (XmlConfigManager.Init._CushionSetting.Item.Count - 1) / 4 * 240 + 320);
                    panel.transform.localPosition = new Vector3(0, -0.5f * ((XmlConfigManager.Init._CushionSetting.Item.Count - 1) / 4 * 240 + 260), 0);
                    break;
            }

            // Cached before the rows are filled, so a later call for this tab returns this same
            // instance.
            PanelList[(int)tab] = go;

            switch (tab)
            {
                case StoreTab.Cue:
                    // Pads the saved cue list so GameData.Cue[i] exists for every configured cue;
                    // new entries take their list index as id and start unowned with zero
                    // durability. CreateCueItem and the click handlers index that list directly.
                    while (GameDataManager.GameData.Cue.Count < XmlConfigManager.Init._CueSetting.cueItem.Count)
                    {
                        GameDataManager.GameData.Cue.Add(new CueData() { id = GameDataManager.GameData.Cue.Count, Durability = 0, Purchased = false});
                    }

                    // Loads every asset in the cue bundle and builds one row per configured cue
                    // inside the callback.
                    ABManager.Init.LoadAllAsset("cueprefab", (assets, args) => {
                        for (int i = 0; i < XmlConfigManager.Init._CueSetting.cueItem.Count; i++)
                        {
                            var itemCfg = XmlConfigManager.Init._CueSetting.cueItem[i];
                            Sprite sprite = null;
                            // Finds the first asset whose name equals the item's preview. A
                            // Texture2D is wrapped in a new sprite covering the whole texture with
                            // a centred pivot, a Sprite is used directly, and any other type
                            // leaves the icon null. The search stops at the first name match
                            // either way.
                            for (int j = 0; j < assets.Length; j++)
                            {
                                if (itemCfg.preview == assets[j].name)
                                {
                                    if (assets[j].GetType() == typeof(Texture2D))
                                    {
                                        Texture2D texture = assets[j] as Texture2D;
                                        sprite = Sprite.Create(texture,
                                            new Rect(0, 0, texture.width, texture.height),
                                            new Vector2(0.5f, 0.5f));
                                    }
                                    else if (assets[j].GetType() == typeof(Sprite))
                                    {
                                        sprite = assets[j] as Sprite;
                                    }
                                    break;
                                }
                            }

                            CreateCueItem(itemCfg, sprite, i, tab, XmlConfigManager.Init._CueSetting.cueItem.Count);
                        }
                    });
                    break;
                case StoreTab.Cloth:
                    ABManager.Init.LoadAllAsset("sprite_cloth", (assets, args) => {
                        for (int i = 0; i < XmlConfigManager.Init._ClothSetting.Item.Count; i++)
                        {
                            var itemCfg = XmlConfigManager.Init._ClothSetting.Item[i];
                            Sprite sprite = null;
                            for (int j = 0; j < assets.Length; j++)
                            {
                                if (itemCfg.preview == assets[j].name)
                                {
                                    if (assets[j].GetType() == typeof(Texture2D))
                                    {
                                        Texture2D texture = assets[j] as Texture2D;
                                        sprite = Sprite.Create(texture,
                                            new Rect(0, 0, texture.width, texture.height),
                                            new Vector2(0.5f, 0.5f));
                                    }
                                    else if (assets[j].GetType() == typeof(Sprite))
                                    {
                                        sprite = assets[j] as Sprite;
                                    }
                                    break;
                                }
                            }

                            string name;
                            // Uses the Chinese name when the current language string contains
                            // "Chinese", otherwise the English one.
                            if (CurrentLanguage.Language.Contains("Chinese"))
                            {
                                name = itemCfg.Name_CN;
                            }
                            else
                            {
                                name = itemCfg.Name_EN;
                            }

                            // The item counts as owned when its index is in the saved cloth list,
                            // and as in use when it equals currentCloth.
                            GameObject go_item = CreateStoreItem(i, name, GameDataManager.GameData.Cloth.Contains(i), GameDataManager.GameData.currentCloth == i, itemCfg.PropertyType, itemCfg.price, tab, sprite);
                            go_item.transform.SetParent(itemList[(int)tab].transform, false);
                            // Lays items 4 per row, 200 apart across and 260 apart down, shifted
                            // up by half the row count. With 9 items (9/4 = 2 in integer maths),
                            // item 5 lands at x = -300+1*200 = -100 and y = -260+10+260 = 10.
                            go_item.transform.localPosition = new Vector3(-300 + i % 4 * 200, -260 * (i / 4) + 10 + 130 * (XmlConfigManager.Init._ClothSetting.Item.Count / 4), 0);
                        }
                    });
                    break;
                case StoreTab.Cushion:
                    // Same layout as the cloth tab, fed by the cushion bundle, the saved cushion
                    // list and currentCushion.
                    ABManager.Init.LoadAllAsset("sprite_cushion", (assets, args) => {
                        for (int i = 0; i < XmlConfigManager.Init._CushionSetting.Item.Count; i++)
                        {
                            var itemCfg = XmlConfigManager.Init._CushionSetting.Item[i];
                            Sprite sprite = null;
                            for (int j = 0; j < assets.Length; j++)
                            {
                                if (itemCfg.preview == assets[j].name)
                                {
                                    if (assets[j].GetType() == typeof(Texture2D))
                                    {
                                        Texture2D texture = assets[j] as Texture2D;
                                        sprite = Sprite.Create(texture,
                                            new Rect(0, 0, texture.width, texture.height),
                                            new Vector2(0.5f, 0.5f));
                                    }
                                    else if (assets[j].GetType() == typeof(Sprite))
                                    {
                                        sprite = assets[j] as Sprite;
                                    }
                                    break;
                                }
                            }

                            string name;
                            if (CurrentLanguage.Language.Contains("Chinese"))
                            {
                                name = itemCfg.Name_CN;
                            }
                            else
                            {
                                name = itemCfg.Name_EN;
                            }

                            GameObject go_item = CreateStoreItem(i, name, GameDataManager.GameData.Cushion.Contains(i), GameDataManager.GameData.currentCushion == i, itemCfg.PropertyType, itemCfg.price, tab, sprite);
                            go_item.transform.SetParent(itemList[(int)tab].transform, false);
                            go_item.transform.localPosition = new Vector3(-300 + i % 4 * 200, -260 * (i / 4) + 10 + 130 * (XmlConfigManager.Init._CushionSetting.Item.Count / 4), 0);
                        }
                    });
                    break;
            }
            return go;
        }
    }

    /// <summary>
    /// Builds one cue row under the tab's content: icon, name, force and aim bars, durability, and
    /// the buy, use or in-use state. The index i must be valid for both the config list and the
    /// saved GameData.Cue list, which CreatePanel pads beforehand.
    /// </summary>
    private void CreateCueItem(CueItem itemCfg,Sprite icon,int i,StoreTab tab,int count)
    {
        GameObject go_item = Instantiate(CueItem);
        go_item.transform.SetParent(itemList[(int)tab].transform, false);

        // Rows step 88 down from a top set by the count: with 5 cues, row 0 sits at y = 220-20 =
        // 200 and row 4 at -352+220-20 = -152.
        go_item.transform.localPosition = new Vector3(0, -88 * i + count * 44 - 20, 0);
        // The name carries the index; the click handlers parse it back with Substring(4), so it
        // must stay "Item" followed by the number.
        go_item.name = "Item" + i.ToString();
        Image Icon = go_item.transform.Find("Icon").GetComponent<Image>();
        Icon.sprite = icon;
        Icon.enabled = true;

        if (CurrentLanguage.Language.Contains("Chinese"))
        {
            go_item.transform.Find("Name").GetComponent<Text>().text = itemCfg.Name_CN;
        }
        else
        {
            go_item.transform.Find("Name").GetComponent<Text>().text = itemCfg.Name_EN;
        }

        Text txtForce = go_item.transform.Find("Force/Fill").GetComponent<Text>();
        txtForce.text = itemCfg.force.ToString();
        Image forceBar = go_item.transform.Find("Force/bar").GetComponent<Image>();
        // Force bars are scaled against 1000 and aim bars against 300. forceBar2 and aimBar2 always show
        // cue 0's stats, which stand in for a broken cue.
        forceBar.fillAmount = itemCfg.force / 1000f;
        Image forceBar2 = go_item.transform.Find("Force/bar2").GetComponent<Image>();
        forceBar2.fillAmount = XmlConfigManager.Init._CueSetting.cueItem[0].force / 1000f;

        Text txtAim = go_item.transform.Find("Aim/Fill").GetComponent<Text>();
        txtAim.text = itemCfg.aim.ToString();
        Image aimBar = go_item.transform.Find("Aim/bar").GetComponent<Image>();
        aimBar.fillAmount = itemCfg.aim / 300f;
        Image aimBar2 = go_item.transform.Find("Aim/bar2").GetComponent<Image>();
        aimBar2.fillAmount = XmlConfigManager.Init._CueSetting.cueItem[0].aim / 300f;

        // Each listener captures this row, so a handler knows which item was clicked and reads the
        // index from the row's name.
        go_item.transform.Find("Icon").GetComponent<Button>().onClick.AddListener(() => { OnClick_Preview(tab, go_item); });
        go_item.transform.Find("btn_buy").GetComponent<Button>().onClick.AddListener(() => { OnClick_Buy(tab, go_item); });
        go_item.transform.Find("btn_use").GetComponent<Button>().onClick.AddListener(() => { OnClick_Use(tab, go_item); });
        go_item.transform.Find("Repair/btn").GetComponent<Button>().onClick.AddListener(() => { OnClick_Repair(go_item); });

        // A configured durability of 0 means the cue never wears; it shows a full bar and the
        // localized Permanent text.
        if (itemCfg.durability == 0)
        {
            Text durabilityText = go_item.transform.Find("Repair/Fill").GetComponent<Text>();
            durabilityText.text = LanguageService.Instance.GetFromFile("Store", "Permanent", "Permanent");
            durabilityText.color = Color.white;
            Image durabilityBar = go_item.transform.Find("Repair/bar").GetComponent<Image>();
            durabilityBar.fillAmount = 1;
        }
        else
        {
            if (GameDataManager.GameData.Cue[i].Purchased)
            {
                // Fraction of durability left; the float cast avoids integer division, so 20 of
                // 100 gives 0.2 rather than 0.
                var value = (float)GameDataManager.GameData.Cue[i].Durability / itemCfg.durability;
                Text durabilityText = go_item.transform.Find("Repair/Fill").GetComponent<Text>();
                durabilityText.text = GameDataManager.GameData.Cue[i].Durability.ToString() + "/" + itemCfg.durability.ToString();
                durabilityText.color = Color.white;
                // A purchased cue worn down to 0 is shown as broken: the frame appears, the stat
                // text falls back to cue 0's values and the bar2 images replace the normal bars.
                if (GameDataManager.GameData.Cue[i].Durability == 0)
                {
                    go_item.transform.Find("frame").gameObject.SetActive(true);
                    txtForce.text = XmlConfigManager.Init._CueSetting.cueItem[0].force.ToString();
                    txtAim.text = XmlConfigManager.Init._CueSetting.cueItem[0].aim.ToString();
                    forceBar.gameObject.SetActive(false);
                    forceBar2.gameObject.SetActive(true);
                    aimBar.gameObject.SetActive(false);
                    aimBar2.gameObject.SetActive(true);
                    durabilityText.text = LanguageService.Instance.GetFromFile("Store", "Damage", "Damage");
                    durabilityText.color = Color.red;
                }
                else
                {
                    go_item.transform.Find("frame").gameObject.SetActive(false);
                    forceBar.gameObject.SetActive(true);
                    forceBar2.gameObject.SetActive(false);
                    aimBar.gameObject.SetActive(true);
                    aimBar2.gameObject.SetActive(false);
                }

                // Below a quarter of durability, the repair button appears and the level moves to
                // bar2, e.g. 20/100 = 0.2. At 25/100 the normal bar is filled and no button is
                // shown.
                if (value < 0.25f)
                {
                    go_item.transform.Find("Repair/btn").gameObject.SetActive(true);
                    Image durabilityBar = go_item.transform.Find("Repair/bar2").GetComponent<Image>();
                    durabilityBar.fillAmount = value;
                    go_item.transform.Find("Repair/bar2").gameObject.SetActive(true);
                    go_item.transform.Find("Repair/bar").gameObject.SetActive(false);
                }
                else
                {
                    Image durabilityBar = go_item.transform.Find("Repair/bar").GetComponent<Image>();
                    durabilityBar.fillAmount = value;
                }
            }
            else
            {
                // An unowned cue shows full durability, matching the value a purchase sets.
                Text durabilityText = go_item.transform.Find("Repair/Fill").GetComponent<Text>();
                durabilityText.text = itemCfg.durability.ToString() + "/" + itemCfg.durability.ToString();
                durabilityText.color = Color.white;
                Image durabilityBar = go_item.transform.Find("Repair/bar").GetComponent<Image>();
                durabilityBar.fillAmount = 1;
            }
        }

        // Owned cues show either the in-use label or the use button; unowned cues show the buy
        // button with its currency icon and price.
        if (GameDataManager.GameData.Cue[i].Purchased)
        {
            if (GameDataManager.GameData.currentCue == i)
            {
                go_item.transform.Find("Text_using").gameObject.SetActive(true);
            }
            else
            {
                go_item.transform.Find("btn_use").gameObject.SetActive(true);
            }
        }
        else
        {
            go_item.transform.Find("btn_buy").gameObject.SetActive(true);
            if (itemCfg.PropertyType == PropertyType.Gold)
            {
                go_item.transform.Find("btn_buy/gold").gameObject.SetActive(true);
            }
            else
            {
                go_item.transform.Find("btn_buy/diamond").gameObject.SetActive(true);
            }
            go_item.transform.Find("btn_buy/Text").GetComponent<Text>().text = itemCfg.price.ToString();
        }
    }

    /// <summary>
    /// Buys the clicked item. IncomeAndExpenses gets the negated price, and its boolean result
    /// picks the path. On success the item is recorded as owned and selected, the previous
    /// selection's row gets its use button back, the spent currency's display is refreshed and
    /// achievements are counted. On failure the Shop scene opens, set to the item's currency.
    /// </summary>
    public void OnClick_Buy(StoreTab tab, GameObject go)
    {
        Debug.Log("点击 : " + tab.ToString() + "--" + go.name);
        // Row names are "Item" plus the index, so "Item12" gives 12.
        int index = int.Parse(go.name.Substring(4));

        switch (tab)
        {
            case StoreTab.Cue:
                if (GameDataManager.Init.IncomeAndExpenses(XmlConfigManager.Init._CueSetting.cueItem[index].PropertyType, - XmlConfigManager.Init._CueSetting.cueItem[index].price, "BuyItem,Cue", XmlConfigManager.Init._CueSetting.cueItem[index].Name_EN, 1, "BuyItem,Cue"))
                {
                    GameDataManager.GameData.Cue[index].Purchased = true;
                    // A bought cue starts at its full configured durability.
                    GameDataManager.GameData.Cue[index].Durability = XmlConfigManager.Init._CueSetting.cueItem[index].durability;

                    // The old selection's row must be found before currentCue changes, because the
                    // lookup uses the current value.
                    Transform last_go = itemList[(int)tab].transform.Find("Item" + GameDataManager.GameData.currentCue.ToString());
                    last_go.Find("Text_using").gameObject.SetActive(false);
                    last_go.Find("btn_use").gameObject.SetActive(true);
                    GameDataManager.GameData.currentCue = index;

                    go.transform.Find("Text_using").gameObject.SetActive(true);
                    go.transform.Find("btn_buy").gameObject.SetActive(false);

                    if (XmlConfigManager.Init._CueSetting.cueItem[index].PropertyType == PropertyType.Diamond)
                    {
                        // Only the display for the currency just spent is refreshed.
                        transform.Find("diamond").GetComponent<PropertyUIScript>().SetValue(GameDataManager.GameData.Diamond);
                    }
                    else
                    {
                        transform.Find("money").GetComponent<PropertyUIScript>().SetValue(GameDataManager.GameData.Gold);
                    }
                    // One purchase counts toward the collector achievement; the price counts
                    // toward Shopaholic when paid in gold and toward Prodigal otherwise.
                    Global.CheckAchieve(AchieveType.CueCollector, AchieveValueType.accumulative, 1);
                    if (XmlConfigManager.Init._CueSetting.cueItem[index].PropertyType == PropertyType.Gold)
                    {
                        Global.CheckAchieve(AchieveType.Shopaholic, AchieveValueType.accumulative, XmlConfigManager.Init._CueSetting.cueItem[index].price);
                    }
                    else
                    {
                        Global.CheckAchieve(AchieveType.Prodigal, AchieveValueType.accumulative, XmlConfigManager.Init._CueSetting.cueItem[index].price);
                    }
                }
                else
                {
                    Debug.Log("钱不够。去买");
                    Global.ShopShowType = XmlConfigManager.Init._CueSetting.cueItem[index].PropertyType;
                    // Loading additively keeps this scene and its state underneath the Shop scene.
                    SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                }
                break;
            case StoreTab.Cloth:
                if (GameDataManager.Init.IncomeAndExpenses(XmlConfigManager.Init._ClothSetting.Item[index].PropertyType, -XmlConfigManager.Init._ClothSetting.Item[index].price, "BuyItem,Cloth", XmlConfigManager.Init._ClothSetting.Item[index].Name_EN, 1, "BuyItem,Cloth"))
                {
                    // Cloth ownership is a list of indices, checked with Contains when rows are
                    // built.
                    GameDataManager.GameData.Cloth.Add(index);

                    Transform last_go = itemList[(int)tab].transform.Find("Item" + GameDataManager.GameData.currentCloth.ToString());
                    last_go.Find("Text_using").gameObject.SetActive(false);
                    last_go.Find("btn_use").gameObject.SetActive(true);
                    GameDataManager.GameData.currentCloth = index;

                    go.transform.Find("Text_using").gameObject.SetActive(true);
                    go.transform.Find("btn_buy").gameObject.SetActive(false);
                    // Loads the newly chosen cloth's texture into Global.clothTexture.
                    UseCloth();

                    if (XmlConfigManager.Init._ClothSetting.Item[index].PropertyType == PropertyType.Diamond)
                    {
                        transform.Find("diamond").GetComponent<PropertyUIScript>().SetValue(GameDataManager.GameData.Diamond);
                    }
                    else
                    {
                        transform.Find("money").GetComponent<PropertyUIScript>().SetValue(GameDataManager.GameData.Gold);
                    }
                    Global.CheckAchieve(AchieveType.DressUpTalent, AchieveValueType.accumulative, 1);
                    if (XmlConfigManager.Init._ClothSetting.Item[index].PropertyType == PropertyType.Gold)
                    {
                        Global.CheckAchieve(AchieveType.Shopaholic, AchieveValueType.accumulative, XmlConfigManager.Init._ClothSetting.Item[index].price);
                    }
                    else
                    {
                        Global.CheckAchieve(AchieveType.Prodigal, AchieveValueType.accumulative, XmlConfigManager.Init._ClothSetting.Item[index].price);
                    }
                }
                else
                {
                    Debug.Log("钱不够。去买");
                    Global.ShopShowType = XmlConfigManager.Init._ClothSetting.Item[index].PropertyType;
                    SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                }
                break;
            case StoreTab.Cushion:
                if (GameDataManager.Init.IncomeAndExpenses(XmlConfigManager.Init._CushionSetting.Item[index].PropertyType, -XmlConfigManager.Init._CushionSetting.Item[index].price, "BuyItem,Cushion", XmlConfigManager.Init._CushionSetting.Item[index].Name_EN, 1, "BuyItem,Cushion"))
                {
                    // Cushion ownership is recorded the same way as cloth, as a list of indices.
                    GameDataManager.GameData.Cushion.Add(index);

                    Transform last_go = itemList[(int)tab].transform.Find("Item" + GameDataManager.GameData.currentCushion.ToString());
                    last_go.Find("Text_using").gameObject.SetActive(false);
                    last_go.Find("btn_use").gameObject.SetActive(true);
                    GameDataManager.GameData.currentCushion = index;

                    go.transform.Find("Text_using").gameObject.SetActive(true);
                    go.transform.Find("btn_buy").gameObject.SetActive(false);

                    if (XmlConfigManager.Init._CushionSetting.Item[index].PropertyType == PropertyType.Diamond)
                    {
                        transform.Find("diamond").GetComponent<PropertyUIScript>().SetValue(GameDataManager.GameData.Diamond);
                    }
                    else
                    {
                        transform.Find("money").GetComponent<PropertyUIScript>().SetValue(GameDataManager.GameData.Gold);
                    }
                    Global.CheckAchieve(AchieveType.TableLovers, AchieveValueType.accumulative, 1);
                    // Loads the newly chosen cushion's model and texture into Global.
                    UseFrame();
                    if (XmlConfigManager.Init._CushionSetting.Item[index].PropertyType == PropertyType.Gold)
                    {
                        Global.CheckAchieve(AchieveType.Shopaholic, AchieveValueType.accumulative, XmlConfigManager.Init._CushionSetting.Item[index].price);
                    }
                    else
                    {
                        Global.CheckAchieve(AchieveType.Prodigal, AchieveValueType.accumulative, XmlConfigManager.Init._CushionSetting.Item[index].price);
                    }
                }
                else
                {
                    Debug.Log("钱不够。去买");
                    Global.ShopShowType = XmlConfigManager.Init._CushionSetting.Item[index].PropertyType;
                    SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                }
                break;
        }

    }

    /// <summary>
    /// Selects an owned item. The previous selection's row gets its use button back, the saved
    /// current index changes and this row shows the in-use label. For cloth and cushion the chosen
    /// assets are then loaded into Global.
    /// </summary>
    public void OnClick_Use(StoreTab tab, GameObject go)
    {
        Debug.Log("使用 : " + tab.ToString() + "--" + go.name);
        int index = int.Parse(go.name.Substring(4));
        switch (tab)
        {
            case StoreTab.Cue:
                Transform last_go = itemList[(int)tab].transform.Find("Item" + GameDataManager.GameData.currentCue.ToString());
                last_go.Find("Text_using").gameObject.SetActive(false);
                last_go.Find("btn_use").gameObject.SetActive(true);
                GameDataManager.GameData.currentCue = index;

                go.transform.Find("Text_using").gameObject.SetActive(true);
                go.transform.Find("btn_use").gameObject.SetActive(false);

                // Selecting a broken cue still changes the selection and then opens the repair
                // dialog; cue 0 is excluded, so choosing it never opens the dialog.
                if (GameDataManager.GameData.Cue[GameDataManager.GameData.currentCue].Durability == 0 && GameDataManager.GameData.currentCue != 0)
                {
                    GameObject repairDialog = Instantiate(CueRepair);
                    RepairScript repair = repairDialog.GetComponent<RepairScript>();
                    repair.cueID = index;
                    repair.go = go;
                    // RepairComplete is handed to the dialog as its callback and refreshes this
                    // row afterwards.
                    repair.RepairComplete = RepairComplete;
                    repairDialog.transform.SetParent(transform, false);
                }
                break;
            case StoreTab.Cloth:
                Transform last_go1 = itemList[(int)tab].transform.Find("Item" + GameDataManager.GameData.currentCloth.ToString());
                last_go1.Find("Text_using").gameObject.SetActive(false);
                last_go1.Find("btn_use").gameObject.SetActive(true);
                GameDataManager.GameData.currentCloth = index;

                go.transform.Find("Text_using").gameObject.SetActive(true);
                go.transform.Find("btn_use").gameObject.SetActive(false);
                UseCloth();
                break;
            case StoreTab.Cushion:
                Transform last_go2 = itemList[(int)tab].transform.Find("Item" + GameDataManager.GameData.currentCushion.ToString());
                last_go2.Find("Text_using").gameObject.SetActive(false);
                last_go2.Find("btn_use").gameObject.SetActive(true);
                GameDataManager.GameData.currentCushion = index;

                go.transform.Find("Text_using").gameObject.SetActive(true);
                go.transform.Find("btn_use").gameObject.SetActive(false);
                UseFrame();
                break;
        }
    }

    /// <summary>
    /// Loads the cushion bundle and, in the callback, sets Global.frame and Global.frameTexture
    /// from the assets named by the current cushion's model and texture. A null or empty model
    /// clears both. The callback reads currentCushion when it runs, not when UseFrame is called.
    /// </summary>
    private void UseFrame()
    {
        ABManager.Init.LoadAllAsset("sprite_cushion", (assets, args) => {
            if (!string.IsNullOrEmpty(XmlConfigManager.Init._CushionSetting.Item[GameDataManager.GameData.currentCushion].model))
            {
                for (int i = 0; i < assets.Length; i++)
                {
                    // Both names are checked across the whole asset list without stopping, so the
                    // last asset with a matching name wins.
                    if (assets[i].name == XmlConfigManager.Init._CushionSetting.Item[GameDataManager.GameData.currentCushion].texture)
                    {
                        Global.frameTexture = assets[i] as Texture2D;
                    }
                    else if (assets[i].name == XmlConfigManager.Init._CushionSetting.Item[GameDataManager.GameData.currentCushion].model)
                    {
                        Global.frame = assets[i] as GameObject;
                    }
                }
            }
            else
            {
                Global.frame = null;
                Global.frameTexture = null;
            }
        });
    }

    /// <summary>
    /// Sets Global.clothTexture to the first asset named like the current cloth's texture; when
    /// nothing matches, the previous value is kept.
    /// </summary>
    private void UseCloth()
    {
        ABManager.Init.LoadAllAsset("sprite_cloth", (assets, args) => {
            for (int i = 0; i < assets.Length; i++)
            {
                if (assets[i].name == XmlConfigManager.Init._ClothSetting.Item[GameDataManager.GameData.currentCloth].texture)
                {
                    Global.clothTexture = assets[i] as Texture2D;
                    break;
                }
            }
        });
    }

    /// <summary>
    /// Shows an enlarged copy of the row's icon over a mask. The mask is moved to the last sibling
    /// so it draws above the rows, and the copy, parented afterwards, draws above the mask.
    /// </summary>
    public void OnClick_Preview(StoreTab tab, GameObject go)
    {
        Debug.Log("点击 : " + tab.ToString() + "--" + go.name);
        AudioManager.Init.PlayBtnClick();

        preview = true;
        transform.Find("mask").gameObject.SetActive(true);
        transform.Find("mask").SetAsLastSibling();

        // A copy is made only when none exists; closing the preview destroys it, so the next
        // preview makes a fresh one.
        if (!previewicon)
        {
            previewicon = Instantiate(go.transform.Find("Icon").gameObject);
            previewicon.transform.SetParent(transform, false);
            // Starts at the row icon's world position, so the copy grows out of the row.
            previewicon.transform.position = go.transform.Find("Icon").position;
        }
        
        // Cue icons scale to 1.2 and cloth or cushion icons to 3, while moving to this object's
        // local origin, both over half a second.
        previewicon.transform.DOScale((tab == StoreTab.Cue) ? 1.2f : 3, 0.5f);
        previewicon.transform.DOLocalMove(Vector3.zero, 0.5f);
    }

    /// <summary>
    /// Opens the repair dialog for the cue in the clicked row, set up the same way OnClick_Use sets
    /// it up for a broken cue.
    /// </summary>
    public void OnClick_Repair(GameObject go)
    {
        Debug.Log("点击 : " + go.name);

        int index = int.Parse(go.name.Substring(4));

        GameObject repairDialog = Instantiate(CueRepair);
        RepairScript repair = repairDialog.GetComponent<RepairScript>();
        repair.cueID = index;
        repair.go = go;
        repair.RepairComplete = RepairComplete;
        repairDialog.transform.SetParent(transform, false);
    }

    /// <summary>
    /// Called by the repair dialog with the row and cue index. It resets the row to full durability
    /// and the cue's own force and aim, hides the broken frame and repair button, then selects the
    /// cue through OnClick_Use. That call rechecks the saved durability, so the dialog opens again
    /// only if GameData still shows 0.
    /// </summary>
    private void RepairComplete(GameObject go, int cueIndex)
    {
        CueItem itemCfg = XmlConfigManager.Init._CueSetting.cueItem[cueIndex];
        // repair
        Image durabilityBar = go.transform.Find("Repair/bar").GetComponent<Image>();
        durabilityBar.fillAmount = 1;
        go.transform.Find("Repair/bar").gameObject.SetActive(true);
        go.transform.Find("Repair/bar2").gameObject.SetActive(false);
        go.transform.Find("Repair/btn").gameObject.SetActive(false);
        Text durabilityText = go.transform.Find("Repair/Fill").GetComponent<Text>();
        durabilityText.text = itemCfg.durability.ToString() + "/" + itemCfg.durability.ToString();
        durabilityText.color = Color.white;
        go.transform.Find("frame").gameObject.SetActive(false);

        //force
        Text txtForce = go.transform.Find("Force/Fill").GetComponent<Text>();
        txtForce.text = itemCfg.force.ToString();
        Image forceBar = go.transform.Find("Force/bar").GetComponent<Image>();
        forceBar.fillAmount = itemCfg.force / 1000f;
        Image forceBar2 = go.transform.Find("Force/bar2").GetComponent<Image>();
        // aim
        Text txtAim = go.transform.Find("Aim/Fill").GetComponent<Text>();
        txtAim.text = itemCfg.aim.ToString();
        Image aimBar = go.transform.Find("Aim/bar").GetComponent<Image>();
        aimBar.fillAmount = itemCfg.aim / 300f;
        Image aimBar2 = go.transform.Find("Aim/bar2").GetComponent<Image>();

        forceBar.gameObject.SetActive(true);
        forceBar2.gameObject.SetActive(false);
        aimBar.gameObject.SetActive(true);
        aimBar2.gameObject.SetActive(false);

        //button
        OnClick_Use(StoreTab.Cue, go);
    }

    /// <summary>
    /// Builds a cloth or cushion row and returns it unparented; CreatePanel parents and positions
    /// it. Clicking anywhere on the row opens the preview, whereas on cue rows only the icon does.
    /// </summary>
    GameObject CreateStoreItem(int i, string name, bool Purchased, bool Use, PropertyType currency, int price, StoreTab tab, Sprite sprite)
    {
        GameObject go_item = Instantiate(Item);
        Image icon = go_item.transform.Find("Icon").GetComponent<Image>();
        icon.sprite = sprite;
        go_item.transform.Find("Name").GetComponent<Text>().text = name;
        // The index is kept in the name for the click handlers to parse.
        go_item.name = "Item" + i.ToString();

        if (Purchased)
        {
            if (Use)
            {
                go_item.transform.Find("Text_using").gameObject.SetActive(true);
            }
            else
            {
                go_item.transform.Find("btn_use").gameObject.SetActive(true);
            }
        }
        else
        {
            go_item.transform.Find("btn_buy").gameObject.SetActive(true);
            if (currency == PropertyType.Gold)
            {
                go_item.transform.Find("btn_buy/gold").gameObject.SetActive(true);
            }
            else
            {
                go_item.transform.Find("btn_buy/diamond").gameObject.SetActive(true);
            }
            go_item.transform.Find("btn_buy/Text").GetComponent<Text>().text = price.ToString();
        }

        go_item.GetComponent<Button>().onClick.AddListener(() => { OnClick_Preview(tab, go_item); });
        go_item.transform.Find("btn_buy").GetComponent<Button>().onClick.AddListener(() => { OnClick_Buy(tab, go_item); });
        go_item.transform.Find("btn_use").GetComponent<Button>().onClick.AddListener(() => { OnClick_Use(tab, go_item); });

        return go_item;
    }

    /// <summary>
    /// Slides the tab highlight under the given tab, 132 units apart, while its width widens to 180
    /// and then, after a 0.25 s delay, shrinks to 140.
    /// </summary>
    private void setTabBtn(StoreTab tab, bool init)
    {
        float sliderX = 0;
        switch (tab)
        {
            case StoreTab.Cue:
                sliderX = -132f;
                break;
            case StoreTab.Cloth:
                sliderX = 0f;
                break;
            case StoreTab.Cushion:
                sliderX = 132f;
                break;
        }
        slider.transform.DOLocalMoveX(sliderX, 0.5f);
        slider.GetComponent<RectTransform>().DOSizeDelta(new Vector2(180, 40), 0.25f);
        slider.GetComponent<RectTransform>().DOSizeDelta(new Vector2(140, 40), 0.25f).SetDelay(0.25f);
    }

    /// <summary>
    /// Switches tabs with a slide. A click during a running slide is ignored, and choosing the
    /// current tab changes nothing visible. Otherwise the target panel is built or reused, placed
    /// 900 units off on the side it enters from and slid to 0, while the old panel slides out and
    /// is hidden when done.
    /// </summary>
    IEnumerator skipTab(StoreTab tab)
    {
        if (skipEnable)
        {
            if (Global.StoreTab != tab)
            {
                skipEnable = false;
                NewPanel = CreatePanel(tab);

                if (!NewPanel.activeSelf)
                {
                    NewPanel.SetActive(true);
                }

                // Comparing the tab values picks the direction: a tab later in the enum enters
                // from the right.
                if (tab > Global.StoreTab)
                {
                    NewPanel.transform.localPosition = new Vector3(900, NewPanel.transform.localPosition.y, 0);
                }
                else
                {
                    NewPanel.transform.localPosition = new Vector3(-900, NewPanel.transform.localPosition.y, 0);
                }
                // Waits one fixed update before the slide; the start position is set again
                // afterwards, before tweening.
                yield return new WaitForFixedUpdate();
                setTabBtn(tab, false);


                if (tab > Global.StoreTab)
                {
                    NewPanel.transform.localPosition = new Vector3(900, NewPanel.transform.localPosition.y, 0);

                    NewPanel.transform.DOLocalMoveX(0, 0.6f);
                    // When the outgoing slide ends, the old panel is hidden, tab clicks are
                    // accepted again and the new panel becomes current.
                    CurrentPanel.transform.DOLocalMoveX(-900, 0.6f).OnComplete(() => {
                        CurrentPanel.SetActive(false);
                        skipEnable = true;
                        CurrentPanel = NewPanel;
                    });
                }
                else
                {
                    NewPanel.transform.DOLocalMoveX(0, 0.6f);
                    CurrentPanel.transform.DOLocalMoveX(800, 0.6f).OnComplete(() => {
                        CurrentPanel.SetActive(false);
                        skipEnable = true;
                        CurrentPanel = NewPanel;
                    });      
                }

            }
            // The global tab is updated at once, before the slide ends, so the next direction
            // check compares against the new tab.
            Global.StoreTab = tab;
        }
    }

    /// <summary>
    /// Dispatches UI buttons by name; every click plays the button sound, even for names that match
    /// no case.
    /// </summary>
    public void ButtonClick(string btn_name)
    {
        AudioManager.Init.PlayBtnClick();

        switch (btn_name)
        {
            case "btn_mask":
                // btn_mask closes an open preview the same way the back key does, and does nothing
                // otherwise.
                if (preview)
                {
                    preview = false;
                    Destroy(previewicon);
                    transform.Find("mask").gameObject.SetActive(false);
                }
                break;
            case "btn_cue":
                StartCoroutine(skipTab(StoreTab.Cue));
                break;
            case "btn_cloth":
                StartCoroutine(skipTab(StoreTab.Cloth));
                break;
            case "btn_cushion":
                StartCoroutine(skipTab(StoreTab.Cushion));
                break;
            // Leaves the store by the same rule as the back key outside a preview.
            case "back":
                if (!string.IsNullOrEmpty(Global.backScene))
                {
                    SceneManager.LoadScene(Global.backScene);
                }
                else
                {
                    SceneManager.LoadScene("Menu");
                }
                break;
            default:
                break;
        }
    }
}
