/*
 * Wraps Unity Analytics behind one instance created by Initialize, which ignores any later call.
 * CustomEvent hands the event name and data to Analytics.CustomEvent and returns its result.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityUtilities.Models;

namespace UnityUtilities
{
    /// <summary>
    /// 数据统计助手
    /// </summary>
    public class AnalyticsManager
    {
        /// <summary>
        /// Once true, further Initialize calls keep the first instance and its settings.
        /// </summary>
        private static bool _initialized;

        private AnalyticsSettings _settings;

        private AnalyticsManager()
        {
        }

        /// <summary>
        /// 实例
        /// </summary>
        public static AnalyticsManager Instance { get; private set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="settings">数据统计配置</param>
        public static void Initialize(AnalyticsSettings settings)
        {
            if (_initialized)
            {
                return;
            }

            // Instance stays null until this runs, so calls made before Initialize would
            // dereference null.
            Instance = new AnalyticsManager { _settings = settings };

            _initialized = true;

            Debugger.Debug("AnalyticsManager initialized.");
        }

        /// <summary>
        /// 开始会话
        /// </summary>
        public void StartSession()
        {
        }

        /// <summary>
        /// 结束会话
        /// </summary>
        public void EndSession()
        {
        }

        /// <summary>
        /// 事件记录
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventData">事件数据</param>
        /// <returns>统计状态</returns>
        public AnalyticsResult CustomEvent(string eventName, IDictionary<string, object> eventData)
        {
            // Unity's AnalyticsResult is returned as it is, so callers can tell a sent event from
            // a rejected one.
            return Analytics.CustomEvent(eventName, eventData);
        }
    }
}
