using UnityEngine;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour {
    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        // Rebuilt every frame; the line starting with "*" is the player whose turn it is, as
        // reported by PoolGameController.
        Text scoreTxt = GetComponent<Text>();
	    BasePlayer curPlay = PoolGameController.GameInstance.CurrentPlayer;
	    BasePlayer otherPlay = PoolGameController.GameInstance.OtherPlayer;
	    scoreTxt.text = string.Format("* {0} - {1}\n{2} - {3}", curPlay.PlayerName, curPlay.Points, otherPlay.PlayerName, otherPlay.Points);
	}
}
