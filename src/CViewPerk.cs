/*
 * Builds a scrollable list with one item per perk entry held by the DataManager singleton, by
 * cloning a template item under the scroll view's content. Init runs from Start, and it rebuilds
 * only after Reset clears the flag. Each rebuild destroys the earlier items first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CViewPerk : MonoBehaviour, IShopSubView
{
    public ScrollRect BaseScrollRect;
    public GameObject BaseListItem;

    [HideInInspector]
    private bool IsInit = false;

    private List<ListItemPerk> listItemPerks = new List<ListItemPerk>();

    public void Init()
    {
        if (IsInit == false)
        {
            // 고유 설정 리스트 아이템
            foreach (var listItem in listItemPerks)
            {
                if (listItem) Destroy(listItem.gameObject);
            }
            listItemPerks.Clear();

            // The template is switched on only while it is cloned, so each copy starts active; it
            // is hidden again afterwards so it does not show in the list.
            BaseListItem.SetActive(true);

            int tmpCurrentCount = 0;
            foreach (var valuePerkData in MonoSingleton<DataManager>.Instance.dicPerkData.Values)
            {
                GameObject tmpGameObject = Instantiate(BaseListItem);
                tmpGameObject.transform.SetParent(BaseScrollRect.content.transform, false);
                // Each item gets the perk's Index and its position in the dictionary's enumeration
                // order, counting up from 0.
                tmpGameObject.GetComponent<ListItemPerk>().SetData(valuePerkData.Index, tmpCurrentCount++);
                listItemPerks.Add(tmpGameObject.GetComponent<ListItemPerk>());
            }
            BaseListItem.SetActive(false);

            IsInit = true;
        }
    }

	// Use this for initialization
	void Start ()
    {
        Init();
    }

    public void Reset()
    {
        IsInit = false;
    }
}
