using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Controller of the Splash scene: connects the online master peer, waits until the persistent managers have loaded, then opens the tutorial
/// (Main in teach mode) until the save has finished it, else the Menu.
/// </summary>
public class SplashScene : MonoBehaviour
{
    private void Start()
    {
        PhotonPeerMasterBehaviour.Intial();
        PhotonPeerMasterBehaviour.Instance.Connect();
    }

    private void Update()
    {
        if (!Global.Loading)
        {
            enabled = false;
            if (GameDataManager.GameData.Teach)
            {
                SceneManager.LoadScene("Menu");
            }
            else
            {
                Global.Mode = GameMode.teach;
                SceneManager.LoadScene("Main");
            }
        }
    }
}
