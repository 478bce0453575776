using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using SecPlayerPrefs;

public class ShopManager : MonoBehaviour {

	private static ShopManager _instance;

	/// <summary>
	/// An item is owned when its key is set in the preferences.
	/// </summary>
	[Serializable]
	public class ShopItem {
		public string key;
		public int price;
		public Button buyButton;
	}

	public List<ShopItem> items = new List<ShopItem> ();

	public static ShopManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(ShopManager)) as ShopManager;

				if (_instance == null) {
					GameObject obj = new GameObject ("_ShopManager");
					DontDestroyOnLoad (obj);
					_instance = obj.AddComponent (typeof(ShopManager)) as ShopManager;
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// An item can be bought only when it isn't owned and the player has the coins for it.
	/// </summary>
	public void CheckItemAvailability(){
		foreach (ShopItem item in items) {
			item.buyButton.interactable = CanBuy (item);
		}
	}

	/// <summary>
	/// Buys the item of the key when it can be bought: its price comes off the coins and the key is set.
	/// The game reads the owned abilities when the scene loads.
	/// </summary>
	public void BuyItem(string key){
		ShopItem item = items.Find (i => i.key == key);
		if (item == null || !CanBuy (item)) {
			return;
		}
		GameHandler.instance.UpdatePlayerMoney (-item.price);
		SecurePlayerPrefs.SetBool (item.key, true);
		SecurePlayerPrefs.Save ();
		CheckItemAvailability ();
	}

	bool CanBuy(ShopItem item){
		bool owned = SecurePlayerPrefs.GetBool (item.key, false);
		return !owned && GameHandler.instance.playerMoney.Value >= item.price;
	}
}
