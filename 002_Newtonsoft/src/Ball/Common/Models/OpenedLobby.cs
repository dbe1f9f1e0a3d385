/*
 * Names a lobby together with the gold it requires.
 */
namespace Ball.Common.Models
{
    public class OpenedLobby
    {
        public string Name { get; set; }

        public int RequiredGold { get; set; }
    }
}
