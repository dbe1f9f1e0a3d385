/*
 * Runs the versus matchmaking screen. On start it either joins the lobby or, for a rematch, asks
 * for a match directly, then starts a 30-second countdown and a scrolling strip of portraits.
 * Update calls FindingEffect each frame to animate the dots, count down and scroll the strip. The
 * matched callback makes the strip slow down; once it is slow enough the opponent portrait is
 * shown, and after a one-second delay a single ready request is sent, whose callback loads the
 * Main scene in VS mode. A timeout instead opens the Tip scene on top of this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class VSMatchController : MonoBehaviour {
    public GameObject Btn_Back;
    public Text tipText;
    public Text timeText;

    private GameObject iconContainerGo;
    private GameObject iconGo;

    /// <summary>
    /// The dot suffix gains one dot every 0.4 s and clears after six, so it cycles through seven
    /// states over 2.8 s.
    /// </summary>
    private string matchString = String.Empty;
	private string matchPoint = String.Empty;
	private float matchPointDelay;
	private const float matchPointDelayDefault = 0.4f;
	private string matchedString = String.Empty;

	private string backKey;

	/// <summary>
	/// Static flag, set outside this class, that chooses between joining the lobby and asking for a
	/// match directly in Intial.
	/// </summary>
	public static bool IsRematch;
	public static System.TimeSpan MatchTimeSpan;
	public bool IsFindMatcherPlayer;
	public bool IsFindMatcherPlayerTimeOut;
	public bool IsFindMatcherReady;
	/// <summary>
	/// Seconds that ToFindMatcherReady waits after the strip stops before the ready request is
	/// sent. Intial resets it to 1.
	/// </summary>
	public float ToFindMatcherReadyDelay = 1f;
    /// <summary>
    /// Number of slots that actually received a sprite. PortraitsRotate multiplies it by the
    /// 60-unit spacing to get the wrap distance.
    /// </summary>
    private int PortraitCount = 0;
    private List<GameObject> iconList = new List<GameObject>();
    private bool IsRotate = false;
    private bool IsRotateComplete = false;
    /// <summary>
    /// Speed is in local units per second. It is held at 1600 while IsRotate is set, then falls by
    /// 800 per second; the strip stops below 640, which takes (1600-640)/800 = 1.2 s.
    /// </summary>
    private float RotateSpeed = 0f;
    private float RotateSpeedDefault = 1600f;
    private float RotateAccelerate = 800f;

	public static VSMatchController Instance = null;
	public void Awake() {
		Instance = this;
	}

	public void Start() {
		Time.timeScale = 1f;
		Intial ();
        // The returned key is kept so that OnDestroy can unregister this handler.
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, false);
	}

	public void Intial() {
		PhotonPeerBaseBehaviour.IsLostConnectNeedShow = true;
		ToFindMatcherReadyDelay = 1f;
		IsFindMatcherReady = false;

		if (IsRematch == false) {
			JoinLobby();
		} else {
			FindMatcherPlayer();
		}
		StartFindEffect ();
	}
    /// <summary>
    /// Sends the hardware back key through OnClick, so the back key is also ignored once a match
    /// has been found.
    /// </summary>
    private bool BackKeyPressed(String key)
    {
        OnClick("back");
        return false;
    }
    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(backKey);
    }
	/// <summary>
	/// 加入大厅
	/// </summary>
	public void JoinLobby() {
        PhotonPeerMasterBehaviour.Instance.JoinLobby (PhotonPeerBaseBehaviour.CurRoom);
	}
	/// <summary>
	/// 离开大厅
	/// </summary>
	public void LeaveLobby() {
        PhotonPeerMasterBehaviour.Instance.LeaveLobby(PhotonPeerBaseBehaviour.CurRoom);
	}
	/// <summary>
	/// 加入匹配
	/// </summary>
	public void FindMatcherPlayer() {
        PhotonPeerMasterBehaviour.Instance.FindMatcherPlayer();
	}
	/// <summary>
	/// 回调-加入匹配
	/// </summary>
	public void OnFindMatcherPlayer() {
		// Clearing IsRotate starts the slowdown in PortraitsRotate. OnClick now ignores clicks
		// because IsFindMatcherPlayer is set.
		IsFindMatcherPlayer = true;
        IsRotate = false;
        IsRotateComplete = false;
		Btn_Back.gameObject.SetActive (false);
		transform.FindChild ("HandedCoin").GetComponent<HandedCoin>().Handed(PhotonPeerBaseBehaviour.CurRequiredGold);
		// The label shows gold minus the entry cost, for example 1000 - 200 = 800.
		transform.FindChild ("top/money/value_Text").GetComponent<Text> ().text = (GameDataManager.GameData.Gold - PhotonPeerBaseBehaviour.CurRequiredGold).ToString ();
	}
	/// <summary>
	/// 回调-匹配超时处理
	/// </summary>
    public void OnMatchmakingServerTimeout()
    {
		// This flag makes FindingEffect return straight away, which freezes the dots, the timer
		// and the strip.
		IsFindMatcherPlayerTimeOut = true;
		StopFindMatcherPlayer ();
		TipController.Type = "NoMatch";
        SceneManager.LoadScene("Tip",LoadSceneMode.Additive);
    }
	/// <summary>
	/// 取消加入匹配
	/// </summary>
	public void StopFindMatcherPlayer() {
        PhotonPeerMasterBehaviour.Instance.StopFindMatcherPlayer();
	}

	/// <summary>
	/// 发送游戏准备
	/// </summary>
	public void ToFindMatcherReady() {
		// This runs every frame once the strip has stopped, and this flag makes sure
		// FindMatcherReady is sent only once.
		if (IsFindMatcherReady == true) {
			return;
		}

		if (ToFindMatcherReadyDelay > 0f) {
			ToFindMatcherReadyDelay -= Time.deltaTime;
			return;
		}

		IsFindMatcherReady = true;
		FindMatcherReady ();
	}
	/// <summary>
	/// 游戏准备
	/// </summary>
	public void FindMatcherReady() {
        PhotonPeerMasterBehaviour.Instance.FindMatcherReady ();
	}
	/// <summary>
	/// 回调-加入游戏开始状态
	/// </summary>
	public void OnFindMatcherReady() {
		Global.Mode = GameMode.VS;
        SceneManager.LoadScene("Main");
	}
	
	/// <summary>
	/// 开始匹配动画
	/// </summary>
	public void StartFindEffect() {
		// The countdown is static and restarts at 30 s each time the effect starts.
		MatchTimeSpan = System.TimeSpan.FromSeconds (30);
		matchString = Language.LanguageService.Instance.GetFromFile("VSCommon", "match");
        matchedString = Language.LanguageService.Instance.GetFromFile("VSCommon", "matched");
		tipText.text = matchString;
		timeText.text = MatchTimeSpan.TotalSeconds.ToString ();

        PortraitsIntial();
        GetPortraits();
        IsRotate = true;
	}

	/// <summary>
	/// 匹配动画
	/// </summary>
	public void FindingEffect() {
		if (IsFindMatcherPlayerTimeOut == true) {
			return;
		}

		if (IsFindMatcherReady == true) {
			return;
		}

		matchPointDelay -= Time.deltaTime;
		if(matchPointDelay <= 0f)
		{
			matchPointDelay = matchPointDelayDefault;
			if(matchPoint.Length >= 6)
			{
				matchPoint = String.Empty;
			}
			else
			{
				matchPoint += ".";
			}
			tipText.text = matchString + matchPoint;
		}
		
		// The countdown is clamped at zero. The "f0" format rounds, so 29.6 s shows as "30".
		MatchTimeSpan -= TimeSpan.FromSeconds (Time.deltaTime);
		if (MatchTimeSpan.TotalSeconds <= 0) {
            MatchTimeSpan = TimeSpan.FromSeconds(0);
		}

		timeText.text = MatchTimeSpan.TotalSeconds.ToString ("f0");

        // Once the strip has stopped, the text is switched to the matched message and the timer is
        // blanked. Each is assigned only if it differs, so this happens once.
        if (IsRotateComplete == true) {
            if (tipText.text != matchedString) {
                tipText.text = matchedString;
            }
            if (timeText.text != String.Empty) {
                timeText.text = String.Empty;
            }
            ToFindMatcherReady();
        }

        PortraitsRotate();
    }


    /// <summary>
    /// 头像初始化
    /// </summary>
    public void PortraitsIntial()
    {
        // The container's children are stacked 60 units apart, starting at y = 0, and iconList
        // keeps them in child order.
        iconContainerGo = transform.FindChild("Center/Player/iconContainer").gameObject;
        iconContainerGo.SetActive(true);
        iconList.Clear();
        Vector2 pos = Vector2.zero;
        for (int i = 0; i <= iconContainerGo.transform.childCount - 1; i++)
        {
            Transform t = iconContainerGo.transform.GetChild(i);
            t.localPosition = pos;
            pos += new Vector2(0,60);
            iconList.Add(t.gameObject);
        }
        // The single icon stays hidden until PortraitsRotate shows the opponent portrait in it.
        iconGo = transform.FindChild("Center/Player/icon").gameObject;
        iconGo.SetActive(false);
    }

    /// <summary>
    /// 加载头像
    /// </summary>
    public void GetPortraits()
    {
        int portraitCount = XmlConfigManager.Init._PortraitSetting.Count;
        // The callback fills the slots from asset indices 1 up to at most 5, stopping below
        // portraitCount and at the number of slots. For example, with 10 configured portraits and
        // 4 slots, assets 1-4 fill slots 0-3 and PortraitCount becomes 4.
        ABManager.Init.LoadAllAsset("portrait", delegate(UnityEngine.Object[] assets, System.Object args)
        {
            PortraitCount = 0;
            int index = 0;
            Sprite sprite = null;
            for (int i = 0; i <= portraitCount; i++)
            {
                if (i >= portraitCount)
                {
                    break;
                }
                if (i <= 0)
                {
                    continue;
                }
                  
                if (i >= 6)
                {
                    break;
                }

                if (index >= iconList.Count)
                {
                    break;
                }
                // An asset that is neither a texture nor a sprite leaves sprite as it was in the
                // previous iteration.
                if (assets[i].GetType() == typeof(Texture2D))
                {
                    Texture2D texture = assets[i] as Texture2D;
                    // The whole texture is wrapped in a sprite with a centred pivot.
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
                else if (assets[i].GetType() == typeof(Sprite))
                {
                    sprite = assets[i] as Sprite;
                }
                iconList[index].GetComponent<Image>().sprite = sprite;
                index++;
                PortraitCount++;
            }
        }, null);
    }
    /// <summary>
    /// 头像滚动
    /// </summary>
    public void PortraitsRotate()
    {
        if (IsRotateComplete == true)
        {
            return;
        }
        // While matchmaking is still running, the speed is pinned at full every frame.
        if (IsRotate == true)
        {
            RotateSpeed = RotateSpeedDefault;
        }
        else
        {
            RotateSpeed -= RotateAccelerate * Time.deltaTime;
            if (RotateSpeed < 0)
            {
                RotateSpeed = 0;
            }
            // Below 40% of full speed the strip counts as stopped: the container is hidden and the
            // opponent portrait is shown.
            if (RotateSpeed < RotateSpeedDefault * 0.4f)
            {
                IsRotateComplete = true;
                iconContainerGo.SetActive(false);
                iconGo.SetActive(true);
                iconGo.GetComponent<Image>().sprite = Global.otherPortrait;
            }
        }

        for (int i = 0; i < iconList.Count; i++)
        {
            GameObject go = iconList[i];
            go.transform.localPosition += new Vector3(0, -1, 0) * RotateSpeed * Time.deltaTime;
        }

        for (int i = 0; i < iconList.Count; i++)
        {
            GameObject go = iconList[i];
            // A slot that passes below -90 jumps up by 60 × PortraitCount, the slots' spacing in
            // the initial layout, which keeps the strip looping.
            if (go.transform.localPosition.y < -90)
            {
                // For example, with 4 filled slots a slot at y = -91 moves to y = 149.
                go.transform.localPosition += new Vector3(0, 60, 0)*PortraitCount;
            }
        }
    }

	public void OnClick(string btnName) {
		// Once a match is found, the back button is hidden and clicks are ignored, so the player
		// cannot leave mid-match.
		if (IsFindMatcherPlayer == true) {
			return;
		}
		AudioManager.Init.PlayBtnClick ();

		switch (btnName) {
		case "back":
            // The player leaves the lobby before going back to room selection.
            PhotonPeerMasterBehaviour.Instance.LeaveLobby(PhotonPeerBaseBehaviour.CurRoom);
            SceneManager.LoadScene("VSSelectRoom");
			break;
		}
	}

	void Update() {
		FindingEffect ();
	}
}
