/*
 * Shows an Android toast through a plugin Java object. The first Show fetches the current Unity
 * activity, obtains the object from the plugin's static "instance" method and gives it the
 * activity as context. Every show is then posted to the activity's UI thread.
 */
using UnityEngine;

namespace UnityUtilities.Android
{
    /// <summary>
    /// Android原生toast
    /// </summary>
    public class AndroidNativeToast
    {
        /// <summary>
        /// Created lazily on the first Show and reused afterwards; it stays null while creation
        /// keeps failing.
        /// </summary>
        private static AndroidJavaObject _androidNativeToast;

        private static AndroidJavaObject _activityContext;

        /// <summary>
        /// 显示信息
        /// </summary>
        /// <param name="message">信息</param>
        public static void Show(string message)
        {
            if (_androidNativeToast == null)
            {
                using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    _activityContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                }

                if (_activityContext == null)
                {
                    Debugger.Error("Current activity not found.");
                    return;
                }

                try
                {
                    // Only the class wrapper is disposed here; the returned Java object is kept in
                    // the static field.
                    using (var nativeToastClass = new AndroidJavaClass("com.unityutilites.AndroidNativeToast"))
                    {
                        _androidNativeToast = nativeToastClass.CallStatic<AndroidJavaObject>("instance");
                        _androidNativeToast.Call("setContext", _activityContext);
                    }
                }
                catch (UnityException ex)
                {
                    Debugger.Error(ex.Message);
                }
            }

            // A failed creation leaves the field null, so this call shows nothing and the next
            // call tries again.
            if (_androidNativeToast != null)
            {
                // Android lets toasts be shown only from the UI thread, so the show call is
                // wrapped in a runnable. The lambda captures this call's message.
                _activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    _androidNativeToast.Call("show", message);
                }));
            }
        }
    }
}
