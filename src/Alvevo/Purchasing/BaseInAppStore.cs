/*
 * Wraps Unity IAP as a store listener. Init lets a subclass register its products, then Unity
 * calls OnInitialized or OnInitializeFailed, which store the controller and report the result
 * through onInitComplite. A purchase starts in TryBuy and comes back in ProcessPurchase, which
 * validates the receipt, saves each transaction to a PlayerPrefs slot, hands it to the subclass,
 * and then clears the slot. CompliteAllPurchase delivers a transaction left in that slot if an
 * earlier delivery was interrupted.
 */
using System;
using System.Collections.Generic;
using Alvevo.Utiltity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;


namespace Alvevo.Purchasing
{
	public abstract class BaseInAppStore : IStoreListener
	{
		/// <summary>
		/// PlayerPrefs key of the single pending-transaction slot. An inapp value of 1 means a
		/// transaction is waiting to be delivered, and 0 means the slot is empty.
		/// </summary>
		private const string TransactionSafeKey = "IAP.TRANSACTION_SAFE";

		public Action<bool> onInitComplite;
		private IStoreController _controller;
		private IExtensionProvider _extensions;

		private readonly TransactionSafe _transactionSafeDefault = new TransactionSafe
		{
			inapp = 0,
			productId = string.Empty,
			signature = string.Empty,
			orderId = string.Empty
		};

		protected abstract void OnAddProducts(ConfigurationBuilder builder);

		protected abstract void OnTransactionComplite(InAppTransaction transaction);

		public void RestorePurchases()
		{
			// Restore is only tried on iOS and macOS players, through the Apple extension obtained
			// at initialization.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				Debug.Log("RestorePurchases started ...");
				var apple = _extensions.GetExtension<IAppleExtensions>();
				apple.RestoreTransactions(result =>
				{
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
			else
			{
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		/// <summary>
		/// Read from PlayerPrefs on every access, falling back to the empty default when nothing is
		/// saved. Callers change the returned value and must save it back themselves.
		/// </summary>
		private TransactionSafe TransactionSafe => PlayerPrefsExtension.LoadStruct<TransactionSafe>(TransactionSafeKey, _transactionSafeDefault);

		/// <summary>
		/// Ready needs both objects set by OnInitialized, while Inited records the outcome of the
		/// last initialization.
		/// </summary>
		public bool Ready => _controller != null && _extensions != null;

		public bool Inited { get; private set; }

		public void Init()
		{
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			OnAddProducts(builder);
			UnityPurchasing.Initialize(this, builder);
		}

		public void TryBuy(IInApp inApp)
		{
			// An item with no product id is granted at once, without going through the store.
			if (string.IsNullOrEmpty(inApp.ProductId))
			{
				inApp.ApplyTransaction();
			}
			else
			{
				Debug.Log(inApp.ProductId);
				TryBuy(inApp.ProductId);
			}
		}

		public void TryBuy(string productId)
		{
			if (Ready)
			{
				var product = _controller.products.WithID(productId);
				// A purchase starts only for a known product that the store marks as available.
				// The outcome arrives later in ProcessPurchase or OnPurchaseFailed.
				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product: '{0}'", product.definition.id));
					_controller.InitiatePurchase(product);
				}
				else
				{
					Debug.Log("Can't find product for purchasing.");
				}
			}
			else
			{
				Debug.Log("Purchasing module is not ready.");
			}
		}

		public virtual void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_controller = controller;
			_extensions = extensions;
			Inited = true;
			if (onInitComplite != null)
			{
				onInitComplite(true);
			}
			Debug.Log("STORE INITED");
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Inited = false;
			if (onInitComplite != null)
			{
				onInitComplite(false);
			}
			Debug.Log("STORE FAILED: " + error);
		}

		public string GetPrice(string productId)
		{
			// Linear search by id that returns an empty string when no product matches. It uses
			// _controller directly, so initialization must have succeeded first.
			foreach (var product in _controller.products.all)
			{
				if (product.definition.id == productId)
				{
					return product.metadata.localizedPriceString;
				}
			}
			return string.Empty;
		}

		public void CompliteAllPurchase()
		{
			var safe = TransactionSafe;
			// There is nothing to deliver unless the slot is marked pending.
			if (safe.inapp != 1)
			{
				return;
			}
			var transaction = new InAppTransaction
			{
				success = true,
				productId = safe.productId,
				signature = safe.signature,
				orderId = safe.orderId
			};
			OnTransactionComplite(transaction);
			RemoveTransaction(transaction);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			var transactions = new List<InAppTransaction>();
			var validPurchase = true;
			// Receipts are checked against the bundled Google Play and Apple tangle data and this
			// app's identifier.
			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
			try
			{
				var receipts = validator.Validate(e.purchasedProduct.receipt);
				foreach (var receipt in receipts)
				{
					// Each validated receipt is read as a Google Play receipt to get its product
					// id, purchase token and transaction id.
					var google = receipt as GooglePlayReceipt;
					var transaction = new InAppTransaction
					{
						success = true,
						productId = google.productID,
						signature = google.purchaseToken,
						orderId = google.transactionID
					};
					transactions.Add(transaction);
					// The transaction is saved before the subclass is notified, so an interrupted
					// delivery can be finished later by CompliteAllPurchase. The slot holds one
					// transaction, so each write replaces the one before it.
					WriteTransaction(transaction);
				}
			}
			catch (IAPSecurityException)
			{
				Debug.Log("Invalid receipt, not unlocking content");
				validPurchase = false;
			}

			// A rejected receipt still reports Complete, so nothing is granted and the store
			// treats the purchase as finished.
			if (!validPurchase)
			{
				return PurchaseProcessingResult.Complete;
			}

			// Each transaction is delivered before it is cleared, so the slot still holds it if
			// delivery is cut short.
			foreach (var transaction in transactions)
			{
				OnTransactionComplite(transaction);
				RemoveTransaction(transaction);
			}
			return PurchaseProcessingResult.Complete;
		}

		protected void WriteTransaction(InAppTransaction transaction)
		{
			var safe = TransactionSafe;
			safe.inapp = 1;
			safe.productId = transaction.productId;
			safe.signature = transaction.signature;
			safe.orderId = transaction.orderId;
			PlayerPrefsExtension.SaveStruct<TransactionSafe>(TransactionSafeKey, safe);
		}

		protected void RemoveTransaction(InAppTransaction transaction)
		{
			var safe = TransactionSafe;
			safe.inapp = 0;
			safe.productId = string.Empty;
			safe.signature = string.Empty;
			safe.orderId = string.Empty;
			PlayerPrefsExtension.SaveStruct<TransactionSafe>(TransactionSafeKey, safe);
		}

		protected Product GetProductWithID(string productId)
		{
			return _controller.products.WithID(productId);
		}

		/// <summary>
		/// Returns the placeholder "Buy" until the store and the product are available, and
		/// otherwise the store's localized price.
		/// </summary>
		public string GetPriceStr(string inApp)
		{
			if (_controller == null)
			{
				return "Buy";
			}
			if (_controller.products == null)
			{
				return "Buy";
			}
			var product = _controller.products.WithID(inApp);
			if (product == null)
			{
				return "Buy";
			}
			return product.metadata.localizedPriceString;
		}

		public string GetPriceStr(string inApp, int profit)
		{
			if (_controller == null)
			{
				return "Buy";
			}
			if (_controller.products == null)
			{
				return "Buy";
			}
			var product = _controller.products.WithID(inApp);
			if (product == null)
			{
				return "Buy";
			}
			// Multiplies the unit price by profit. For example, 0.99 with profit 3 gives 2.97,
			// shown as the currency code followed by the amount, such as "USD 2.97".
			var price = product.metadata.localizedPrice * profit;
			return string.Format("{0} {1}", product.metadata.isoCurrencyCode, price);
		}
	}
}
