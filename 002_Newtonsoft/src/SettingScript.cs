/*
 * Runs the settings popup. On start it shows the saved music, sound and power-bar side, pauses the
 * game and registers a back-key handler. Destroying the popup, by button or by back key, clears
 * the pause and removes that handler. Toggles write straight into the saved game data, and moving
 * the power bar also rebuilds it in a running game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingScript : MonoBehaviour
{
    /// <summary>
    /// When false, Start hides the tutorial button and the tutorial panel.
    /// </summary>
    public bool TutorialEnable = true;
    public switchScript btn_music, btn_sound;
    public switch2Script btn_power;
    string backKey;
	// Use this for initialization
	void Start ()
    {
        btn_music.SetState(GameDataManager.GameData.Music);
        btn_sound.SetState(GameDataManager.GameData.Sound);
        btn_power.SetState(GameDataManager.GameData.PowerBarLeft);
        AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audio/in"));
        Global.Pause = true;
        if (!TutorialEnable)
        {
            transform.Find("bg/btn_tutorial").gameObject.SetActive(false);
            transform.Find("bg/Tutorial").gameObject.SetActive(false);
        }
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
    }
    /// <summary>
    /// Clears the pause and destroys the popup, whose OnDestroy then rescinds this handler.
    /// </summary>
    bool BackKeyPressed(string key)
    {
        Global.Pause = false;
        GameObject.Destroy(this.gameObject);
        return false;
    }
    void OnDestroy()
    {
        Global.Pause = false;
        BackKeyManager.Init.RescindDelegate(backKey);
    }
    public void OnClick(string name)
    {
        AudioManager.Init.PlayBtnClick();
        switch(name)
        {
            case "btn_language":
                transform.Find("changeLanguage").GetComponent<ChangeLanguageScript>().Show();
                break;
            case "setting_close":
                Destroy(this.gameObject);
                break;
            case "btn_music":
                GameDataManager.GameData.Music = !GameDataManager.GameData.Music;
                // These two toggles pass true as a second argument, while the power switch is set
                // without it.
                btn_music.SetState(GameDataManager.GameData.Music, true);
                break;
            case "btn_sound":
                GameDataManager.GameData.Sound = !GameDataManager.GameData.Sound;
                btn_sound.SetState(GameDataManager.GameData.Sound, true);
                break;
            case "btn_power_left":
                GameDataManager.GameData.PowerBarLeft = true;
                btn_power.SetState(GameDataManager.GameData.PowerBarLeft);
                // The bar is rebuilt and its visibility reapplied only when a game controller
                // instance exists.
                if (PoolGameController.GameInstance)
                {
                    PoolGameController.GameInstance.InitBar();
                    PoolGameController.GameInstance.ControlBarVisable();
                }
                break;
            case "btn_power_right":
                GameDataManager.GameData.PowerBarLeft = false;
                btn_power.SetState(GameDataManager.GameData.PowerBarLeft);
                if (PoolGameController.GameInstance)
                {
                    PoolGameController.GameInstance.InitBar();
                    PoolGameController.GameInstance.ControlBarVisable();
                }
                break;
            // Starts tutorial mode by loading the Main scene.
            case "btn_tutorial":
                Global.Mode = GameMode.teach;
                SceneManager.LoadScene("Main");
                break;
            case "btn_rate":
                GameHelper.Init.Review();
                break;
            case "btn_contact":
                GameHelper.Init.Feedback();
                break;
            case "btn_moregame":
                GameHelper.Init.OpenMoregameURL();
                break;
        }
    }
}
