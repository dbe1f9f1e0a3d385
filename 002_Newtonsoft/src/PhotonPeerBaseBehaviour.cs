/*
 * Shared Photon client plumbing for the master-server and game-server peers. A subclass calls
 * PhotonPeerBaseIntial to build a UDP PhotonPeer bound to one address and application, then calls
 * Connect. Update pumps the peer, so status, event and response callbacks arrive inside Unity's
 * frame loop. OnStatusChanged tracks Connected, calls the OnConnect hook on success, and sends
 * failures and unrequested disconnects to LostConnect. OnOperationResponse logs non-zero return
 * codes and passes Login replies to OnLogin. The static fields hold player and match state that
 * the master and game subclasses read and write.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using PoolBall.Common.Contracts.ClientOperations;
using PoolBall.Common.Contracts.ClientOperations.Codes;
using UnityEngine.SceneManagement;
using Ball.Common.Models;
using System.Collections.Generic;

public class PhotonPeerBaseBehaviour : MonoBehaviour, IPhotonPeerListener
{

    /// <summary>
    /// Each component points this at itself in Awake.
    /// </summary>
    public PhotonPeerBaseBehaviour InstanceBase;

    #region Field

    /// <summary>
    /// 是否已經初始化.
    /// </summary>
    public bool IsIntial;

    /// <summary>
    /// Photon connect
    /// </summary>
    public bool Connected;

    /// <summary>
    /// Stored by PhotonPeerBaseIntial and reused by every later Connect call.
    /// </summary>
    protected string _serverAddress;
    protected string _applicationName;

    /// <summary>
    /// Null until PhotonPeerBaseIntial runs. Connect, DisConnect and Update check IsIntial before
    /// they touch it.
    /// </summary>
    protected PhotonPeer _peer;

    /// <summary>
    /// 玩家
    /// </summary>
    public static PlayerInfo Player;

    public static PlayerInfo PlayerOther;

    /// <summary>
    /// Filled from the master server's match-found event. It is handed to the game controller when
    /// the game server raises GameServerGameOk.
    /// </summary>
    public static bool IsFirstHitUser;

    /// <summary>
    /// 需要的花費(等級配對)
    /// </summary>
    public static int[] RequiredGold;
    /// <summary>
    /// 每次遊戲的花費
    /// </summary>
    public static int[] FareGold;

    /// <summary>
    /// 當前房間Index
    /// </summary>
    public static int CurRoomIndex;

    /// <summary>
    /// 當前房間名稱
    /// </summary>
    public static string CurRoom;

    /// <summary>
    /// 當前需要的花費(等級配對)
    /// </summary>
    public static int CurRequiredGold;

    /// <summary>
    /// 当前场次花费的元宝
    /// </summary>
    public static int CurFareGold;

    /// <summary>
    /// 本局GameId
    /// </summary>
    public static string GameId;

    /// <summary>
    /// 是否提示丢失连接提示
    /// </summary>
    public static bool IsLostConnectNeedShow = false;

    /// <summary>
    /// 是否用户操作断开网络
    /// </summary>
    public bool IsDisConnectByUser;

    #endregion Field

    #region Start-Load

    /// <summary>
    /// The static initializer reads the device identifier once. Login and JoinGame send it, and
    /// PhotonPeerBaseIntial copies it into Player.
    /// </summary>
    public static string UserId = SystemInfo.deviceUniqueIdentifier;

    /// <summary>
    /// 初始化
    /// </summary>
    public virtual void Awake()
    {
        // Awake clears IsIntial, so PhotonPeerBaseIntial must run after the component has been
        // added. The subclasses' static Intial helpers keep that order.
        InstanceBase = this;
        IsIntial = false;
    }

    public virtual void Start()
    {

    }

    #endregion Start-Load

    #region PhotonPeerBase

    /// <summary>
    /// Stores the target, creates a UDP peer with this component as its listener, and replaces the
    /// shared static Player with one carrying the device UserId. Connected starts false until a
    /// Connect status arrives.
    /// </summary>
    public virtual void PhotonPeerBaseIntial(string serverAddress, string applicationName)
    {
        Connected = false;

        _serverAddress = serverAddress;
        _applicationName = applicationName;

        _peer = new PhotonPeer(this, ConnectionProtocol.Udp);

        Player = new PlayerInfo { UserId = UserId };

        IsIntial = true;
    }

    public virtual void Connect()
    {
        // Does nothing before initialization or while Connected is already true. Connected itself
        // is only set later, when the Connect status comes back through OnStatusChanged.
        if (IsIntial == false)
            return;

        if (Connected == true)
            return;

        _peer.Connect(_serverAddress, _applicationName);
    }

    public virtual void DisConnect()
    {
        if (IsIntial == false)
            return;

        // Set before Disconnect so the Disconnect status that follows counts as requested and does
        // not reach LostConnect. The next Connect status clears it again.
        IsDisConnectByUser = true;
        _peer.Disconnect();
    }

    public virtual void Login()
    {
        // The login request carries only the UserId. Player exists because PhotonPeerBaseIntial
        // creates it.
        var parms = new Dictionary<byte, object>
        {
            { (byte)LoginParameterCode.UserId, Player.UserId },
        };
        SendOperation((byte)OperationCode.Login, parms);
    }

    public virtual void SendChatMessage()
    {

    }

    public virtual void SendOperation(byte opCode, Dictionary<byte, object> parameters)
    {
        // Every operation goes out reliable (third argument true). It is sent on a later Service
        // call from Update.
        _peer.OpCustom(opCode, parameters, true);
    }

    #endregion  PhotonPeerBase

    #region Peer Request

    public virtual void OnConnect()
    {

    }

    public virtual void OnDisConnect()
    {

    }

    public virtual void OnLogin(OperationResponse response)
    {

    }

    public virtual void OnChatMessage(OperationResponse response)
    {

    }

    #endregion Peer Request

    #region Peer Response

    /// <summary>
    /// be called when connection state changes. Protocol messages indicating connect, disconnect, and timeout also trigger this event
    ///  (it replaces the DebugReturn callback to react on state changes of “level = Error”).
    /// </summary>
    /// <param name="statusCode"></param>
    public virtual void OnStatusChanged(StatusCode statusCode)
    {
        // Only plain Disconnect consults IsDisConnectByUser. Exception, the server-side disconnect
        // codes and timeout always clear Connected and call LostConnect, even after a
        // user-requested DisConnect. Codes not listed are ignored.
        switch (statusCode)
        {
            case StatusCode.Connect:
                {
                    Connected = true;
                    IsDisConnectByUser = false;
                    OnConnect();
                }
                break;
            case StatusCode.Disconnect:
                {
                    Connected = false;
                    if (IsDisConnectByUser == false)
                    {
                        LostConnect();
                    }
                }
                break;
            case StatusCode.Exception:
                Connected = false;
                LostConnect();
                break;
            case StatusCode.DisconnectByServer:
                Connected = false;
                LostConnect();
                break;
            case StatusCode.DisconnectByServerUserLimit:
                Connected = false;
                LostConnect();
                break;
            case StatusCode.DisconnectByServerLogic:
                Connected = false;
                LostConnect();
                break;
            case StatusCode.TimeoutDisconnect:
                Connected = false;
                LostConnect();
                break;
            default:
                break;
        }
    }

    public void LostConnect()
    {
        // The tip appears only when the static IsLostConnectNeedShow flag is on, and it is false
        // by default. TipController.Type is assigned before the Tip scene is loaded additively on
        // top of the current scene.
        if (IsLostConnectNeedShow)
        {
            TipController.Type = "LostConnect";
            SceneManager.LoadScene("Tip", LoadSceneMode.Additive);
        }
    }


    public virtual void OnEvent(EventData eventData)
    {
        // The base class reads the code but dispatches nothing. Subclasses call this first and
        // then switch on eventData.Code themselves.
        byte eventCode = eventData.Code;

    }

    public virtual void OnOperationResponse(OperationResponse operationResponse)
    {
        // A non-zero ReturnCode is only logged, with the operation name and the server's
        // DebugMessage. The response is still dispatched below.
        if (operationResponse.ReturnCode != 0)
        {
            UnityUtilities.Debugger.Debug("OnOperationResponse  " + ((OperationCode)operationResponse.OperationCode).ToString() + "" + "");
            UnityUtilities.Debugger.Debug("DebugMessage  " + operationResponse.DebugMessage + "" + "");
        }

        // Only Login is handled here. Subclass overrides call this first and then handle their own
        // operation codes.
        switch ((OperationCode)operationResponse.OperationCode)
        {
            case OperationCode.Login:
                {
                    OnLogin(operationResponse);
                }
                break;
            default:
                break;
        }
    }

    public virtual void DebugReturn(DebugLevel level, string message)
    {

    }

    #endregion Peer Response

    #region Update

    /// <summary>
    /// 刷新
    /// </summary>
    public virtual void Update()
    {
        // Service sends queued operations and dispatches incoming callbacks. Nothing is sent or
        // received until PhotonPeerBaseIntial has run and this ticks each frame.
        if (IsIntial)
        {
            _peer.Service();
        }
    }

    #endregion Update
}
