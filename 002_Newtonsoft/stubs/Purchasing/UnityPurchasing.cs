// Plain stand-in for Unity IAP (UnityEngine.Purchasing): products initialise, every purchase is declined;
// only a test (the Tests assembly) may set BillingStandIn.NextPurchaseSucceeds to let the next purchase be paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    internal static class BillingStandIn
    {
        /// <summary>
        /// A one-shot switch that starts false. Purchase reads it and clears it, so each true value
        /// pays for just one purchase.
        /// </summary>
        internal static bool NextPurchaseSucceeds;
    }

    public static class StandInStore
    {
        /// <summary>
        /// Counts paid purchases across all products, so transaction ids run "standin-1",
        /// "standin-2", and so on.
        /// </summary>
        static int transactions;

        // Store data as Unity's own fake store gives it: the title is the product id, the price a placeholder.
        public static Product[] Initialize(IEnumerable<ProductDefinition> definitions)
        {
            // Each definition becomes a product whose title is its id and whose price is "$0.01";
            // a definition "gems" shows as "gems" at "$0.01". ToArray builds them all at once.
            return definitions.Select(d => new Product { definition = d, metadata = new ProductMetadata { localizedTitle = d.id, localizedPriceString = "$0.01" } }).ToArray();
        }

        public static void Purchase(Product product, Action<Product> onPaid, Action<Product, PurchaseFailureReason> onFailed)
        {
            // The flag is read and cleared before any callback runs. A purchase started from
            // inside a callback is therefore declined unless the flag is set again.
            bool paid = BillingStandIn.NextPurchaseSucceeds;
            BillingStandIn.NextPurchaseSucceeds = false;
            Debug.Log("Billing: " + product.definition.id + (paid ? " paid" : " declined"));
            if (paid)
            {
                // Pre-increment makes the first paid purchase "standin-1". The id is set before
                // onPaid, so the handler sees it.
                product.transactionID = "standin-" + ++transactions;
                onPaid(product);
            }
            else
            {
                // A declined product keeps whatever transactionID it had, which is null if it was
                // never paid.
                onFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
