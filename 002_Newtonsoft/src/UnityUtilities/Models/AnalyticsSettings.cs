/*
 * Analytics settings: a performance-reporting switch and a UPID string.
 */
namespace UnityUtilities.Models
{
    /// <summary>
    /// 数据统计配置
    /// </summary>
    public class AnalyticsSettings
    {
        public bool PerformanceReportingEnabled { get; set; }

        public string UPID { get; set; }
    }
}
