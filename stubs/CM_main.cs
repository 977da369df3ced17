// Stand-in for the maker's cross-promotion service: a request succeeds at once with blank icon and
// banner textures and a store address; logs are printed.
using UnityEngine;

public class CM_main : MonoBehaviour
{
    static CM_main live;

    public bool isCrossPromotionSuceess;
    public Texture CM_SmallIcon;
    public Texture CM_LageBanner;
    public string TargetAppUrl;

    public static CM_main instance
    {
        get
        {
            if (!live)
            {
                var go = new GameObject("CM_main");
                DontDestroyOnLoad(go);
                live = go.AddComponent<CM_main>();
            }
            return live;
        }
    }

    public void callAppInfo(string project, string target, string market)
    {
        CM_SmallIcon = new Texture2D { name = "CM_SmallIcon" };
        CM_LageBanner = new Texture2D { name = "CM_LageBanner" };
        TargetAppUrl = "https://store.example/" + market + "/promoted-app";
        isCrossPromotionSuceess = true;
    }

    public void CrossPromotionLog(string eventName) { Debug.Log("cross promotion: " + eventName); }
}
