/*
 * Shows a repair dialog for the cue at cueID, comparing the force and aim of config entry 0 with
 * those of that cue and stating the repair price. Global.Pause is set while the dialog is open and
 * cleared in OnDestroy. A successful repair charges gold, restores the cue's durability, animates
 * the upper bars and closes the dialog when the animation ends. If the charge fails, the gold shop
 * opens instead.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class RepairScript : MonoBehaviour {

    public int cueID;
    public Action<GameObject,int> RepairComplete;
    public GameObject go;

    private string backKey;
    private bool repairing = false;

    // Use this for initialization
    void Start () {
        Global.Pause = true;
        // Both column pairs come from the configured cue list: entry 0 for the _p panels and entry
        // cueID for the _ap panels.
        int currentForce = XmlConfigManager.Init._CueSetting.cueItem[0].force;
        int currentAim = XmlConfigManager.Init._CueSetting.cueItem[0].aim;

        int theForce = XmlConfigManager.Init._CueSetting.cueItem[cueID].force;
        int theAim = XmlConfigManager.Init._CueSetting.cueItem[cueID].aim;

        int repair = XmlConfigManager.Init._CueSetting.cueItem[cueID].repair;

        transform.Find("Force_p/Fill").GetComponent<Text>().text = (currentForce).ToString();
        transform.Find("Aim_p/Fill").GetComponent<Text>().text = (currentAim).ToString();

        // Force is scaled by 1000 and aim by 100 to fill the bars, so force 650 fills 0.65 and aim
        // 40 fills 0.4.
        transform.Find("Force_p/bar").GetComponent<Image>().fillAmount = currentForce / 1000.0f;
        transform.Find("Aim_p/bar").GetComponent<Image>().fillAmount = currentAim / 100.0f;

        transform.Find("Force_ap/Fill").GetComponent<Text>().text = (theForce).ToString();
        transform.Find("Aim_ap/Fill").GetComponent<Text>().text = (theAim).ToString();

        transform.Find("Force_ap/bar").GetComponent<Image>().fillAmount = theForce / 1000.0f;
        transform.Find("Aim_ap/bar").GetComponent<Image>().fillAmount = theAim / 100.0f;

        // Icon is switched on inside the load callback, so it appears only once the sprite is
        // delivered.
        ABManager.Init.LoadAsset("cueprefab", XmlConfigManager.Init._CueSetting.cueItem[cueID].preview, typeof(Sprite), (asset, args) =>
        {
            transform.Find("Icon").GetComponent<Image>().sprite = asset as Sprite;
            transform.Find("Icon").gameObject.SetActive(true);
        });

        if (CurrentLanguage.Language.Contains("Chinese"))
        {
            transform.Find("TextCN").gameObject.SetActive(true);
            // The label's own text serves as the format string, with the repair price filled into
            // any {0} placeholder.
            transform.Find("TextCN").GetComponent<Text>().text = string.Format(transform.Find("TextCN").GetComponent<Text>().text, repair);
        }
        else
        {
            transform.Find("Text").gameObject.SetActive(true);
            transform.Find("Text").GetComponent<Text>().text = string.Format(transform.Find("Text").GetComponent<Text>().text, repair);
        }

        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
    }

    private bool BackKeyPressed(string key)
    {
        Destroy(gameObject);
        return false;
    }

    void OnDestroy()
    {
        // Clears the pause set in Start whenever the dialog is destroyed.
        Global.Pause = false;
        BackKeyManager.Init.RescindDelegate(backKey);
    }


    public void OnClick(string btnName)
    {
        AudioManager.Init.PlayBtnClick();
        switch (btnName)
        {
            case "btn_cancel":
                Destroy(gameObject);
                break;
            case "btn_repair":
                // The repair is charged once; taps during the fill animation are ignored.
                if (repairing)
                    break;
                // The price is passed as a negative gold amount with a tag such as "Repair,3"; a
                // false result takes the shop branch instead.
                if (GameDataManager.Init.GoldIncomeAndExpenses(-XmlConfigManager.Init._CueSetting.cueItem[cueID].repair,"Repair,"+cueID))
                {
                    repairing = true;
                    AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/cue_repair"));
                    // Durability goes back to the configured value for this cue, and the upper
                    // labels now show that cue's force and aim.
                    GameDataManager.GameData.Cue[cueID].Durability = XmlConfigManager.Init._CueSetting.cueItem[cueID].durability;
                    int currentForce = XmlConfigManager.Init._CueSetting.cueItem[cueID].force;
                    int currentAim = XmlConfigManager.Init._CueSetting.cueItem[cueID].aim;

                    // The bar sprite of the Force_ap panel is copied onto both upper bars before
                    // they animate.
                    Sprite brokenBar = transform.Find("Force_ap/bar").GetComponent<Image>().sprite;

                    transform.Find("Force_p/bar").GetComponent<Image>().sprite = brokenBar;
                    transform.Find("Aim_p/bar").GetComponent<Image>().sprite = brokenBar;

                    transform.Find("Force_p/Fill").GetComponent<Text>().text = (currentForce).ToString();
                    transform.Find("Aim_p/Fill").GetComponent<Text>().text = (currentAim).ToString();

                    // SetUpdate(true) runs the tweens on unscaled time; the dialog is destroyed
                    // when the one-second aim tween completes.
                    transform.Find("Force_p/bar").GetComponent<Image>().DOFillAmount(currentForce / 1000.0f, 1).SetUpdate(true);
                    transform.Find("Aim_p/bar").GetComponent<Image>().DOFillAmount(currentAim / 100.0f, 1).SetUpdate(true).OnComplete(() =>
                    {
                        Destroy(gameObject);
                    });

                    // The callback fires at once, before the animation ends. Without one, an
                    // in-game controller refreshes and re-equips the cue instead.
                    if (RepairComplete!=null)
                    {
                        RepairComplete(go, cueID);
                    }
                    else if (PoolGameController.GameInstance!=null)
                    {
                        PoolGameController.GameInstance.RefreshCueState(false, false);
                        PoolGameController.GameInstance.EquipCue();
                    }
                }
                else
                {
                    Global.ShopShowType = PropertyType.Gold;
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Shop",UnityEngine.SceneManagement.LoadSceneMode.Additive);
                }
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
