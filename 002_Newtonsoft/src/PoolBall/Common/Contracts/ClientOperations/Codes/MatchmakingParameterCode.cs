namespace PoolBall.Common.Contracts.ClientOperations.Codes
{
    /// <summary>
    /// These are the same player fields as FoundMatchedPlayerParameterCode, but numbered 255 to 252
    /// instead of 251 to 248.
    /// </summary>
    public enum MatchmakingParameterCode : byte
    {
        /// <summary>
        /// Byte[] = 255
        /// </summary>
        Avatar      = 255,

        /// <summary>
        /// String = 254
        /// </summary>
        NickName    = 254,

        /// <summary>
        /// Byte[] = 253
        /// </summary>
        Cue         = 253,
        
        /// <summary>
        /// Type = <see cref="System.Int32"/>
        /// </summary>
        AvatarIndex = 252,
    }
}
