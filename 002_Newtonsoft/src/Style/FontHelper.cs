using UnityEngine;

namespace Style
{
    /// <summary>
    /// Marks a Text that takes the game's font style.
    /// </summary>
    public class FontHelper : MonoBehaviour
    {
    }
}
