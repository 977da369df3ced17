// Stand-in for the maker's SDK: the Transform extensions the scripts call, and AdNetworkManager,
// an ad service that plays no ad and reports a rewarded ad as watched on the next frame.
using System;
using System.Collections;
using UnityEngine;

namespace dorteria
{
    public static class TransformExtensions
    {
        public static void SetLocalPosition(this Transform t, float x, float y, float z) { t.localPosition = new Vector3(x, y, z); }

        public static void SetLocalPositionY(this Transform t, float y) { t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z); }

        public static void SetLocalPositionZ(this Transform t, float z) { t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z); }

        public static void SetLocalScale(this Transform t, float x, float y, float z) { t.localScale = new Vector3(x, y, z); }
    }
}

public class AdNetworkManager : MonoBehaviour
{
    /// <summary>What the next rewarded ad reports; a test may set it to false.</summary>
    public bool RewardWatched = true;

    public void ShowRewardAVIAd(Action<bool> onResult) { StartCoroutine(report(onResult)); }

    IEnumerator report(Action<bool> onResult)
    {
        yield return null;
        onResult(RewardWatched);
    }
}
