/*
 * Shows one character's entry on the stage map: an icon, a name, and frame and name-back sprites
 * chosen by the stage state that CPanelStageMap reports. Start fills in the fixed parts from
 * ItemCharacterType, so that type must be set before Start runs. The state-dependent parts are
 * redrawn in Update once each time WillUpdate is set true. Pressing the entry either opens a
 * next-character popup or scrolls the stage map to this entry.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CViewStageMapState : MonoBehaviour
{
    public Image ImageCharIcon;
    public Text TextCharName;
    public Image ImageFrame;
    public Sprite[] SpriteFramesByState;
    public Image ImageNameBack;
    public Sprite[] SpriteNameBacksByState;

    public GameObject ObjNowArrow;
    public GameObject ObjArrow;

    [HideInInspector]
    public bool WillUpdate = true;

    [HideInInspector]
    public CharacterType ItemCharacterType;

    public Sprite[] SpritesCharImage;

    private CanvasGroup canvasGroup;

	// Use this for initialization
	void Start ()
    {
        // The name carries the type as an integer, so a type with value 2 gives
        // "CViewStageMapState_2".
        gameObject.name = "CViewStageMapState_" + (int)ItemCharacterType;

        WillUpdate = true;

        canvasGroup = GetComponent<CanvasGroup>();

        ImageCharIcon.sprite = SpritesCharImage[(int)ItemCharacterType];
        Util.SetFont(TextCharName);
        TextCharName.text = DataManager.GetCharacterName(ItemCharacterType);

        if (ItemCharacterType == CharacterType.Dog)
        {
            ObjArrow.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (WillUpdate)
        {
            CPanelStageMap.StageState tmpStageState = CPanelStageMap.GetStageState(ItemCharacterType);

            // The state's enum value indexes both sprite arrays, so each array needs an entry for
            // every state.
            ImageFrame.sprite = SpriteFramesByState[(int)tmpStageState];
            ImageNameBack.sprite = SpriteNameBacksByState[(int)tmpStageState];

            canvasGroup.alpha = 1.0f;

            WillUpdate = false;

            ObjNowArrow.SetActive(tmpStageState == CPanelStageMap.StageState.Now);
        }
    }

    public void OnPressThis()
    {
        CPanelStageMap.StageState tmpStageState = CPanelStageMap.GetStageState(ItemCharacterType);

        if (tmpStageState == CPanelStageMap.StageState.WaitOpen)
        {
            MonoSingleton<PlayerDataManager>.Instance.OpenPopupNextCharacter(ItemCharacterType);
        }
        else
        {
            CPanelStageMap tmpPanelStageMap = MonoSingleton<GameMain>.Instance.subPanelList[(int)CPanel.SubPanelMenu.StageMap] as CPanelStageMap;

            RectTransform tmpStageRect = tmpPanelStageMap.ScrollStageMap.content.GetComponent<RectTransform>();
            
            // Scrolls the content 487 units per type value, capped at the content height, over 0.8
            // seconds. For example, type 3 targets y 1461 unless the content is shorter.
            tmpStageRect.DOAnchorPosY(Mathf.Min(487 * (int)ItemCharacterType, tmpStageRect.sizeDelta.y), 0.8f);
        }

    }

    public void OnPressOpenStage()
    {

    }
}
