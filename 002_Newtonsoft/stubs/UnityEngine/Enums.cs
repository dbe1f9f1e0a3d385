// Stand-in for UnityEngine's plain enums and input/animation state structs.
namespace UnityEngine
{
    /// <summary>
    /// Values are explicit, so numeric casts and stored ints keep meaning; don't renumber.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        /// <summary>
        /// Values are explicit and not contiguous; casting 2 gives an unnamed phase.
        /// </summary>
        Ended = 3
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum TextAnchor
    {
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5
    }

    public enum SystemLanguage
    {
        /// <summary>
        /// No explicit values: each member's number is its position, so inserting or reordering
        /// shifts every later member.
        /// </summary>
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public struct AnimatorStateInfo
    {
        private readonly string name;

        /// <summary>
        /// A default instance has a null name, so IsName(null) is true on it and every other name
        /// is false.
        /// </summary>
        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            this.name = name;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string name) => name == this.name;
    }
}
