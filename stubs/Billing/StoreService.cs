// Stand-in for the app store's in-app purchase service that the game's MarketManager calls. A purchase is
// answered after a short simulated delay and is never paid.
// `prices` is the store's catalogue (product id -> price text), filled by whoever sets the store up.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	public static class StoreService
	{
		public static float answerSeconds = 1f;
		public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

		static readonly List<Request> requests = new List<Request>();

		class Request
		{
			public string productId;
			public Action<string, bool> onResult;
			public float left;
		}

		public static string LocalizedPrice(string productId)
		{
			string price;
			return productId != null && prices.TryGetValue(productId, out price) ? price : "";
		}

		public static void Purchase(string productId, Action<string, bool> onResult)
		{
			requests.Add(new Request { productId = productId, onResult = onResult, left = answerSeconds });
			EngineHost.Tick -= OnTick;
			EngineHost.Tick += OnTick;
		}

		static void OnTick()
		{
			foreach (Request r in requests.ToArray())
			{
				r.left -= Time.unscaledDeltaTime;
				if (r.left > 0) continue;
				requests.Remove(r);
				r.onResult?.Invoke(r.productId, false);
			}
			if (requests.Count == 0) EngineHost.Tick -= OnTick;
		}
	}
}
