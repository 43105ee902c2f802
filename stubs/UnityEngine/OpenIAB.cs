// Stand-in for the OpenIAB billing SDK (OnePF and OpenIABEventManager). It answers UNPAID: a
// purchase fails unless a test's own call to set_paying(true) says otherwise. No start, setting or
// player command sets that.
using System;
using System.Collections.Generic;

namespace OnePF {
	public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN, }
	public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT, }

	public class Options {
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public OptionsVerifyMode verifyMode;
		public bool checkInventory;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
		public SearchStrategy storeSearchStrategy;
	}

	public static class OpenIAB_Android {
		public const string STORE_GOOGLE = "com.google.play";
	}

	public static class OpenIAB_iOS {
		public const string STORE = "appstore";
	}

	public class Purchase {
		public string OrderId { get; internal set; }
		public string Sku { get; internal set; }
		public string Token { get; internal set; }
		public override string ToString() { return "{orderid:" + OrderId + ", sku:" + Sku + "}"; }
	}

	public class Inventory {
		List<Purchase> purchases_ = new List<Purchase>();
		public List<Purchase> GetAllPurchases() { return new List<Purchase>(purchases_); }
		public void AddPurchase(Purchase p) { purchases_.Add(p); }
		public void ErasePurchase(string sku) { purchases_.RemoveAll(p => p.Sku == sku); }
		public override string ToString() { return "{purchases:" + purchases_.Count + "}"; }
	}

	public static class OpenIAB {
		static bool paying_;
		static List<Purchase> owned_ = new List<Purchase>();
		static Dictionary<string, string> skus_ = new Dictionary<string, string>();

		static OpenIAB() { UnityEngine.engine_loop.on_reset += () => { paying_ = false; owned_.Clear(); skus_.Clear(); }; }

		/// <summary>For a test's own call only: the store takes payment.</summary>
		public static void set_paying(bool paying) { paying_ = paying; }

		/// <summary>What the store holds as bought and not consumed.</summary>
		public static List<Purchase> owned() { return new List<Purchase>(owned_); }

		public static void mapSku(string sku, string storeName, string storeSku) { skus_[storeName + ":" + sku] = storeSku; }

		/// <summary>
		/// Ignores the options and raises billingSupportedEvent inside the call; the real SDK
		/// answers through its event manager and may raise billingNotSupportedEvent instead.
		/// </summary>
		public static void init(Options options) { OpenIABEventManager.billingSupportedEvent?.Invoke(); }

		public static void queryInventory() {
			Inventory inventory = new Inventory();
			foreach (Purchase p in owned_) inventory.AddPurchase(p);
			OpenIABEventManager.queryInventorySucceededEvent?.Invoke(inventory);
		}

		/// <summary>
		/// developerPayload is ignored here, and the store SKUs recorded by mapSku are never
		/// consulted.
		/// </summary>
		public static void purchaseProduct(string sku, string developerPayload) {
			if (!paying_) {
				OpenIABEventManager.purchaseFailedEvent?.Invoke(-1005, "unpaid: the store took no payment");
				return;
			}
			Purchase p = new Purchase { OrderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16), Sku = sku, Token = Guid.NewGuid().ToString("N") };
			owned_.Add(p);
			OpenIABEventManager.purchaseSucceededEvent?.Invoke(p);
		}

		public static void consumeProduct(Purchase purchase) {
			if (owned_.Remove(purchase)) {
				OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke(purchase);
			}
			else OpenIABEventManager.consumePurchaseFailedEvent?.Invoke("not owned: " + purchase.Sku);
		}
	}
}

public static class OpenIABEventManager {
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<OnePF.Inventory> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<OnePF.Purchase> purchaseSucceededEvent;
	public static Action<int, string> purchaseFailedEvent;
	public static Action<OnePF.Purchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;

	static OpenIABEventManager() {
		UnityEngine.engine_loop.on_reset += () => {
			billingSupportedEvent = null; billingNotSupportedEvent = null;
			queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
			purchaseSucceededEvent = null; purchaseFailedEvent = null;
			consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
		};
	}
}
