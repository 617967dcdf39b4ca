// Stand-in for the Unibill billing plug-in (Unibiller, PurchasableItem, PurchaseEvent): no store here, every purchase is refused.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState
{
	SUCCESS,
	FAILED_INVENTORY,
	FAILED_INITIALIZATION
}

public enum UnibillError
{
	INVENTORY_EMPTY
}

public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }
	public string description { get; private set; }
	public string localizedPriceString { get; private set; }
	public string receipt { get; internal set; }

	public PurchasableItem(string id, string name, string description, string localizedPriceString)
	{
		Id = id;
		this.name = name;
		this.description = description;
		this.localizedPriceString = localizedPriceString;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }

	internal PurchaseEvent(PurchasableItem item, string receipt)
	{
		PurchasedItem = item;
		Receipt = receipt;
	}
}

public static class Unibiller
{
	static readonly List<PurchasableItem> items = new List<PurchasableItem>();
	static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
	static readonly List<UnibillError> errors = new List<UnibillError>();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;

	public static UnibillError[] Errors { get { return errors.ToArray(); } }
	public static PurchasableItem[] AllNonConsumablePurchasableItems { get { return items.ToArray(); } }

	/// <summary>Host-facing: adds an item to the inventory (replacing one with the same Id), with no purchases.</summary>
	public static void RegisterItem(PurchasableItem item)
	{
		items.RemoveAll(i => i.Id == item.Id);
		purchaseCounts.Remove(item.Id);
		items.Add(item);
	}

	public static void Initialise(object configuration)
	{
		errors.Clear();
		if (items.Count == 0)
		{
			errors.Add(UnibillError.INVENTORY_EMPTY);
		}
		UnibillState state = items.Count > 0 ? UnibillState.SUCCESS : UnibillState.FAILED_INVENTORY;
		PlayerLoop.Post(() => onBillerReady?.Invoke(state));
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		int count;
		return item != null && purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
	}

	/// <summary>The store refuses: the answer is onPurchaseFailed on the next frame.</summary>
	public static void initiatePurchase(PurchasableItem item, string developerPayload)
	{
		PlayerLoop.Post(() => onPurchaseFailed?.Invoke(item));
	}

	/// <summary>Host-facing, for tests only: records a purchase of a registered item and reports it complete.</summary>
	public static void RecordPurchaseForTest(string id)
	{
		PurchasableItem item = items.Find(i => i.Id == id);
		if (item == null)
		{
			throw new ArgumentException("No registered item " + id);
		}
		purchaseCounts[id] = GetPurchaseCount(item) + 1;
		item.receipt = "test-receipt-" + id + "-" + purchaseCounts[id];
		onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item, item.receipt));
	}
}
