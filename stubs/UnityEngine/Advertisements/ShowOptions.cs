// Stand-in for Unity Ads' UnityEngine.Advertisements.ShowOptions: carries the callback told how the ad ended.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}
