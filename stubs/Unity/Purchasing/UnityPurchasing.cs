// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP): a Google Play-like store whose purchases answer unpaid; prices from a small catalogue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

// Only the tests' own calls may pay (the host's "call" reaches public members only).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // USD price and title per product id; any other id costs 0.99 and is titled by its id.
        private static readonly Dictionary<string, (decimal Price, string Title)> s_catalogue = new Dictionary<string, (decimal, string)>
        {
            { "com.alvevo.icecreams.inapps.coins_1", (0.99m, "1000 Coins") },
            { "com.alvevo.icecreams.inapps.coins_2", (4.99m, "5500 Coins") },
            { "com.alvevo.icecreams.inapps.coins_3", (9.99m, "12000 Coins") },
            { "com.alvevo.icecreams.inapps.coins_4", (11.99m, "15000 Coins") },
            { "com.alvevo.icecreams.inapps.coins_5", (39.99m, "53000 Coins") },
            { "com.alvevo.icecreams.inapps.coins_6", (99.99m, "150000 Coins") }
        };

        internal static readonly byte[] SigningKey = RandomNumberGenerator.GetBytes(32);
        private static readonly List<Store> s_stores = new List<Store>();
        private static readonly List<(Store Store, Product Product)> s_pending = new List<(Store, Product)>();

        static UnityPurchasing()
        {
            // A purchase answers on the next frame: the player leaves the store's payment sheet unpaid.
            Engine.LateFrame += () =>
            {
                var due = s_pending.ToList();
                s_pending.Clear();
                foreach (var (store, product) in due)
                {
                    store.Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                }
            };
            Engine.Resetting += () =>
            {
                s_stores.Clear();
                s_pending.Clear();
            };
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = builder.products.Select(d => new Product(d, new ProductMetadata(
                s_catalogue.TryGetValue(d.id, out var entry) ? entry.Price : 0.99m, entry.Title ?? d.id)));
            var store = new Store(listener, new ProductCollection(products.ToArray()));
            s_stores.Add(store);
            listener.OnInitialized(store, store);
        }

        // For tests only: the player pays for productId in the latest store that sells it; the store makes a signed
        // receipt and hands the purchase to its listener (instead of a pending purchase's failure).
        internal static PurchaseProcessingResult CompleteTestPurchase(string productId)
        {
            Store store = s_stores.Last(s => s.products.WithID(productId) != null);
            Product product = store.products.WithID(productId);
            s_pending.RemoveAll(p => p.Product == product);
            string transaction = "GPA." + Guid.NewGuid().ToString("N");
            string purchase = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "orderId", transaction }, { "packageName", Application.identifier }, { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }, { "purchaseState", 0 }, { "purchaseToken", Guid.NewGuid().ToString("N") }
            });
            string payload = JsonConvert.SerializeObject(new Dictionary<string, string> { { "json", purchase }, { "signature", Sign(purchase) } });
            product.receipt = JsonConvert.SerializeObject(new Dictionary<string, string> { { "Store", GooglePlay.Name }, { "TransactionID", transaction }, { "Payload", payload } });
            return store.Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        internal static string Sign(string purchase)
        {
            return Convert.ToBase64String(HMACSHA256.HashData(SigningKey, Encoding.UTF8.GetBytes(purchase)));
        }

        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public Store(IStoreListener listener, ProductCollection products)
            {
                Listener = listener;
                this.products = products;
            }

            public IStoreListener Listener { get; }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                s_pending.Add((this, product));
            }

            public void InitiatePurchase(string productId)
            {
                InitiatePurchase(products.WithID(productId));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default;
            }

            // Nothing bought here outlives the store, so a restore finds nothing and succeeds.
            public void RestoreTransactions(Action<bool> callback)
            {
                callback(true);
            }

            // No purchase here waits for approval, so the listener is never called.
            public void RegisterPurchaseDeferredListener(Action<Product> callback)
            {
            }
        }
    }
}
