// Stand-in for Unity IAP, UnityEngine.Purchasing (not the real package): a store that answers
// unpaid. Initialize offers every registered product at once, priced from StoreStandIn.Prices;
// every purchase fails with PaymentDeclined, unless a test has called
// StoreStandIn.ApproveNextPurchaseForTest(), which lets the next one through as paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		PaymentDeclined
	}

	public enum InitializationFailureReason
	{
		NoProductsAvailable
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		/// <summary>The store's order id; null until the product has been paid for.</summary>
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) => all.Find(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) => purchasedProduct = product;
		public Product purchasedProduct { get; private set; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.Add(new ProductDefinition { id = id });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.definitions.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			var store = new StoreStandIn(listener);
			foreach (var definition in builder.definitions)
			{
				store.products.all.Add(new Product { definition = definition, metadata = new ProductMetadata { localizedPriceString = StoreStandIn.PriceOf(definition.id) } });
			}
			Debug.Log("[Purchasing] store stand-in initialized with " + builder.definitions.Count + " products");
			listener.OnInitialized(store, null);
		}
	}

	/// <summary>The store behind IStoreController; its statics are the stand-in's settings.</summary>
	public class StoreStandIn : IStoreController
	{
		/// <summary>Price string of a product id; ids not listed cost DefaultPrice.</summary>
		public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
		public static string DefaultPrice = "￥6.00";

		static bool approveNext;

		/// <summary>For tests only: the next purchase is paid instead of declined.</summary>
		public static void ApproveNextPurchaseForTest() => approveNext = true;

		internal static string PriceOf(string id) => Prices.TryGetValue(id, out var price) ? price : DefaultPrice;

		readonly IStoreListener listener;
		internal StoreStandIn(IStoreListener listener) => this.listener = listener;

		public ProductCollection products { get; } = new ProductCollection();

		public void InitiatePurchase(Product product)
		{
			if (product == null || !products.all.Contains(product))
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!approveNext)
			{
				Debug.Log("[Purchasing] " + product.definition.id + ": payment declined (the stand-in store is never paid)");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			approveNext = false;
			product.transactionID = "standin-" + Guid.NewGuid().ToString("N");
			Debug.Log("[Purchasing] " + product.definition.id + ": paid for test, order " + product.transactionID);
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}
}
