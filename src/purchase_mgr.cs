/*
 * Handles in-app purchases through OpenIAB. init runs once: it maps the product to the Google and
 * iOS stores, sets the options, subscribes to events and starts OpenIAB. Once billing is
 * supported, the inventory is queried and every owned purchase is queued. A new purchase is queued
 * too, and cmd_purchase_successed is pushed to main_loop so its receipt goes to the server from
 * Update. Purchases are handled oldest first: ReceiptFromQueue and ConsumeFromQueue only peek, and
 * a purchase leaves the queue only in ConfirmFromQueue, which runs after the store confirms
 * consumption.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class purchase_mgr : Singleton<purchase_mgr> {
    /// <summary>
    /// Guards init so the events aren't subscribed twice.
    /// </summary>
    private bool isInitialized = false;

    private OnePF.Inventory inventory;

    private Queue<OnePF.Purchase> quePurchase = new Queue<OnePF.Purchase>();

    public void init() {
        if (isInitialized) {
            return;
        }

        AddProduct("jam_001");

        string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        OnePF.Options options = new OnePF.Options();
        // 20 s and 10 s, given in milliseconds.
        options.checkInventoryTimeoutMs = 20000;
        options.discoveryTimeoutMs = 10000;
		options.verifyMode = OnePF.OptionsVerifyMode.VERIFY_SKIP;	// 구매 영수증 검증을 클라이언트에서 하지 않겠다는 의미이다.
        options.checkInventory = false;
        options.storeKeys = new Dictionary<string,string>{{OnePF.OpenIAB_Android.STORE_GOOGLE, publicKey}};
        options.storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;

        // Attach to OpenIAB events
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

        OnePF.OpenIAB.init(options);
        isInitialized = true;
    }

    /// <summary>
    /// Sends the head purchase's order id, SKU and token, and returns false on an empty queue. The
    /// purchase stays queued, so calling again resends the same receipt.
    /// </summary>
    public bool ReceiptFromQueue() {
        if (quePurchase.Count == 0) {
            return false;
        }

        OnePF.Purchase purchase = quePurchase.Peek();
		Singleton<PacketSend>.Inst.receipt_of_android(purchase.OrderId, purchase.Sku, purchase.Token);
        Debug.Log("ReceiptFromQueue() - purchase : orderid = " + purchase.OrderId + ", sku = " + purchase.Sku);
        return true;
    }

    /// <summary>
    /// Asks the store to consume the head purchase; the result arrives through the consume events
    /// below.
    /// </summary>
    public bool ConsumeFromQueue() {
        if (quePurchase.Count == 0) {
            return false;
        }

        OnePF.Purchase purchase = quePurchase.Peek();
        OnePF.OpenIAB.consumeProduct(purchase);
        Debug.Log("ConsumeFromQueue() - purchase : orderid = " + purchase.OrderId);
        return true;
    }

    public bool ConfirmFromQueue() {
        if (quePurchase.Count == 0) {
            return false;
        }

        OnePF.Purchase purchase = quePurchase.Dequeue();
        // With no order id, the purchase token is sent as the identifier instead.
        if (string.IsNullOrEmpty(purchase.OrderId)) {
		    Singleton<PacketSend>.Inst.confirm_receipt_of_android(purchase.Token);
        }
        else {
		    Singleton<PacketSend>.Inst.confirm_receipt_of_android(purchase.OrderId);
        }
        Debug.Log("ConfirmFromQueue() - purchase : orderid = " + purchase.OrderId);
        return true;
    }

    /// <summary>
    /// Buying needs a successful inventory query first; before that, or after a failed query, it
    /// returns false.
    /// </summary>
    public bool BuyItem(string productId) {
        if (inventory == null) {
            return false;
        }
        OnePF.OpenIAB.purchaseProduct(productId, string.Empty);
        Debug.Log("BuyItem() - productId = " + productId);
        return true;
    }

    #region < private >

    private void AddProduct(string productId) {
        OnePF.OpenIAB.mapSku(productId, OnePF.OpenIAB_Android.STORE_GOOGLE, productId);
        OnePF.OpenIAB.mapSku(productId, OnePF.OpenIAB_iOS.STORE, productId);
    }

    #endregion

    #region < Subscriptions for Android >

    private void billingSupportedEvent() {
        Debug.Log("billingSupportedEvent");
        // The inventory query follows billing support, so purchases are possible only after this
        // succeeds.
        OnePF.OpenIAB.queryInventory();
    }

    private void billingNotSupportedEvent(string error) {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    // 최초 1회만, 구글 결재 서버에 물건 목록을 요청하고, 기 구매했던 항목을 요청해서 unflush 된 항목을 처리한다.
    private void queryInventorySucceededEvent(OnePF.Inventory inventory) {
        Debug.Log("queryInventorySucceededEvent: " + inventory);
        this.inventory = inventory;
        List<OnePF.Purchase> purchaseList = this.inventory.GetAllPurchases();

		// The queue is rebuilt from the store's list, dropping anything queued before.
		quePurchase.Clear();
        for (int i = 0; i < purchaseList.Count; ++i) {
            quePurchase.Enqueue(purchaseList[i]);
        }
    }

    private void queryInventoryFailedEvent(string error) {
        Debug.Log("queryInventoryFailedEvent: " + error);
        inventory = null;
        quePurchase.Clear();
    }

    private void purchaseSucceededEvent(OnePF.Purchase purchase) {
        Debug.Log("purchaseSucceededEvent: " + purchase);
        inventory.AddPurchase(purchase);
        quePurchase.Enqueue(purchase);
		// Pushing a command defers the receipt to main_loop's Update.
		Singleton<main_loop>.Inst.Push(new cmd_purchase_successed());
    }

    private void purchaseFailedEvent(int errorCode, string errorMessage) {
        Debug.Log("purchaseFailedEvent: errorCode = " + errorCode + ", msg = " + errorMessage);
    }

    private void consumePurchaseSucceededEvent(OnePF.Purchase purchase) {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
        inventory.ErasePurchase(purchase.Sku);
        // Once consumption is confirmed, this removes the head from the queue and confirms it to
        // the server.
        ConfirmFromQueue();
    }

    private void consumePurchaseFailedEvent(string error) {
        Debug.Log("consumePurchaseFailedEvent: " + error);
        // On a failed consumption the head receipt is resent, so the same purchase is retried.
        ReceiptFromQueue();
    }


    #endregion
}
