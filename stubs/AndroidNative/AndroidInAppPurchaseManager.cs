// Stands in for Android Native's Google Play billing: connects, lists the products that were added
// (prices from a ladder by the order they were added), and answers every purchase unpaid. Only a
// test's own call, Client.CompletePurchaseForTest, makes a purchase succeed. Callbacks come on a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class BillingResult {
	public const int OK = 0, NOT_PAID = 1, NOT_CONNECTED = 6, NOT_OWNED = 8;
	public int Response;
	public string Message;
	public GooglePurchaseTemplate Purchase;
	public bool IsSuccess { get { return Response == OK; } }

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null) {
		Response = response;
		Message = message;
		Purchase = purchase;
	}
}

public class GoogleProductTemplate {
	public string SKU, Title, LocalizedPrice, PriceCurrencyCode, OriginalJson;
	public float Price;
}

public class GooglePurchaseTemplate {
	public string SKU, OriginalJson, Signature;
}

public class AndroidInventory {
	public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	public readonly List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
	public bool IsProductPurchased(string sku) { return Purchases.Exists(p => p.SKU == sku); }
}

public class AndroidInAppPurchaseManager {
	public static event Action<BillingResult> ActionProductPurchased, ActionProductConsumed,
		ActionBillingSetupFinished, ActionRetrieveProducsFinished;
	public static AndroidInAppPurchaseManager Client { get; private set; } = new AndroidInAppPurchaseManager();

	static readonly float[] PriceLadder = { 0.99f, 2.99f, 4.99f, 9.99f, 19.99f, 49.99f, 99.99f };
	readonly List<GoogleProductTemplate> _added = new List<GoogleProductTemplate>();
	bool _connected;
	int _orders;

	public AndroidInventory Inventory { get; } = new AndroidInventory();

	static AndroidInAppPurchaseManager() {
		HostLoop.Resetting += () => {
			Client = new AndroidInAppPurchaseManager();
			ActionProductPurchased = ActionProductConsumed = ActionBillingSetupFinished = ActionRetrieveProducsFinished = null;
		};
	}

	public void AddProduct(GoogleProductTemplate product) {
		if (!_added.Exists(p => p.SKU == product.SKU)) _added.Add(product);
	}

	public void Connect() {
		_connected = true;
		// Setup always reports success a frame later, while real Google Play billing can fail to
		// connect.
		Later.Run(() => ActionBillingSetupFinished?.Invoke(new BillingResult(BillingResult.OK, "Setup successful")));
	}

	public void RetrieveProducDetails() {
		Later.Run(() => {
			if (!_connected) {
				ActionRetrieveProducsFinished?.Invoke(new BillingResult(BillingResult.NOT_CONNECTED, "Billing is not connected"));
				return;
			}
			// Products come only from AddProduct calls, and their title and price are written onto
			// those same template objects rather than fetched from Google Play.
			Inventory.Products.Clear();
			for (int i = 0; i < _added.Count; i++) {
				GoogleProductTemplate p = _added[i];
				p.Title = "Product " + (i + 1);
				p.Price = PriceLadder[Math.Min(i, PriceLadder.Length - 1)];
				p.PriceCurrencyCode = "USD";
				p.LocalizedPrice = "$" + p.Price.ToString("0.00", CultureInfo.InvariantCulture);
				p.OriginalJson = "{\"productId\":\"" + p.SKU + "\",\"title\":\"" + p.Title + "\",\"price\":\"" + p.LocalizedPrice + "\"}";
				Inventory.Products.Add(p);
			}
			ActionRetrieveProducsFinished?.Invoke(new BillingResult(BillingResult.OK, _added.Count + " products"));
		});
	}

	public void Purchase(string sku) {
		Console.Out.WriteLine("[store] purchase " + sku + ": not paid");
		Later.Run(() => ActionProductPurchased?.Invoke(new BillingResult(BillingResult.NOT_PAID, "Purchase of " + sku + " not paid")));
	}

	// For tests only (the host never calls it): the purchase of sku succeeds, as if paid.
	public void CompletePurchaseForTest(string sku) {
		string json = "{\"orderId\":\"TEST." + (++_orders) + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0}";
		// The signature is a SHA-256 hash of the JSON, not a Google Play RSA signature, so it will
		// not verify against the app's public key.
		GooglePurchaseTemplate purchase = new GooglePurchaseTemplate {
			SKU = sku, OriginalJson = json,
			Signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)))
		};
		Inventory.Purchases.Add(purchase);
		Console.Out.WriteLine("[store] purchase " + sku + ": paid (test)");
		Later.Run(() => ActionProductPurchased?.Invoke(new BillingResult(BillingResult.OK, "Purchase successful", purchase)));
	}

	public void Consume(string sku) {
		GooglePurchaseTemplate purchase = Inventory.Purchases.Find(p => p.SKU == sku);
		if (purchase != null) {
			Inventory.Purchases.Remove(purchase);
			Console.Out.WriteLine("[store] consumed " + sku);
		}
		Later.Run(() => ActionProductConsumed?.Invoke(purchase != null
			? new BillingResult(BillingResult.OK, "Consumed", purchase)
			: new BillingResult(BillingResult.NOT_OWNED, sku + " is not owned")));
	}
}
