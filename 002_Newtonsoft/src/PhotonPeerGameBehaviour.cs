/*
 * Game-server half of a match. A single persistent PhotonPeerGameBehaviour connects to the address
 * the master peer stored in ServerIp, sends JoinGame as soon as it connects, and then relays play
 * between the two clients. Outgoing moves are packed by Gaming or GameStart into one Gaming
 * operation keyed by GamingParameterCode. Incoming Gaming events are unpacked in OnGaming and
 * routed by their command string to PoolGameController.GameInstance. Other events, such as both
 * sides ready, rematch, opponent leaving and join timeout, plus the JoinGame and Rematch
 * responses, are dispatched after the base class has handled its share. JoinGame reads the static
 * GameId and CurRoom, so those need values before the connection completes.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using System.Collections.Generic;
using PoolBall.Common.Contracts.ClientOperations;
using PoolBall.Common.Contracts.ClientOperations.Codes;
using PoolBall.Common.Contracts.ClientEvents.Codes;

public class PhotonPeerGameBehaviour : PhotonPeerBaseBehaviour
{
    /// <summary>
    /// Assigned by Awake, which AddComponent runs, and again by Intial.
    /// </summary>
    public static PhotonPeerGameBehaviour Instance;

    /// <summary>
    /// Written by the master peer when a match is found. It is read only when PhotonPeerGameIntial
    /// builds the peer.
    /// </summary>
    public static string ServerIp;

    public static string ServerName = "GameServer";

    #region Start-Load
    public static bool IsReMatch;
    /// <summary>
    /// Creates the component once, on a GameObject kept across scene loads. Later calls return at
    /// once, so ServerIp is read only on the first call. AddComponent runs Awake, which clears
    /// IsIntial, before PhotonPeerGameIntial sets it again.
    /// </summary>
    public static void Intial()
    {
        if (Instance != null)
        {
            return;
        }

        GameObject GameObj = new GameObject();
        GameObj.name = "PhotonPeerGame";
        GameObj.transform.SetAsLastSibling();
        PhotonPeerGameBehaviour peer = GameObj.AddComponent<PhotonPeerGameBehaviour>();
        DontDestroyOnLoad(GameObj);

        Instance = peer;

        Instance.PhotonPeerGameIntial();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Awake()
    {
        // Assigned before base.Awake, so Instance is valid even when the component is added other
        // than through Intial.
        Instance = this;

        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    #endregion Start-Load

    #region PhotonPeerBase

    public void PhotonPeerGameIntial()
    {
        // Uses the static ServerIp and ServerName as they stand at the moment of this call.
        base.PhotonPeerBaseIntial(PhotonPeerGameBehaviour.ServerIp, PhotonPeerGameBehaviour.ServerName);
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
    /// 等待隨機配對
    /// </summary>
    public void JoinGame()
    {
        // Sends the device UserId, the lobby name in CurRoom, and the GameId received from the
        // master server. OnConnect sends this automatically.
        var parms = new Dictionary<byte, object>
        {
            { (byte)JoinGameParameterCode.UserId, PhotonPeerBaseBehaviour.UserId },
            { (byte)JoinGameParameterCode.LobbyName, PhotonPeerBaseBehaviour.CurRoom },
            { (byte)JoinGameParameterCode.GameId, PhotonPeerBaseBehaviour.GameId },
        };

        SendOperation((byte)OperationCode.JoinGame, parms);
    }

    public override void SendChatMessage()
    {
        base.SendChatMessage();
    }

    // 再來一局
    public void ReMatch()
    {
        // Rematch carries no parameters. Its response reaches OnReMatch through
        // OnOperationResponse, while the OneSideRematch and BothSideAgreeRematch events are
        // handled in OnEvent.
        SendOperation((byte)OperationCode.Rematch, null);
    }

    /// <summary>
    /// Peer傳送資訊到Server並傳到玩家端
    /// </summary>
    /// <param name="PoolData">Pool球位置 + Pool球旋轉角度 + Pool球Direction + Pool球RG</param>
    /// <param name="BallsData">Ball球位置 + Ball球旋轉角度</param>
    public void GameStart(float[] PoolData, float[][] BallsData)
    {
        // Uses the same wire format as Gaming, with CommandName fixed to "GameStart". Unlike
        // Gaming, it adds both arrays even when they are null.
        var parms = new Dictionary<byte, object>
        {
            { (byte)GamingParameterCode.CommandName,"GameStart" },
            { (byte)GamingParameterCode.PoolData,PoolData},
            { (byte)GamingParameterCode.BallData,BallsData },
        };

        SendOperation((byte)OperationCode.Gaming, parms);
    }

    /// <summary>
    /// (主要遊戲開始判定)
    /// Peer傳送資訊到Server並傳到玩家端
    /// </summary>
    /// <param name="CommandName">命令名稱</param>
    /// <param name="CommandData">資料(字串)</param>
    /// <param name="PoolData">Pool球位置 + Pool球旋轉角度 + Pool球Direction + Pool球RG</param>
    /// <param name="BallData">Ball球位置 + Ball球旋轉角度</param>    
    public void Gaming(string CommandName = null, string CommandData = null, float[] PoolData = null, float[][] BallData = null)
    {
        // Each argument is added only when it is non-null, and OnGaming treats a missing key as
        // null. With no arguments at all, an empty Gaming operation is still sent.
        var parms = new Dictionary<byte, object>();

        //告訴Server現在指令
        if (CommandName != null)
            parms.Add((byte)GamingParameterCode.CommandName, CommandName);

        //告訴Server指令資料
        if (CommandData != null)
            parms.Add((byte)GamingParameterCode.CommandData, CommandData);

        //告訴Server現在Pool球位置 + Pool球旋轉角度 + Pool球Direction + Pool球RG
        if (PoolData != null)
            parms.Add((byte)GamingParameterCode.PoolData, PoolData);

        //告訴Server現在Ball球位置 + Ball球旋轉角度
        if (BallData != null)
            parms.Add((byte)GamingParameterCode.BallData, BallData);

        SendOperation((byte)OperationCode.Gaming, parms);
    }

    /// <summary>
    /// 發送操作
    /// </summary>
    /// <param name="opCode"></param>
    /// <param name="parameters"></param>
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
        // Runs when the base OnStatusChanged sees Connect. It clears IsReMatch and sends JoinGame
        // at once, so Connect alone is enough to enter the match.
        base.OnConnect();
        PhotonPeerGameBehaviour.IsReMatch = false;
        JoinGame();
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
    /// 等待隨機配對
    /// </summary>
    /// <param name="response"></param>
    public void OnJoinGame(OperationResponse response)
    {
    }

    public void OnWaitingForOtherSideJoinTimeout(EventData eventData)
    {
        // Skipped when no game controller exists. The event payload is not read.
        if (PoolGameController.GameInstance != null)
        {
            PoolGameController.GameInstance.OnWaitingForOtherSideJoinTimeout();
        }
    }

    /// <summary>
    /// 再來一局
    /// </summary>
    /// <param name="response"></param>
    public void OnReMatch(OperationResponse response)
    {
        // Forwards the Rematch response without checking its ReturnCode.
        PoolGameController.GameInstance.OnVSReMatch();
    }

    public void OnOneSideRematch(EventData eventData)
    {
        PoolGameController.GameInstance.OnVSOneSideRematch();
    }

    public void OnBothSideAgreeRematch(EventData eventData)
    {
        PoolGameController.GameInstance.OnVSBothSideAgreeRematch();
    }

    #endregion Peer Request

    #region PUN 

    /// <summary>
    /// Start(第一球判定)，由兩方確認加入房間才Raise
    /// </summary>
    public void OnReady()
    {
        // IsFirstHitUser was filled by the master peer's FoundMatchedPlayer event. This runs on
        // GameServerGameOk.
        PoolGameController.GameInstance.VSStart(IsFirstHitUser);
    }

    #endregion

    #region Peer Response

    /// <summary>
    /// 接收Server傳送過來的資訊(向客戶端)(Pool球位置 + Pool球旋轉角度 + Pool球Direction + Pool球RG)
    /// </summary>
    /// <param name="PoolData">Pool球位置 + Pool球旋轉角度 + Pool球Direction + Pool球RG</param>    
    /// <param name="BallsData">Ball球位置 + Ball球旋轉角度</param>
    public void OnGameStart(float[] PoolData, float[][] BallsData)
    {
        PoolGameController.GameInstance.OnVSStart(PoolData, BallsData);
    }

    /// <summary>
    /// 無換人
    /// </summary>
    public void OnNoChangePlayer()
    {
        PoolGameController.GameInstance.OnVSNoChangePlayer();
    }

    /// <summary>
    /// 換人
    /// </summary>
    /// <param name="FreeHitting"></param>
    public void OnChangePlayer(string FreeHitting)
    {
        PoolGameController.GameInstance.OnVSChangePlayer(FreeHitting);
    }

    /// <summary>
    /// 換Cue
    /// </summary>
    /// <param name="CueId"></param>
    public void OnChangeCue(string CueId)
    {
        PoolGameController.GameInstance.OnVSChangeCue(CueId);
    }

    /// <summary>
    /// 將白球移動
    /// </summary>
    /// <param name="BallsData"></param>
    public void OnMoveWhite(float[][] BallsData)
    {
        PoolGameController.GameInstance.OnVSMoveWhite(BallsData);
    }

    /// <summary>
    /// 調整瞄準線
    /// </summary>
    /// <param name="PoolData"></param>
    public void OnCueAim(float[] PoolData)
    {
        PoolGameController.GameInstance.OnVSCueAim(PoolData);
    }

    /// <summary>
    /// 出桿
    /// </summary>
    /// <param name="PoolData"></param>
    public void OnStrike(float[] PoolData)
    {
        // The Strike command maps to the controller's strike transition handler.
        PoolGameController.GameInstance.OnVSCueStrikeTransition(PoolData);
    }

    /// <summary>
    /// 結束出桿
    /// </summary>
    public void OnEndStrike()
    {
        PoolGameController.GameInstance.OnVSEndStrike();
    }

    /// <summary>
    /// 接收Server傳送過來的資訊(向客戶端)(球移動)
    /// </summary>
    /// <param name="BallData">Ball球位置 + Ball球旋轉角度</param>
    public void OnBallsMoves(float[][] BallData)
    {
        // Every received BallsMove command passes false as the second argument.
        PoolGameController.GameInstance.OnVSBallsMoves(BallData, false);
    }

    /// <summary>
    /// 接收Server傳送過來的資訊(向客戶端)(球進洞)
    /// </summary>
    /// <param name="BallName">球的名稱</param>
    public void OnBallPocket(string BallName)
    {
        PoolGameController.GameInstance.OnVSBallPocket(BallName);
    }

    /// <summary>
    /// 開球
    /// </summary>
    public void OnBreaking()
    {
        PoolGameController.GameInstance.OnVSBreaking();
    }

    /// <summary>
    /// 接收Server傳送過來的資訊(向客戶端)(遊戲結束)
    /// </summary>
    /// <param name="FoulFailedLeave">犯規者</param>
    public void OnEndMatch(string FoulFailedLeave = null)
    {
        // FoulFailedLeave stays null when the EndMatch command carried no CommandData.
        PoolGameController.GameInstance.OnVSEndMatch(FoulFailedLeave);
    }

    public void OnOneSideLeaveGame(EventData eventData)
    {
        // Like the join timeout, this is ignored when no game controller exists.
        if (PoolGameController.GameInstance != null)
        {
            PoolGameController.GameInstance.OnVSOneSideLeaveGame();
        }
    }

    /// <summary>
    /// 主要遊戲開始判定
    /// </summary>
    /// <param name="eventData"></param>
    public void OnGaming(EventData eventData)
    {
        // Each of the four fields is read only if its key is present, and is left null otherwise.
        // The command name then selects one handler by exact string match; unknown or missing
        // names are ignored. Example: CommandName "CueAim" casts PoolData to float[] and calls
        // OnCueAim, and CommandData is not consulted.
        object CommandNameResult = null;
        if (eventData.Parameters.ContainsKey((byte)GamingParameterCode.CommandName)) { CommandNameResult = eventData.Parameters[(byte)GamingParameterCode.CommandName]; }
        object CommandDataResult = null;
        if (eventData.Parameters.ContainsKey((byte)GamingParameterCode.CommandData)) { CommandDataResult = eventData.Parameters[(byte)GamingParameterCode.CommandData]; }
        object PoolDataResult = null;
        if (eventData.Parameters.ContainsKey((byte)GamingParameterCode.PoolData)) { PoolDataResult = eventData.Parameters[(byte)GamingParameterCode.PoolData]; }
        object BallDataResult = null;
        if (eventData.Parameters.ContainsKey((byte)GamingParameterCode.BallData)) { BallDataResult = eventData.Parameters[(byte)GamingParameterCode.BallData]; }

        if (CommandNameResult != null)
        {
            // The casts expect PoolData as float[] and BallData as float[][], the types that
            // Gaming and GameStart send.
            if (CommandNameResult.ToString() == "GameStart")
            {
                OnGameStart((float[])PoolDataResult, (float[][])BallDataResult);
            }
            else if (CommandNameResult.ToString() == "NoChangePlayer")
            {
                OnNoChangePlayer();
            }
            else if (CommandNameResult.ToString() == "ChangePlayer")
            {
                OnChangePlayer(CommandDataResult.ToString());
            }
            else if (CommandNameResult.ToString() == "ChangeCue")
            {
                OnChangeCue(CommandDataResult.ToString());
            }
            else if (CommandNameResult.ToString() == "MoveWhite")
            {
                OnMoveWhite((float[][])BallDataResult);
            }
            else if (CommandNameResult.ToString() == "CueAim")
            {
                OnCueAim((float[])PoolDataResult);
            }
            else if (CommandNameResult.ToString() == "Strike")
            {
                OnStrike((float[])PoolDataResult);
            }
            else if (CommandNameResult.ToString() == "EndStrike")
            {
                OnEndStrike();
            }
            else if (CommandNameResult.ToString() == "BallsMove")
            {
                OnBallsMoves((float[][])BallDataResult);
            }
            else if (CommandNameResult.ToString() == "BallPocket")
            {
                OnBallPocket(CommandDataResult.ToString());
            }
            else if (CommandNameResult.ToString() == "Breaking")
            {
                OnBreaking();
            }
            else if (CommandNameResult.ToString() == "EndMatch")
            {
                // EndMatch accepts a missing CommandData and then calls OnEndMatch with its null
                // default.
                if (CommandDataResult != null)
                {
                    OnEndMatch(CommandDataResult.ToString());
                }
                else
                {
                    OnEndMatch();
                }
            }
        }
    }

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
        // The base call has already updated Connected and, on Connect, called OnConnect. This
        // switch then sets Connected to the same value.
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

        // Base OnEvent does no dispatch, so every game-server event is routed here. Codes not
        // listed are dropped.
        switch (eventData.Code)
        {
            case (byte)ClientEventCode.WaitingForOtherSideJoinTimeout:
                OnWaitingForOtherSideJoinTimeout(eventData);
                break;

            case (byte)ClientEventCode.GameServerGameOk:
                OnReady();
                break;
            case (byte)ClientEventCode.OneSideRematch:
                OnOneSideRematch(eventData);
                break;
            case (byte)ClientEventCode.BothSideAgreeRematch:
                OnBothSideAgreeRematch(eventData);
                break;
            case (byte)ClientEventCode.OneSideLeaveGame:
                OnOneSideLeaveGame(eventData);
                break;
            case (byte)ClientEventCode.Gaming:
                OnGaming(eventData);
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

        // Runs after the base switch, which handles Login. JoinGame goes to the empty OnJoinGame,
        // and Rematch goes to OnReMatch.
        switch ((OperationCode)operationResponse.OperationCode)
        {
            case OperationCode.JoinGame:
                {
                    OnJoinGame(operationResponse);
                }
                break;
            case OperationCode.Rematch:
                {
                    OnReMatch(operationResponse);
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
