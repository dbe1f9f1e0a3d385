/*
 * Ad settings keyed by AdProviderName; the indexer reads Providers directly, so asking for a name
 * missing from the dictionary throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace UnityUtilities.Models
{
    /// <summary>
    /// 广告配置
    /// </summary>
    public class AdSettings
    {
        public bool AutoRefreshBanner { get; set; }

        public float AutoRefreshBannerInterval { get; set; }

        public string HomeAdUrl { get; set; }

        public Dictionary<AdProviderName, AdProvider> Providers { get; set; }

        public AdProvider this[AdProviderName name]
        {
            get { return Providers[name]; }
        }
    }
}
