/*
 * Lists every configured cue as a row where the player can buy, equip or repair it, and slides the
 * panel in and out. Start pads the saved cue list to the config's length, then asks the asset
 * loader for each preview icon; each row is built in its load callback, so rows can appear in any
 * order. Each row is named "Item" plus its index, and every button handler recovers the index from
 * that name with Substring(4). Equipping, buying and finishing a repair all move the "Text_using"
 * marker from the row of GameData.currentCue to the chosen row. Open plays the slide-in; Close
 * slides out and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ReplaceCueScript : MonoBehaviour
{
    /// <summary>
    /// Parent of all rows; OpenAnim, OnClick_Use and OnClick_Buy find rows under it by name.
    /// </summary>
    public GameObject itemList;

    /// <summary>
    /// Row prefab, cloned once per configured cue by CreateCueItem.
    /// </summary>
    public GameObject CueItem;
    /// <summary>
    /// Dialog prefab that OnClick_Repair instantiates as a child of this screen.
    /// </summary>
    public GameObject CueRepair;

    /// <summary>
    /// Moved by both the open and close tweens.
    /// </summary>
    public GameObject Panel;

    private float ScreenScale;
    
	// Use this for initialization
	void Start ()
	{
	    // Ratio of screen height to 480, e.g. 1.5 on a 720-pixel-high screen.
	    ScreenScale = Screen.height / 480f;
        // As the last sibling, this screen is drawn above its siblings.
        transform.SetAsLastSibling();

	    GameObject panel = transform.Find("Panel/StorePanel/Panel").gameObject;

	    // CreateCueItem reads GameData.Cue[i] for every config index, so the save gets one entry
	    // per configured cue. For example, 3 saved entries and 5 configured cues adds ids 3 and 4,
	    // both unpurchased with zero durability.
	    while (GameDataManager.GameData.Cue.Count < XmlConfigManager.Init._CueSetting.cueItem.Count)
	    {
	        GameDataManager.GameData.Cue.Add(new CueData()
	        {
	            id = GameDataManager.GameData.Cue.Count,
	            Durability = 0,
	            Purchased = false,
	        });
	    }

	    for (int i = 0; i < XmlConfigManager.Init._CueSetting.cueItem.Count; i++)
	    {
	        CueItem itemCfg = XmlConfigManager.Init._CueSetting.cueItem[i];
	        // The index goes in as args, and the callback reads the config entry back with it.
	        ABManager.Init.LoadAsset("cueprefab", itemCfg.preview, typeof (Sprite), (asset, args) =>
	        {
                Sprite icon = null;
	            // A Texture2D is wrapped in a sprite covering the whole texture. Any other type
	            // leaves the icon null, and the row is still built.
	            if (asset.GetType() == typeof (Texture2D))
	            {
	                Texture2D tex = asset as Texture2D;
                    // Sprite.Create takes the pivot as a normalized 0..1 value: 0.5 is the centre.
                    icon = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
	            else if (asset.GetType() == typeof (Sprite))
	            {
	                icon = asset as Sprite;
	            }

	            CreateCueItem(XmlConfigManager.Init._CueSetting.cueItem[(int)args], icon, (int)args, XmlConfigManager.Init._CueSetting.cueItem.Count);
	        }, i);
	    }

	    // Rows are 98 units apart, so the content is 98 per row plus 90 high and is shifted down
	    // by half a row each. With 10 cues that is 1070 high at y = -490.
	    panel.GetComponent<RectTransform>().sizeDelta = new Vector2(800, XmlConfigManager.Init._CueSetting.cueItem.Count * 98 + 90);
	    panel.transform.localPosition = new Vector3(0, -XmlConfigManager.Init._CueSetting.cueItem.Count * 49, 0);

        // The returned key is kept so OnDestroy can rescind this handler.
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
    }

    string backKey;
    /// <summary>
    /// Pressing back closes the screen the same way the close button does.
    /// </summary>
    bool BackKeyPressed(string key)
    {
        Close();
        return false;
    }

    void OnDestroy()
    {
        // Releases the handler registered in Start, using the key it returned.
        BackKeyManager.Init.RescindDelegate(backKey);
    }

    private void CreateCueItem(CueItem itemCfg, Sprite icon, int i, int count)
    {
        GameObject go_item = Instantiate(CueItem);
        go_item.transform.SetParent(itemList.transform, false);
        // Centres the column around the list: 98 down per row, offset by 49 per row, minus 10. The
        // first four rows start a further 300 lower, and OpenAnim raises them. With 10 cues, row 0
        // starts at 180 and ends at 480; row 4 sits at 88 from the start.
        go_item.transform.localPosition = new Vector3(0, -98 * i + count * 49 - 10 - (i < 4 ? 300 : 0), 0);

        // The handlers parse the index back out of this name, so the "Item" prefix must stay four
        // characters.
        go_item.name = "Item" + i;

        Image itemIcon = go_item.transform.Find("Icon").GetComponent<Image>();
        itemIcon.sprite = icon;
        itemIcon.enabled = true;

        // Any language name containing "Chinese" gets the Chinese name; every other language gets
        // the English one.
        if (CurrentLanguage.Language.Contains("Chinese"))
            go_item.transform.Find("Name").GetComponent<Text>().text = itemCfg.Name_CN;
        else
            go_item.transform.Find("Name").GetComponent<Text>().text = itemCfg.Name_EN;

        Text txtForce = go_item.transform.Find("Force/Fill").GetComponent<Text>();
        txtForce.text = itemCfg.force.ToString();
        Image forceBar = go_item.transform.Find("Force/bar").GetComponent<Image>();
        // Force fills against 1000 and aim against 300, e.g. force 250 gives 0.25. The bar2 images
        // always show cue 0's values and are only swapped in when this cue is broken.
        forceBar.fillAmount = itemCfg.force/1000f;
        Image forceBar2 = go_item.transform.Find("Force/bar2").GetComponent<Image>();
        forceBar2.fillAmount = XmlConfigManager.Init._CueSetting.cueItem[0].force / 1000f;

        Text txtAim = go_item.transform.Find("Aim/Fill").GetComponent<Text>();
        txtAim.text = itemCfg.aim.ToString();
        Image aimBar = go_item.transform.Find("Aim/bar").GetComponent<Image>();
        aimBar.fillAmount = itemCfg.aim / 300f;
        Image aimBar2 = go_item.transform.Find("Aim/bar2").GetComponent<Image>();
        aimBar2.fillAmount = XmlConfigManager.Init._CueSetting.cueItem[0].aim / 300f;

        go_item.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClick_Preview(go_item);
        });
        go_item.transform.Find("btn_buy").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClick_Buy(go_item);
        });
        go_item.transform.Find("btn_use").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClick_Use(go_item);
        });
        go_item.transform.Find("Repair/btn").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClick_Repair(go_item);
        });

        // A configured durability of 0 marks a cue that never wears: the row shows "Permanent"
        // with a full bar.
        if (itemCfg.durability == 0)
        {
            go_item.transform.Find("Repair/Fill").GetComponent<Text>().text =
                Language.LanguageService.Instance.GetFromFile("Store", "Permanent", "Permanent");
            go_item.transform.Find("Repair/Fill").GetComponent<Text>().color = Color.white;
            go_item.transform.Find("Repair/bar").GetComponent<Image>().fillAmount = 1;
        }
        else
        {
            if (GameDataManager.GameData.Cue[i].Purchased)
            {
                // Remaining share of durability, e.g. 20 of 100 gives 0.2.
                float rate = GameDataManager.GameData.Cue[i].Durability/(float) itemCfg.durability;
                go_item.transform.Find("Repair/Fill").GetComponent<Text>().text = GameDataManager.GameData.Cue[i].Durability + "/" + itemCfg.durability;
                // A purchased cue at zero durability shows the frame, and its stats display cue
                // 0's force and aim through the bar2 images.
                if (GameDataManager.GameData.Cue[i].Durability == 0)
                {
                    go_item.transform.Find("frame").gameObject.SetActive(true);

                    txtForce.text = XmlConfigManager.Init._CueSetting.cueItem[0].force.ToString();
                    txtAim.text = XmlConfigManager.Init._CueSetting.cueItem[0].aim.ToString();
                    forceBar.gameObject.SetActive(false);
                    forceBar2.gameObject.SetActive(true);
                    aimBar.gameObject.SetActive(false);
                    aimBar2.gameObject.SetActive(true);

                    go_item.transform.Find("Repair/Fill").GetComponent<Text>().text =
                        Language.LanguageService.Instance.GetFromFile("Store", "Damage", "Damage");
                    go_item.transform.Find("Repair/Fill").GetComponent<Text>().color = Color.red;
                }
                else
                {
                    go_item.transform.Find("frame").gameObject.SetActive(false);
                    forceBar.gameObject.SetActive(true);
                    forceBar2.gameObject.SetActive(false);
                    aimBar.gameObject.SetActive(true);
                    aimBar2.gameObject.SetActive(false);
                }

                // Below a quarter, which includes a broken cue at 0, the repair button appears and
                // bar2 replaces bar to show the level.
                if(rate < 0.25f)
                {
                    go_item.transform.Find("Repair/btn").gameObject.SetActive(true);
                    go_item.transform.Find("Repair/bar2").GetComponent<Image>().fillAmount = rate;
                    go_item.transform.Find("Repair/bar2").gameObject.SetActive(true);
                    go_item.transform.Find("Repair/bar").gameObject.SetActive(false);
                }
                else
                {
                    go_item.transform.Find("Repair/bar").GetComponent<Image>().fillAmount = rate;
                }
            }
            else
            {
                // A cue that is not yet owned shows its full durability.
                go_item.transform.Find("Repair/Fill").GetComponent<Text>().text = itemCfg.durability + "/" + itemCfg.durability;
                go_item.transform.Find("Repair/Fill").GetComponent<Text>().color = Color.white;
                go_item.transform.Find("Repair/bar").GetComponent<Image>().fillAmount = 1;
            }
        }

        // An owned cue shows "Text_using" if it is equipped, or else the use button. A cue that is
        // not owned shows the buy button with its currency icon and price.
        if (GameDataManager.GameData.Cue[i].Purchased)
        {
            if (GameDataManager.GameData.currentCue == i)
            {
                go_item.transform.Find("Text_using").gameObject.SetActive(true);
            }
            else
                go_item.transform.Find("btn_use").gameObject.SetActive(true);
        }
        else
        {
            go_item.transform.Find("btn_buy").gameObject.SetActive(true);

            if (itemCfg.PropertyType == PropertyType.Gold)
                go_item.transform.Find("btn_buy/gold").gameObject.SetActive(true);
            else
                go_item.transform.Find("btn_buy/diamond").gameObject.SetActive(true);

            go_item.transform.Find("btn_buy/Text").GetComponent<Text>().text = itemCfg.price.ToString();
        }
    }

    public void Open()
    {
        StartCoroutine(OpenAnim());
    }

    IEnumerator OpenAnim()
    {
        // The slide starts only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        
        // 移动窗体
        Panel.transform.DOLocalMoveY(-70, 0.6f).SetUpdate(true).SetEase(Ease.OutCubic);
        // SetUpdate(true) and real-second waits keep the animation running while Unity's time
        // scale is changed.
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.2f));

        // 行动画到位
        // Rows are made as their icons load, in any order, so each of cues 0-3 waits for its own
        // row by name.
        for (int i = 0; i < Mathf.Min(4, XmlConfigManager.Init._CueSetting.cueItem.Count); i++)
        {
            while (itemList.transform.Find("Item" + i) == null)
            {
                yield return null;
            }
            Transform row = itemList.transform.Find("Item" + i);
            // Adds back the 300 that CreateCueItem took off the first four rows, 0.1 real seconds
            // apart.
            row.transform.DOLocalMoveY(row.transform.localPosition.y + 300, 0.5f).SetUpdate(true).SetEase(Ease.OutCubic);
            yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(0.1f));
        }
    }

    /// <summary>
    /// Keeps a second Close call from starting another tween and another Destroy.
    /// </summary>
    bool closing = false;
    public void Close()
    {
        if (!closing)
        {
            // Pause is cleared as soon as closing starts, not when the tween ends.
            Global.Pause = false;
            closing = true;
            Panel.transform.DOLocalMoveY(-500, 0.6f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }

    public void OnClick_Preview(GameObject go)
    {
    }

    public void OnClick_Repair(GameObject go)
    {
        Debug.Log("点击 : " + go.name);
        // Strips the "Item" prefix, so "Item12" gives 12.
        int cueIndex = int.Parse(go.name.Substring(4));
        GameObject repairDialog = Instantiate<GameObject>(CueRepair);
        RepairScript repair = repairDialog.GetComponent<RepairScript>();
        repair.cueID = cueIndex;
        repair.go = go;
        // RepairComplete is handed over as the callback, together with the row and its index.
        repair.RepairComplete = RepairComplete;
        // With worldPositionStays false, the dialog keeps its prefab layout inside this screen.
        repairDialog.transform.SetParent(transform, false);
    }

    private void RepairComplete(GameObject go, int cueIndex)
    {
        // Redraws the row as fully repaired: full durability text and bar, no frame, and the cue's
        // own stats in place of cue 0's. It changes no save data, then equips the cue through
        // OnClick_Use.
        CueItem itemCfg = XmlConfigManager.Init._CueSetting.cueItem[cueIndex];
        
        go.transform.Find("Repair/bar").GetComponent<Image>().fillAmount = 1;
        go.transform.Find("Repair/bar").gameObject.SetActive(true);
        go.transform.Find("Repair/bar2").gameObject.SetActive(false);
        go.transform.Find("Repair/btn").gameObject.SetActive(false);
        go.transform.Find("Repair/Fill").GetComponent<Text>().text = itemCfg.durability + "/" + itemCfg.durability;
        go.transform.Find("Repair/Fill").GetComponent<Text>().color = Color.white;
        go.transform.Find("frame").gameObject.SetActive(false);

        Text txtForce = go.transform.Find("Force/Fill").GetComponent<Text>();
        txtForce.text = itemCfg.force.ToString();
        Image forceBar = go.transform.Find("Force/bar").GetComponent<Image>();
        forceBar.fillAmount = itemCfg.force / 1000f;
        Image forceBar2 = go.transform.Find("Force/bar2").GetComponent<Image>();

        Text txtAim = go.transform.Find("Aim/Fill").GetComponent<Text>();
        txtAim.text = itemCfg.aim.ToString();
        Image aimBar = go.transform.Find("Aim/bar").GetComponent<Image>();
        aimBar.fillAmount = itemCfg.aim / 300f;
        Image aimBar2 = go.transform.Find("Aim/bar2").GetComponent<Image>();

        forceBar.gameObject.SetActive(true);
        forceBar2.gameObject.SetActive(false);
        aimBar.gameObject.SetActive(true);
        aimBar2.gameObject.SetActive(false);

        OnClick_Use(go);
    }

    public void OnClick_Use(GameObject go)
    {
        int cueIndex = int.Parse(go.name.Substring(4));

        // Clears the marker on the row currently equipped. When the chosen row is that same row,
        // the next lines set the marker on it again.
        Transform usingRow = itemList.transform.Find("Item" + GameDataManager.GameData.currentCue);
        usingRow.Find("Text_using").gameObject.SetActive(false);
        usingRow.Find("btn_use").gameObject.SetActive(true);

        GameDataManager.GameData.currentCue = cueIndex;
        go.transform.Find("Text_using").gameObject.SetActive(true);
        go.transform.Find("btn_use").gameObject.SetActive(false);

        // currentCue is already set to the broken cue when the repair dialog opens instead of the
        // cue being equipped. Cue 0 is exempt from this check.
        if (GameDataManager.GameData.currentCue != 0 && GameDataManager.GameData.Cue[GameDataManager.GameData.currentCue].Durability <= 0)
        {
            OnClick_Repair(go);
        }
        else if (PoolGameController.GameInstance)
        {
            // In VS mode the change is also sent over the network as "ChangeCue" with the index.
            if (Global.Mode == GameMode.VS)
            {
                PhotonPeerGameBehaviour.Instance.Gaming("ChangeCue", cueIndex.ToString(), null, null);
            }

            PoolGameController.GameInstance.EquipCue();
            PoolGameController.GameInstance.RefreshCueState(true);
        }
    }

    public void OnClick_Buy(GameObject go)
    {
        int i = int.Parse(go.name.Substring(4));

        // The price goes in as a negative amount in the cue's currency, e.g. 500 becomes -500. A
        // true result means the purchase went through.
        if (GameDataManager.Init.IncomeAndExpenses(XmlConfigManager.Init._CueSetting.cueItem[i].PropertyType, -XmlConfigManager.Init._CueSetting.cueItem[i].price, "BuyItem,Cue", XmlConfigManager.Init._CueSetting.cueItem[i].Name_EN, 1, "BuyItem,Cue"))
        {
            // 购买成功
            GameDataManager.GameData.Cue[i].Purchased = true;
            // A newly bought cue starts at its full configured durability and is equipped at once.
            GameDataManager.GameData.Cue[i].Durability = XmlConfigManager.Init._CueSetting.cueItem[i].durability;
            
            Transform trans = itemList.transform.Find("Item" + GameDataManager.GameData.currentCue);
            trans.Find("Text_using").gameObject.SetActive(false);
            trans.Find("btn_use").gameObject.SetActive(true);

            GameDataManager.GameData.currentCue = i;
            go.transform.Find("Text_using").gameObject.SetActive(true);
            go.transform.Find("btn_buy").gameObject.SetActive(false);

            // Adds 1 to the accumulated count for the cue-collector achievement.
            Global.CheckAchieve(AchieveType.CueCollector, AchieveValueType.accumulative, new object[] { 1 });

            // Only the counter for the currency that was spent is refreshed.
            if (XmlConfigManager.Init._CueSetting.cueItem[i].PropertyType == PropertyType.Diamond)
            {
                transform.Find("Panel/diamond").GetComponent<PropertyUIScript>().SetValue(GameDataManager.GameData.Diamond);
            }
            else
            {
                transform.Find("Panel/money").GetComponent<PropertyUIScript>().SetValue(GameDataManager.GameData.Gold);
            }
            if (PoolGameController.GameInstance)
            {
                
                if (Global.Mode == GameMode.VS)
                {
                    PhotonPeerGameBehaviour.Instance.Gaming("ChangeCue", i.ToString(), null, null);
                }
                PoolGameController.GameInstance.EquipCue();
                PoolGameController.GameInstance.RefreshCueState();
            }
        }
        else
        {
            // When the purchase fails, ShopShowType is set to the cue's currency and the Shop
            // scene is loaded additively on top.
            Debug.Log("钱不够。去买");
            Global.ShopShowType = XmlConfigManager.Init._CueSetting.cueItem[i].PropertyType;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Shop", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }
    }
}
