/*
 * Byte key 255 names the first-hitter flag in the rematch-agreed event parameters.
 */
namespace PoolBall.Common.Contracts.ClientEvents.Codes
{
    public enum BothSideAgreeRematchParameterCode : byte
    {
        /// <summary>
        /// IsFirstHitUser = 255
        /// </summary>
        IsFirstHitUser = 255,
    }
}
