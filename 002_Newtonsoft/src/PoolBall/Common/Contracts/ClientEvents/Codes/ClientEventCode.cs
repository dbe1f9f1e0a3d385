/*
 * Byte-sized client event codes, numbered 1 to 15 with no gaps, covering matchmaking, game start,
 * gaming, rematch, leaving, waiting timeouts, game end, a kick when the same account logs in
 * elsewhere, and server maintenance.
 */
namespace PoolBall.Common.Contracts.ClientEvents.Codes
{
    public enum ClientEventCode : byte
    {
        /// <summary>
        /// Type = <see cref="FoundMatchedPlayerParameterCode"/>
        /// </summary>
        FoundMatchedPlayer = 1,

        OtherSideStoppedMatchmaking = 2,

        MatchmakingServerTimeout = 3,

        WaitingForBothSideReadyTimeout = 4,

        MasterServerGameOk = 5,

        GameServerGameOk = 6,

        Gaming = 7,

        BothSideAgreeRematch = 8,

        OneSideRematch = 9,

        OneSideLeaveGame = 10,

        WaitingForOtherSideTimeout = 11,

        GameEnd = 12,

        WaitingForOtherSideJoinTimeout = 13,

        KickedBySameAccount = 14,

        ServerUnderMaintain = 15,
    }
}
