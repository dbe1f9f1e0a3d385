/*
 * Shows the lobbies as a horizontal carousel in a scroll view and snaps it to entries.
 * LobbyStatsGet sends the request. OnLobbyStats places one RoomGo per lobby 275 units apart, fills
 * each through RoomMoBe.Set and hooks a scroll listener that shrinks entries by their distance.
 * Intial destroys the shown entries, and Update eases the content to the nearest slot while
 * nothing is touching or pressing it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RoomManageMoBe : MonoBehaviour
{
	public RectTransform ContentRectTransform;
	public GameObject RoomGo;
	public ScrollRect RoomScrollRect;

    public Sprite[] roomSprite;
    private Vector2 LeftPosotion = new Vector2(400, 0);
    private float Width = 275;
    private float ItemOffeetSum = 0f;

    // Use this for initialization
    void Awake ()
    {

    }

    void Start ()
    {
    }
    /// <summary>
    /// 删除上次的Room
    /// </summary>
    public void Intial()
    {
        // Walks the children backwards; SetActive(false) hides each one at once because Destroy
        // only takes effect at the end of the frame.
        for (int i = ContentRectTransform.childCount - 1; i >= 0; i--)
        {
            Transform child = ContentRectTransform.GetChild(i);
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }
        items.Clear();
    }
    /// <summary>
    /// 获取所有Room
    /// </summary>
    public void LobbyStatsGet()
    {
        //发送列出Lobby请求
        PhotonPeerMasterBehaviour.Instance.ListLobbyStats();
    }
    /// <summary>
    /// 列出Lobby回调
    /// </summary>
    public void OnLobbyStats(string[] lobbyName, int[] peerCount, int[] RequiredGold, int[] FareGold)
    {
        // Only the name and count arrays are checked; the gold arrays and roomSprite are read at
        // the same i, so they need at least as many entries.
        if (lobbyName == null || peerCount == null || lobbyName.Length != peerCount.Length)
        {
            return;
        }
        ContentRectTransform.sizeDelta = new Vector2(0, 0);
        Vector2 offestVec = LeftPosotion;
        for (int i = 0; i < lobbyName.Length; i++)
        {
            GameObject room = GameObject.Instantiate(RoomGo);
            room.transform.SetParent(ContentRectTransform, false);
            room.transform.localPosition = offestVec;
            offestVec += new Vector2(Width, 0);
            room.GetComponent<Image>().sprite = roomSprite[i];

            room.GetComponent<RoomMoBe>().Set(i, lobbyName[i], peerCount[i], RequiredGold[i], FareGold[i]);

            items.Add(room);
        }
        // Each call appends to items, which only Intial clears, so Intial should run before a new
        // list is shown; the listener of an earlier list is replaced.
        RoomScrollRect.onValueChanged.RemoveAllListeners();
        RoomScrollRect.onValueChanged.AddListener(delegate(Vector2 offset) {
            ItemOffeetSum = ContentRectTransform.localPosition.x;
            float scale = 1.0f;
            for (int i = 0; i < items.Count; i++)
            {
                GameObject item = items[i];
                // Scale drops 0.4 for every 275 units between an entry's slot and the offset, and
                // never goes below 0.6. At x = -537.5, |x + 400| = 137.5, so entries 0 and 1 each
                // get 1 - 0.2 = 0.8.
                scale = 1.0f - Mathf.Min(0.4f, (Mathf.Abs(Mathf.Abs(ItemOffeetSum + 400) - i * Width) / Width * 0.4f));
                item.transform.localScale = new Vector3(scale, scale, scale);
            }
        });
        // Content widens by 275 per lobby after the first, e.g. 4 lobbies add 825.
        ContentRectTransform.sizeDelta += new Vector2(Width * (lobbyName.Length - 1), 0);
    }

    private float target;
    private Vector2 move;
    private List<GameObject> items = new List<GameObject>();
    // Update is called once per frame
    void Update ()
    {
        if (Input.touchCount == 0 && !Input.GetButton("Fire1"))
        {
            target = (Mathf.Round(ContentRectTransform.anchoredPosition.x / Width)) * Width;
            // Step is 200 / distance, clamped to ±10 and never past the target. At 100 away it
            // moves 2 per frame, at 20 away it moves 10, at 5 away it lands. At zero distance the
            // infinite quotient clamps to 10, then scales down to 0.
            move = new Vector2(Mathf.Max(-10.0f, Mathf.Min(10.0f, 200.0f / (target - ContentRectTransform.anchoredPosition.x))), 0);
            if (Mathf.Abs(move.x) > Mathf.Abs(target - ContentRectTransform.anchoredPosition.x))
            {
                move *= Mathf.Abs(target - ContentRectTransform.anchoredPosition.x) / Mathf.Abs(move.x);
            }
            ContentRectTransform.anchoredPosition += move;
        }
	}
}
