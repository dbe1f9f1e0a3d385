namespace PoolBall.Common.Contracts.ClientOperations.Codes
{
    public enum JoinGameParameterCode : byte
    {
        /// <summary>
        /// Type = <see cref="GameId"/>
        /// </summary>
        GameId = 255,

        /// <summary>
        /// Type = <see cref="Lobby"/>
        /// </summary>
        LobbyName = 254,

        /// <summary>
        /// UserId is 253 here, while LoginParameterCode uses 255 for its UserId key.
        /// </summary>
        UserId = 253,
    }
}
