namespace PoolBall.Common.Contracts.ClientOperations.Codes
{
    /// <summary>
    /// The byte layout of CommandData depends on CommandName, so the two keys are read together.
    /// </summary>
    public enum GamingParameterCode : byte
    {
        /// <summary>
        /// <see cref="GameCommandName"/>    : Gaming command name: like turn, close, follow, away, bye ...etc.
        /// </summary>
        CommandName = 255,

        /// <summary>
        /// Any bytes array depend on the command type.
        /// </summary>
        CommandData = 254,

        /// <summary>
        /// Type = <see cref="PoolRunner.Bussiness.Pool"/>
        /// </summary>
        PoolData = 253,

        /// <summary>
        /// Type = <see cref="PoolRunner.Bussiness.Ball[]"/>
        /// </summary>
        BallData = 252,
    }
}
