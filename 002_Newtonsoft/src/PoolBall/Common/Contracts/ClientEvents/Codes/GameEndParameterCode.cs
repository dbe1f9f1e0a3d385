namespace PoolBall.Common.Contracts.ClientEvents.Codes
{
    /// <summary>
    /// Keys run from 255 down to 252, with winner and loser values paired for cups, then gold.
    /// </summary>
    public enum GameEndParameterCode : byte
    {
        /// <summary>
        /// Type = <see cref="Int32"/>
        /// </summary>
        WinnerCupGain = 255,

        /// <summary>
        /// Type = <see cref="Int32"/>
        /// </summary>
        LoserCupGain = 254,

        /// <summary>
        /// Type = <see cref="Int32"/>
        /// </summary>
        WinnerGoldGain = 253,

        /// <summary>
        /// Type = <see cref="Int32"/>
        /// </summary>
        LoserGoldGain = 252,
    }
}
