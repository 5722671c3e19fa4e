// Stand-in for Unity IAP (UnityEngine.Purchasing): a test store with one fixed price that declines purchases unless a test approves them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public string id { get; }
		public ProductType type { get; }
	}

	public class ProductMetadata
	{
		/// <summary>
		/// Every product has this fixed price and currency here; Unity IAP fills the metadata from
		/// the store.
		/// </summary>
		public decimal localizedPrice { get; } = 0.99m;
		public string isoCurrencyCode { get; } = "USD";
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}

		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool hasReceipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product[] all { get; }

		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}

		public Product purchasedProduct { get; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			Products.RemoveAll(p => p.id == id);
			Products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		private static bool _approve;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Debug.Log($"[Purchasing] Initialize {builder.Products.Count} products");
			var controller = new StoreController(listener, builder.Products.Select(d => new Product(d)).ToArray());
			EngineHost.NextFrame(() =>
			{
				if (controller.products.all.Length == 0)
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else
					listener.OnInitialized(controller, controller);
			});
		}

		public static void ApprovePurchasesForTests(bool approve) => _approve = approve;

		internal static bool Approve => _approve;

		internal static void ResetState()
		{
			_approve = false;
		}
	}

	internal class StoreController : IStoreController, IExtensionProvider
	{
		private readonly IStoreListener _listener;
		private Product _pending;

		public StoreController(IStoreListener listener, Product[] products)
		{
			_listener = listener;
			this.products = new ProductCollection(products);
		}

		public ProductCollection products { get; }

		public void InitiatePurchase(string productId) => InitiatePurchase(products.WithID(productId));

		public void InitiatePurchase(Product product)
		{
			Debug.Log($"[Purchasing] InitiatePurchase {product?.definition.id}");
			if (product == null || !products.all.Contains(product))
			{
				EngineHost.NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
				return;
			}

			if (_pending != null)
			{
				EngineHost.NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
				return;
			}

			_pending = product;
			EngineHost.NextFrame(() =>
			{
				_pending = null;
				// Every purchase fails with PaymentDeclined unless a test has called
				// ApprovePurchasesForTests(true); a real store asks the user instead.
				if (!UnityPurchasing.Approve)
				{
					Debug.Log($"[Purchasing] {product.definition.id} declined");
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}

				if (product.definition.type == ProductType.NonConsumable)
					product.hasReceipt = true;
				// A Pending result is only logged here; Unity IAP keeps such a purchase open until
				// ConfirmPendingPurchase is called.
				var result = _listener.ProcessPurchase(new PurchaseEventArgs(product));
				Debug.Log($"[Purchasing] {product.definition.id} approved: {result}");
			});
		}
	}
}
