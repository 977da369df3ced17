/*
 * Fills one stage card of the stage map for ItemCharacterType. Start sets the character image, the
 * localized stage texts, the sales points required and the completion bonus. Update redraws the
 * frame, the name backing and the state groups from CPanelStageMap.GetStageState. That redraw runs
 * once and then clears WillUpdate, so code that changes the stage state must set WillUpdate to
 * true again. The buy button asks PlayerDataManager to open the popup for this card's character.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using dorteria;
using DG.Tweening;

public class ListItemStageMap : MonoBehaviour
{
    public Text TextStageNo;
    public Text TextCharName;
    public Text TextNeedSalesPoint;    
    public Text TextStory;
    public Button ButtonBuyForOpenChar;
    public Image ImageCharIcon;
    public Image ImageGameBG;
	public Sprite[] SpritesCharImage;
    public Text TextCompleteMakingMoney;
    [HideInInspector]public CharacterType ItemCharacterType;

    public Image ImageFrame;
    public Sprite[] SpriteFrameByState;

    public Image ImageNameBack;
    public Sprite[] SpriteNameBackByState;

    /// <summary>
    /// Indexed by CPanelStageMap.StageState values, like SpriteFrameByState and
    /// SpriteNameBackByState.
    /// </summary>
    public GameObject[] ObjGroupsByState = new GameObject[(int)CPanelStageMap.StageState.Max];

    [HideInInspector]public bool WillUpdate = true;

    // Use this for initialization
    void Start()
	{
		// The image arrays are indexed by the character type's integer value, so they must follow
		// the enum order.
		ImageCharIcon.sprite = SpritesCharImage[(int)ItemCharacterType];
		ImageCharIcon.SetNativeSize();
        Util.SetFont(TextCharName);
        Util.SetFont(TextStageNo);
        Util.SetFont(TextStory);
        TextCharName.text = DataManager.GetCharacterName(ItemCharacterType);

        // Localization keys use the character's integer value plus one as the stage number.
        TextStageNo.text = MonoSingleton<DataManager>.Instance.GetLangValue("Stage_Desc_" + ((int)ItemCharacterType + 1));
        TextStory.text = MonoSingleton<DataManager>.Instance.GetLangValue("Stage" + ((int)ItemCharacterType + 1) + "_Desc");
        // The required points are asked for with the previous character type, one below this
        // card's.
        TextNeedSalesPoint.text = MonoSingleton<DataManager>.Instance.NeedSalesPointForOpenNextCharacter(ItemCharacterType-1).ToString();
        ImageGameBG.sprite = MonoSingleton<UIManager>.Instance.SpritesGameBG[(int)ItemCharacterType];

        // The Dog stage shows no completion bonus text.
        if (ItemCharacterType == CharacterType.Dog)
        {
            TextCompleteMakingMoney.gameObject.SetActive(false);
        }
        else
        {
            Util.SetFont(TextCompleteMakingMoney);

            // The franchise revenue duration is divided by 60 before it goes into the localized
            // text.
            TextCompleteMakingMoney.text = string.Format(MonoSingleton<DataManager>.Instance.GetLangValue("StageCompleteBonus_Desc"), MonoSingleton<DataManager>.Instance.HeaderData.GetStageFranchiseRevenueDuration(ItemCharacterType) / 60);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (WillUpdate)
        {
            CPanelStageMap.StageState state = CPanelStageMap.GetStageState(ItemCharacterType);
            // 오브젝트 보여주기
            for (int i = 0; i < ObjGroupsByState.Length; i++)
            {
                // Null slots are skipped.
                if (ObjGroupsByState[i])
                {
                    ObjGroupsByState[i].SetActive((int)state == i);
                }
            }

            ImageFrame.sprite = SpriteFrameByState[(int)state];
            ImageNameBack.sprite = SpriteNameBackByState[(int)state];
            switch (state)
            {
                case CPanelStageMap.StageState.Complete:
                    break;
                case CPanelStageMap.StageState.Now:
                    break;
                case CPanelStageMap.StageState.WaitOpen:
                    // WaitOpen and Disabled both show the WaitOpen group, and only the buy
                    // button's interactability differs.
                    ObjGroupsByState[(int)CPanelStageMap.StageState.WaitOpen].SetActive(true);
                    ButtonBuyForOpenChar.interactable = true;
                    break;
                case CPanelStageMap.StageState.Disabled:
                    ObjGroupsByState[(int)CPanelStageMap.StageState.WaitOpen].SetActive(true);
                    ButtonBuyForOpenChar.interactable = false;
                    break;
            }

            WillUpdate = false;
        }
    }

    public void OnPressBuyForOpenChar()
    {
        MonoSingleton<PlayerDataManager>.Instance.OpenPopupNextCharacter(ItemCharacterType);
        
    }
}
