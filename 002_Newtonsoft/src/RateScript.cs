/*
 * Handles the rating prompt: each way of closing it either marks the game as rated or sets
 * RateTime to a later date, and then destroys the prompt.
 */
using UnityEngine;

public class RateScript : MonoBehaviour
{
    private string backKey;

    // Use this for initialization
    void Start()
    {
        // The back key counts as a dismissal and is unregistered in OnDestroy so it is not called
        // after the prompt is gone.
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
    }

    private bool BackKeyPressed(string key)
    {
        // Now().Date drops the time of day, so a dismissal at any hour pushes RateTime to midnight
        // two days later.
        GameDataManager.GameData.RateTime = TimeManager.Init.Now().Date + System.TimeSpan.FromDays(2);
        Destroy(gameObject);
        return false;
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(backKey);
    }
    public void OnClick(string btnName)
    {
        switch (btnName)
        {
            case "btn_rate":
                GameHelper.Init.Review();
                GameDataManager.GameData.Rated = true;
                Destroy(this.gameObject);
                break;
            case "btn_something":
                GameHelper.Init.Feedback();
                GameDataManager.GameData.RateTime = TimeManager.Init.Now().Date + System.TimeSpan.FromDays(2);
                Destroy(this.gameObject);
                break;
            case "close":
                GameDataManager.GameData.RateTime = TimeManager.Init.Now().Date + System.TimeSpan.FromDays(2);
                Destroy(this.gameObject);
                break;
            case "btn_no":
                // Declining waits three days instead of two; an unknown button name does nothing.
                GameDataManager.GameData.RateTime = TimeManager.Init.Now().Date + System.TimeSpan.FromDays(3);
                Destroy(this.gameObject);
                break;
        }
    }
}
