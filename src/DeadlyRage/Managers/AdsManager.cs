using System;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Managers
{
    public class AdsManager : Manager<IAdsManager>, IAdsManager
    {
        private const string RewardedAdPlacementId = "rewardedVideo";
        private const string RewardedAdMutePlacementId = "rewardedVideoMute";

        [FormerlySerializedAs("enable")]
        [SerializeField] private bool _enable;
        [FormerlySerializedAs("androidGameId")]
        [SerializeField] private string _androidGameId;
        [FormerlySerializedAs("iosGameId")]
        [SerializeField] private string _iosGameId;
        [FormerlySerializedAs("testMode")]
        [SerializeField] private bool _testMode = true;
        
        private bool _mute;

        public bool Mute { set { _mute = value; } }
        private string RewardedAdId => _mute ? RewardedAdMutePlacementId : RewardedAdPlacementId;

        protected override void OnLoad(Context context)
        {
            string id = null;
            #if UNITY_ANDROID
            id = _androidGameId;
            #elif UNITY_IOS
            id = _iosGameId;
            #endif
            if (Advertisement.isSupported && !Advertisement.isInitialized && _enable)
            {
                Advertisement.Initialize(id, _testMode);
            }
        }

        public void ShowRewardedAd(Action<AdsResult> resultCallback)
        {
            if (Advertisement.IsReady(RewardedAdId))
            {
                ShowOptions options = new ShowOptions
                {
                    resultCallback = result => { ResultCallback(result, resultCallback); }
                };
                Advertisement.Show(RewardedAdId, options);
            }
        }

        public bool IsRewardedAdReady()
        {
            return Advertisement.IsReady(RewardedAdId);
        }

        private void ResultCallback(ShowResult result, Action<AdsResult> resultCallback)
        {
            switch (result)
            {
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    resultCallback.Invoke(AdsResult.Failed);
                    break;
                case ShowResult.Skipped:
                    resultCallback.Invoke(AdsResult.Skipped);
                    break;
                case ShowResult.Finished:
                    resultCallback.Invoke(AdsResult.Finished);
                    break;
                default:
                    throw new Exception();
            }
        }
    }
}
