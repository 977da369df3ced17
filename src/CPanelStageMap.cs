/*
 * A stage map with one state view and one list entry for each CharacterType. Start keeps the
 * placed templates for Dad and clones each template for every later character, giving each clone
 * its character type. Every time the panel is enabled, WillUpdate is set on all views.
 * GetStageState ranks a character against the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CPanelStageMap : CPanel
{
    /// <summary>
    /// The value order matters only through the names used; GetStageState returns Complete, Now,
    /// WaitOpen or Disabled.
    /// </summary>
    public enum StageState
    {
        Complete = 0,
        Now,
        Disabled,
        WaitOpen,
        Max,
    }

    public CViewStageMapState BaseStageMapState;

    public ScrollRect ScrollStageMap;
    public GameObject BaseItemStageMap;

    private List<CViewStageMapState> listStageMapState = new List<CViewStageMapState>();
    private List<ListItemStageMap> listItemStageMap = new List<ListItemStageMap>();

    // Use this for initialization
    void Start()
    {
        listStageMapState.Clear();
        // The template itself serves as the first entry, so the loop starts at 1; this assumes Dad
        // has value 0.
        listStageMapState.Add(BaseStageMapState);
        BaseStageMapState.ItemCharacterType = CharacterType.Dad;

        for (int i = 1; i < (int)CharacterType.Max; ++i)
        {
            GameObject item = GameObject.Instantiate(BaseStageMapState.gameObject);
            // The state clones are placed under the template's own parent, while the list clones
            // go under the scroll content.
            item.transform.SetParent(BaseStageMapState.transform.parent, false);
            CViewStageMapState state = item.GetComponent<CViewStageMapState>();
            state.ItemCharacterType = (CharacterType)i;

            listStageMapState.Add(state);
        }

        listItemStageMap.Clear();
        listItemStageMap.Add(BaseItemStageMap.GetComponent<ListItemStageMap>());
        BaseItemStageMap.GetComponent<ListItemStageMap>().ItemCharacterType = CharacterType.Dad;

        for (int i = 1; i < (int)CharacterType.Max; ++i)
        {
            GameObject item = GameObject.Instantiate(BaseItemStageMap);
            item.transform.SetParent(ScrollStageMap.content.transform, false);
            ListItemStageMap listItem = item.GetComponent<ListItemStageMap>();
            listItem.ItemCharacterType = (CharacterType)i;

            listItemStageMap.Add(listItem);
        }
    }

    /// <summary>
    /// On the first enable this runs before Start, when the lists are still empty; on later enables
    /// it marks every created view.
    /// </summary>
    void OnEnable()
    {
        if (listStageMapState != null)
        {
            foreach (CViewStageMapState sms in listStageMapState)
            {
                sms.WillUpdate = true;
            }
        }

        if (listItemStageMap != null)
        {
            foreach (ListItemStageMap im in listItemStageMap)
            {
                im.WillUpdate = true;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPressClose()
    {
        Hide();
    }

    /// <summary>
    /// The character is compared with the current one by enum order. For example, with current 2: 2
    /// is Now, 0 and 1 are Complete, 3 is WaitOpen when EnableOpenNextCharacter allows it, and 4
    /// and above are Disabled.
    /// </summary>
    public static StageState GetStageState(CharacterType characterType)
    {
        if (MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType == characterType)
            return StageState.Now;

        if (characterType < MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType)
            return StageState.Complete;

        // Only the character directly after the current one can be WaitOpen.
        if (MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType + 1 == characterType
            && MonoSingleton<PlayerDataManager>.Instance.EnableOpenNextCharacter())
        {
            return StageState.WaitOpen;
        }
        return StageState.Disabled;
    }
}
