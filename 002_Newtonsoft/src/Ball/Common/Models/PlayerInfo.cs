/*
 * Carries one player's profile and standing as settable properties, marked Serializable so runtime
 * serializers can copy it; Cups is the only property that checks its input.
 */
using System;

namespace Ball.Common.Models
{
    [Serializable]
    public class PlayerInfo
    {
        /// <summary>
        /// Backing store for Cups, written only through its setter.
        /// </summary>
        private int _cups;

        public byte[] Avatar { get; set; }

        public string Country { get; set; }

        public string IpAddress { get; set; }

        public long JoinedTime { get; set; }

        public long LastLoginTime { get; set; }

        public long LastLogoutTime { get; set; }

        public int LoseCount { get; set; }

        public string NickName { get; set; }

        public int Gold { get; set; }

        public int Diamond { get; set; }

        public string UserId { get; set; }

        public string Version { get; set; }

        public int WinCount { get; set; }

        public bool IsNewUser { get; set; }

        public bool Migrated { get; set; }

        public int Cups
        {
            get
            {
                return _cups;
            }
            set
            {
                // Negative values are stored as zero, so setting -5 leaves Cups at 0; zero and
                // above are kept as given.
                if (value < 0)
                {
                    value = 0;
                }
                _cups = value;
            }
        }

        public byte LastDisconnectReason { get; set; }
    }
}
