/*
 * Drives an app-icon badge through a Java class in the Android plugin by JNI. Either StartService
 * overload fetches the current Unity activity and calls the static startService once, with an
 * interval or an "hh:mm:ss" time. The class handle is kept in a static field. ShowNumber and
 * RemoveNumber do nothing until that handle exists, and each StartService call after it is set
 * does nothing.
 */
using System;
using UnityEngine;

namespace UnityUtilities.Android
{
    /// <summary>
    /// Android角标助手
    /// </summary>
    public class AndroidBadge
    {
        /// <summary>
        /// Shared by all callers. Once non-null, every later StartService call is skipped,
        /// whichever overload it uses.
        /// </summary>
        private static AndroidJavaObject _androidBadgeMainClass;

        /// <summary>
        /// The activity is kept after the UnityPlayer class wrapper is disposed, because
        /// startService needs it as its context.
        /// </summary>
        private static AndroidJavaObject _activityContext;

        /// <summary>
        /// 开启角标服务
        /// </summary>
        /// <param name="interval">间隔时间/ms</param>
        public static void StartService(int interval)
        {
            if (_androidBadgeMainClass == null)
            {
                // using disposes only the JNI class wrapper; the activity object fetched from it
                // stays referenced.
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
                    // The handle is assigned before startService is called, so a throw from that
                    // call still leaves it set.
                    _androidBadgeMainClass = new AndroidJavaClass("com.unityutilites.badge.Main");
                    // The interval is passed in milliseconds, per the parameter's documentation.
                    _androidBadgeMainClass.CallStatic("startService", _activityContext, interval);
                }
                catch (Exception ex)
                {
                    Debugger.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// 开启角标服务
        /// </summary>
        /// <param name="hour">设置小时</param>
        /// <param name="minute">设置分钟</param>
        /// <param name="second">设置秒</param>
        public static void StartService(int hour, int minute, int second)
        {
            // Only upper bounds are checked here; values are then sent as text.
            if (hour > 23)
            {
                throw new ArgumentOutOfRangeException("hour");
            }

            if (minute > 59)
            {
                throw new ArgumentOutOfRangeException("minute");
            }

            if (second > 59)
            {
                throw new ArgumentOutOfRangeException("second");
            }

            if (_androidBadgeMainClass == null)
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
                    _androidBadgeMainClass = new AndroidJavaClass("com.unityutilites.badge.Main");
                    // Each part is padded to two digits, so 9, 5, 0 becomes "09:05:00".
                    _androidBadgeMainClass.CallStatic("startService", _activityContext, string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second));
                }
                catch (Exception ex)
                {
                    Debugger.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// 显示角标数值
        /// </summary>
        /// <param name="number">角标数值</param>
        public static void ShowNumber(int number)
        {
            if (_androidBadgeMainClass == null)
            {
                return;
            }

            // The call goes to the same static Java class that StartService reached.
            _androidBadgeMainClass.CallStatic("showNumber", number);
        }

        /// <summary>
        /// 移除角标
        /// </summary>
        public static void RemoveNumber()
        {
            if (_androidBadgeMainClass == null)
            {
                return;
            }

            _androidBadgeMainClass.CallStatic("removeNumber");
        }
    }
}
