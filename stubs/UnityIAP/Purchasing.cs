// Stands in for Unity IAP (UnityEngine.Purchasing): billing is not rebuilt; initialisation always fails, so nothing is ever paid.
using System;
using System.Collections;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }

	public enum PurchaseProcessingResult { Complete }

	public enum InitializationFailureReason { PurchasingUnavailable }

	public enum PurchaseFailureReason { PurchasingUnavailable }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RegisterPurchaseDeferredListener(Action<Product> callback);
		void RestoreTransactions(Action<bool> callback);
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
	}

	public class ProductMetadata
	{
		public string localizedPriceString = string.Empty;
	}

	public class Product
	{
		public ProductDefinition definition = new ProductDefinition();
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase;
		public string receipt;
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
	}

	public class ProductCollection
	{
		// The store never opens, so it holds no product.
		public Product WithID(string id)
		{
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	// A product's id in each store: `new IDs { { "name", GooglePlay.Name } }`. The store never opens, so nothing reads them.
	public class IDs : IEnumerable
	{
		public void Add(string id, string store)
		{
		}

		IEnumerator IEnumerable.GetEnumerator() { yield break; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	// The products are not kept: initialisation fails before any would be looked up.
	public class ConfigurationBuilder
	{
		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public void AddProduct(string id, ProductType type, IDs storeIDs)
		{
		}
	}

	public static class UnityPurchasing
	{
		// No store is reachable: the listener hears at once that purchasing is unavailable.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
		}
	}
}
