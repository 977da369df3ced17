/*
 * A shop with three tabs, each showing one view in ObjGroupViews. Reset asks each view to reset
 * itself through IShopSubView.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPanelShop : CPanel
{
    public GameObject[] ObjGroupViews;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Reset()
    {
        for(int i = 0; i < ObjGroupViews.Length; ++i)
        {
            // GetComponent<MonoBehaviour> returns the first MonoBehaviour on the object, so a view
            // is reset only if that component implements IShopSubView.
            var view = ObjGroupViews[i].GetComponent<MonoBehaviour>() as IShopSubView;

            if (view != null) view.Reset();
        }
    }

    /// <summary>
    /// Toggle callbacks also fire when a tab turns off, which hides its view; the tabs use indices
    /// 0, 1 and 2, so at least three views are needed.
    /// </summary>
    public void OnValueChangedTabPerk(bool active)
    {
        AudioController.Play("sfx_click");
        ObjGroupViews[0].SetActive(active);
    }

    public void OnValueChangedTabBuff(bool active)
    {
        AudioController.Play("sfx_click");
        ObjGroupViews[1].SetActive(active);
    }

    public void OnValueChangedTabGold(bool active)
    {
        AudioController.Play("sfx_click");
        ObjGroupViews[2].SetActive(active);
    }

    public void OnPressClose()
    {
        Hide();
    }
}
