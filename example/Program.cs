// The host's part for a short run of the game: Unity would load the scene and step the frames;
// here the engine stand-in does, on an Android device stand-in unless --editor is given.
// Usage: Example [--editor] [--data <folder>]
using System;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		bool editor = Array.IndexOf(args, "--editor") >= 0;
		int data_index = Array.IndexOf(args, "--data");
		string data_path = data_index >= 0 ? args[data_index + 1] : Path.Combine(Path.GetTempPath(), "game-example");

		Application.isEditor = editor;
		Application.platform = editor ? RuntimePlatform.LinuxEditor : RuntimePlatform.Android;
		EngineHost.launch(data_path, Path.Combine(AppContext.BaseDirectory, "Resources"));

		// The scene's objects that the scripts look up by name.
		new GameObject(CoroutineManager.COROUTINE_MANAGER_NAME).AddComponent<CoroutineManager>();
		AdSystemCore ads = new GameObject("AdSystem").AddComponent<AdSystemCore>();

		// The game's core, started as a first scene would.
		string advertiser_id = DeviceUtilities.get_vendor_id();
		DeviceUtilities.set_advertiser_id(advertiser_id);
		Metrics.init(advertiser_id);
		ABTestManager.Instance.initialize(advertiser_id);
		IAPManager iap = IAPManager.Instance;
		NetworkTime.on_date_query_success_event += date => Debug.Log("[game] network date confirmed: " + date.ToString("u"));
		ads.OnInterstitialFailedEvent += () => Debug.Log("[game] interstitial failed to load");
		ads.OnInterstitialDismissedEvent += () => Debug.Log("[game] interstitial dismissed");
		if (iap.Platform != null)
			iap.Platform.on_purchase_failed_event += reason => Debug.Log("[game] purchase failed: " + reason);

		ads.request_profile("Default");
		Debug.Log("[game] banner enabled: " + ads.enable_banner("main_banner", AdSystemBannerPosition.Bottom));
		ads.show_banner();

		bool shown_interstitial = false, bought = false, paused = false, quitting = false;
		while (!EngineHost.HasQuit && Time.time < 60)
		{
			EngineHost.step(0.1f);
			Thread.Sleep(20);

			if (!shown_interstitial && Time.time >= 3)
			{
				shown_interstitial = true;
				Debug.Log("[game] show interstitial more_games: " + ads.show_interstitial("more_games"));
			}
			if (!bought && Time.time >= 5)
			{
				bought = true;
				Debug.Log("[game] buy PrimaryCurrencyTier1: " + (iap.Platform == null ? "no store" : iap.purchase_offer("PrimaryCurrencyTier1").Status.ToString()));
			}
			if (!paused && Time.time >= 10)
			{
				// The player leaves the game for a moment and comes back.
				paused = true;
				Debug.Log("[game] pause and resume");
				EngineHost.pause(true);
				EngineHost.pause(false);
			}
			if (!quitting && Time.time >= 20)
			{
				quitting = true;
				Debug.Log("[game] quit_game");
				ads.quit_game();
			}
		}

		Debug.Log(EngineHost.HasQuit ? "[game] quit after " + Time.time.ToString("0.0") + " s" : "[game] did not quit");
		return EngineHost.HasQuit ? 0 : 1;
	}
}
