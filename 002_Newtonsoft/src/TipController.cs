/*
 * Shows a modal tip dialog, built from the "Tip" scene, for network and match failures, quit
 * confirmation and running out of chips. The static Type string must be set before Start, which
 * registers a back-key handler and then calls one of seven layout builders. Each builder finds
 * child objects by path, fills their text from the language service, places the buttons and binds
 * their click handlers. Most handlers play a click sound, remove the back-key registration, hide
 * the object and unload the "Tip" scene, then may load another scene or disconnect the Photon
 * peers. Update only animates the waiting layout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TipController : MonoBehaviour
{
    /// <summary>
    /// Seconds between animation steps of the waiting dots; at 0.4 a full cycle of seven states
    /// takes 2.8 seconds.
    /// </summary>
    private const float waitingPointDelayDefault = 0.4f;

    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened dialog and other code can
    /// reach it before Start has run.
    /// </summary>
    public static TipController Instance;
    /// <summary>
    /// Read in Start, Update and Close, so it must be set before the scene starts and not changed
    /// while the dialog is open. Any value outside the seven cases leaves the children untouched
    /// and makes Close a no-op.
    /// </summary>
    public static string Type;
    /// <summary>
    /// True from the end of Start until OnDestroy, so other code can tell whether a dialog is up.
    /// </summary>
    public static bool IsShow;

    /// <summary>
    /// These references are looked up again by every layout builder and point into whichever panel
    /// that builder used, "Tip" or "Tip_NeedChips".
    /// </summary>
    private Text tex_Tittle, tex_content;
    private Button btn_left;
    private Text tex_left;
    private Button btn_right;
    private Text tex_right;

    private Text WaitingText;
    /// <summary>
    /// Starts at 0, so on the first Update the countdown is already at or below zero and the first
    /// dot appears at once.
    /// </summary>
    private float waitingPointDelay;
    /// <summary>
    /// The localized base message that the dots are appended to on each step.
    /// </summary>
    private string waitingString = string.Empty;
    private string waitingPoint = string.Empty;

    /// <summary>
    /// Anchored positions: center for a lone button, or 100 units either side of it when both
    /// buttons show.
    /// </summary>
    private Vector2 btn_centerPosition = new Vector2(0, 43);
    private Vector2 btn_leftPosition = new Vector2(-100, 43);
    private Vector2 btn_rightPosition = new Vector2(100, 43);

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {

        // Registers under the key "TipController", which every exit path rescinds, so the back key
        // stops reaching this dialog once it closes.
        BackKeyManager.Init.ReceiveDelegateArgsFunc("TipController", BackKeyPressed, false);
        // Only one builder runs. It must run before IsShow is set, so a failed lookup throws
        // before the dialog counts as shown.
        switch (Type)
        {
            case "NoMasterConnect":
                NoMasterConnectIntial();
                break;
            case "LostConnect":
                LostConnectIntial();
                break;
            case "NoMatch":
                NoMatchIntial();
                break;
            case "WaitingForOtherSideJoin":
                WaitingForOtherSideJoinIntial();
                break;
            case "WaitingForOtherSideJoinTimeout":
                WaitingForOtherSideJoinTimeoutIntial();
                break;
            case "VSQuit":
                VSQuitIntial();
                break;
            case "NeedGold":
                NeedGoldIntial();
                break;
        }

        IsShow = true;
    }

    private void OnDestroy()
    {
        IsShow = false;
    }

    public void NoMasterConnectIntial()
    {
        // The title text is left as authored in the scene; only the body and the button labels are
        // localized here.
        transform.FindChild("Tip").gameObject.SetActive(true);
        transform.FindChild("Tip/WaitingText").gameObject.SetActive(false);
        tex_Tittle = transform.FindChild("Tip/bg/Title").GetComponent<Text>();
        tex_content = transform.FindChild("Tip/bg/Text").GetComponent<Text>();

        btn_left = transform.FindChild("Tip/bg/btn_left").GetComponent<Button>();
        tex_left = transform.FindChild("Tip/bg/btn_left/Text").GetComponent<Text>();

        btn_right = transform.FindChild("Tip/bg/btn_right").GetComponent<Button>();
        tex_right = transform.FindChild("Tip/bg/btn_right/Text").GetComponent<Text>();

        tex_content.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "NoConnect");
        btn_left.gameObject.SetActive(true);
        btn_left.gameObject.GetComponent<RectTransform>().anchoredPosition = btn_leftPosition;
        // Clearing listeners first keeps a handler from firing twice if a builder runs more than
        // once on the same buttons.
        btn_left.onClick.RemoveAllListeners();
        btn_left.onClick.AddListener(NoMasterCancel);
        tex_left.text = Language.LanguageService.Instance.GetFromFile("Help", "close");

        btn_right.gameObject.SetActive(true);
        btn_right.gameObject.GetComponent<RectTransform>().anchoredPosition = btn_rightPosition;
        btn_right.onClick.RemoveAllListeners();
        btn_right.onClick.AddListener(NoMasterReConnect);
        tex_right.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "Connect");
    }

    /// <summary>
    /// Dismisses without reconnecting. Close does the same steps for this type but without the
    /// click sound.
    /// </summary>
    public void NoMasterCancel()
    {
        AudioManager.Init.PlayBtnClick();

        BackKeyManager.Init.RescindDelegate("TipController");

        this.gameObject.SetActive(false);

        SceneManager.UnloadScene("Tip");
    }

    public void NoMasterReConnect()
    {
        AudioManager.Init.PlayBtnClick();

        BackKeyManager.Init.RescindDelegate("TipController");

        this.gameObject.SetActive(false);

        // The scene is unloaded before Connect, so any new tip the connection attempt opens is not
        // stacked on this one.
        SceneManager.UnloadScene("Tip");

        PhotonPeerMasterBehaviour.Instance.Connect();
    }

    public void LostConnectIntial()
    {
        transform.FindChild("Tip").gameObject.SetActive(true);
        transform.FindChild("Tip/WaitingText").gameObject.SetActive(false);
        tex_Tittle = transform.FindChild("Tip/bg/Title").GetComponent<Text>();
        tex_content = transform.FindChild("Tip/bg/Text").GetComponent<Text>();

        btn_left = transform.FindChild("Tip/bg/btn_left").GetComponent<Button>();
        tex_left = transform.FindChild("Tip/bg/btn_left/Text").GetComponent<Text>();

        btn_right = transform.FindChild("Tip/bg/btn_right").GetComponent<Button>();
        tex_right = transform.FindChild("Tip/bg/btn_right/Text").GetComponent<Text>();

        tex_content.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "ConnectLost");

        btn_left.gameObject.SetActive(true);
        // Only one button is needed, so the left button is centered and the right one is hidden.
        // The right button is still bound to the same handler, so it behaves the same if it is
        // ever shown.
        btn_left.gameObject.GetComponent<RectTransform>().anchoredPosition = btn_centerPosition;
        btn_left.onClick.RemoveAllListeners();
        btn_left.onClick.AddListener(LostConnectOk);
        tex_left.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "Ok");

        btn_right.gameObject.SetActive(false);
        btn_right.gameObject.GetComponent<RectTransform>().anchoredPosition = btn_rightPosition;
        btn_right.onClick.RemoveAllListeners();
        btn_right.onClick.AddListener(LostConnectOk);
        tex_right.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "Ok");
    }

    public void LostConnectOk()
    {
        AudioManager.Init.PlayBtnClick();

        BackKeyManager.Init.RescindDelegate("TipController");

        this.gameObject.SetActive(false);

        SceneManager.UnloadScene("Tip");

        // A single-mode load replaces the loaded scenes with "Menu". The disconnects below still
        // run in this same call.
        SceneManager.LoadScene("Menu");

        // Each peer is disconnected only if it exists and is connected, so this path works
        // whichever connection is still open.
        if (PhotonPeerGameBehaviour.Instance != null && PhotonPeerGameBehaviour.Instance.Connected)
        {
            PhotonPeerGameBehaviour.Instance.DisConnect();
        }

        if (PhotonPeerMasterBehaviour.Instance != null && PhotonPeerMasterBehaviour.Instance.Connected)
        {
            PhotonPeerMasterBehaviour.Instance.DisConnect();
        }
    }

    public void NoMatchIntial()
    {
        transform.FindChild("Tip").gameObject.SetActive(true);
        transform.FindChild("Tip/WaitingText").gameObject.SetActive(false);
        tex_Tittle = transform.FindChild("Tip/bg/Title").GetComponent<Text>();
        tex_content = transform.FindChild("Tip/bg/Text").GetComponent<Text>();

        btn_left = transform.FindChild("Tip/bg/btn_left").GetComponent<Button>();
        tex_left = transform.FindChild("Tip/bg/btn_left/Text").GetComponent<Text>();

        btn_right = transform.FindChild("Tip/bg/btn_right").GetComponent<Button>();
        tex_right = transform.FindChild("Tip/bg/btn_right/Text").GetComponent<Text>();

        tex_content.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "MatchFail");

        btn_left.gameObject.SetActive(true);
        btn_left.gameObject.GetComponent<RectTransform>().anchoredPosition = btn_leftPosition;
        btn_left.onClick.RemoveAllListeners();
        btn_left.onClick.AddListener(NoMatchBack);
        tex_left.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "Back");

        btn_right.gameObject.SetActive(true);
        btn_right.gameObject.GetComponent<RectTransform>().anchoredPosition = btn_rightPosition;
        btn_right.onClick.RemoveAllListeners();
        btn_right.onClick.AddListener(NoMatchReMatch);
        tex_right.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "Rematch");
    }

    public void NoMatchBack()
    {
        AudioManager.Init.PlayBtnClick();

        // The match controller hears "back" before the dialog tears itself down.
        VSMatchController.Instance.OnClick("back");

        BackKeyManager.Init.RescindDelegate("TipController");

        this.gameObject.SetActive(false);

        SceneManager.UnloadScene("Tip");
    }

    public void NoMatchReMatch()
    {
        AudioManager.Init.PlayBtnClick();

        BackKeyManager.Init.RescindDelegate("TipController");

        this.gameObject.SetActive(false);

        SceneManager.UnloadScene("Tip");

        // Set before VSMatch loads so the new match scene can see that this is a retry.
        VSMatchController.IsRematch = true;

        SceneManager.LoadScene("VSMatch");
    }

    public void WaitingForOtherSideJoinIntial()
    {
        transform.FindChild("Tip").gameObject.SetActive(true);
        transform.FindChild("Tip/WaitingText").gameObject.SetActive(true);
        // Hides the whole panel and its buttons, leaving only the animated text. Close has no
        // action for this type, so the back key cannot dismiss it.
        transform.FindChild("Tip/bg").gameObject.SetActive(false);

        WaitingText = transform.FindChild("Tip/WaitingText").gameObject.GetComponent<Text>();
        waitingString = Language.LanguageService.Instance.GetFromFile("VSCommon", "VSWaitingOpponent");
        WaitingText.text = waitingString;
    }

    /// <summary>
    /// Trace: each step appends "." until there are six, and the next step clears them, giving
    /// lengths 1,2,3,4,5,6,0 and then repeating. The countdown is reset to the default rather than
    /// by adding to it, so a long frame does not cause several steps at once.
    /// </summary>
    public void WaitingForOtherSideJoinUpdate()
    {
        // Update calls this for every type, and WaitingText is assigned only by the waiting
        // builder, so this guard prevents a null access.
        if (Type != "WaitingForOtherSideJoin")
            return;
        
        this.waitingPointDelay -= Time.deltaTime;

        if (this.waitingPointDelay <= 0.0f)
        {
            this.waitingPointDelay = waitingPointDelayDefault;

            if (waitingPoint.Length >= 6)
                waitingPoint = string.Empty;
            else
                waitingPoint += ".";

            WaitingText.text = waitingString + waitingPoint;
        }
    }

    /// <summary>
    /// Plays no click sound. No button or Close case in this class leads here, so this method is
    /// the only shown way to dismiss the waiting layout.
    /// </summary>
    public void WaitingForOtherSideJoinClose()
    {
        BackKeyManager.Init.RescindDelegate("TipController");

        this.gameObject.SetActive(false);

        SceneManager.UnloadScene("Tip");
    }

    public void WaitingForOtherSideJoinTimeoutIntial()
    {
        transform.FindChild("Tip").gameObject.SetActive(true);
        transform.FindChild("Tip/WaitingText").gameObject.SetActive(false);
        // Explicitly re-activates the panel that the waiting layout hides.
        transform.FindChild("Tip/bg").gameObject.SetActive(true);
        tex_Tittle = transform.FindChild("Tip/bg/Title").GetComponent<Text>();
        tex_content = transform.FindChild("Tip/bg/Text").GetComponent<Text>();

        btn_left = transform.FindChild("Tip/bg/btn_left").GetComponent<Button>();
        tex_left = transform.FindChild("Tip/bg/btn_left/Text").GetComponent<Text>();

        btn_right = transform.FindChild("Tip/bg/btn_right").GetComponent<Button>();
        tex_right = transform.FindChild("Tip/bg/btn_right/Text").GetComponent<Text>();

        tex_content.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "VSNotJoinGame");

        btn_left.gameObject.SetActive(true);
        btn_left.gameObject.GetComponent<RectTransform>().anchoredPosition = btn_centerPosition;
        btn_left.onClick.RemoveAllListeners();
        btn_left.onClick.AddListener(WaitingForOtherSideJoinTimeoutOk);
        tex_left.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "Ok");

        btn_right.gameObject.SetActive(false);
        btn_right.gameObject.GetComponent<RectTransform>().anchoredPosition = btn_rightPosition;
        btn_right.onClick.RemoveAllListeners();
        btn_right.onClick.AddListener(WaitingForOtherSideJoinTimeoutOk);
        tex_right.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "Ok");
    }

    public void WaitingForOtherSideJoinTimeoutOk()
    {
        AudioManager.Init.PlayBtnClick();

        BackKeyManager.Init.RescindDelegate("TipController");

        this.gameObject.SetActive(false);

        SceneManager.UnloadScene("Tip");

        SceneManager.LoadScene("VSSelectRoom");

        // Unlike LostConnectOk there is no null or Connected check, so both peer instances must
        // exist when this runs.
        PhotonPeerGameBehaviour.Instance.DisConnect();

        // Leaves the lobby using the room held in PhotonPeerBaseBehaviour.CurRoom after the game
        // peer has been told to disconnect.
        PhotonPeerMasterBehaviour.Instance.LeaveLobby(PhotonPeerBaseBehaviour.CurRoom);
    }

    public void VSQuitIntial()
    {
        transform.FindChild("Tip").gameObject.SetActive(true);
        transform.FindChild("Tip/WaitingText").gameObject.SetActive(false);
        // Restyles the shared panel for this prompt: a darker mask, a translucent black background
        // and a fixed 480×240 size.
        transform.FindChild("Tip/bgMask").GetComponent<Image>().color = new Color(0, 0, 0, 0.28f);
        transform.FindChild("Tip/bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("unity_builtin_extra");
        transform.FindChild("Tip/bg").GetComponent<Image>().color = new Color(0, 0, 0, 0.4f);
        transform.FindChild("Tip/bg").GetComponent<RectTransform>().sizeDelta = new Vector2(480,240);
        tex_Tittle = transform.FindChild("Tip/bg/Title").GetComponent<Text>();
        tex_content = transform.FindChild("Tip/bg/Text").GetComponent<Text>();

        btn_left = transform.FindChild("Tip/bg/btn_left").GetComponent<Button>();
        tex_left = transform.FindChild("Tip/bg/btn_left/Text").GetComponent<Text>();

        btn_right = transform.FindChild("Tip/bg/btn_right").GetComponent<Button>();
        tex_right = transform.FindChild("Tip/bg/btn_right/Text").GetComponent<Text>();

        tex_content.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "VSQuitTip");

        btn_left.gameObject.SetActive(true);
        btn_left.gameObject.GetComponent<RectTransform>().anchoredPosition = btn_leftPosition;
        btn_left.onClick.RemoveAllListeners();
        btn_left.onClick.AddListener(VSQuitCancel);
        tex_left.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "Cancel");

        btn_right.gameObject.SetActive(true);
        btn_right.gameObject.GetComponent<RectTransform>().anchoredPosition = btn_rightPosition;
        btn_right.onClick.RemoveAllListeners();
        btn_right.onClick.AddListener(VSQuitOk);
        tex_right.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "Ok");
    }

    /// <summary>
    /// Closes the prompt and stays in the current game. Close does the same for this type but
    /// without the sound.
    /// </summary>
    public void VSQuitCancel()
    {
        AudioManager.Init.PlayBtnClick();

        BackKeyManager.Init.RescindDelegate("TipController");

        this.gameObject.SetActive(false);

        SceneManager.UnloadScene("Tip");
    }

    /// <summary>
    /// Confirms quitting with the same steps as the timeout acknowledgement: back to room
    /// selection, then the game peer disconnects and the master leaves the lobby.
    /// </summary>
    public void VSQuitOk()
    {
        AudioManager.Init.PlayBtnClick();

        BackKeyManager.Init.RescindDelegate("TipController");

        this.gameObject.SetActive(false);

        SceneManager.UnloadScene("Tip");

        SceneManager.LoadScene("VSSelectRoom");

        PhotonPeerGameBehaviour.Instance.DisConnect();

        PhotonPeerMasterBehaviour.Instance.LeaveLobby(PhotonPeerBaseBehaviour.CurRoom);
    }

    /// <summary>
    /// Uses the separate "Tip_NeedChips" panel and does not move the buttons, so they keep their
    /// authored positions. Unlike the other builders it also sets the title.
    /// </summary>
    public void NeedGoldIntial()
    {
        transform.FindChild("Tip_NeedChips").gameObject.SetActive(true);

        tex_Tittle = transform.FindChild("Tip_NeedChips/bg/Title").GetComponent<Text>();
        tex_content = transform.FindChild("Tip_NeedChips/bg/Text").GetComponent<Text>();

        btn_left = transform.FindChild("Tip_NeedChips/bg/btn_left").GetComponent<Button>();
        tex_left = transform.FindChild("Tip_NeedChips/bg/btn_left/Text").GetComponent<Text>();

        btn_right = transform.FindChild("Tip_NeedChips/bg/btn_right").GetComponent<Button>();
        tex_right = transform.FindChild("Tip_NeedChips/bg/btn_right/Text").GetComponent<Text>();

        tex_Tittle.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "NotEnoughChips");
        tex_content.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "NotEnoughChipsContent");
        btn_left.gameObject.SetActive(true);
        btn_left.onClick.RemoveAllListeners();
        // Cancel goes through Close, which for this type only dismisses the dialog, with no click
        // sound.
        btn_left.onClick.AddListener(Close);
        tex_left.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "NotEnoughChipsCancel");

        btn_right.gameObject.SetActive(true);
        btn_right.onClick.RemoveAllListeners();
        btn_right.onClick.AddListener(Buy);
        tex_right.text = Language.LanguageService.Instance.GetFromFile("VSCommon", "NotEnoughChipsGO");
    }

    /// <summary>
    /// Sets the shop's view type first so the Shop scene opens on gold. The shop is loaded
    /// additively, so the scenes underneath stay loaded.
    /// </summary>
    public void Buy()
    {
        AudioManager.Init.PlayBtnClick();

        BackKeyManager.Init.RescindDelegate("TipController");

        this.gameObject.SetActive(false);

        SceneManager.UnloadScene("Tip");

        Global.ShopShowType = PropertyType.Gold;

        SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Routes the back key to the same type-specific cancel logic as Close. The false return value
    /// goes back to BackKeyManager.
    /// </summary>
    private bool BackKeyPressed(string key)
    {
        Close();
        return false;
    }

    /// <summary>
    /// Maps each type to its cancel action. NoMasterConnect, VSQuit and NeedGold dismiss silently.
    /// LostConnect, NoMatch and the timeout reuse their button handlers, with sound and scene
    /// changes. The waiting layout ignores the call.
    /// </summary>
    public void Close()
    {
        switch (Type)
        {
            case "NoMasterConnect":
                BackKeyManager.Init.RescindDelegate("TipController");
                this.gameObject.SetActive(false);
                SceneManager.UnloadScene("Tip");
                break;
            case "LostConnect":
                LostConnectOk();
                break;
            case "NoMatch":
                NoMatchBack();
                break;
            case "WaitingForOtherSideJoin":
                break;
            case "WaitingForOtherSideJoinTimeout":
                WaitingForOtherSideJoinTimeoutOk();
                break;
            case "VSQuit":
                BackKeyManager.Init.RescindDelegate("TipController");
                this.gameObject.SetActive(false);
                SceneManager.UnloadScene("Tip");
                break;
            case "NeedGold":
                BackKeyManager.Init.RescindDelegate("TipController");
                this.gameObject.SetActive(false);
                SceneManager.UnloadScene("Tip");
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame whatever the type; the method returns at once unless the waiting layout
        // is active.
        WaitingForOtherSideJoinUpdate();
    }
}
