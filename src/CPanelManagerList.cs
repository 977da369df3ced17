/*
 * A scroll list with one item per entry in the player's dicWorkingData. Init builds the list once,
 * from whichever of Start or Show runs first. It clones the BaseListItem template under the scroll
 * content, passes each clone its product index and position, and keeps the clones so a later
 * rebuild can destroy them. Setting IsInit back to false makes the next Show rebuild the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CPanelManagerList : CPanel
{
    public ScrollRect ScrollRectList;
    public GameObject BaseListItem;
    public Button ButtonClose;

    /// <summary>
    /// Holds the spawned item clones in creation order, so index 0 is the first entry.
    /// </summary>
    private List<ListItemManager> listItemManagers = new List<ListItemManager>();

    [HideInInspector]
    public bool IsInit = false;

    public override void Show()
    {
        base.Show();

        if (!IsInit)
            Init();

    }

    public ListItemManager GetFirstObject()
    {
        // This throws if the list was never built or dicWorkingData was empty.
        return listItemManagers[0];
    }

    public void Init()
    {
        if (!IsInit)
        {
            // Clones left from an earlier build are destroyed first, so a rebuild does not
            // duplicate items.
            foreach (ListItemManager im in listItemManagers)
            {
                if (im)
                {
                    GameObject.Destroy(im.gameObject);
                }
            }

            listItemManagers.Clear();


            // The template is active while it is cloned so each clone starts active, and it is
            // hidden again afterwards so the template itself never appears in the list.
            BaseListItem.SetActive(true);
            int cnt = 0;
            foreach (WorkingData data in MonoSingleton<PlayerDataManager>.Instance.dicWorkingData.Values)
            {
                GameObject obj = GameObject.Instantiate(BaseListItem);
                obj.transform.SetParent(ScrollRectList.content.transform, false);
                // cnt gives each item its position, for example 0, 1 and 2 for three entries, in
                // the dictionary's enumeration order.
                obj.GetComponent<ListItemManager>().SetData(data.ProductIndex, cnt++);

                listItemManagers.Add(obj.GetComponent<ListItemManager>());
            }
            BaseListItem.SetActive(false);

            IsInit = true;
        }
    }

    protected override void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPressClose()
    {
        Hide();
    }
}
