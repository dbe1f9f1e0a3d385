namespace PoolBall.Common.Contracts.ClientOperations.Codes
{
    /// <summary>
    /// Four string keys take 255 down to 252, then PlayerInfo at 251 carries a byte array.
    /// </summary>
    public enum LoginParameterCode : byte
    {
        /// <summary>
        /// Type = String
        /// </summary>
        UserId = 255,

        /// <summary>
        /// Type = String
        /// </summary>
        IpAddress = 254,
        
        /// <summary>
        /// Type = String
        /// </summary>
        Country = 253,

        /// <summary>
        /// Type = string
        /// </summary>
        Version = 252,
        
        /// <summary>
        /// byte[]
        /// </summary>
        PlayerInfo = 251,
    }
}
