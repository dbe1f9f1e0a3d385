/*
 * Ad unit ids of one provider; SupportAdType counts a type as supported only when its unit id is
 * non-empty, and unknown types never are, so a null or empty VideoUnitId makes Video unsupported.
 */
namespace UnityUtilities.Models
{
    /// <summary>
    /// 广告提供商：有对应广告位 Id 的广告类型才可用
    /// </summary>
    public class AdProvider
    {
        public AdProviderName Name { get; set; }

        public string BannerUnitId { get; set; }

        public string FullscreenUnitId { get; set; }

        public string VideoUnitId { get; set; }

        public bool SupportAdType(AdType type)
        {
            switch (type)
            {
                case AdType.Banner:
                    return !string.IsNullOrEmpty(BannerUnitId);
                case AdType.Fullscreen:
                    return !string.IsNullOrEmpty(FullscreenUnitId);
                case AdType.Video:
                    return !string.IsNullOrEmpty(VideoUnitId);
                default:
                    return false;
            }
        }
    }
}
