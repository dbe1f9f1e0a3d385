/*
 * Master-server side of the client. A single persistent PhotonPeerMasterBehaviour connects to a
 * fixed address, logs in automatically on connect, lists lobby statistics, joins lobbies, and
 * starts or stops random matchmaking. When the server reports a match, OnFindMatcherPlayer stores
 * the game-server address, GameId and first-hit flag in the statics the game peer reads later. It
 * also fills the opponent's name, portrait and cue in Global, then notifies VSMatchController.
 * Responses and events are dispatched after the shared base handling, and lobby statistics also
 * fill the static RequiredGold and FareGold arrays.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using System.Collections.Generic;
using PoolBall.Common.Contracts.ClientOperations;
using PoolBall.Common.Contracts.ClientOperations.Codes;
using PoolBall.Common.Contracts.ClientEvents.Codes;
using Ball.Common.Models;

public class PhotonPeerMasterBehaviour : PhotonPeerBaseBehaviour
{
    public static PhotonPeerMasterBehaviour Instance;

    /// <summary>
    /// A fixed host-and-port string passed to PhotonPeer.Connect. The game peer's address, by
    /// contrast, comes from the match-found event.
    /// </summary>
    public const string ServerIp = "203.0.113.10:5055";

    public const string ServerName = "MasterServer";    

    #region Start-Load
       
    /// <summary>
    /// Creates the component once and initializes it after AddComponent, because Awake resets
    /// IsIntial. It does not connect; a separate Connect call does that.
    /// </summary>
    public static void Intial()
    {
        if (Instance != null)
        {
            return;
        }

        GameObject GameObj = new GameObject();
        GameObj.name = "PhotonPeerMaster";
        GameObj.transform.SetAsLastSibling();
        PhotonPeerMasterBehaviour peer = GameObj.AddComponent<PhotonPeerMasterBehaviour>();        
        DontDestroyOnLoad(GameObj);

        Instance = peer;

        Instance.PhotonPeerMasterIntial(ServerIp, ServerName);

        //背景執行時也可以接收和傳送資料
        Application.runInBackground = true;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Awake()
    {        
        // Assigned before base.Awake, so Instance points at this component even when it was added
        // some other way.
        Instance = this;

        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    #endregion Start-Load

    #region PhotonPeerBase

    public void PhotonPeerMasterIntial(string serverAddress, string applicationName)
    {
        base.PhotonPeerBaseIntial(serverAddress, applicationName);
    }

    public override void Connect()
    {
        base.Connect();
    }

    public override void DisConnect()
    {
        base.DisConnect();
    }

    public override void Login()
    {
        base.Login();
    }

    /// <summary>
    /// 大廳統計
    /// </summary>
    public void ListLobbyStats()
    {
        // Sends an empty parameter table. The reply is handled by OnLobbyStats.
        var parms = new Dictionary<byte, object>();

        SendOperation((byte)OperationCode.ListLobbyStats, parms);
    }

    /// <summary>
    /// 加入大廳
    /// </summary>
    public void JoinLobby(string inLobbyName)
    {
        var parms = new Dictionary<byte, object>
        {
            { (byte)JoinLobbyParameterCode.LobbyName,inLobbyName }
        };

        // The response goes to OnJoinLobby, which starts matchmaking through VSMatchController
        // when one exists.
        SendOperation((byte)OperationCode.JoinLobby, parms);
    }

    /// <summary>
    /// 離開大廳
    /// </summary>
    public void LeaveLobby(string inLobbyName)
    {
        // The lobby name is sent under the literal key shown, not under
        // JoinLobbyParameterCode.LobbyName.
        var parms = new Dictionary<byte, object>
        {
            { (byte)255,inLobbyName }
        };

        SendOperation((byte)OperationCode.LeaveLobby, parms);
    }

    /// <summary>
    /// 開始隨機配對
    /// </summary>
    public void FindMatcherPlayer()
    {
        // Sends the local nickname and avatar index from GameDataManager. The uploaded portrait
        // bytes are added only when Global.portraitbytes is set. The current cue is always sent,
        // as a string.
        var parms = new Dictionary<byte, object>
        {
            { (byte)MatchmakingParameterCode.NickName, GameDataManager.GameData.Name },
            { (byte)MatchmakingParameterCode.AvatarIndex, GameDataManager.GameData.Portrait },
        };

        if (Global.portraitbytes != null)
        {
            parms.Add((byte)MatchmakingParameterCode.Avatar, Global.portraitbytes);
        }

        parms.Add((byte)MatchmakingParameterCode.Cue, GameDataManager.GameData.currentCue.ToString());

        SendOperation((byte)OperationCode.StartMatchPlayer, parms);
    }

    /// <summary>
    /// 關掉隨機配對
    /// </summary>
    public void StopFindMatcherPlayer()
    {
        var parms = new Dictionary<byte, object>();

        // Empty request. No response case for it is dispatched in OnOperationResponse.
        SendOperation((byte)OperationCode.StopMatchPlayer, parms);
    }

    public void FindMatcherReady()
    {
        var parms = new Dictionary<byte, object>();
        // Empty request. Its response is not dispatched here; the MasterServerGameOk event is
        // handled separately by OnFindMatcherReady.
        SendOperation((byte)OperationCode.MasterServerGameReady, parms);
    }

    public override void SendChatMessage()
    {
        base.SendChatMessage();
    }

    public override void SendOperation(byte opCode, Dictionary<byte, object> parameters)
    {
        base.SendOperation(opCode, parameters);
    }

    #endregion  PhotonPeerBase

    #region Peer Request

    /// <summary>
    /// Event Status Connect
    /// </summary>
    public override void OnConnect()
    {
        // The base OnStatusChanged calls this on Connect, so the master peer logs in as soon as it
        // connects.
        base.OnConnect();

        Login();
    }

    /// <summary>
    /// Event Status DisConnect
    /// </summary>
    public override void OnDisConnect()
    {
        base.OnDisConnect();
    }

    /// <summary>
    /// OperationCode Login
    /// </summary>
    /// <param name="response"></param>
    public override void OnLogin(OperationResponse response)
    {
        base.OnLogin(response);
    }

    /// <summary>
    /// 大廳統計
    /// </summary>
    /// <param name="response"></param>
    public void OnLobbyStats(OperationResponse response)
    {
        // All four keys are indexed directly, so each must be present in the reply. RequiredGold
        // and FareGold are stored in the shared statics even when no room-selection screen exists
        // to receive them.
        object RoomName = response.Parameters[(byte)ListLobbyStatsParameterCode.LobbyName];
        object RoomStatus = response.Parameters[(byte)ListLobbyStatsParameterCode.PlayerCount];
        object RequiredGolds = response.Parameters[(byte)ListLobbyStatsParameterCode.RequiredGold];
        object FareGolds = response.Parameters[(byte)ListLobbyStatsParameterCode.FareGold];

        PhotonPeerBaseBehaviour.RequiredGold = (int[])RequiredGolds;
        PhotonPeerBaseBehaviour.FareGold = (int[])FareGolds;
        
        if (VSSelectRoomController.Instance != null)
            VSSelectRoomController.Instance.OnLobbyStats((string[])RoomName, (int[])RoomStatus, (int[])RequiredGolds, (int[])FareGolds);
    }

    /// <summary>
    /// 加入大廳
    /// </summary>
    /// <param name="response"></param>
    public void OnJoinLobby(OperationResponse response)
    {
        // Joining a lobby leads straight into matchmaking through the match controller, when one
        // exists.
        if (VSMatchController.Instance != null)
            VSMatchController.Instance.FindMatcherPlayer();
    }

    /// <summary>
    /// 離開大廳
    /// </summary>
    /// <param name="response"></param>
    public void OnLeaveLobby(OperationResponse response)
    {
    }

    /// <summary>
    /// 配對到人
    /// Event Code(255:遊戲伺服器IP, 254: GameId, 253: FirstPlayer, 252: Portrait, 250: NickName, 248: 頭像Index, 249: CurCue, 251: 大頭照byte[]) OnFindMatcherPlayer
    /// </summary>
    /// <param name="eventData"></param>
    public void OnFindMatcherPlayer(EventData eventData)
    {
        // These keys are indexed directly and must be present; only Avatar is checked first. The
        // address goes to the game peer's static ServerIp, and GameId and IsFirstHitUser go to the
        // shared base statics that JoinGame and OnReady read later.
        object ServerIpResult = eventData.Parameters[(byte)FoundMatchedPlayerParameterCode.GameServerAddress];
        object GameIdResult = eventData.Parameters[(byte)FoundMatchedPlayerParameterCode.GameId];
        object FirstPlayerResult = eventData.Parameters[(byte)FoundMatchedPlayerParameterCode.IsFirstHitUser];        
        object PortraitResult = eventData.Parameters[(byte)FoundMatchedPlayerParameterCode.OtherPeerPlayerInfo];

        string ipAddress = ServerIpResult.ToString();
        PhotonPeerGameBehaviour.ServerIp = ipAddress;

        PhotonPeerBaseBehaviour.GameId = GameIdResult.ToString();

        PhotonPeerBaseBehaviour.IsFirstHitUser = (bool)FirstPlayerResult;

        object NickNameResult = eventData.Parameters[(byte)FoundMatchedPlayerParameterCode.NickName];
        object AvatarIndexResult = eventData.Parameters[(byte)FoundMatchedPlayerParameterCode.AvatarIndex];

        object BytesResult = null; 
        if (eventData.Parameters.ContainsKey((byte)FoundMatchedPlayerParameterCode.Avatar))
            BytesResult = eventData.Parameters[(byte)FoundMatchedPlayerParameterCode.Avatar];

        object CurCueResult = eventData.Parameters[(byte)FoundMatchedPlayerParameterCode.Cue];

        Global.otherName = NickNameResult.ToString();

        if (BytesResult != null)
        {
            // 75x75 is only a starting size. LoadImage resizes the texture to the decoded image,
            // so the sprite Rect uses the real dimensions, with a centred pivot.
            Texture2D TempPortrait = new Texture2D(75, 75);

            TempPortrait.LoadImage((byte[])BytesResult);

            Global.otherPortrait = Sprite.Create(TempPortrait, new Rect(0, 0, TempPortrait.width, TempPortrait.height), new Vector2(0.5f, 0.5f));  
        }
        else
        {
            // Without uploaded bytes, the avatar index is clamped to 0..4 and matched to the asset
            // whose name parses to index+1. Example: index -2 becomes 0 and selects asset "1";
            // index 7 becomes 4 and selects "5".
            int AvatarIndexTemp = (int)AvatarIndexResult;
            if (AvatarIndexTemp < 0)
            {
                AvatarIndexTemp = 0;
            }
            if (AvatarIndexTemp > 4)
            {
                AvatarIndexTemp = 4;
            }

            // Global.otherPortrait is assigned inside the callback, whenever LoadAllAsset invokes
            // it. A Texture2D is wrapped in a new sprite, a Sprite is used as is, and the loop
            // stops at the first name match. A matching asset of neither type sets otherPortrait
            // to null, and no match leaves it unchanged.
            ABManager.Init.LoadAllAsset("portrait", (Object[] assets, object args) =>
            {
                Sprite TempSprite = null;
                for (int i = 0; i < assets.Length; i++)
                {
                    if (AvatarIndexTemp + 1 == System.Convert.ToInt32(assets[i].name))
                    {

                        if (assets[i].GetType() == typeof(Texture2D))
                        {
                            Texture2D getTex2D = assets[i] as Texture2D;
                            TempSprite = Sprite.Create(getTex2D, new Rect(0, 0, getTex2D.width, getTex2D.height), new Vector2(0.5f, 0.5f));
                        }
                        else if (assets[i].GetType() == typeof(Sprite))
                        {
                            TempSprite = assets[i] as Sprite;
                        }

                        Global.otherPortrait = TempSprite;
                        break;
                    }
                }
            }, null);                
        }

        // Convert.ToInt32 accepts either a boxed number or a numeric string.
        Global.otherCue = System.Convert.ToInt32(CurCueResult);

        // Called after the game-server address, GameId and opponent name and cue have been stored.
        VSMatchController.Instance.OnFindMatcherPlayer();
    }

    public void OnMatchmakingServerTimeout(EventData eventData)
    {
        // Handles both the matchmaking timeout and the both-sides-ready timeout events. The
        // payload is not read.
        VSMatchController.Instance.OnMatchmakingServerTimeout();
    }

    /// <summary>
    /// Start(第一球判定)
    /// </summary>
    /// <param name="eventData"></param>
    public void OnFindMatcherReady(EventData eventData)
    {
        VSMatchController.Instance.OnFindMatcherReady();
    }

    #endregion Peer Request

    #region Peer Response
    #endregion Peer Response

    #region Update

    /// <summary>
    /// 刷新
    /// </summary>
    public override void Update()
    {
        base.Update();
    }

    #endregion Update
        
    #region IPhotonPeerListener Members
    
    /// <summary>
    /// 當狀態有更動
    /// </summary>
    /// <param name="statusCode"></param>
    public override void OnStatusChanged(StatusCode statusCode)
    {
        // The base call has already updated Connected and, on Connect, triggered Login through
        // OnConnect. This switch then sets Connected to the same value.
        base.OnStatusChanged(statusCode);

        switch (statusCode)
        {
            case StatusCode.Connect:
                {
                    Connected = true;
                }
                break;
            case StatusCode.Disconnect:
                {
                    Connected = false;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 當事件觸發
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnEvent(EventData eventData)
    {
        base.OnEvent(eventData);
        
        // Two timeout codes share one handler. Codes not listed are dropped.
        switch (eventData.Code)
        {
            case (byte)ClientEventCode.FoundMatchedPlayer:
                OnFindMatcherPlayer(eventData);
                break;
            case (byte)ClientEventCode.MatchmakingServerTimeout:
                OnMatchmakingServerTimeout(eventData);
                break;
            case (byte)ClientEventCode.WaitingForBothSideReadyTimeout:
                OnMatchmakingServerTimeout(eventData);
                break;
            case (byte)ClientEventCode.MasterServerGameOk:
                OnFindMatcherReady(eventData);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 操作回傳
    /// </summary>
    /// <param name="operationResponse"></param>
    public override void OnOperationResponse(OperationResponse operationResponse)
    {
        base.OnOperationResponse(operationResponse);

        // Runs after the base switch handles Login. Responses to StartMatchPlayer, StopMatchPlayer
        // and MasterServerGameReady fall to default and are ignored.
        switch ((OperationCode)operationResponse.OperationCode)
        {
            case OperationCode.ListLobbyStats:
                {
                    OnLobbyStats(operationResponse);
                }
                break;
            case OperationCode.JoinLobby:
                {
                    OnJoinLobby(operationResponse);
                }
                break;
            case OperationCode.LeaveLobby:
                {
                    OnLeaveLobby(operationResponse);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 除錯回傳
    /// </summary>
    /// <param name="level"></param>
    /// <param name="message"></param>
    public override void DebugReturn(DebugLevel level, string message)
    {
        base.DebugReturn(level, message);
    }
                
    #endregion
}
