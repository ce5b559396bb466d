// The Chartboost bridge: with no ad SDK in the build it is the default wrapper.
public class GCChartboostInterstitial : DefaultInterstitialWrapper
{
	public static void request_more_apps(bool cache)
	{
		request_interstitial(cache);
	}
}
