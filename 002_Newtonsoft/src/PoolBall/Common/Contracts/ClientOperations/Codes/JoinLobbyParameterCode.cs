namespace PoolBall.Common.Contracts.ClientOperations.Codes
{
    /// <summary>
    /// LobbyName shares key 255 with LobbyName in ListLobbyStatsParameterCode.
    /// </summary>
    public enum JoinLobbyParameterCode : byte
    {
        /// <summary>
        /// Type = <see cref="Lobby"/>
        /// </summary>
        LobbyName = 255,

        /// <summary>
        /// Type = <see cref="System.UInt64"/>
        /// </summary>
        MatchmakingTimestamp = 254,
    }
}
