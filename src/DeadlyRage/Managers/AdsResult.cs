/*
 * How a rewarded ad ended, passed to ShowRewardedAd's callback.
 */
namespace TorvaRio.DeadlyRage
{
	public enum AdsResult
	{
		Finished,
		Skipped,
		Failed
	}
}
