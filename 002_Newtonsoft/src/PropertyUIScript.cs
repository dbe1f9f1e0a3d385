/*
 * Shows the player's gold or diamond balance, chosen by propertyType, and opens the shop for that
 * currency when clicked. Start writes the current value and subscribes SetValue to the matching
 * change event; OnDestroy removes the same handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class PropertyUIScript : MonoBehaviour {

    public PropertyType propertyType;

    private Text remaining_text;

    // Use this for initialization
    void Start()
    {
        remaining_text = transform.Find("value_Text").GetComponent<Text>();

        // Any other propertyType leaves the label as it is and subscribes to nothing, so OnDestroy
        // has nothing to remove.
        switch (propertyType)
        {
            case PropertyType.Diamond:
                remaining_text.text = GameDataManager.GameData.Diamond.ToString();
                GameDataManager.Init.DiamondChange += SetValue;
                break;
            case PropertyType.Gold:
                remaining_text.text = GameDataManager.GameData.Gold.ToString();
                GameDataManager.Init.GoldChange += SetValue;
                break;
            default:
                break;
        }
    }

    void OnDestroy()
    {
        // Without unsubscribing, the manager's event would still reference this destroyed
        // component and call SetValue on it.
        switch (propertyType)
        {
            case PropertyType.Diamond:
                GameDataManager.Init.DiamondChange -= SetValue;
                break;
            case PropertyType.Gold:
                GameDataManager.Init.GoldChange -= SetValue;
                break;
            default:
                break;
        }
    }

    public void SetValue(int value)
    {
        remaining_text.text = value.ToString();
    }

    public void OnClick()
    {
        AudioManager.Init.PlayBtnClick();
        switch (propertyType)
        {
            case PropertyType.Diamond:
                // The chosen currency is recorded in Global.ShopShowType before the Shop scene is
                // added on top of the current scene, which stays loaded.
                Global.ShopShowType = PropertyType.Diamond;
                SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                Debug.Log("跳转IAP -- 钻石");
                break;
            case PropertyType.Gold:
                Global.ShopShowType = PropertyType.Gold;
                SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
                Debug.Log("跳转IAP -- 金钱");
                break;
            default:
                break;
        }
    }
}
