// Stands in for the in-app purchase client (UnityEngine.Purchasing): the store knows the products registered at
// initialization and gives each a price text; every purchase fails as unpaid unless a test's own call sets Pays.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class ProductDefinition { public string id { get; internal set; } }
	public class ProductMetadata { public string localizedPriceString { get; internal set; } }

	public class Product
	{
		public ProductDefinition definition { get; } = new ProductDefinition();
		public ProductMetadata metadata { get; } = new ProductMetadata();
	}

	public class ProductCollection
	{
		internal Dictionary<string, Product> all = new Dictionary<string, Product>();
		public Product WithID(string id) { return all.TryGetValue(id, out Product p) ? p : null; }
	}

	public class PurchaseEventArgs { public Product purchasedProduct { get; internal set; } }

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal List<string> ids = new List<string>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) { ids.Add(id); return this; }
	}

	public static class UnityPurchasing
	{
		/// <summary>Not Unity's API: the store pays only while this is true. Only a test's own call sets it;
		/// Host.Reset clears it.</summary>
		public static bool Pays;

		static UnityPurchasing() { Host.OnReset += () => Pays = false; }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store { listener = listener };
			for (int i = 0; i < builder.ids.Count; i++)
			{
				Product p = new Product();
				p.definition.id = builder.ids[i];
				// Prices are made up from the product's place in the builder, $0.99 for the first
				// and $1.99 for the second; Unity's store gives localized prices.
				p.metadata.localizedPriceString = "$" + i + ".99";
				store.products.all[p.definition.id] = p;
			}
			// Called at once and with no extensions; Unity calls OnInitialized later, with an
			// extension provider.
			listener.OnInitialized(store, null);
		}

		class Store : IStoreController
		{
			public IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection();

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				if (Pays)
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				else
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
		}
	}
}
