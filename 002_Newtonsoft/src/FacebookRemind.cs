/*
 * Popup that registers a back key handler in Start and removes it in OnDestroy. The back key, the
 * close button and the login button all destroy the popup. The login button starts a social login
 * only if none is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookRemind : MonoBehaviour
{
    private string key;
    private string backKey;
    private static Dictionary<string, int> km;

    void Start()
    {
        backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, new BackKeyManager.BackKeyPressed(BackKeyPressed), false);
    }

    bool BackKeyPressed(string key)
    {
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
            case "btn_login":
                // The popup is destroyed even when the user is already logged in.
                if (!Social.Init.IsSocialLogon)
                {
                    Social.Init.Login(Social.Provider.Facebook);
                }
                Destroy(gameObject);
                break;
            case "btn_close":
                Destroy(gameObject);
                break;
        }
    }
}
