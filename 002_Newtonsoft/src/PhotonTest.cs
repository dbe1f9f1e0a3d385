/*
 * Manual test driver for the Photon clients. Start creates the master peer. The public
 * parameterless methods forward to the master or game singleton, and several of them are empty.
 */
using UnityEngine; 
using ExitGames.Client.Photon; 
using PoolBall.Common.Contracts; 
using PoolBall.Common.Contracts.ClientOperations; 
using PoolBall.Common.Contracts.ClientOperations.Codes; 
using System.Collections.Generic;

public class PhotonTest : MonoBehaviour
{
    #region Start-Load
    
    void Start()
    {        
        PhotonPeerMasterBehaviour.Intial();
    }

    #endregion Start-Load

    #region Update

    void Update()
    {
        
    }

    #endregion Update

    #region PhotonPeerMasterBehaviour

    /// <summary>
    /// 開啟Event Status Connect
    /// </summary>
    public void Connect()
    {
        // Only connects. The master peer then logs in by itself from OnConnect, so calling Auth
        // afterwards sends a second Login.
        PhotonPeerMasterBehaviour.Instance.Connect();
    }

    /// <summary>
    /// 發送OperationCode Login
    /// </summary>
    public void Auth()
    {
        PhotonPeerMasterBehaviour.Instance.Login();
    }

    /// <summary>
    /// 發送OperationCode LobbyStats
    /// </summary>
    public void LobbyStats()
    {
        // The reply reaches OnLobbyStats, which also forwards it to VSSelectRoomController when
        // one exists.
        PhotonPeerMasterBehaviour.Instance.ListLobbyStats();
    }

    public void JoinLobby()
    {
    }

    /// <summary>
    /// 發送OperationCode FindMatcherPlayer
    /// </summary>
    public void FindMatcherPlayer()
    {
        PhotonPeerMasterBehaviour.Instance.FindMatcherPlayer();
    }

    public void CreateGame()
    {
    }
    
    public void JoinGame()
    {
    }

    /// <summary>
    /// 發送OperationCode ChatRoom
    /// </summary>
    public void SendChatMessage()
    {
        PhotonPeerMasterBehaviour.Instance.SendChatMessage();
    }
    #endregion PhotonPeerMasterBehaviour

    #region PhotonPeerGameBehaviour

    /// <summary>
    /// 開啟PhotonPeerGameBehaviour Connect
    /// </summary>
    public void Connect2()
    {
        // PhotonPeerGameBehaviour.Instance is null until its Intial or Awake has run, and this
        // method does not create it.
        PhotonPeerGameBehaviour.Instance.Connect();
    }

    public void CreateGame2()
    {
    }

    public void JoinGame2()
    {
    }

    #endregion PhotonPeerGameBehaviour

    #region Test Classes

    /// <summary>
    /// Plain nested data holders. Test holds a list, a string-to-float dictionary and a TestChild,
    /// which holds a TestChildChild, giving three levels of public fields.
    /// </summary>
    public class Test
    {
        public int intT;
        public float floatT;
        public string stringT;
        public List<string> ListT;
        public Dictionary<string, float> DictionaryT;
        public TestChild TestChildT;
    }

    public class TestChild
    {
        public int intT;
        public float floatT;
        public string stringT;
        public TestChildChild TestChildChild;
    }

    public class TestChildChild
    {
        public int intT;
        public float floatT;
        public string stringT;
    }

    #endregion
}
