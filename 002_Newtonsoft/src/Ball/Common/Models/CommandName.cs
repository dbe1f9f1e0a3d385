/*
 * Holds string constants naming game commands, each value spelled the same as its constant, so
 * senders and receivers share one fixed spelling for events from game start through strikes,
 * pocketing and match end.
 */
namespace Ball.Common.Models
{
    public class CommandName
    {
        public const string GameStart = "GameStart";
        public const string NoChangePlayer = "NoChangePlayer";
        public const string ChangePlayer = "ChangePlayer";
        public const string ChangeCue = "ChangeCue";
        public const string MoveWhite = "MoveWhite";
        public const string CueAim = "CueAim";
        public const string Strike = "Strike";
        public const string EndStrike = "EndStrike";
        public const string BallsMove = "BallsMove";
        public const string BallPocket = "BallPocket";
        public const string Breaking = "Breaking";
        public const string EndMatch = "EndMatch";
    }
}
