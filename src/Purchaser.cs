/*
 * Provides one store component that registers the productRemoveAds id as a non-consumable product
 * with Unity IAP on Start and keeps the controller the store returns, so product metadata can be
 * read once the store is up.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener {

	private static Purchaser _instance;

	public static string productRemoveAds = "jm_remove_ads";

	private IStoreController storeController;

	/// <summary>
	/// Uses a Purchaser already in the scene, else creates one on a new object kept across scene
	/// loads; its Start, and with it the store setup, comes later.
	/// </summary>
	public static Purchaser instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(Purchaser)) as Purchaser;

				if (_instance == null) {
					GameObject obj = new GameObject ("_Purchaser");
					DontDestroyOnLoad (obj);
					_instance = obj.AddComponent (typeof(Purchaser)) as Purchaser;
				}
			}
			return _instance;
		}
	}

	void Start(){
		ConfigurationBuilder builder = ConfigurationBuilder.Instance ();
		builder.AddProduct (productRemoveAds, ProductType.NonConsumable);
		UnityPurchasing.Initialize (this, builder);
	}

	/// <summary>
	/// Only success sets the controller, so after a failure GetProductMetadata keeps returning
	/// null.
	/// </summary>
	public void OnInitialized(IStoreController controller){
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error){
		Debug.Log ("Store not available: " + error);
	}

	/// <summary>
	/// Null while the store is not up.
	/// </summary>
	public ProductMetadata GetProductMetadata(string id){
		if (storeController == null) {
			return null;
		}

		Product product = storeController.GetProduct (id);
		// An id the store does not know also gives null.
		return product != null ? product.metadata : null;
	}
}
