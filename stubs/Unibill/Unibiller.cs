// Stand-in for Unibill's Unibiller (the app store): lists the products of unibillInventory.json beside the program and answers every purchase unpaid (failed); only a test's own SucceedNextPurchaseForTest call lets one through, and the store records the receipt it issues for it where the game-server stand-in checks receipts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Unibiller
{
	public const string InventoryFileName = "unibillInventory.json";
	public const string ReceiptsFileName = "store-receipts.txt";

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseComplete;

	static PurchasableItem[] items = new PurchasableItem[0];
	static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
	static bool succeedNextPurchase;

	public static PurchasableItem[] AllPurchasableItems
	{
		get { return items; }
	}

	/// <summary>
	/// Reads the inventory, then reports on the next frame whether the store is ready.
	/// </summary>
	public static void Initialise()
	{
		var loaded = LoadInventory();
		NextFrame.Later(() => {
			UnibillState state;
			if (loaded == null)
			{
				state = UnibillState.CRITICAL_ERROR;
			}
			else
			{
				items = loaded.ToArray();
				state = UnibillState.SUCCESS;
			}
			Debug.Log("[Unibill stand-in] ready: " + state + ", " + items.Length + " products");
			if (onBillerReady != null)
			{
				onBillerReady(state);
			}
		});
	}

	public static void initiatePurchase(PurchasableItem purchasable, string developerPayload = "")
	{
		NextFrame.Later(() => {
			if (purchasable == null)
			{
				Debug.LogWarning("[Unibill stand-in] purchase of nothing");
				return;
			}
			if (!succeedNextPurchase)
			{
				Debug.Log("[Unibill stand-in] " + purchasable.Id + ": no payment can be made here, purchase failed");
				if (onPurchaseFailed != null)
				{
					onPurchaseFailed(purchasable);
				}
				return;
			}
			succeedNextPurchase = false;
			purchasable.receipt = IssueReceipt(purchasable);
			int count;
			purchaseCounts.TryGetValue(purchasable.Id, out count);
			purchaseCounts[purchasable.Id] = count + 1;
			Debug.Log("[Unibill stand-in] " + purchasable.Id + ": purchase let through by the test");
			if (onPurchaseComplete != null)
			{
				onPurchaseComplete(purchasable);
			}
		});
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		int count;
		return item != null && purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
	}

	/// <summary>
	/// For tests only: the next purchase completes. Nothing in the game calls it.
	/// </summary>
	public static void SucceedNextPurchaseForTest()
	{
		succeedNextPurchase = true;
	}

	/// <summary>
	/// A new receipt in Google Play's form as Unibill gives it, {"json": "<the order as JSON text>",
	/// "signature": ...}, added as a line to the store's record of the receipts it issued.
	/// </summary>
	static string IssueReceipt(PurchasableItem purchasable)
	{
		string number = Guid.NewGuid().ToString("N");
		var order = new Dictionary<string, object> {
			{ "orderId", "unibill-test-order-" + number },
			{ "productId", purchasable.Id },
			{ "purchaseToken", "unibill-test-token-" + number },
		};
		string receipt = MiniJSON.Json.Serialize(new Dictionary<string, object> {
			{ "json", MiniJSON.Json.Serialize(order) },
			{ "signature", "unibill-test-signature-" + number },
		});
		string path = ReceiptsPath();
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
		File.AppendAllText(path, receipt + "\n");
		return receipt;
	}

	/// <summary>
	/// STORE_RECEIPTS_PATH, else store-receipts.txt in the persistent data folder (beside PlayerPrefs
	/// and the game-server stand-in's data).
	/// </summary>
	static string ReceiptsPath()
	{
		string setting = Environment.GetEnvironmentVariable("STORE_RECEIPTS_PATH");
		return string.IsNullOrEmpty(setting) ? Path.Combine(Application.persistentDataPath, ReceiptsFileName) : setting;
	}

	/// <summary>
	/// {"items": [{"id", "name", "description", "price", "currency", "priceString"}, ...]}; null when
	/// the file is missing or broken.
	/// </summary>
	static List<PurchasableItem> LoadInventory()
	{
		var path = DataFile.Find("Unibill", InventoryFileName);
		if (path == null)
		{
			Debug.LogWarning("[Unibill stand-in] " + InventoryFileName + " not found");
			return null;
		}
		var root = MiniJSON.Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
		if (root == null || !(root.ContainsKey("items") && root["items"] is List<object>))
		{
			Debug.LogWarning("[Unibill stand-in] " + path + " has no items");
			return null;
		}
		var list = new List<PurchasableItem>();
		foreach (var one in (List<object>)root["items"])
		{
			var item = one as Dictionary<string, object>;
			if (item == null)
			{
				continue;
			}
			list.Add(new PurchasableItem(
				Text(item, "id"),
				Text(item, "name"),
				Text(item, "description"),
				item.ContainsKey("price") ? Convert.ToDecimal(item["price"], CultureInfo.InvariantCulture) : 0m,
				Text(item, "currency"),
				Text(item, "priceString")));
		}
		return list;
	}

	static string Text(Dictionary<string, object> item, string key)
	{
		return item.ContainsKey(key) && item[key] != null ? item[key].ToString() : string.Empty;
	}
}
