using System.Linq;
using Ball.Common.Models;
using GameStates;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Main scene's table: holds its objects, runs the current game state and applies the rules of
/// Global.Mode at each pocket and at the end of each turn.
/// </summary>
public class PoolGameController : MonoBehaviour
{
    public static PoolGameController GameInstance;

    public GameObject ReplaceCue;
    public GameObject SettingPrefabs;

    public const float Diameter = 0.7f;

    public GameObject cueBall;
    public GameObject cueBall2;
    public GameObject cue;
    public GameObject mainCamera;
    public GameObject topCamera;
    public GameObject redBalls;
    public GameObject pocket;
    public GameObject Shadow;
    public GameObject FreeBallFrame;
    public GameObject controlBar;
    public GameObject Rate;
    public forceBarScript forceBar;
    public PortraitAloneScript portraitAlone;
    public LineRenderer Line, Line2, Line3, insideLine, insideLine2, insideLine3;
    public Sprite[] BallSprite;
    /// <summary>One hint per Teach step, indexed by the step.</summary>
    public GameObject[] TeachAnim;
    /// <summary>Pocket triggers the AI player aims at.</summary>
    public GameObject[] AITriggerTarget;

    /// <summary>Outside the two-player modes both are the same player.</summary>
    public BasePlayer CurrentPlayer;
    public BasePlayer OtherPlayer;

    public IGameObjectState currentState;
    public Vector3 strikeDirection;
    public Vector3 hitPoint;
    public Vector3 ExpectedV2;
    public Transform HitBall;
    public bool collideBall;
    public bool cross;
    public bool currentPlayerContinuesToPlay;
    public int view;
    public int Target_9Ball;
    public bool IsVSEndMatch;

    public Teach TeachState { get; private set; }

    private Vector3 cueBallStart;
    private bool eightPocketed;
    private string backKey;

    void Awake()
    {
        GameInstance = this;
    }

    void Start()
    {
        cueBallStart = cueBall.transform.position;
        // Outside the tutorial the cue, guide lines and bar appear with the first aim (InitCue).
        Global.Init = Global.Mode == GameMode.teach;
        if (Global.Mode != GameMode.two_person_practice && Global.Mode != GameMode.VS)
        {
            OtherPlayer = CurrentPlayer;
        }
        else
        {
            // Each portrait shows its player's name; in VS the other's is the opponent, with the opponent's picture.
            if (Global.Mode == GameMode.VS)
            {
                CurrentPlayer.PlayerName = GameDataManager.GameData.Name;
                OtherPlayer.PlayerName = Global.otherName;
                OtherPlayer.ScorePanel.GetComponent<Portrait8ballScript>().Icon_Ima.sprite = Global.otherPortrait;
            }
            foreach (BasePlayer player in new[] { CurrentPlayer, OtherPlayer })
            {
                player.ScorePanel.GetComponent<Portrait8ballScript>().PlayName_Tex.text = player.PlayerName;
            }
        }
        InitBar();
        InitCue(Global.Init);
        if (Global.Mode == GameMode.teach)
        {
            foreach (Transform ball in redBalls.transform)
            {
                Destroy(ball.gameObject);
            }
            GameObject red = (GameObject)Instantiate(Resources.Load("Prefabs/Red"));
            red.name = "Red";
            red.transform.SetParent(redBalls.transform, false);
            red.transform.position = new Vector3(0f, 0.42f, 6f);
            SetTeachState(Teach.Start);
        }
        else if (Global.Mode == GameMode.level || Global.Mode == GameMode.level_9Ball)
        {
            // The table waits for the level's layout (LevelLoaded).
            Time.timeScale = 1f;
            Global.LevelWin = Global.LevelFail = false;
            currentState = new GamePauseState(this);
            LoadLevel.Instance.ImportXML(Global.LevelPackage, Global.Level, LevelLoaded);
            return;
        }
        else if (Global.Mode == GameMode.VS)
        {
            // Play starts when both sides are in the game (VSStart); a rematch starts at once.
            currentState = new WaitingState(this);
            backKey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed, false);
            if (PhotonPeerGameBehaviour.IsReMatch)
            {
                PhotonPeerGameBehaviour.IsReMatch = false;
                VSStart(PhotonPeerBaseBehaviour.IsFirstHitUser);
            }
            else
            {
                TipController.Type = "WaitingForOtherSideJoin";
                SceneManager.LoadScene("Tip", LoadSceneMode.Additive);
            }
            return;
        }
        else
        {
            // The break is played from behind the head string.
            CurrentPlayer.resetCueBall = BasePlayer.FreeHitting.limit;
        }
        currentState = new WaitingForStrikeState(this);
    }

    /// <summary>During a VS match the back key asks whether to quit it.</summary>
    bool BackKeyPressed(string key)
    {
        TipController.Type = "VSQuit";
        SceneManager.LoadScene("Tip", LoadSceneMode.Additive);
        return false;
    }

    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(backKey);
    }

    void Update()
    {
        if (Global.Pause)
        {
            return;
        }
        currentState.Update();
        // The tutorial's intro steps move on with a tap.
        if (Global.Mode == GameMode.teach && (TeachState == Teach.Start || TeachState == Teach.Start2) && Input.GetMouseButtonUp(0))
        {
            SetTeachState(TeachState + 1);
        }
    }

    void FixedUpdate()
    {
        if (!Global.Pause)
        {
            currentState.FixedUpdate();
        }
    }

    public void Aim(Vector3 direction, float force)
    {
        strikeDirection = direction;
        if (Global.Mode == GameMode.teach && (TeachState == Teach.WaitAim || TeachState == Teach.WaitTrim))
        {
            SetTeachState(TeachState + 1);
        }
    }

    /// <summary>
    /// Finds the first ball the cue ball meets along strikeDirection (or the cushion) and draws the
    /// guide: the ghost ball there, the cue ball's path to it and both balls' paths after.
    /// </summary>
    public void Cross()
    {
        Vector3 from = cueBall.transform.position;
        float distance = Mathf.Min(ToCushion(from.x, strikeDirection.x, 5.8f), ToCushion(from.z, strikeDirection.z, 12.1f));
        HitBall = null;
        foreach (SphereCollider ball in redBalls.GetComponentsInChildren<SphereCollider>())
        {
            Vector3 offset = ball.transform.position - from;
            offset.y = 0f;
            float along = Vector3.Dot(offset, strikeDirection);
            float side = offset.sqrMagnitude - along * along;
            if (ball.enabled && along > 0f && side < Diameter * Diameter && along - Mathf.Sqrt(Diameter * Diameter - side) < distance)
            {
                distance = along - Mathf.Sqrt(Diameter * Diameter - side);
                HitBall = ball.transform;
            }
        }
        hitPoint = from + strikeDirection * distance;
        collideBall = HitBall != null;
        Vector3 normal = collideBall ? HitBall.position - hitPoint : Vector3.zero;
        normal.y = 0f;
        normal = normal.normalized;
        // An object ball leaves along the line of centres and the cue ball slides off square to it;
        // a StaticBall (like a cushion) bounces the cue ball back.
        ExpectedV2 = collideBall && HitBall.tag != "StaticBall" ? (strikeDirection - normal * Vector3.Dot(strikeDirection, normal)).normalized
            : strikeDirection - normal * (2f * Vector3.Dot(strikeDirection, normal));
        cueBall2.transform.position = hitPoint;
        cueBall2.SetActive(true);
        Draw(Line, insideLine, from, hitPoint);
        if (collideBall)
        {
            Draw(Line2, insideLine2, HitBall.position, HitBall.position + normal * 3f);
            Draw(Line3, insideLine3, hitPoint, hitPoint + ExpectedV2 * 3f);
        }
        Line2.enabled = Line3.enabled = insideLine2.enabled = insideLine3.enabled = collideBall;
    }

    static float ToCushion(float position, float direction, float limit)
    {
        return direction == 0f ? float.MaxValue : ((direction > 0f ? limit : -limit) - position) / direction;
    }

    static void Draw(LineRenderer line, LineRenderer inside, Vector3 from, Vector3 to)
    {
        foreach (LineRenderer l in new[] { line, inside })
        {
            l.positionCount = 2;
            l.SetPosition(0, from);
            l.SetPosition(1, to);
        }
    }

    /// <summary>Shows or hides the cue, the guide and the control bar.</summary>
    public void InitCue(bool show)
    {
        cue.GetComponent<Renderer>().enabled = show;
        cueBall2.SetActive(show);
        Line.enabled = show;
        insideLine.enabled = show;
        ControlBarVisable(show);
    }

    public void ControlBarVisable(bool visible = true)
    {
        controlBar.SetActive(visible);
    }

    /// <summary>Puts the power bar on the side the settings name.</summary>
    public void InitBar()
    {
        Vector3 position = forceBar.transform.localPosition;
        position.x = Mathf.Abs(position.x) * (GameDataManager.GameData.PowerBarLeft ? -1f : 1f);
        forceBar.transform.localPosition = position;
        forceBar.Reset();
    }

    /// <summary>The table's cue plays with the equipped cue's force and aim, or cue 0's once it is worn out.</summary>
    public void EquipCue()
    {
        CueData cueData = GameDataManager.GameData.Cue[GameDataManager.GameData.currentCue];
        CueItem item = XmlConfigManager.Init._CueSetting.cueItem[cueData.Durability <= 0 ? 0 : GameDataManager.GameData.currentCue];
        Global.Force = item.force * 10;
        Global.Aim = item.aim;
    }

    /// <summary>
    /// changed: the cue's stats changed (it just broke, or another was taken), so they apply at once;
    /// save: its wear is written to the save.
    /// </summary>
    public void RefreshCueState(bool changed = false, bool save = false)
    {
        if (changed)
        {
            EquipCue();
        }
        if (save)
        {
            GameDataManager.Init.SaveData();
        }
    }

    public void HideTargetBall()
    {
        foreach (SnookerBallController ball in redBalls.GetComponentsInChildren<SnookerBallController>())
        {
            ball.ShowTarget(false);
        }
    }

    public void ShowTargetBall(SnookerBallController.BallType ballType)
    {
        foreach (SnookerBallController ball in redBalls.GetComponentsInChildren<SnookerBallController>())
        {
            if (ball.ballType == ballType)
            {
                ball.ShowTarget(true);
            }
        }
    }

    public void ShowTargetBall(int ballNumber)
    {
        foreach (SnookerBallController ball in redBalls.GetComponentsInChildren<SnookerBallController>())
        {
            if (ball.name == "Ball" + ballNumber)
            {
                ball.ShowTarget(true);
            }
        }
    }

    public void SetTeachState(Teach state)
    {
        TeachState = state;
        for (int i = 0; i < TeachAnim.Length; i++)
        {
            TeachAnim[i].SetActive(i == (int)state);
        }
    }

    public void HideTeachAnim()
    {
        foreach (GameObject anim in TeachAnim)
        {
            anim.SetActive(false);
        }
    }

    /// <summary>
    /// Ends a turn (the balls have stopped, or the shot timed out): counts the combo, ends the game
    /// when the mode's goal is met, and passes the turn after a foul or a shot that pocketed nothing
    /// of the player's own.
    /// </summary>
    public void NextPlayer()
    {
        BasePlayer player = CurrentPlayer;
        if (currentPlayerContinuesToPlay && !player.Foul && !player.CombeFail)
        {
            player.ValidShot++;
            player.Combe++;
            player.CombeMax = Mathf.Max(player.CombeMax, player.Combe);
        }
        else
        {
            player.Combe = 0;
        }
        switch (Global.Mode)
        {
            case GameMode.teach:
                if (TeachState == Teach.End)
                {
                    GameDataManager.GameData.Teach = true;
                    GameDataManager.Init.SaveData();
                    SceneManager.LoadScene("Menu");
                }
                else
                {
                    SetTeachState(Teach.Start2);
                }
                return;
            case GameMode.one_person_practice:
                if (redBalls.transform.childCount == 0)
                {
                    currentState = new GamePauseState(this);
                    GameOverAloneScript.Instance.GameOver(portraitAlone.time, player.CombeMax, (float)player.ValidShot / player.Shot);
                    GameDataManager.Init.SaveData();
                    return;
                }
                break;
            case GameMode.level:
            case GameMode.level_9Ball:
                if (EndLevelTurn(player))
                {
                    return;
                }
                break;
            case GameMode.two_person_practice:
            case GameMode.VS:
                // Pocketing the 8 wins only for a player on the black who did not foul.
                if (eightPocketed)
                {
                    player.FoulFailed = player.TargetBall != BasePlayer.Target.Black || player.Foul;
                    EndMatch();
                    VSEndMatch(player.FoulFailed ? "FoulFailed" : null);
                    return;
                }
                break;
        }
        bool change = player.Foul || !currentPlayerContinuesToPlay;
        if (change)
        {
            CurrentPlayer = OtherPlayer;
            OtherPlayer = player;
        }
        player.Foul = false;
        if (Global.Mode == GameMode.VS)
        {
            VSSend(CommandName.BallsMove, null, null, BallsData());
            VSSend(change ? CommandName.ChangePlayer : CommandName.NoChangePlayer, CurrentPlayer.resetCueBall.ToString());
            VSTurn();
        }
    }

    /// <summary>
    /// The shot touched no ball: a foul, taken as the mode takes a wrong first ball (CueBallScript.ErrorShot):
    /// in the two-player modes the other player has the cue ball in hand; a level counts its wrong ball's
    /// penalty (an 8-ball level its obstacle ball's 2).
    /// </summary>
    public void NoBallTouched()
    {
        if (Global.Mode == GameMode.two_person_practice || Global.Mode == GameMode.VS)
        {
            OtherPlayer.resetCueBall = BasePlayer.FreeHitting.generalNoReset;
            CurrentPlayer.Foul = true;
        }
        else if (Global.Mode == GameMode.level || Global.Mode == GameMode.level_9Ball)
        {
            LoadLevel level = LoadLevel.Instance;
            int penalty = Global.Mode == GameMode.level ? 2 : level.timeEnabled ? level.foulTime3 : level.foulStrokes3;
            if (penalty != 0)
            {
                Global.LevelFail |= CurrentPlayer.ScorePanel.GetComponent<PortraitLevelScript>().Penalties(penalty);
                CurrentPlayer.CombeFail = true;
                MessageHelper.Instance.ShowMessage("Message", "noball", string.Empty, MessageHelper.MessageAnchor.Center);
            }
        }
    }

    /// <summary>The cue ball went into a pocket: it goes back to its spot and the next player has it in hand.</summary>
    public void ResetTheCueBall()
    {
        cueBall.GetComponent<CueBallScript>().collisionAdjusting = false;
        cueBall.transform.position = cueBallStart;
        cueBall.GetComponent<Rigidbody>().Sleep();
        CurrentPlayer.Foul = true;
        OtherPlayer.resetCueBall = BasePlayer.FreeHitting.general;
    }

    /// <summary>
    /// In 8-ball the first ball pocketed from the open table gives the player its group (1-7 solids,
    /// 9-15 stripes); each ball is collected by its group's owner, and clearing a group leaves the black.
    /// </summary>
    public void BallPocketed(int ballNumber)
    {
        if (Global.Mode == GameMode.one_person_practice)
        {
            CurrentPlayer.Collect(ballNumber);
            currentPlayerContinuesToPlay = true;
            return;
        }
        if (ballNumber == 8)
        {
            eightPocketed = true;
            return;
        }
        BasePlayer.Target group = ballNumber < 8 ? BasePlayer.Target.SOLID : BasePlayer.Target.STRIPE;
        if (CurrentPlayer.TargetBall == BasePlayer.Target.Choosing)
        {
            CurrentPlayer.TargetBall = group;
            OtherPlayer.TargetBall = ballNumber < 8 ? BasePlayer.Target.STRIPE : BasePlayer.Target.SOLID;
        }
        BasePlayer owner = CurrentPlayer.TargetBall == group ? CurrentPlayer : OtherPlayer;
        owner.Collect(ballNumber);
        if (owner.Points == 7)
        {
            owner.TargetBall = BasePlayer.Target.Black;
        }
        currentPlayerContinuesToPlay |= owner == CurrentPlayer;
    }

    public void BallPocketedTeach()
    {
        SetTeachState(Teach.End);
    }

    /// <summary>Ends the match: the current player wins unless it lost by a foul or by leaving.</summary>
    public void EndMatch()
    {
        BasePlayer winner = CurrentPlayer.FoulFailed || CurrentPlayer.FoulFailedLeave ? OtherPlayer : CurrentPlayer;
        currentState = new GamePauseState(this);
        GameOverScript.Instance.GameOver(winner.name);
    }

    /// <summary>
    /// The table's buttons: the cue list (a cue is bought, taken or repaired), the spin picker and the settings, which offer
    /// no tutorial during a match; play waits meanwhile.
    /// </summary>
    public void OnClick(string btnName)
    {
        switch (btnName)
        {
            case "btn_cue":
                Global.Pause = true;
                Instantiate(ReplaceCue).GetComponent<ReplaceCueScript>().Open();
                break;
            case "btn_side":
                Global.Pause = true;
                controlBar.transform.Find("side").gameObject.SetActive(true);
                break;
            case "btn_setting":
                Instantiate(SettingPrefabs).GetComponent<SettingScript>().TutorialEnable = false;
                break;
        }
    }

    public void PopupRate()
    {
        if (!GameDataManager.GameData.Rated && TimeManager.Init.Now() > GameDataManager.GameData.RateTime)
        {
            Instantiate(Rate);
        }
    }

    /// <summary>The level is laid out: the cue ball's spot is the level's, and the counter starts at its stroke or time limit.</summary>
    void LevelLoaded()
    {
        LoadLevel level = LoadLevel.Instance;
        cueBallStart = cueBall.transform.position;
        CurrentPlayer.ScorePanel.GetComponent<PortraitLevelScript>().Restart(level.timeEnabled, level.timeEnabled ? level.myTime0 : level.star0);
        currentState = new WaitingForStrikeState(this);
    }

    public void BallPocketedLevel(string ballName)
    {
        currentPlayerContinuesToPlay = true;
    }

    /// <summary>In 9-ball pocketing the 9 wins the level.</summary>
    public void BallPocketed9Ball(int ballNumber)
    {
        currentPlayerContinuesToPlay = true;
        Global.LevelWin |= ballNumber == 9;
    }

    /// <summary>
    /// Ends a level turn: the stroke (in a time level only a pocketed cue ball's penalty) comes off the counter.
    /// With every ball but the Punish ones pocketed (in 9-ball the 9) the level ends with the stars the used
    /// strokes or seconds earn, each star paying its reward; out of strokes or time it fails. The result is saved.
    /// </summary>
    bool EndLevelTurn(BasePlayer player)
    {
        LoadLevel level = LoadLevel.Instance;
        bool time = level.timeEnabled;
        PortraitLevelScript counter = player.ScorePanel.GetComponent<PortraitLevelScript>();
        bool failed = !time && counter.Penalties(1);
        if (player.Foul)
        {
            failed |= counter.Penalties(time ? level.foulTime1 : level.foulStrokes1);
        }
        Global.LevelFail |= failed;
        int residue = redBalls.GetComponentsInChildren<SnookerBallController>().Count(b => b.ballType != SnookerBallController.BallType.Punish);
        Global.LevelWin |= Global.Mode == GameMode.level && residue == 0;
        if (!Global.LevelWin && !Global.LevelFail)
        {
            return false;
        }
        int value = (int)System.Math.Ceiling(counter.counter), used = (int)counter.upperLimit - value, star = -1, award = 0;
        if (Global.LevelWin)
        {
            int[] limits = time ? new[] { level.myTime1, level.myTime2, level.myTime3 } : new[] { level.star1, level.star2, level.star3 };
            int[] rewards = { level.reward1, level.reward2, level.reward3 };
            for (star = 0; star < 3 && used <= limits[star]; star++)
            {
                award += rewards[star];
            }
        }
        LevelData data = GameDataManager.GameData.LevelDataList.Find(d => d.package == Global.LevelPackage && d.id == Global.Level);
        if (data == null)
        {
            data = new LevelData { package = Global.LevelPackage, id = Global.Level, star = -1 };
            GameDataManager.GameData.LevelDataList.Add(data);
        }
        data.star = Mathf.Max(data.star, star);
        data.tryCount++;
        if (award > 0)
        {
            GameDataManager.Init.GoldIncomeAndExpenses(award, "Challenge,Reward");
        }
        currentState = new GamePauseState(this);
        GameOverLevelScript.Instance.GameOver(star, award, time, value, player.CombeMax, (float)player.ValidShot / Mathf.Max(1, player.Shot), residue, used);
        return true;
    }


    // Online VS: the striker's side plays the shot and sends its aim, pockets, resting balls and the turn;
    // the other side mirrors them with its input off (WaitingState).
    static void VSSend(string command, string data = null, float[] poolData = null, float[][] ballsData = null)
    {
        if (Global.Mode == GameMode.VS)
        {
            PhotonPeerGameBehaviour.Instance.Gaming(command, data, poolData, ballsData);
        }
    }

    /// <summary>Each ball on the table as { number (0 the cue ball), x, y, z }.</summary>
    float[][] BallsData()
    {
        return redBalls.GetComponentsInChildren<SnookerBallController>().Select(b => b.transform).Concat(new[] { cueBall.transform })
            .Select(t => new[] { t == cueBall.transform ? 0f : float.Parse(t.name.Substring(4)), t.position.x, t.position.y, t.position.z }).ToArray();
    }

    /// <summary>The current player plays: here with input, or the other side with this side's input off.</summary>
    void VSTurn()
    {
        if (CurrentPlayer.IsMe)
        {
            currentState = new WaitingForStrikeState(this);
        }
        else
        {
            CurrentPlayer.Stroke();
            currentState = new WaitingState(this);
        }
    }

    /// <summary>Both sides are in the game: each stakes the lobby's required gold, and the first striker sends its rack.</summary>
    public void VSStart(bool isFirstHitUser)
    {
        IsVSEndMatch = GameOverScript.IsOneSideLeaveGame = false;
        GameDataManager.Init.GoldIncomeAndExpenses(-PhotonPeerBaseBehaviour.CurRequiredGold, "VSPlay");
        if (TipController.IsShow && TipController.Type == "WaitingForOtherSideJoin")
        {
            TipController.Instance.WaitingForOtherSideJoinClose();
        }
        if (!isFirstHitUser)
        {
            BasePlayer player = CurrentPlayer;
            CurrentPlayer = OtherPlayer;
            OtherPlayer = player;
        }
        CurrentPlayer.resetCueBall = BasePlayer.FreeHitting.limit;
        if (isFirstHitUser)
        {
            PhotonPeerGameBehaviour.Instance.GameStart(null, BallsData());
        }
        VSTurn();
    }

    public void OnVSStart(float[] poolData, float[][] ballsData)
    {
        OnVSBallsMoves(ballsData, false);
    }

    public void VSCueForce(float force)
    {
        if (CurrentPlayer.IsMe && currentState != null)
        {
            Vector3 direction = cueBall.transform.position - cue.transform.position;
            direction.y = 0f;
            direction = direction.normalized;
            VSSend(CommandName.CueAim, null, new[] { direction.x, direction.y, direction.z, force });
        }
    }

    public void OnVSCueAim(float[] poolData)
    {
        cue.GetComponent<cueScript>().VSAimAt(new Vector3(poolData[0], poolData[1], poolData[2]), poolData[3]);
    }

    public void VSCueTransition()
    {
        Vector3 p = cue.transform.position;
        VSSend(CommandName.Strike, null, new[] { p.x, p.y, p.z });
    }

    public void OnVSCueStrikeTransition(float[] poolData)
    {
        cue.transform.position = new Vector3(poolData[0], poolData[1], poolData[2]);
    }

    public void VSEndStrike()
    {
        VSSend(CommandName.EndStrike);
    }

    public void OnVSEndStrike()
    {
        CurrentPlayer.Shot++;
        CurrentPlayer.EndStroke();
    }

    public void OnVSMoveWhite(float[][] ballsData)
    {
        OnVSBallsMoves(ballsData, false);
    }

    /// <summary>moving: the balls still roll; else they rest there.</summary>
    public void OnVSBallsMoves(float[][] ballsData, bool moving)
    {
        foreach (float[] b in ballsData)
        {
            Transform ball = b[0] == 0f ? cueBall.transform : redBalls.transform.Find("Ball" + b[0]);
            ball.position = new Vector3(b[1], b[2], b[3]);
            if (!moving)
            {
                ball.GetComponent<Rigidbody>().Sleep();
            }
        }
    }

    public void VSBallPocket(string ballName)
    {
        if (CurrentPlayer.IsMe)
        {
            VSSend(CommandName.BallPocket, ballName);
        }
    }

    /// <summary>The other side pocketed a ball: scored here as PocketsController does.</summary>
    public void OnVSBallPocket(string ballName)
    {
        if (ballName == cueBall.name)
        {
            ResetTheCueBall();
            return;
        }
        GameObject ball = redBalls.transform.Find(ballName).gameObject;
        int ballNumber = int.Parse(ballName.Substring(4));
        BallPocketed(ballNumber);
        if (ballNumber == 8)
        {
            ball.SetActive(false);
        }
        else
        {
            PocketsController.Instance.pocket(ball);
        }
    }

    public void OnVSBreaking()
    {
        CurrentPlayer.resetCueBall = BasePlayer.FreeHitting.limit;
    }

    public void OnVSChangeCue(string cueId)
    {
        Global.otherCue = int.Parse(cueId);
    }

    /// <summary>This side's turn passes (a time-out).</summary>
    public void VSChangePlayer()
    {
        NextPlayer();
    }

    public void OnVSNoChangePlayer()
    {
        CurrentPlayer.Foul = false;
        CurrentPlayer.EndStroke();
        VSTurn();
    }

    public void OnVSChangePlayer(string freeHitting)
    {
        BasePlayer player = CurrentPlayer;
        player.Foul = false;
        player.EndStroke();
        CurrentPlayer = OtherPlayer;
        OtherPlayer = player;
        CurrentPlayer.resetCueBall = (BasePlayer.FreeHitting)System.Enum.Parse(typeof(BasePlayer.FreeHitting), freeHitting);
        VSTurn();
    }

    /// <summary>reason: "FoulFailed" or "FoulFailedLeave" when the sender lost, else null.</summary>
    public void VSEndMatch(string reason)
    {
        IsVSEndMatch = true;
        VSSend(CommandName.EndMatch, reason);
    }

    /// <summary>The other side's match ended on its shot.</summary>
    public void OnVSEndMatch(string reason = null)
    {
        CurrentPlayer.FoulFailed = reason == "FoulFailed";
        CurrentPlayer.FoulFailedLeave = reason == "FoulFailedLeave";
        IsVSEndMatch = true;
        EndMatch();
    }

    /// <summary>The other side left: it loses an unfinished match.</summary>
    public void OnVSOneSideLeaveGame()
    {
        GameOverScript.IsOneSideLeaveGame = true;
        if (IsVSEndMatch)
        {
            GameOverScript.Instance.OnOneSideLeave();
            return;
        }
        (CurrentPlayer.IsMe ? OtherPlayer : CurrentPlayer).FoulFailedLeave = true;
        IsVSEndMatch = true;
        EndMatch();
    }

    /// <summary>No other side joined the game in time.</summary>
    public void OnWaitingForOtherSideJoinTimeout()
    {
        TipController.Type = "WaitingForOtherSideJoinTimeout";
        if (TipController.IsShow)
        {
            TipController.Instance.WaitingForOtherSideJoinTimeoutIntial();
        }
        else
        {
            SceneManager.LoadScene("Tip", LoadSceneMode.Additive);
        }
    }

    public void VSReMatch()
    {
        PhotonPeerGameBehaviour.Instance.ReMatch();
    }

    /// <summary>The server took the request; the answer comes as OneSideRematch or BothSideAgreeRematch.</summary>
    public void OnVSReMatch()
    {
    }

    public void OnVSOneSideRematch()
    {
        GameOverScript.Instance.OnOneSideRematch();
    }

    /// <summary>Both sides play again: the table reloads and starts at once on the open game connection.</summary>
    public void OnVSBothSideAgreeRematch()
    {
        PhotonPeerGameBehaviour.IsReMatch = true;
        Time.timeScale = 1f;
        SceneManager.LoadScene("Main");
    }
}
