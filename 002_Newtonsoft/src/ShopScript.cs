/*
 * Runs a shop screen with two tabs: one exchanges diamonds for gold and one sells gems through
 * in-app purchases. Start finds six item slots per tab, fills the coin amounts and diamond costs
 * from the config, marks best-sale and best-price badges, picks the opening tab from
 * Global.ShopShowType, subscribes to the Vungle ad events and registers a back-key handler. Update
 * polls until store SKU info exists, then ShowGems fills the gem titles and prices once. OnClick
 * dispatches each button by index, and a tab switch is guarded by ismoving and the buoy animator's
 * current clip. A finished rewarded video grants diamonds and hides the video button once the play
 * count reaches UpperLimit, and OnDestroy removes the subscriptions and the back-key registration.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Language;

public class ShopScript : MonoBehaviour
{
    /// <summary>
    /// Slot count per tab. Every array is sized by it, the children must be named item0 to item5,
    /// and GoldList, DiamondList, skusInfo and products are indexed up to 5, so each must hold at
    /// least six entries.
    /// </summary>
    private const int Count = 6;

    public MessagePanel msgPanel;

    private Animator am_buoy;

    private Transform mask_coin;
    private Transform mask_diamond;

    private Transform[] trans_coin;
    private Transform[] trans_diamond;

    private Text[] lb_gemcount;
    private Text[] lb_gemprice;
    private Text[] lb_coincount;
    private Text[] lb_coinprice;

    /// <summary>
    /// Set when a tab switch starts and cleared by DelayActive 0.7 real seconds later, so a second
    /// switch is ignored while the tweens run.
    /// </summary>
    private bool ismoving = false;

    /// <summary>
    /// Keeps ShowGems from running more than once, whether it is reached from Start or from Update.
    /// </summary>
    private bool IsGetGemsInfo = false;

    public VungleReward Effect;

    public GameObject btn_video;

    [HideInInspector]
    public int UpperLimit=3;


    /// <summary>
    /// Handle from BackKeyManager that OnDestroy needs to rescind the handler.
    /// </summary>
    private string backKey;

    void Start()
    {
        Global.ShowShop = true;

        //top
        am_buoy = transform.Find("bg/silder/buoy").GetComponent<Animator>();

        mask_coin = transform.Find("bg/mask_coin");
        mask_diamond = transform.Find("bg/mask_diamond");

        //middle

        trans_coin = new Transform[Count];
        trans_diamond = new Transform[Count];
        Transform[] trans_price = new Transform[Count];
        Text[] texts = new Text[Count];
        lb_gemcount = new Text[Count];
        lb_gemprice = new Text[Count];
        lb_coincount = new Text[Count];
        lb_coinprice = new Text[Count];

        for (int i = 0; i < Count; i++)
        {
            trans_coin[i] = mask_coin.Find("container_coin/item" + i); //黄金
            trans_diamond[i] = mask_diamond.Find("container_diamond/item" + i);//宝石

            trans_price[i] = trans_diamond[i].Find("price");
            texts[i] = trans_price[i].Find("Text").GetComponent<Text>();
            // If an index appears in both ShopSale and ShopPrice, the ShopPrice loop runs second,
            // so the Bestprice text wins. Slots in neither list keep the badge state they have in
            // the prefab.
            foreach (int j in XmlConfigManager.Init._XmlConfig.Common.ShopSale)
            {
                if (i == j)
                {
                    trans_price[i].gameObject.SetActive(true);
                    texts[i].text = LanguageService.Instance.GetFromFile("Common", "Bestsale");
                }
            }
            foreach (int k in XmlConfigManager.Init._XmlConfig.Common.ShopPrice)
            {
                if (i == k)
                {
                    trans_price[i].gameObject.SetActive(true);
                    texts[i].text = LanguageService.Instance.GetFromFile("Common", "Bestprice");
                }
            }

            lb_gemcount[i] = trans_diamond[i].Find("count").GetComponent<Text>();
            lb_gemprice[i] = trans_diamond[i].Find(string.Format("buy{0}/price", i)).GetComponent<Text>();

            lb_coincount[i] = trans_coin[i].Find("count").GetComponent<Text>();
            // Each coin slot shows the gold it grants and its cost in diamonds. OnClick case 2
            // reads the same two lists with the same index.
            lb_coincount[i].text = XmlConfigManager.Init._XmlConfig.Common.GoldList[i].ToString();
            lb_coinprice[i] = trans_coin[i].Find(string.Format("buy{0}/price", i)).GetComponent<Text>();
            lb_coinprice[i].text = XmlConfigManager.Init._XmlConfig.Common.DiamondList[i].ToString();
        }


        // Store info may already be loaded when the shop opens; otherwise Update keeps polling
        // until it arrives.
        if (IAPInterface.skusInfo != null && !IsGetGemsInfo)
        {
            ShowGems();
        }


        //bottom


        if (Global.ShopShowType == PropertyType.Diamond)
        {
            am_buoy.SetTrigger("toleftquick");

            mask_coin.gameObject.SetActive(false);
            mask_diamond.gameObject.SetActive(true);
        }
        else if (Global.ShopShowType == PropertyType.Gold)
        {
            am_buoy.SetTrigger("torightquick");

            mask_coin.gameObject.SetActive(true);
            mask_diamond.gameObject.SetActive(false);
        }

        RegisterEvent();
        UpperLimit = XmlConfigManager.Init._XmlConfig.Common.AD_Uplimit;

        // Applies the current video availability at once, because the subscription only reacts to
        // later events.
        Vungle_adPlayableEvent(VungleScript.VideoPlayable);

        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/in"));
        // Pressing back closes the shop the same way as OnClick case 0.
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
    }



    /// <summary>
    /// 注册事件
    /// </summary>
    private void RegisterEvent()
    {
        VungleScript.onAdFinishedEvent += Vungle_onAdFinishedEvent;
        VungleScript.adPlayableEvent +=Vungle_adPlayableEvent;
    }

    /// <summary>
    /// 取消事件
    /// </summary>
    private void CancelEvent()
    {
        VungleScript.onAdFinishedEvent -= Vungle_onAdFinishedEvent;
        VungleScript.adPlayableEvent -= Vungle_adPlayableEvent;
    }

    /// <summary>
    /// 完成动画回调
    /// </summary>
    void Vungle_onAdFinishedEvent(bool result)
    {
        if (result)
        {
            ADFinished();
        }
    }

    private void ADFinished()
    {

        // The effect is parented under the shop, so it is destroyed together with the shop.
        VungleReward effect = Instantiate(Effect);
        effect.transform.SetParent(transform);
        effect.Init();

        // This counter is compared with UpperLimit here and again in Vungle_adPlayableEvent.
        GameDataManager.GameData.ADCPlayCount++;
        GameDataManager.GameData.ADCLastTime = TimeManager.Init.Now();
        GameDataManager.GameData.ADCDiamond += XmlConfigManager.Init._XmlConfig.Common.AD_Coin;
        if (GameDataManager.GameData.ADCPlayCount >= UpperLimit)
        {
            btn_video.SetActive(false);
        }

        Global.CheckAchieve(AchieveType.LoveMovie, AchieveValueType.accumulative, 1);
        // Restores normal game time after the ad has finished.
        Time.timeScale = 1f;
    }

    public static void playAd()
    {
        VungleScript.playAd();
    }

    void Vungle_adPlayableEvent(bool result)
    {
       
        // Once the daily play count reaches the limit, the video button is hidden and no longer
        // reacts to availability changes.
        if (GameDataManager.GameData.ADCPlayCount >= UpperLimit)
        {
            btn_video.SetActive(false);
            return;
        }

        if (result)
        {
            // SetUpdate(true) runs the shake on unscaled time, so it still plays when timeScale is
            // 0.
            transform.DOShakeScale(1.25f, 0.35f, 10, 90).SetUpdate(true);
            btn_video.SetActive(true);
        }
        else
        {
            btn_video.SetActive(false);
        }
    }

    private bool BackKeyPressed(string key)
    {
        Destroy(gameObject);
        SceneManager.UnloadScene("Shop");
        return false;
    }

    void OnDestroy()
    {
        Global.ShowShop = false;
        CancelEvent();

        BackKeyManager.Init.RescindDelegate(backKey);
    }

    void Update()
    {

        if (IAPInterface.skusInfo != null && !IsGetGemsInfo)
        {
            ShowGems();
        }
    }

    public void ShowGems()
    {
        for (int i = 0; i < Count; i++)
        {
            // Assumes skusInfo lists the gem products in the same order as the six slots.
            lb_gemcount[i].text = IAPInterface.skusInfo[i].metadata.localizedTitle.ToString();
            lb_gemprice[i].text = IAPInterface.skusInfo[i].metadata.localizedPriceString;
        }

        IsGetGemsInfo = true;
    }

    private IEnumerator DelayActive(bool showCoin, float time)
    {
        // Waits in real seconds, so the delay also ends while the game is paused. It then hides
        // the tab that has just slid out.
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(time));

        if (showCoin)
        {
            mask_coin.gameObject.SetActive(false);
        }
        else
        {
            mask_diamond.gameObject.SetActive(false);
        }
        ismoving = false;
    }

    /// <summary>
    /// Three cases. An empty name shows the not-enough-gems prompt, whose button switches tabs
    /// through OnClick(1). With isexception set, the name is shown as raw text. Otherwise the
    /// localized item name is put into BUY_CONTENT.
    /// </summary>
    public void SendNotice(int count, string _name,bool isexception = false)
    {
        var msg = Instantiate(msgPanel);
        msg.transform.SetParent(transform);
        msg.Init();

        if (string.IsNullOrEmpty(_name))
        {
            msg.Content.SetText("Common", "NOGEM_CONTENT");
            msg.ButtonText.SetText("Common", "GO");
            msg.CallBack = () => { OnClick(1); };
        }
        else if (isexception)
        {
            msg.Content.Text.text = _name;
            msg.ButtonText.SetText("Common", "OK");
        }
        else
        {
            string getStr = LanguageService.Instance.GetFromFile("Common", _name);
            if (getStr == "PROPS")
            {
                getStr = "PROP";
            }

            msg.Content.SetText("Common", "BUY_CONTENT", getStr);
            msg.ButtonText.SetText("Common", "OK");

        }


    }

    #region Click Method

    public void OnClick(int index)
    {
        AudioManager.Init.PlayBtnClick();

        switch (index)
        {

            case 0://mainmenu
                Destroy(gameObject);
                SceneManager.UnloadScene("Shop");
                break;
            case 1://switch
                // Switches only while the buoy is in its left clip (the diamond tab). Coin items
                // rise from -300 after 0.48 + i*0.05 s, so item5 starts at 0.73 s and lands at
                // 1.13 s. Diamond items drop after i*0.05 s, and the last finishes at 0.65 s, just
                // before DelayActive hides their mask at 0.7 s.
                if (GameHelper.Init.IsAnimatorClip("Base Layer.shop_bouy_toleft", am_buoy) && !ismoving)
                {
                    ismoving = true;
                    am_buoy.SetTrigger("torightquick");
                    mask_coin.gameObject.SetActive(true);


                    for (int i = 0; i < Count; i++)
                    {
                        trans_coin[i].localPosition = new Vector3(trans_coin[i].localPosition.x, -300, 0);
                        trans_coin[i].DOLocalMoveY(0, 0.4f).SetDelay(0.48f + i * 0.05f).SetEase(Ease.OutBack).SetUpdate(true);
                        trans_diamond[i].DOLocalMoveY(-300, 0.4f).SetDelay(i * 0.05f).SetEase(Ease.InBack).SetUpdate(true);
                    }

                    StartCoroutine(DelayActive(false, 0.70f));
                }
                else if (GameHelper.Init.IsAnimatorClip("Base Layer.shop_bouy_toright", am_buoy) && !ismoving)
                {
                    ismoving = true;
                    am_buoy.SetTrigger("toleftquick");
                    mask_diamond.gameObject.SetActive(true);

                    for (int i = 0; i < Count; i++)
                    {
                        trans_diamond[i].localPosition = new Vector3(trans_coin[i].localPosition.x, -300, 0);
                        trans_diamond[i].DOLocalMoveY(0, 0.4f).SetDelay(0.48f + i * 0.05f).SetEase(Ease.OutBack).SetUpdate(true);
                        trans_coin[i].DOLocalMoveY(-300, 0.4f).SetDelay(i * 0.05f).SetEase(Ease.InBack).SetUpdate(true);
                    }

                    StartCoroutine(DelayActive(true, 0.70f));
                }
                break;
            case 2://exchange gold

                string goldname = EventSystem.current.currentSelectedGameObject.name;
                // The index is the last character of the pressed button's name, e.g. "buy3" gives
                // 3, so only single-digit slot numbers work.
                int goldindex = int.Parse(goldname.Substring(goldname.Length - 1));
                int cost = XmlConfigManager.Init._XmlConfig.Common.DiamondList[goldindex];
                int get = XmlConfigManager.Init._XmlConfig.Common.GoldList[goldindex];

                // Example: a cost of 50 with 30 diamonds owned calls SendNotice(20, null), which
                // shows the no-gem prompt.
                if (GameDataManager.GameData.Diamond >= cost)
                {
                    GameDataManager.Init.DiamondIncomeAndExpenses(-cost, "Exchange", "Gold", get, "Exchange");
                    GameDataManager.Init.GoldIncomeAndExpenses(get, "IAP");
                    SendNotice(get, "COINS");

                }
                else
                {
                 
                    SendNotice(cost - GameDataManager.GameData.Diamond,null);
                }

                break;
            case 3://buy gems

                string diamondname = EventSystem.current.currentSelectedGameObject.name;
                int diamondindex = int.Parse(diamondname.Substring(diamondname.Length - 1));
                // Uses the same button-name suffix to choose the in-app product to purchase.
                IAPInterface.Init.Buy(IAPInterface.Init.products[diamondindex].Id);

                break;
            // This index is accepted but does nothing.
            case 4://互动广告影片
                break;
            case 5://影片
                playAd();
                break;
        }


    }


    #endregion
}
