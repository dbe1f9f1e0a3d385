using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one player's name and a tray of up to seven ball slots, each slot found as the child
/// "Collect/ballbg" plus its index.
/// </summary>
public class Portrait8ballScript : MonoBehaviour {

    public Text PlayName_Tex;
    public Image Icon_Ima;
    /// <summary>
    /// 空的球图片
    /// </summary>
    public Sprite sprite_bg;
    /// <summary>
    /// 初始化完成
    /// </summary>
    bool init = false;
    public int[] balls = new int[7];

	// Use this for initialization
	void Start () {

    }

    /// <summary>
    /// Fills slots 0 to 6 from the given ball numbers; slots past the end of the array show the
    /// empty sprite and store -1. Ball sprites are shown at 0.3 scale, empty ones at full size.
    /// </summary>
    public void SetBalls(int[] ballNumbers)
    {
        init = true;
        for (int i = 0; i < 7; i++)
        {
            if (i < ballNumbers.Length)
            {
                Image img = transform.Find("Collect/ballbg" + i + "").GetComponent<Image>();
                img.sprite = PoolGameController.GameInstance.BallSprite[ballNumbers[i]];
                balls[i] = ballNumbers[i];
                img.SetNativeSize();
                img.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            }
            else
            {
                Image img = transform.Find("Collect/ballbg" + i + "").GetComponent<Image>();
                img.sprite = sprite_bg;
                balls[i] = -1;
                img.SetNativeSize();
                img.transform.localScale = new Vector3(1f, 1f, 1);
            }
        }
    }

    /// <summary>
    /// Removes a collected ball and shifts the later slots left so the tray stays packed. If the
    /// number is not found, removedSlot stays 0 and slot 0 is dropped anyway.
    /// </summary>
    public void Collect(int ballNumber)
    {
        int removedSlot = 0;
        for (int i = removedSlot; i < 7; i++)
        {
            if (balls[i] == ballNumber)
            {
                balls[i] = -1;
                removedSlot = i;
                break;
            }
        }

        for (int i = removedSlot; i < 6; i++)
        {
            balls[i] = balls[i + 1];
        }
        // The last slot is always emptied after the shift, marked -1.
        balls[6] = -1;

        for (int i = 0; i < 7; i++)
        {
            // Only negative entries count as empty here.
            if (balls[i] >= 0)
            {
                Image img = transform.Find("Collect/ballbg" + i + "").GetComponent<Image>();
                img.sprite = PoolGameController.GameInstance.BallSprite[balls[i]];
                img.SetNativeSize();
                img.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            }
            else
            {
                Image img = transform.Find("Collect/ballbg" + i + "").GetComponent<Image>();
                img.sprite = sprite_bg;
                img.SetNativeSize();
                img.transform.localScale = new Vector3(1f, 1f, 1);
            }
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
