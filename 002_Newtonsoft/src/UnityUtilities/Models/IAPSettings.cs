/*
 * In-app purchase settings; IAPManager.Initialize defines one store product per entry of Products.
 */
namespace UnityUtilities.Models
{
    /// <summary>
    /// 内购配置
    /// </summary>
    public class IAPSettings
    {
        public bool SandboxEnabled { get; set; }

        public string GooglePublicKey { get; set; }

        public MarketProduct[] Products { get; set; }
    }
}
