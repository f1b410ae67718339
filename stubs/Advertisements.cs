// Plain stand-in for Unity Ads, not the real ad service: no ad is shown; every Show reports a
// fully watched ad (ShowResult.Finished) to the options' resultCallback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions options)
        {
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
