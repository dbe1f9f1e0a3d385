/*
 * Holds one match's record: its id, master and slave players, lobby, winner, first hitter, and
 * start and stop times.
 */
using System;

namespace Ball.Common.Models
{
    public class GameData
    {
        public string GameId { get; set; }

        public string MasterPlayerUserId { get; set; }

        public string SlavePlayerUserId { get; set; }

        public string LobbyName { get; set; }

        public string WinnerUserId { get; set; }

        public string FirstHitPlayerUserId { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; }
    }
}
