using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 每个玩家
/// </summary>
public class PlayerMoBe : MonoBehaviour {

    public bool IsMe;
    public Image CurImage;
	// Use this for initialization
	void Awake () {
	
	}

    void Start()
    {
        Intial();
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Intial()
    {
        // Only the local player's slot shows the portrait chosen during loading; other slots keep
        // their image.
        if (IsMe)
        {
            CurImage.sprite = Global.portrait;
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
