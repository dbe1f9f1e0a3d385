/*
 * Logging wrappers over UnityEngine.Debug; Debug runs string.Format only when at least one
 * argument is passed.
 */
namespace UnityUtilities
{
    public static class Debugger
    {
        public static void Debug(string msg, params object[] args)
        {
            UnityEngine.Debug.Log(args.Length > 0 ? string.Format(msg, args) : msg);
        }

        public static void Error(string msg)
        {
            UnityEngine.Debug.LogError(msg);
        }
    }
}
