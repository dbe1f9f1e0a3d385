namespace PoolBall.Common.Contracts.ClientOperations.Codes
{
    /// <summary>
    /// Keys run from 255 down to 252. PlayerCount, FareGold and RequiredGold are documented as
    /// Int32.
    /// </summary>
    public enum ListLobbyStatsParameterCode : byte
    {
        /// <summary>
        /// Type = <see cref="Lobby"/>
        /// </summary>
        LobbyName = 255,

        /// <summary>
        /// Type = <see cref="Int32"/>
        /// </summary>
        PlayerCount = 254,

        /// <summary>
        /// Type = <see cref="Int32"/>
        /// </summary>
        FareGold = 253,

        /// <summary>
        /// Type = <see cref="Int32"/>
        /// </summary>
        RequiredGold = 252,
    }
}
