using UnityEngine;

/// <summary>
/// Full-screen loading overlay shown while an ad plays.
/// </summary>
public class UIModalLoading : MonoSingleton<UIModalLoading>
{
    public GameObject ObjLoading;

    public void ShowLoading()
    {
        ObjLoading.SetActive(true);
    }

    public void HideLoading()
    {
        ObjLoading.SetActive(false);
    }
}
