// Stands in for Unity IAP (UnityEngine.Purchasing): billing is not rebuilt; initialisation always fails, so nothing is ever paid.
using System;
using System.Collections;
using System.Collections.Generic;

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
		public ProductType type;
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

	// A product's id in each store: `new IDs { { "name", GooglePlay.Name } }`.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

		public void Add(string id, string store)
		{
			idByStore[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return idByStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		public readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new ProductDefinition { id = id, type = type });
			return this;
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
