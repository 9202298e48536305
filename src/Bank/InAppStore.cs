/*
 * Registers each in-app item with Unity Purchasing under its product id. On a successful purchase
 * it applies the matching item, reports the price to Facebook and AppsFlyer, and increments the
 * bought-in-app counter. OnAddProducts fills the id lookup that OnTransactionComplite relies on,
 * so it must run before any transaction arrives.
 */
using System.Collections.Generic;
using Alvevo.Purchasing;
using UnityEngine;
using UnityEngine.Purchasing;


namespace Bank
{
	class InAppStore: BaseInAppStore
	{
		
		readonly List<IInApp> _inapps;
		readonly Dictionary<string, IInApp> _inappsMap = new Dictionary<string, IInApp>();

		
		
		public InAppStore(List<IInApp> inapps) {
			_inapps = inapps;
		}


		
		protected override void OnAddProducts(ConfigurationBuilder builder)
		{
			foreach (var inapp in _inapps)
			{
				// Items without a product id are skipped, so they are never registered or matched.
				if (string.IsNullOrEmpty(inapp.ProductId)) continue;
				// A later item with the same id replaces the earlier one in the lookup.
				_inappsMap[inapp.ProductId] = inapp;
				builder.AddProduct(inapp.ProductId, inapp.IsConsumable ? ProductType.Consumable : ProductType.NonConsumable, new IDs{
					{inapp.ProductId, GooglePlay.Name}
				});
				Debug.Log("INAPP: " + inapp.ProductId);
			}
		}

		protected override void OnTransactionComplite(InAppTransaction transaction)
		{
			if (!transaction.success) return;				

			IInApp inapp;
			if (_inappsMap.TryGetValue(transaction.productId, out inapp)) {
				inapp.ApplyTransaction();
			}

			// inapp stays null when the id is unknown, so unmatched purchases are neither logged
			// nor counted.
			if (inapp != null)
			{
				FbLogTransaction(inapp.ProductId);
				AppsFlyerLogTransaction(inapp.ProductId);
				Game.Data.GameStatus.BoughtInApp++;
			}
		}

		private void FbLogTransaction(string inApp)
		{
			var product = GetProductWithID(inApp);
			if (product == null)
			{
				return;
			}
			
			var localizedPrice = product.metadata.localizedPrice;
			var isoCurrencyCode = product.metadata.isoCurrencyCode;

			Facebook.Unity.FB.LogPurchase((float)localizedPrice, isoCurrencyCode);
		}
		
		private void AppsFlyerLogTransaction(string inApp)
		{
			var product = GetProductWithID(inApp);
			if (product == null)
			{
				return;
			}

			var eventValue = new Dictionary<string, string>{
				{"af_id", inApp},
				{"af_localizedPrice", product.metadata.localizedPriceString},
				{"af_price", product.metadata.localizedPrice.ToString(System.Globalization.CultureInfo.InvariantCulture)},
				{"af_currency", product.metadata.isoCurrencyCode},
			};
			AppsFlyer.trackRichEvent("af_purchase", eventValue);
		}
	}
}
