/*
 * Blocks the game behind a low-version prompt: the back key or the cancel button quits the
 * application, and the OK button calls GameHelper's Review.
 */
using UnityEngine;

public class LowVersion : MonoBehaviour {
    void Start()
    {
        // The handler is registered under a fixed key, which OnDestroy uses to remove it.
        BackKeyManager.Init.ReceiveDelegateArgsFunc("LowVersion", BackKeyPressed, true);
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate("LowVersion");
    }

    private bool BackKeyPressed(string key)
    {
        Application.Quit();
        return false;
    }

    /// <summary>
    /// 点按钮
    /// </summary>
    /// <param name="btnName"></param>
    public void OnClick(string btnName)
    {
        switch (btnName)
        {
            case "btn_ok":
                GameHelper.Init.Review();
                break;
            case "btn_cancel":
                Application.Quit();
                break;
            default:
                break;
        }
    }
}
