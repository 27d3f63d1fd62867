// Stand-in for the mobile ad network SDK (rewarded videos) that the game's AdsManager calls:
// an ad is always ready, and a shown video "plays" for a few simulated seconds, then reports it was watched.
using System;
using UnityEngine;

namespace Advertising
{
	public static class AdNetwork
	{
		public static float videoSeconds = 3f;

		static Action<bool> pending;
		static float left;

		public static bool IsReady()
		{
			return true;
		}

		public static void ShowVideo(Action<bool> onFinished)
		{
			pending = onFinished;
			left = videoSeconds;
			EngineHost.Tick -= OnTick;
			EngineHost.Tick += OnTick;
		}

		// real seconds: the game may be paused (timeScale 0) while the video plays
		static void OnTick()
		{
			left -= Time.unscaledDeltaTime;
			if (left > 0) return;
			EngineHost.Tick -= OnTick;
			Action<bool> done = pending;
			pending = null;
			done?.Invoke(true);
		}
	}
}
