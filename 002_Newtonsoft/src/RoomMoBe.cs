/*
 * Holds one lobby entry's data and answers taps on it and on its help button. Set stores the lobby
 * values and shows the player count and required gold. Select either enters the lobby, after a
 * gold check, by putting the values in static fields and loading the match scene, or scrolls the
 * carousel to this entry. Rule opens a help panel that carries the fare.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class RoomMoBe : MonoBehaviour
{
    private int roomIndex;
    private string roomName;
    private int roomCount;
    private int requiredGold;
    private int fareGold;
	
	public Image CountIcon;
	public Text CountText;
	public Text MinChipText;

	
	public GameObject HelpPrefab;
	
	// Use this for initialization
	void Awake ()
	{

	}
	
	void Start ()
	{
	}
	/// <summary>
	/// 重置
	/// </summary>
	public void Intial()
	{
	}
    /// <summary>
    /// 记录数据
    /// </summary>
    public void Set(int inRoomIndex, string inRoomName, int inRoomCount, int inRequiredGold, int inFareGold)
    {
        roomIndex = inRoomIndex;
        roomName = inRoomName;
        roomCount = inRoomCount;
        requiredGold = inRequiredGold;
        fareGold = inFareGold;

        CountText.text = roomCount.ToString();
        MinChipText.text = requiredGold.ToString();
    }
	/// <summary>
	/// 选中
	/// </summary>
	public void Select()
	{
        // The carousel listener takes 0.4 scale per 275-unit slot of distance, so a scale above
        // 0.8 means this entry is within half a slot of the front and a tap enters it; otherwise
        // the tap only brings it forward.
        if (transform.localScale.x > 0.8f)
        {
            if (GameDataManager.GameData.Gold < requiredGold)
            {
                TipController.Type = "NeedGold";
                SceneManager.LoadScene("Tip", LoadSceneMode.Additive);
                return;
            }
            PhotonPeerBaseBehaviour.CurRoomIndex = roomIndex;
            PhotonPeerBaseBehaviour.CurRoom = roomName;
            PhotonPeerBaseBehaviour.CurRequiredGold = requiredGold;
            PhotonPeerBaseBehaviour.CurFareGold = fareGold;
            VSMatchController.IsRematch = false;
            SceneManager.LoadScene("VSMatch");
        }
        else
        {
            transform.parent.DOKill();
            // DOKill stops any running tween on the content first. -275 * roomIndex is one of the
            // multiples of 275 that the carousel snaps to, e.g. index 2 gives -550.
            // SetUpdate(true) lets the tween run regardless of time scale.
            transform.parent.GetComponent<RectTransform>().DOAnchorPosX(-275 * roomIndex, 0.5f).SetEase(Ease.InOutQuad).SetUpdate(true);
        }
    }
	/// <summary>
	/// 帮助
	/// </summary>
	public void Rule()
	{
		GameObject Go_Help = GameObject.Instantiate(HelpPrefab);
		// The panel goes four levels up the hierarchy and is made the last sibling, so it draws
		// over its siblings.
		Go_Help.transform.SetParent(transform.parent.parent.parent.parent, false);
		Go_Help.transform.SetAsLastSibling();
		HelpScript help = Go_Help.transform.GetComponent<HelpScript>();
		help.arg = fareGold.ToString();
		help.textKey = new List<string>() { "RoomRules" };
		help.current = 0;
		help.alpha = 1.0f;
	}
	// Update is called once per frame
	void Update ()
	{
	}
}
