/*
 * One shared manager shows either a prefab popup picked by PopupType or a common panel with OK or
 * Yes/No buttons. OpenPopup hides the common panel and instantiates the matching prefab beside it.
 * OpenCommonOK and OpenCommonYesNo fill in the panel, store callbacks in fields and call
 * SetCommonPopupData, which picks the button group and shows the manager. Each button handler runs
 * its stored callback and then OnPressClose, which runs the close callback and hides the manager.
 * IsActive changes only through Show and Hide, and PopupData also calls Hide when a prefab popup
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public enum PopupType
{
    Common = 0,
    CrossPromotion,
    Cartoon,
    Credit,
    AskWatchADGetOneTimeMoney,
    AskWatchADProductionTimeMultiply,
    AskWatchADFullPrimeTimeGauge,
}

public class PopupManager : MonoSingleton<PopupManager>
{
    [HideInInspector]
    public bool IsActive = false;
    public PopupType CurrentPopupType = PopupType.Common;

    public Camera PopupCamera;
    public Text TextDescription;
    public Text TextButtonOK, TextButtonOKIncIcon;
    public Image ImageButtonOKIcon;
    public GameObject ObjYesButton; // NoButton 은 OK 버튼이 Off 되면 그에 맞게 변경
    public GameObject[] ObjButtonGroups; // NormalButtons(OK), IconButtons(Retry, ReturnToLobby), YesNoButtons'
    public GameObject ObjButtonClose;
    public EventTrigger EventTriggerBackBlocking;
    public Sprite[] SpriteButtonIcons;

    Action mActionOK = null;
    Action mActionClose = null;
    Action mActionYes = null;
    Action mActionNo = null;

    public GameObject ObjCommonPanel;
    public GameObject[] PrefabPopupTypes;

    public PopupData CurrentPopupData;
    // Use this for initialization
    void Start ()
    {
        // Starts hidden, so IsActive is false until a popup opens.
        Hide();
    }

    void Show()
    {
        gameObject.SetActive(true);
        IsActive = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        IsActive = false;
    }

    public void OpenPopup(PopupType popupType)
    {
        // A second request while any popup is showing is dropped, not queued.
        if (IsActive)
            return;

        CurrentPopupType = popupType;
        // Prefabs are indexed by enum value, so their order must follow PopupType; for example
        // Cartoon (2) uses PrefabPopupTypes[2].
        CurrentPopupData = PrefabPopupTypes[(int)popupType].GetComponent<PopupData>();

        ObjCommonPanel.gameObject.SetActive(false);

        GameObject copiedPopup = Instantiate(PrefabPopupTypes[(int)popupType]);

        // Passing false keeps the prefab's local layout instead of its world position under the
        // shared parent.
        copiedPopup.transform.SetParent(ObjCommonPanel.transform.parent, false);
        copiedPopup.transform.localPosition = Vector3.zero;
        // Background taps are switched off while a prefab popup shows; it closes through
        // PopupData.OnEventClose.
        DisableBackCloseEvent();
        Show();
    }

    /// <summary>
    /// Open Common OK popup
    /// </summary>
    /// <param name="message">Text message</param>
    /// <param name="btnText">Text on the OK button</param>
    /// <param name="iconType">Icon image</param>
    /// <param name="eventClose">Not OK close event</param>
    public void OpenCommonOK(string message, 
        string btnText = "", 
        PopupButtonIconType iconType = PopupButtonIconType.None,
        Action eventOK = null, 
        Action eventClose = null,
        bool enableCloseButton = true,
        bool enableBackBlockingClose = true)
    {
        if (string.IsNullOrEmpty(btnText))
            btnText = "OK";

        TextDescription.text = message;
        
        // The icon variant has its own label, so only the label matching the chosen button type is
        // set.
        if (iconType == PopupButtonIconType.None)
            TextButtonOK.text = btnText;
        else
            TextButtonOKIncIcon.text = btnText;

        mActionOK = eventOK;
        mActionClose = eventClose;

        SetCommonPopupData(iconType == PopupButtonIconType.None ? PopupButtonType.OK : PopupButtonType.OKIncIcon, enableCloseButton, enableBackBlockingClose, iconType);        
    }

    public void OpenCommonYesNo(string message,
        Action eventYes = null,
        Action eventNo = null,
        Action eventClose = null,
        bool enableCloseButton = true,
        bool enableBackBlockingClose = true)
    {
        TextDescription.text = message;

        mActionYes = eventYes;
        mActionNo = eventNo;
        mActionClose = eventClose;

        SetCommonPopupData(PopupButtonType.YesNo, enableCloseButton, enableBackBlockingClose);
    }

    void SetCommonPopupData(
        PopupButtonType buttonType,
        bool enableCloseButton,
        bool enableBackBlockingClose,
        PopupButtonIconType okButtonIconType = PopupButtonIconType.None)
    {
        CurrentPopupType = PopupType.Common;
        ObjCommonPanel.gameObject.SetActive(true);

        for (int i = 0; i < ObjButtonGroups.Length; ++i)
        {
            // Only the group whose index equals the PopupButtonType value stays active; every
            // other group is turned off.
            ObjButtonGroups[i].SetActive(i == (int)buttonType);
        }

        if (okButtonIconType != PopupButtonIconType.None)
        {
            // Sprites are indexed by icon type value; with None the previous sprite is left
            // unchanged.
            ImageButtonOKIcon.sprite = SpriteButtonIcons[(int)okButtonIconType];
        }

        if (enableBackBlockingClose)
            EnableBackCloseEvent();
        else
            DisableBackCloseEvent();

        ObjButtonClose.SetActive(enableCloseButton);

        Show();
    }

    public void OnPressOK()
    {
        if( mActionOK != null)
            mActionOK();

        // OK, Yes and No all end in OnPressClose, so the close callback runs after each of them
        // too.
        OnPressClose();
    }

    public void OnPressYes()
    {
        if(mActionYes != null)
            mActionYes();

        OnPressClose();
    }

    public void OnPressNo()
    {
        if(mActionNo != null)
            mActionNo();

        OnPressClose();
    }

    public void OnPressClose()
    {
        if( mActionClose != null)
            mActionClose();
        
        Hide();
    }

    public void OnPressBackBlocker()
    {
        OnPressClose();
    }

    void EnableBackCloseEvent()
    {
        // Sets the first persistent listener of the first trigger entry to run at runtime;
        // DisableBackCloseEvent sets that same listener to Off.
        EventTriggerBackBlocking.triggers[0].callback.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
    }

    void DisableBackCloseEvent()
    {
        EventTriggerBackBlocking.triggers[0].callback.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);
    }
}
