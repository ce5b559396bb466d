// The Upsight bridge: with no ad SDK in the build it is the default wrapper.
public class GCUpsightInterstitial : DefaultInterstitialWrapper
{
	public static void show_interstitial(string placement)
	{
		request_interstitial(placement, false);
	}

	public static void cache_interstitial(string placement)
	{
		request_interstitial(placement, true);
	}
}
