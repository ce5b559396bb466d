// The AdMobInterstitial bridge: with no ad SDK in the build it is the default wrapper.
public class GCAdMobInterstitial : DefaultInterstitialWrapper
{
}
