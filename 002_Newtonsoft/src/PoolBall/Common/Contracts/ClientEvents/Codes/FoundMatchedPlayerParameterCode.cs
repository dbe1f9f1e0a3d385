namespace PoolBall.Common.Contracts.ClientEvents.Codes
{
    /// <summary>
    /// Keys run without gaps from 255 down to 248, and are scoped per event. IsFirstHitUser is 253
    /// here but 255 in BothSideAgreeRematchParameterCode.
    /// </summary>
    public enum FoundMatchedPlayerParameterCode : byte
    {
        /// <summary>
        /// Server Address = 255
        /// </summary>
        GameServerAddress = 255,

        /// <summary>
        /// UniqueId = 254
        /// </summary>
        GameId = 254,

        /// <summary>
        /// IsFirstHitUser = 253
        /// </summary>
        IsFirstHitUser = 253,

        /// <summary>
        /// Type = <see cref="System.Byte[][]"/>
        /// </summary>
        OtherPeerPlayerInfo = 252,

        /// <summary>
        /// Byte[] = 251
        /// </summary>
        Avatar = 251,

        /// <summary>
        /// String = 250
        /// </summary>
        NickName = 250,

        /// <summary>
        /// Byte[] = 249
        /// </summary>
        Cue = 249,

        /// <summary>
        /// Type = <see cref="System.Int32"/>
        /// </summary>
        AvatarIndex = 248,
    }
}
