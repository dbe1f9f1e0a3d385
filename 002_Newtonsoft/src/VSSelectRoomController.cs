/*
 * Controls the room-selection screen. Awake publishes the static Instance. Start resets the time
 * scale, fills the title name and portrait, initialises curRoomManageMoBe, requests lobby stats
 * and binds the back key to return to Menu. OnLobbyStats checks four parallel arrays, reorders
 * them into fixed city order using GetOrderName and passes them to curRoomManageMoBe. The buttons
 * load Menu or Store, or open four help pages.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;


public class VSSelectRoomController : MonoBehaviour
{
	public static VSSelectRoomController Instance;
	public RoomManageMoBe curRoomManageMoBe;
	public GameObject HelpPrefab;
	private string backKey;

	void Awake ()
	{
		// Set in Awake, before any Start method runs.
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		// Reset on entry so this scene runs at normal speed whatever the previous scene left.
		Time.timeScale = 1;
		PhotonPeerBaseBehaviour.IsLostConnectNeedShow = true;

		TopIntial ();
		curRoomManageMoBe.Intial ();
		curRoomManageMoBe.LobbyStatsGet ();
		this.backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc (null, BackKeyPressed, false);
	}

	bool BackKeyPressed (string key)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene ("Menu");
		return false;
	}

	void OnDestroy ()
	{
		BackKeyManager.Init.RescindDelegate (this.backKey);
	}

	public void OnClick (string btnName)
	{
		AudioManager.Init.PlayBtnClick ();
		switch (btnName) {
		case "back":
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Menu");
			break;
		case "help":
			GameObject help = Instantiate (HelpPrefab);
			help.transform.SetParent (this.transform, false);
			help.transform.SetAsLastSibling();
			HelpScript helpScript = help.transform.GetComponent<HelpScript> ();
			// The four rule pages open at the first one, fully opaque.
			helpScript.textKey = new List<string> () {
				"BasicRules",
				"BreakRules",
				"Winning",
				"FreeBall"
			};
			helpScript.current = 0;
			helpScript.alpha = 1;
			break;
        case "Shop":
            UnityEngine.SceneManagement.SceneManager.LoadScene("Store");
            break;
		default:
			break;
		}
	}

	public void TopIntial ()
	{
		SetName ();
		SetPortrait ();
	}

	public void SetName ()
	{
		Text nameText = transform.Find ("bg_title/portrait/bg/Name_Text").GetComponent<Text> ();
		nameText.text = GameDataManager.GameData.Name;
	}

	public void SetPortrait ()
	{
		Image headIcon = transform.Find ("bg_title/portrait/bg2/icon").GetComponent<Image> ();
		headIcon.sprite = Global.portrait;
	}

	/*
	 * 顺序依次是：Paris,Berlin,Las Vegas,London,Sydney
	 * */
	public void OnLobbyStats (string[] lobbyName, int[] PlayerCount,  int[] RequiredGold, int[] FareGold)
	{
		// A null array or a length mismatch is ignored, and curRoomManageMoBe is left unchanged.
		if (lobbyName == null || PlayerCount == null || RequiredGold == null || FareGold == null) {
			return;
		}
		if (lobbyName.Length != PlayerCount.Length || lobbyName.Length != RequiredGold.Length || lobbyName.Length != FareGold.Length) {
			return;
		}

		string[] lobbyNameArr = new string[lobbyName.Length];
		int[] PlayerCountArr = new int[lobbyName.Length];
		int[] RequiredGoldArr = new int[lobbyName.Length];
		int[] FareGoldArr = new int[lobbyName.Length];
		// All four arrays are read through the same index map, so each lobby's name, player count
		// and gold values stay together.
		int[] indexArr = GetOrderName (lobbyName);
		for (int i = 0; i < indexArr.Length; i++) {
			lobbyNameArr [i] = lobbyName [indexArr [i]];
			PlayerCountArr [i] = PlayerCount [indexArr [i]];
			RequiredGoldArr [i] = RequiredGold [indexArr [i]];
			FareGoldArr [i] = FareGold [indexArr [i]];
		}

		this.curRoomManageMoBe.OnLobbyStats (lobbyNameArr, PlayerCountArr, RequiredGoldArr, FareGoldArr);
	}

	/// <summary>
	/// Maps the fixed city order to positions in lobbyName. Example: {"London","Paris"} gives [1,0]
	/// (Paris, then London). The cities found fill the first slots in that order; a slot left over
	/// (a name not among the five) keeps index 0.
	/// </summary>
	public int[] GetOrderName (string[] lobbyName)
	{
		// The result has the input's length; any slot past the cities found keeps its default of
		// 0.
		int [] indexArr = new int[lobbyName.Length];
		int found = 0;
		string[] order = new string[]{ "Paris", "Berlin", "Las Vegas", "London", "Sydney" };
		for (int i = 0; i < order.Length; i++) {
			for (int j = 0; j < lobbyName.Length; j++) {
				if (order [i] == lobbyName [j]) {
					indexArr [found++] = j;
					break;
				}
			}
		}
		return indexArr;
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
