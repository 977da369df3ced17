/*
 * Shows a banner texture taken from CM_main; pressing download closes the popup, logs a "hit" and
 * opens CM_main's TargetAppUrl.
 */
using UnityEngine;
using DG.Tweening;

public class PopupCrossPromotion : PopupData
{
    public UnityEngine.UI.RawImage ImageBanner;

    // Use this for initialization
    void Start()
    {
        ImageBanner.texture = CM_main.instance.CM_LageBanner;
        base.Start();
    }

    public void OnPressDownload()
    {
        AudioController.Play("sfx_click");
        OnEventClose();

        CM_main.instance.CrossPromotionLog("hit");
        Application.OpenURL(CM_main.instance.TargetAppUrl);
    }
}
