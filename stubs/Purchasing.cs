// Stands in for Unity IAP (UnityEngine.Purchasing). No network: the store sells what the host lists in
// StoreStandIn.Prices; a purchase is declined (unpaid) unless StoreStandIn.PayNextPurchase is set for it;
// bought non-consumables are kept in StoreStandIn.Owned and restore delivers them again. Cleared by Engine.OnReset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
	public enum InitializationFailureReason { NoProductsAvailable }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public string localizedPriceString = "", isoCurrencyCode = "USD";
		public decimal localizedPrice;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase;
		public string receipt;
	}

	public class ProductCollection
	{
		public Product[] all;
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public static class StoreStandIn
	{
		public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();
		public static bool PayNextPurchase;
		public static readonly HashSet<string> Owned = new HashSet<string>();

		static StoreStandIn()
		{
			Engine.OnReset += () => { Prices.Clear(); PayNextPurchase = false; Owned.Clear(); };
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener, products = new ProductCollection() };
			store.products.all = builder.products.Select(d =>
			{
				var p = new Product { definition = d, availableToPurchase = StoreStandIn.Prices.TryGetValue(d.id, out decimal price) };
				if (p.availableToPurchase)
				{
					p.metadata.localizedPrice = price;
					p.metadata.localizedPriceString = price.ToString("C", CultureInfo.GetCultureInfo("en-US"));
				}
				return p;
			}).ToArray();
			// The listener hears back before Initialize returns, whereas Unity IAP answers
			// asynchronously once the store has replied.
			if (store.products.all.Any(p => p.availableToPurchase)) listener.OnInitialized(store, store);
			else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			int transactions;
			public ProductCollection products { get; internal set; }

			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

			public void InitiatePurchase(Product product)
			{
				if (product == null || !product.availableToPurchase) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
				if (!StoreStandIn.PayNextPurchase) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
				StoreStandIn.PayNextPurchase = false;
				if (product.definition.type == ProductType.NonConsumable) StoreStandIn.Owned.Add(product.definition.id);
				Deliver(product);
			}

			void Deliver(Product product)
			{
				product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + (++transactions) + "\"}";
				// The PurchaseProcessingResult the listener returns is ignored, so a purchase
				// answered with Pending is never delivered again, unlike Unity IAP, which keeps
				// redelivering it until it is confirmed.
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				foreach (Product p in products.all)
					if (p.definition.type == ProductType.NonConsumable && StoreStandIn.Owned.Contains(p.definition.id)) Deliver(p);
				callback?.Invoke(true);
			}
		}
	}
}
