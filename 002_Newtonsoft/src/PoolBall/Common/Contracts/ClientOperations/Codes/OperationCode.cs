using System;

namespace PoolBall.Common.Contracts.ClientOperations.Codes
{
    /// <summary>
    /// Only Ping has an explicit value. The rest count up from it, so Login is 1 and
    /// MasterServerGameReady is 24.
    /// </summary>
    public enum OperationCode : byte
    {
        Ping = 0,

        // System
        Login,

        MigratePlayer,

        UpdateNickname,

        UpdateAvatar,

        GetDailyReward,

        GetBonus,

        ListLobbyStats,

        JoinLobby,

        LeaveLobby,

        JoinGame,

        Gaming,

        /// <summary>
        /// Kept so that it holds code 12. Removing it would renumber Rematch and every code after
        /// it.
        /// </summary>
        [Obsolete]
        EndGame,

        Rematch,

        LeaveGame,

        Quit,

        MiniGame,

        GetAchievement,

        Shopping,

        Buy,

        GetPlayerInfo,

        /// <summary>
        /// From client: External -> Internal
        /// From server: Internal -> External
        /// </summary>
        ReloadServerConfig,

        /// <summary>
        /// Server : External -> Internal
        /// Message : IP|User_id
        /// </summary>
        StartMatchPlayer,

        /// <summary>
        /// From client : External -> Internal
        /// From server : Internal -> External
        /// Data : None
        /// </summary>
        StopMatchPlayer,

        /// <summary>
        /// Data : IP
        /// </summary>
        MasterServerGameReady,
    }
}
