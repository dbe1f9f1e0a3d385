using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lists the account's cloud save beside the local save and lets the player keep one of them.
/// </summary>
public class ChooseDataScript : MonoBehaviour
{
    public GameData WebData;

    public DateTime WebTime;

    private void Start()
    {
        transform.Find("web/Text").GetComponent<Text>().text = string.Format("{0}  {1}  {2}", WebData.Gold, WebData.Diamond, WebTime);
        transform.Find("local/Text").GetComponent<Text>().text = string.Format("{0}  {1}", GameDataManager.GameData.Gold, GameDataManager.GameData.Diamond);
    }

    public void OnClick(string name)
    {
        if (name == "web")
        {
            // The cloud save replaces the local one, and the game restarts with it.
            GameDataManager.GameData = WebData;
            GameDataManager.Init.LoadAsset();
            GameDataManager.Init.SaveData();
            SceneManager.LoadScene("Splash");
        }
        else
        {
            // The local save is bound to the account and overwrites the cloud copy.
            GameDataManager.GameData.DataID = WebData.DataID;
            GameDataManager.GameData.state = (int)InterfaceType.Facebook;
            GameDataManager.Init.UploadDataImmediately(true);
        }
        Destroy(gameObject);
    }
}
