/*
 * Drives a player profile panel: on start it fills captions and statistics from game data and
 * configuration, shows the saved portrait and registers a back-key handler, and through OnClick it
 * opens a portrait picker, closes itself or loads the achievement scene. The picker is built from
 * a loaded asset bundle, and picking a portrait writes the choice to game data and
 * Global.portrait, updates this panel's and its parent's portrait images, then uploads the data.
 * The panel and the picker register the same BackKeyPressed handler under separate keys, and the
 * close flag stops a closing picker from taking a second pick.
 */
using Language;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InfoManager : MonoBehaviour
{
    /// <summary>
    /// Key returned when the panel registered its back-key handler in Start.
    /// </summary>
    private string backKey;
    /// <summary>
    /// Key of the picker's registration, replaced each time Choice opens the picker; BackKeyPressed
    /// compares against it to tell a picker close from a panel close.
    /// </summary>
    private string choiceBackKey;
    public GameObject Port;
    private GameObject choise;
    /// <summary>
    /// True while the picker is closed or closing; ChoisePort ignores clicks while it is set, so
    /// only the first pick per opening is applied.
    /// </summary>
    private bool close;

    void Start()
    {
        StartCoroutine(SetData());
        choise = transform.Find("choisePortrait").gameObject;
        Image img = transform.Find("bg/portrait/bg2/icon").GetComponent<Image>();
        // Shows the portrait already held in Global.portrait, which ChoisePort updates on each
        // pick.
        img.sprite = Global.portrait;
        // In the Facebook state the portrait button and name field are disabled, so neither the
        // picker nor a name edit can be started from them.
        if(GameDataManager.GameData.state == (int)InterfaceType.Facebook)
        {
            transform.Find("bg/portrait/bg2").GetComponent<Button>().enabled = false;
            transform.Find("bg/portrait/NameInputField").GetComponent<InputField>().enabled = false;
        }
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, false);
    }

    private bool BackKeyPressed(string key)
    {
        if (key == choiceBackKey)
        {
            close = true;
            BackKeyManager.Init.RescindDelegate(choiceBackKey);
            // The picker shrinks over half a second and is deactivated only when the tween ends,
            // so Choice treats it as open until then and does nothing.
            choise.transform.DOScaleY(0, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
                choise.SetActive(false);
            });
        }
        else
        {
            // Any other key is the panel's own registration, so the whole panel is destroyed.
            Destroy(gameObject);
        }
        return false;
    }

    void OnDestroy()
    {
        // The panel's and the picker's handlers must be removed here or the back key would keep
        // calling into a destroyed object.
        BackKeyManager.Init.RescindDelegate(backKey);
        BackKeyManager.Init.RescindDelegate(choiceBackKey);
    }

    private void Choice()
    {
        if (!choise.activeSelf)
        {
            close = false;
            choise.SetActive(true);
            choise.transform.localScale = new Vector3(1, 0, 1);
            choise.transform.DOScaleY(1, 0.5f);
            choiceBackKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, false);
            // The button count comes from the config list, while sprites come from the bundle; assets
            // must hold at least count entries or indexing throws.
            int count = XmlConfigManager.Init._PortraitSetting.Count;
            ABManager.Init.LoadAllAsset("portrait", (assets, args) =>
            {
                int row = 0;
                int column = 0;
                Sprite sprite = null;
                for (int i = 0; i < count; i++)
                {
                    if (i < count)
                    {
                        GameObject portraitButton = Instantiate(Port);
                        portraitButton.transform.SetParent(choise.transform, false);
                        // Six buttons per row, 92 units apart horizontally and 100 vertically,
                        // starting at (-230, 60); for example i = 7 lands in row 1, column 1 at
                        // (-138, -40).
                        portraitButton.transform.localPosition = new Vector3((-230) + (92 * column), 60 - (100 * row), 0);
                        column++;
                        if (column >= 6)
                        {
                            row++;
                            column = 0;
                        }

                        // Textures are wrapped in a new sprite covering the whole image with a
                        // centred pivot; sprites are used as they are. An asset of neither type
                        // leaves sprite holding the previous iteration's value.
                        if (assets[i].GetType() == typeof(Texture2D))
                        {
                            Texture2D texture2D = assets[i] as Texture2D;
                            sprite = Sprite.Create(texture2D, new Rect(0.0f, 0.0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
                        }
                        else if (assets[i].GetType() == typeof(Sprite))
                        {
                            sprite = assets[i] as Sprite;
                        }

                        // Asset names must be numbers: a name of 1 becomes portrait id 0, and
                        // int.Parse throws on a non-numeric name.
                        int pNo = int.Parse(assets[i].name) - 1;
                        portraitButton.transform.Find("icon").GetComponent<Image>().sprite = sprite;
                        portraitButton.GetComponent<Button>().onClick.AddListener(delegate ()
                        {
                            // pNo and portraitButton are declared inside the loop, so each
                            // listener captures its own button's id; the sprite is read from the
                            // button at click time.
                            ChoisePort(pNo, portraitButton.transform.Find("icon").GetComponent<Image>().sprite);
                        });
                    }
                }
            }, null);
        }
    }

    private void ChoisePort(int id, Sprite sprite)
    {
        if (!close)
        {
            close = true;
            // The id, the shared sprite and both visible portrait images are all updated, so the
            // panel and its parent show the same choice.
            GameDataManager.GameData.Portrait = id;
            Global.portrait = sprite;
            Image img = transform.Find("bg/portrait/bg2/icon").GetComponent<Image>();
            img.sprite = sprite;
            // Requires the parent to hold a portrait/bg2/icon image; Find returns null otherwise
            // and GetComponent throws.
            Image img2 = transform.parent.Find("portrait/bg2/icon").GetComponent<Image>();
            img2.sprite = sprite;
            BackKeyManager.Init.RescindDelegate(choiceBackKey);
            choise.transform.DOScaleY(0, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
                choise.SetActive(false);
            });
            GameDataManager.Init.UploadDataImmediately(false);
        }
    }

    IEnumerator SetData()
    {
        Text lab;
        for (int i = 1; i < 7;i++)
        {
            lab = transform.Find("bg/Text"+i).GetComponent<Text>();
            // Captions Text1 to Text6 come from the Select&Menu language entries of the same
            // names, with an empty string as the fallback.
            lab.text = LanguageService.Instance.GetFromFile("Select&Menu", "Text" + i,string.Empty);
        }
        transform.Find("bg/portrait/NameInputField").GetComponent<InputField>().text = GameDataManager.GameData.Name;

        // Waits until the end of the frame so the new caption texts are laid out before
        // preferredWidth is read.
        yield return new WaitForEndOfFrame();
        int[] textwidth = new int[6];
        for (int i = 1; i < 7; i++)
        {
            lab = transform.Find("bg/Text" + i).GetComponent<Text>();
            textwidth[i - 1] = (int)lab.preferredWidth;
        }
            
        Text Text_bestTime = transform.Find("bg/Text_bestTime").GetComponent<Text>();
        Text Text_levelPassed = transform.Find("bg/Text_levelPassed").GetComponent<Text>();
        Text Text_Star = transform.Find("bg/Text_Star").GetComponent<Text>();
        Text Text_cues = transform.Find("bg/Text_cues").GetComponent<Text>();
        Text Text_cloth = transform.Find("bg/Text_cloth").GetComponent<Text>();
        Text Text_frame = transform.Find("bg/Text_frame").GetComponent<Text>();

        // Each value label is pushed right by its caption's width; a caption 120 wide moves its
        // value 120 units right of where the prefab placed it.
        Text_bestTime.transform.localPosition += new Vector3(textwidth[0],0,0);
        Text_levelPassed.transform.localPosition += new Vector3(textwidth[1], 0, 0);
        Text_Star.transform.localPosition += new Vector3(textwidth[2], 0, 0);
        Text_cues.transform.localPosition += new Vector3(textwidth[3], 0, 0);
        Text_cloth.transform.localPosition += new Vector3(textwidth[4], 0, 0);
        Text_frame.transform.localPosition += new Vector3(textwidth[5], 0, 0);

        // float.MaxValue marks no recorded time. Otherwise the seconds become minutes:seconds with
        // two digits each, so 125.7 shows as 02:05.
        if (GameDataManager.GameData.BestTime_Alone != float.MaxValue)
        {
            Text_bestTime.text = ((int)(GameDataManager.GameData.BestTime_Alone / 60)).ToString("00") + ":" + ((int)(GameDataManager.GameData.BestTime_Alone % 60)).ToString("00");
        }
        else
        {
            Text_bestTime.text = "--:--";
        }

        int LevelCount = 0;
        int starCount = 0;

        for (int i = 0; i < XmlConfigManager.Init._LevelSetting.List.Count; i++)
        {
            LevelCount += XmlConfigManager.Init._LevelSetting.List[i].levelCount;
        }

        for (int i = 0; i < GameDataManager.GameData.LevelDataList.Count; i++)
        {
            if (GameDataManager.GameData.LevelDataList[i].star > 0)
            {
                starCount += GameDataManager.GameData.LevelDataList[i].star;
            }
        }

        // Each entry in LevelDataList counts as one passed level, and the star maximum is three
        // per configured level, so 40 levels give 120.
        Text_levelPassed.text = GameDataManager.GameData.LevelDataList.Count + "/" + LevelCount;
        Text_Star.text = starCount + "/" + (LevelCount * 3);
        int cueCount = 0;
        for (int i = 0; i < GameDataManager.GameData.Cue.Count; i++)
        {
            // The first cue counts as owned even when it is not marked purchased.
            if (GameDataManager.GameData.Cue[i].Purchased || i == 0)
            {
                cueCount++;
            }
        }
        Text_cues.text = cueCount + "/" + XmlConfigManager.Init._CueSetting.cueItem.Count;
        Text_cloth.text = GameDataManager.GameData.Cloth.Count + "/" + XmlConfigManager.Init._ClothSetting.Item.Count;
        Text_frame.text = GameDataManager.GameData.Cushion.Count + "/" + XmlConfigManager.Init._CushionSetting.Item.Count;

        var itemCfg = XmlConfigManager.Init._CueSetting.cueItem[GameDataManager.GameData.currentCue];
        // Loads the preview of the selected cue; if the asset is not a Sprite the image gets null
        // but is still shown.
        ABManager.Init.LoadAsset("cueprefab", itemCfg.preview, typeof(Sprite), (asset, args) =>
        {
            Sprite sprite = null;
            if (asset.GetType() == typeof(Sprite))
            {
                sprite = asset as Sprite;
            }
            transform.Find("bg/cue_bg/cue").GetComponent<Image>().sprite = sprite;
            transform.Find("bg/cue_bg/cue").gameObject.SetActive(true);
        }, null);
    }

    public void ChangeName(string name)
    {
        // The name is read from the input field's Text child, not from the name argument.
        string newName = transform.Find("bg/portrait/NameInputField/Text").GetComponent<Text>().text;
        string[] replaceStr = new string[] { "'", "'delete", "?", "<",
            ">", "%", "\"\"", ",",
            ".", ">=", "=<", "_",
            ";", "||", "[", "]", "&",
            "/", "-", "|", " ", "''",
            "\\", "(", ")", "{",
            "}"};
        // Every listed substring is removed in array order, so a_b c becomes abc; an empty result
        // leaves the stored name unchanged.
        for (int i = 0; i < replaceStr.Length; i++)
        {
            newName = newName.Replace(replaceStr[i], string.Empty);
        }
        newName = newName.Replace(" ", string.Empty);
        if (!string.IsNullOrEmpty(newName))
        {
            GameDataManager.GameData.Name = newName;
            // Requires a cvs_Main object with a MenuScene component so the menu can show the new
            // name.
            GameObject.Find("cvs_Main").GetComponent<MenuScene>().SetNewName();
        }
    }

    public void OnClick(string btnName)
    {
        switch (btnName)
        {
            case "portrait":
                Choice();
                break;
            case "close":
                Destroy(gameObject);
                break;
            case "btn_achieve":
                UnityEngine.SceneManagement.SceneManager.LoadScene("Achievement");
                break;
            default:
                break;
        }
    }
}
