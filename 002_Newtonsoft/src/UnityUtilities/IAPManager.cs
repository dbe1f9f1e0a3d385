/*
 * Holds one in-app purchase helper. Initialize creates Instance once and, on the Initializer
 * object, runs a coroutine that waits a frame, builds the product list from the settings and
 * raises OnInitialized. Purchase finds a product by id in that list and passes success to
 * OnProcessPurchase and failure to OnPurchaseFailed. Initializer must already be awake, because
 * the coroutine runs on Initializer.Instance.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine.Purchasing;
using UnityUtilities.Models;

namespace UnityUtilities
{
    /// <summary>
    /// 内购助手：商店初始化完成后触发 OnInitialized
    /// </summary>
    public class IAPManager
    {
        private Product[] _products;

        private IAPManager()
        {
        }

        public static IAPManager Instance { get; private set; }

        public event Action OnInitialized;

        public event Action OnPurchasingDisabled;

        public event Action<PurchaseEventArgs> OnProcessPurchase;

        public event Action<Product, PurchaseFailureReason> OnPurchaseFailed;

        /// <summary>
        /// 初始化内购；商店在下一帧就绪
        /// </summary>
        /// <param name="settings">内购配置</param>
        public static void Initialize(IAPSettings settings)
        {
            // Later calls are ignored, along with their settings.
            if (Instance != null)
            {
                return;
            }
            Instance = new IAPManager();
            Initializer.Instance.StartCoroutine(Instance.InitializeStore(settings));
            Debugger.Debug("IAPManager initialized.");
        }

        private IEnumerator InitializeStore(IAPSettings settings)
        {
            yield return null;
            // Each MarketProduct becomes a ProductDefinition built from its Id,
            // GooglePlayProductId and Type.
            _products = StandInStore.Initialize(settings.Products.Select(p => new ProductDefinition(p.Id, p.GooglePlayProductId, p.Type)));
            if (OnInitialized != null)
            {
                OnInitialized();
            }
        }

        /// <summary>
        /// Null until the store coroutine has run.
        /// </summary>
        public Product[] GetProducts()
        {
            return _products;
        }

        public void Purchase(string productId, string payload)
        {
            // Matches definition.id, which comes from MarketProduct.Id and not the Google Play id;
            // before initialization the list is null, so every purchase fails here.
            Product product = _products == null ? null : _products.FirstOrDefault(p => p.definition.id == productId);
            if (product == null)
            {
                if (OnPurchaseFailed != null)
                {
                    // The product argument is null in this case, so handlers must accept null.
                    OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                }
                return;
            }
            StandInStore.Purchase(product, p =>
            {
                if (OnProcessPurchase != null)
                {
                    OnProcessPurchase(new PurchaseEventArgs(p));
                }
            }, (p, reason) =>
            {
                Debugger.Debug("Purchase of {0} failed: {1}", p.definition.id, reason);
                if (OnPurchaseFailed != null)
                {
                    OnPurchaseFailed(p, reason);
                }
            });
        }
    }
}
