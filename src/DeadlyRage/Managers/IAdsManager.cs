/*
 * Rewarded ads, each reporting its outcome through a callback; Mute is write-only.
 */
using System;

namespace TorvaRio.DeadlyRage
{
	public interface IAdsManager
	{
		bool Mute { set; }
		void ShowRewardedAd(Action<AdsResult> resultCallback);
		bool IsRewardedAdReady();
	}
}
