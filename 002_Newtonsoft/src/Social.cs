using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Sign-in manager on the persistent "SocialManager" object: logs in through the social provider, then
/// restores the account's cloud save (GameDataManager.DownloadData) under the account's user id.
/// </summary>
public class Social : MonoBehaviour
{
    public enum Provider
    {
        Facebook
    }

    public static Social Init;

    public static event Action InfoChanged;

    public static event Action OnFacebookLoginComple;

    public event Action<bool> LoginChanged;

    public bool IsSocialLogon
    {
        get { return FB.IsLoggedIn; }
    }

    private void Awake()
    {
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
            FB.Init(() =>
            {
                // A save bound to the account signs in again on start.
                if (GameDataManager.GameData.state == (int)InterfaceType.Facebook)
                {
                    Login(Provider.Facebook);
                }
            });
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    public void Login(Provider provider)
    {
        Waiting(true);
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, result =>
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                Waiting(false);
                return;
            }
            if (LoginChanged != null)
            {
                LoginChanged(true);
            }
            if (OnFacebookLoginComple != null)
            {
                OnFacebookLoginComple();
            }
            GameDataManager.Init.DownloadData(AccessToken.CurrentAccessToken.UserId);
        });
    }

    public void LoginOut(Provider provider)
    {
        FB.LogOut();
        if (LoginChanged != null)
        {
            LoginChanged(false);
        }
    }

    /// <summary>
    /// Shows or hides the menu's wait indicator while the account is being restored.
    /// </summary>
    public void Waiting(bool show)
    {
        GameObject menu = GameObject.Find("cvs_Main");
        if (menu != null && menu.transform.Find("Facebook_wait") != null)
        {
            menu.transform.Find("Facebook_wait").gameObject.SetActive(show);
        }
    }

    public void GetUserProfile()
    {
        FB.API("me?fields=id,name", HttpMethod.GET, result =>
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                GameDataManager.GameData.Name = result.ResultDictionary["name"].ToString();
                if (InfoChanged != null)
                {
                    InfoChanged();
                }
            }
        });
    }

    public void SaveUID()
    {
        GameDataManager.GameData.UId = AccessToken.CurrentAccessToken.UserId;
        GameDataManager.Init.SaveData();
    }

    /// <summary>
    /// The account's avatar cached under persistentDataPath, or null when none is cached.
    /// </summary>
    public Texture2D GetCachedAvatar(Provider provider, string uid)
    {
        string file = Path.Combine(Application.persistentDataPath, provider + "_" + uid + ".png");
        if (string.IsNullOrEmpty(uid) || !File.Exists(file))
        {
            return null;
        }
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(File.ReadAllBytes(file));
        return texture;
    }
}
