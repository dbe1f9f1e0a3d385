/*
 * A singleton results panel that stays hidden until a match ends. GameOver then freezes time,
 * fills in both players' names (and portraits in VS mode), and moves the highlight and "Winner"
 * label onto the winning portrait. It then shows either the single-player buttons or the VS
 * buttons. Button clicks arrive through OnClick by name and lead to scene loads, rematch requests
 * or a gold charge. The single-player replay path is the one that sets timeScale back to 1. Start
 * registers a back-key handler, and OnDestroy removes it using the stored key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverScript : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake so other scripts can reach the panel even though Awake deactivates it at
	/// once.
	/// </summary>
	public static GameOverScript Instance {
		get;
		private set;
	} = null;

	public Sprite bgSprite = null;

	private string backKey;

	private BasePlayer player1 = null;
	private BasePlayer player2 = null;

	private static Dictionary<string, int> kp;
	/// <summary>
	/// Static, so it survives scene loads. GameOver checks it in VS mode to show the opponent's
	/// quit message.
	/// </summary>
	public static bool IsOneSideLeaveGame = false;

	private void Awake ()
	{
		// Instance is set before deactivating, because the object is hidden from the start and
		// only GameOver shows it again.
		Instance = this;
		transform.localPosition = Vector3.zero;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Because Awake deactivates the object, Unity defers Start until GameOver first activates it.
	/// The "in" sound and back-key registration therefore happen when the panel first appears.
	/// </summary>
	void Start ()
	{
		AudioManager.Init.PlayOneShot (Resources.Load<AudioClip> ("Audio/in"));

		// The returned key is kept so OnDestroy can remove exactly this handler.
		backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc (null, BackKeyPressed, false);
		// VS mode replaces the background with bgSprite, drawn as a simple image with an opaque
		// white tint, and reveals the diamond and money counters.
		if (Global.Mode == GameMode.VS) {
			Image image = GetComponent<Image> ();
			image.type = Image.Type.Simple;
			image.sprite = bgSprite;
			image.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			transform.Find ("diamond").gameObject.SetActive (true);
			transform.Find ("money").gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Mirrors the VS back button: it loads room selection, disconnects the game peer and leaves
	/// the lobby of the current room. Every other mode goes to the menu.
	/// </summary>
	bool BackKeyPressed (string key)
	{
		if (Global.Mode != GameMode.VS) {
			SceneManager.LoadScene ("Menu");
		} else if (Global.Mode == GameMode.VS) {
			SceneManager.LoadScene ("VSSelectRoom");
			PhotonPeerGameBehaviour.Instance.DisConnect ();
			PhotonPeerMasterBehaviour.Instance.LeaveLobby (PhotonPeerBaseBehaviour.CurRoom);
		}
		return false;
	}

	void OnDestroy ()
	{
		BackKeyManager.Init.RescindDelegate (backKey);
	}

	/// <summary>
	/// Hides and recentres the panel without touching Time.timeScale.
	/// </summary>
	public void NoGameOver ()
	{
		transform.localPosition = Vector3.zero;
		gameObject.SetActive (false);
	}

	public void GameOver (string winner)
	{
		AudioManager.Init.PlayOneShot (Resources.Load<AudioClip> ("Audio/win"));
		Time.timeScale = 0.0f;
		// Seats are fixed by GameObject name, so the player named "Player1" always fills the left
		// portrait, whoever moved last.
		if (PoolGameController.GameInstance.CurrentPlayer.name == "Player1") {
			player1 = PoolGameController.GameInstance.CurrentPlayer;
			player2 = PoolGameController.GameInstance.OtherPlayer;
		} else {
			player2 = PoolGameController.GameInstance.CurrentPlayer;
			player1 = PoolGameController.GameInstance.OtherPlayer;
		}
		transform.Find ("bg/portrait1/Name").GetComponent<Text> ().text = player1.PlayerName;
		if (Global.Mode == GameMode.VS) {
			transform.Find ("bg/portrait1/bg").GetComponent<Image> ().sprite = Global.portrait;
		}

		transform.Find ("bg/portrait2/Name").GetComponent<Text> ().text = player2.PlayerName;
		if (Global.Mode == GameMode.VS) {
			transform.Find ("bg/portrait2/bg").GetComponent<Image> ().sprite = Global.otherPortrait;
		}

		Vector3 pos;
		// winner is compared with the GameObject name, not PlayerName. Any string that does not
		// match player1 highlights portrait2.
		if (winner == player1.name) {
			pos = transform.Find ("bg/portrait1").localPosition;
		} else {
			pos = transform.Find ("bg/portrait2").localPosition;
		}
		transform.Find ("bg/light").localPosition = pos;
		// The Winner label sits 90 units above whichever portrait was chosen.
		transform.Find ("bg/Winner").localPosition = pos + new Vector3 (0, 90, 0);
		// Shows the same DoubleCost that btn_again deducts.
		transform.Find ("btn_again/cost").GetComponent<Text> ().text = XmlConfigManager.Init._XmlConfig.Common.DoubleCost.ToString ();

		gameObject.SetActive (true);
		// Moving to the last sibling draws the panel above the other UI under the same parent.
		transform.SetAsLastSibling ();
		// The two branches are mirror images. Single play shows back/again at full scale and hides
		// the VS widgets; VS hides back/again, scales them to zero and shows the VS widgets.
		if (Global.Mode != GameMode.VS) {
			transform.Find ("btn_back").gameObject.SetActive (true);
			transform.Find ("btn_again").gameObject.SetActive (true);
			transform.Find ("btn_back").gameObject.transform.localScale = Vector3.one;
			transform.Find ("btn_again").gameObject.transform.localScale = Vector3.one;
			transform.Find ("vs_say1").gameObject.SetActive (false);
			transform.Find ("vs_say2").gameObject.SetActive (false);
			transform.Find ("GetCoin").gameObject.SetActive (false);
			transform.Find ("btn_vsback").gameObject.SetActive (false);
			transform.Find ("btn_vsrematch").gameObject.SetActive (false);
			transform.Find ("btn_vsagain").gameObject.SetActive (false);
		} else {
			transform.Find ("btn_back").gameObject.SetActive (false);
			transform.Find ("btn_again").gameObject.SetActive (false);
			transform.Find ("btn_back").gameObject.transform.localScale = Vector3.zero;
			transform.Find ("btn_again").gameObject.transform.localScale = Vector3.zero;
			transform.Find ("vs_say1").gameObject.SetActive (false);
			transform.Find ("vs_say2").gameObject.SetActive (false);
			transform.Find ("GetCoin").gameObject.SetActive (true);
			transform.Find ("btn_vsback").gameObject.SetActive (true);
			transform.Find ("btn_vsrematch").gameObject.SetActive (true);
			transform.Find ("btn_vsagain").gameObject.SetActive (true);
			if (IsOneSideLeaveGame) {
				OnOneSideLeave ();
			}


			// Example: required gold 100 and fare 10 give a payout of 100*2-10 = 190.
			int payout = PhotonPeerBaseBehaviour.CurRequiredGold * 2 - PhotonPeerBaseBehaviour.CurFareGold;

			// Gold is credited only when player1 wins. VSGetCoin gets the same payout either way and
			// is told whether it was a win.
			if (winner == player1.name) {
				GameDataManager.Init.GoldIncomeAndExpenses (payout, "VSPlayWin", null, 0, null);
			}

			if (winner == player1.name) {


				transform.Find ("GetCoin").GetComponent<VSGetCoin> ().Win (true, payout);

			} else {
				transform.Find ("GetCoin").GetComponent<VSGetCoin> ().Win (false, payout);

			}
		}

		// An open quit-confirmation tip is closed because the match has already ended.
		if (Global.Mode == GameMode.VS) {
			if (TipController.IsShow && TipController.Type == "VSQuit") {
				TipController.Instance.Close ();
			}
		}
	}

	/// <summary>
	/// Both this and OnOneSideLeave write the same vs_say2 bubble, so whichever runs later sets the
	/// text.
	/// </summary>
	public void OnOneSideRematch ()
	{
		transform.Find ("vs_say2").gameObject.SetActive (true);
		transform.Find ("vs_say2/Text").GetComponent<Text> ().text = Language.LanguageService.Instance.GetFromFile ("GameOver", "vsPlayAgain", "Let's play again!");
	}

	public void OnOneSideLeave ()
	{
		transform.Find ("vs_say2").gameObject.SetActive (true);
		transform.Find ("vs_say2/Text").GetComponent<Text> ().text = Language.LanguageService.Instance.GetFromFile ("GameOver", "vsQuit", "I'm quit!");
	}

	public void OnClick (string btn_name)
	{
		AudioManager.Init.PlayBtnClick ();
		switch (btn_name) {
		case "btn_back":
			SceneManager.LoadScene ("Menu");
			break;
		case "btn_again":
			// The cost is passed as a negative amount. On success, Main reloads and timeScale
			// returns to 1 after the freeze in GameOver. On failure, the gold shop opens
			// additively over the still-frozen panel.
			if (GameDataManager.Init.GoldIncomeAndExpenses (-XmlConfigManager.Init._XmlConfig.Common.DoubleCost, "SinglePlay", null, 0, null)) {
				SceneManager.LoadScene ("Main");
				Time.timeScale = 1.0f;
			} else {
				Global.ShopShowType = PropertyType.Gold;
				SceneManager.LoadScene ("Shop", LoadSceneMode.Additive);
			}

			break;
		case "btn_vsback":
			if (Global.Mode == GameMode.VS) {
				SceneManager.LoadScene ("VSSelectRoom");
				PhotonPeerGameBehaviour.Instance.DisConnect ();
				PhotonPeerMasterBehaviour.Instance.LeaveLobby (PhotonPeerBaseBehaviour.CurRoom);
			}
			break;
		case "btn_vsrematch":
			// A rematch needs at least CurRequiredGold; otherwise the NeedGold tip opens
			// additively and the return skips the rematch.
			if (GameDataManager.GameData.Gold < PhotonPeerBaseBehaviour.CurRequiredGold) {
				TipController.Type = "NeedGold";
				SceneManager.LoadScene ("Tip", LoadSceneMode.Additive);
				return;
			}
			// The game peer is disconnected and IsRematch set before VSMatch loads, so that scene
			// starts in rematch mode.
			PhotonPeerGameBehaviour.Instance.DisConnect ();

			VSMatchController.IsRematch = true;
			SceneManager.LoadScene ("VSMatch");
			break;
		case "btn_vsagain":
			if (GameDataManager.GameData.Gold < PhotonPeerBaseBehaviour.CurRequiredGold) {
				TipController.Type = "NeedGold";
				SceneManager.LoadScene ("Tip", LoadSceneMode.Additive);
				return;
			}
			// Shows this player's own "play again" bubble and hides the button so the request
			// cannot be sent twice.
			transform.Find ("vs_say1").gameObject.SetActive (true);
			transform.Find ("vs_say1/Text").GetComponent<Text> ().text = Language.LanguageService.Instance.GetFromFile ("GameOver", "vsPlayAgain", "Let's play again!");
			transform.Find ("btn_vsagain").gameObject.SetActive (false);
			PoolGameController.GameInstance.VSReMatch ();
			break;
		}
	}
}
