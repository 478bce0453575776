// Stand-in of Unity IAP (UnityEngine.Purchasing; a billing service): not the real plug-in. This store
// never initialises: it reports that purchasing is unavailable, so nothing can be bought.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public class Product
	{
		public ProductMetadata metadata;
	}

	public interface IStoreController
	{
		Product GetProduct(string id);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		void OnInitializeFailed(InitializationFailureReason error);
	}

	public class ConfigurationBuilder
	{
		internal readonly List<(string, ProductType)> products = new List<(string, ProductType)>();
		public static ConfigurationBuilder Instance() => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add((id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
			listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
	}
}
