/*
 * Reward panel shown after an ad. Start hides a sibling named mode and registers a back-key
 * handler, and OnDestroy restores both. Init fits the panel to its parent, shows the
 * Common.AD_Coin amount and credits that much gold.
 */
using UnityEngine;
using UnityEngine.UI;

public class VungleReward : MonoBehaviour {

    string backkey;

	void Start () 
    {
        if (transform.parent.Find("mode"))
        {
            transform.parent.Find("mode").gameObject.SetActive(false);
        }
        // The returned key is kept so OnDestroy can rescind this same handler.
        backkey = BackKeyManager.Init.ReceiveDelegateArgsFunc(string.Empty, BackKeyPressed, true);
    }

    bool BackKeyPressed(string key)
    {
        // The back key closes the panel the same way as button index 0.
        OnClick(0);
        return false;
    }
	

	void OnDestroy ()
    {
        if (transform.parent.Find("mode"))
        {
            transform.parent.Find("mode").gameObject.SetActive(true);
        }
        BackKeyManager.Init.RescindDelegate(backkey);
	}

    public void Init()
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.offsetMin = new Vector2(0, 0);
        rect.offsetMax = new Vector2(0, 0);

        transform.localRotation = Quaternion.identity;

        transform.localScale = Vector3.one;
        Text countText = transform.Find("count").GetComponent<Text>();
        int value = XmlConfigManager.Init._XmlConfig.Common.AD_Coin;
        countText.text = "+"+value.ToString();

        // Every Init call credits the gold again, so call it once per reward.
        GameDataManager.Init.GoldIncomeAndExpenses(value, "Vungle");
    }

	void Update () 
    {
	}

    /// <summary>
    /// Only index 0 is handled, and it destroys the panel. Any other index does nothing.
    /// </summary>
    public void OnClick(int index)
    {
        switch (index)
        {
            case 0:
                {
                    Destroy(gameObject);
                    break;
                }
        }
    }
}
