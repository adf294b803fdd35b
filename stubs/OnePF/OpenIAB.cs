// Stand-in for OpenIAB (OnePF in-app billing): no store. Nothing is owned and every purchase fails, unless a test
// adds the SKU to OpenIAB.Owned first; answers arrive through OpenIABEventManager events via EngineLoop.Post.
// Calls records "purchaseProduct <sku>" etc. (src only imports the namespace.)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public class Purchase
	{
		public string Sku { get; set; }
	}

	public class Inventory
	{
		readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

		public Inventory(IEnumerable<string> owned)
		{
			foreach (string sku in owned) purchases[sku] = new Purchase { Sku = sku };
		}

		public Purchase GetPurchase(string sku)
		{
			Purchase purchase;
			return purchases.TryGetValue(sku, out purchase) ? purchase : null;
		}

		public bool HasPurchase(string sku)
		{
			return purchases.ContainsKey(sku);
		}
	}

	public static class OpenIABEventManager
	{
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;

		internal static void Purchased(string sku)
		{
			bool owned = OpenIAB.Owned.Contains(sku);
			if (owned && purchaseSucceededEvent != null) purchaseSucceededEvent(new Purchase { Sku = sku });
			if (!owned && purchaseFailedEvent != null) purchaseFailedEvent(-1, "Purchase not paid");
		}

		internal static void Queried()
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(new Inventory(OpenIAB.Owned));
		}
	}

	public static class OpenIAB
	{
		public static readonly HashSet<string> Owned = new HashSet<string>();
		public static readonly List<string> Calls = new List<string>();

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			Calls.Add("purchaseProduct " + sku);
			EngineLoop.Post(() => OpenIABEventManager.Purchased(sku));
		}

		public static void queryInventory()
		{
			Calls.Add("queryInventory");
			EngineLoop.Post(OpenIABEventManager.Queried);
		}
	}
}
