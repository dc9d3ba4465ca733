// Stand-in for Unity IAP (UnityEngine.Purchasing): the store is a billing service, not rebuilt. Products come from
// the catalog file Resources/IAPProductCatalog.json, carry its price and no receipt, and every purchase is declined.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined, SignatureInvalid }
	public enum InitializationFailureReason { }

	public class StoreID
	{
		public string store, id;
	}

	public class ProductCatalogItem
	{
		public string id;
		public ProductType type;
		public string price;
		public List<StoreID> allStoreIDs = new List<StoreID> ();
	}

	public class ProductCatalog
	{
		public List<ProductCatalogItem> allProducts = new List<ProductCatalogItem> ();

		public static ProductCatalog LoadDefaultCatalog ()
		{
			return JsonConvert.DeserializeObject<ProductCatalog> (Resources.Load<TextAsset> ("IAPProductCatalog").text);
		}
	}

	public class IDs : Dictionary<string, string>
	{
		public new void Add (string id, string store) { this[store] = id; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance () { return new StandardPurchasingModule (); }
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> products = new List<ProductDefinition> ();

		public static ConfigurationBuilder Instance (StandardPurchasingModule module) { return new ConfigurationBuilder (); }

		public void AddProduct (string id, ProductType type) { products.Add (new ProductDefinition { id = id, storeSpecificId = id }); }

		/// <summary>
		/// Store IDs are ignored here, so storeSpecificId is always the plain id; Unity IAP uses
		/// the ID given for the current store.
		/// </summary>
		public void AddProduct (string id, ProductType type, IDs storeIDs) { AddProduct (id, type); }
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
	}

	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase = true;
		public string receipt;
		public bool hasReceipt { get { return receipt != null; } }
	}

	public class ProductCollection
	{
		public Product[] all;

		public Product WithID (string id) { return all.FirstOrDefault (p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public readonly Product purchasedProduct;

		public PurchaseEventArgs (Product product) { purchasedProduct = product; }
	}

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args);
		void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions (Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T> ();
	}

	public static class UnityPurchasing
	{
		static IStoreListener listener;
		static Store store;

		class Store : IStoreController, IExtensionProvider
		{
			public ProductCollection products { get; set; }

			public void InitiatePurchase (Product product) { listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined); }

			/// <summary>
			/// Every extension is null here, so a caller gets no IAppleExtensions; Unity on iOS
			/// returns one.
			/// </summary>
			public T GetExtension<T> () { return default (T); }
		}

		public static void Initialize (IStoreListener storeListener, ConfigurationBuilder builder)
		{
			List<ProductCatalogItem> catalog = ProductCatalog.LoadDefaultCatalog ().allProducts;
			listener = storeListener;
			store = new Store { products = new ProductCollection { all = builder.products.Select (d => new Product {
				definition = d,
				metadata = new ProductMetadata { localizedPriceString = catalog.First (i => i.id == d.id).price }
			}).ToArray () } };
			// OnInitialized runs before Initialize returns, whereas Unity IAP calls it later, once
			// the store has answered.
			listener.OnInitialized (store, store);
		}

		// Test-only: the store completing a purchase of productId (nothing in the game or host calls this).
		public static void CompletePurchaseForTest (string productId)
		{
			Product product = store.products.WithID (productId);
			product.receipt = "test receipt " + productId;
			listener.ProcessPurchase (new PurchaseEventArgs (product));
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
}
