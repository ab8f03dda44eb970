// Stand-in for the rewarded-video ad network, which can't be reached here: a requested video is
// loaded at once and plays to its end.
using System;
using UnityEngine;
using net.priririx.dotdouble;

namespace net.priririx.ads
{
    public class FyberIntegration : Singleton<FyberIntegration>
    {
        public bool IsLoadedRewardedVideoAd { get; private set; }

        public void RequestRewardedVideo()
        {
            IsLoadedRewardedVideoAd = true;
            Debug.Log("Ads: rewarded video loaded");
        }

        public void ShowRewardedVideoAd(Action<bool> onFinished)
        {
            bool played = IsLoadedRewardedVideoAd;
            IsLoadedRewardedVideoAd = false;
            Debug.Log(played ? "Ads: rewarded video played" : "Ads: no rewarded video loaded");
            onFinished(played);
        }
    }
}
