// The MoPub incentivized bridge: with no ad SDK in the build it is the default wrapper.
public class GCMoPubIncentivized : DefaultIncentivizedWrapper
{
}
