/*
 * One store product; IAPManager defines it from all three properties, and purchases find it by Id.
 */
using UnityEngine.Purchasing;

namespace UnityUtilities.Models
{
    /// <summary>
    /// 商店商品
    /// </summary>
    public class MarketProduct
    {
        public string Id { get; set; }

        public string GooglePlayProductId { get; set; }

        public ProductType Type { get; set; }
    }
}
