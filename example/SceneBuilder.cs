// The engine's part for this example: it builds the title scene (0) and the main scene (1) from the
// game's real components, as the Unity scenes and prefabs would hold them. Fields left empty get a
// child object named after them; every button handler is a persistent listener, so clones keep it.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds both scenes in code. Small helpers create named GameObjects, and button handlers are
/// attached by target and method name.
/// </summary>
public static class SceneBuilder
{
    public static void Register()
    {
        // Host.Start calls this before loading scene 0, so both builders are in place when scenes
        // load by index.
        Engine.RegisterScene(0, BuildTitle);
        Engine.RegisterScene(1, BuildMain);
    }

    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps local values. A null parent leaves the object at the scene root,
        // which is where prefabs and templates are built.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static GameObject Obj(string name, Transform parent, string text, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Text>().text = text;
        return go;
    }

    static Component Add(Type type, string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        // Every GameObject already has its transform, so asking for one returns that transform
        // instead of adding a second.
        if (type == typeof(RectTransform) || type == typeof(Transform)) return go.transform;
        // The Image that comes with every Selectable except Slider is what BuildSetting later
        // reads with GetComponent<Image>() for the sound button.
        if (typeof(Selectable).IsAssignableFrom(type) && type != typeof(Slider)) go.AddComponent<Image>();
        return go.AddComponent(type);
    }

    static T Add<T>(string name, Transform parent = null) where T : Component { return (T)Add(typeof(T), name, parent); }

    static Button Btn(string name, Transform parent, Object target, string method, params object[] argument)
    {
        Button b = Add<Button>(name, parent);
        Wire(b, target, method, argument);
        return b;
    }

    static void Wire(Button b, Object target, string method, params object[] argument)
    {
        // Only the first extra argument is passed on. For example, BuildProductRow wires
        // OnPressEarning with false, and with no extra argument the listener takes none.
        if (argument.Length == 0) b.onClick.AddPersistentListener(target, method);
        else b.onClick.AddPersistentListener(target, method, argument[0]);
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Only named sprites are made. For example, Sprites("SpriteFrame", 3) gives SpriteFrame0,
        // SpriteFrame1 and SpriteFrame2.
        return Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();
    }

    /// <summary>Gives each empty public field of a UnityEngine type a child named prefix + field.</summary>
    static T Fill<T>(T component, Transform parent = null, string prefix = "") where T : Component
    {
        // Without a parent, the children nest under the component's own object.
        parent = parent ?? component.transform;
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type type = f.FieldType;
            // || binds looser than &&. A field is skipped when it is already set, so values
            // assigned by hand before Fill stay, or when its type lies outside the UnityEngine
            // namespaces and is not ViewBigNumber; a null namespace counts as "".
            if (f.GetValue(component) != null || (type.Namespace ?? "").StartsWith("UnityEngine") == false && type != typeof(ViewBigNumber)) continue;
            object value = null;
            // A GameObject field gets an empty active child, a Sprite field gets a sprite named
            // after the field, and a Component field gets a child holding that component. Any
            // other type leaves the field null.
            if (type == typeof(GameObject)) value = Obj(prefix + f.Name, parent);
            else if (type == typeof(Sprite)) value = new Sprite { name = f.Name };
            else if (typeof(Component).IsAssignableFrom(type))
            {
                Component c = Add(type, prefix + f.Name, parent);
                // ScrollRect and ViewBigNumber children are filled in turn, under themselves, with
                // the field name and a dot as prefix. A field ScrollStageMap thus gets children
                // named "ScrollStageMap.something".
                if (c is ScrollRect || c is ViewBigNumber) Fill(c, null, f.Name + ".");
                value = c;
            }
            if (value != null) f.SetValue(component, value);
        }
        return component;
    }

    /// <summary>
    /// Unless closeMethod is null, adds a ButtonClose wired to that method on the panel itself.
    /// Null lets a builder make its own close button or have none.
    /// </summary>
    static T Panel<T>(string name, Transform parent, string closeMethod = "OnPressClose") where T : CPanel
    {
        T panel = Add<T>(name, parent);
        if (closeMethod != null) Btn("ButtonClose", panel.transform, panel, closeMethod);
        return panel;
    }

    public static void BuildTitle()
    {
        // The title scene holds only SceneTitle on a Canvas, and Fill creates whatever its empty
        // Unity-typed fields need.
        Add<Camera>("Main Camera");
        Add<EventSystem>("EventSystem");
        Canvas canvas = Add<Canvas>("Canvas");
        SceneTitle title = Add<SceneTitle>("SceneTitle", canvas.transform);
        Fill(title);
    }

    public static void BuildMain()
    {
        Camera camera = Add<Camera>("UICamera");
        Add<EventSystem>("EventSystem");
        Add<SceneMain>("SceneMain");
        Transform root = Add<Canvas>("Canvas").transform;

        // Built once and shared: TutorialManager and the product row prefab both get this same
        // prefab.
        GameObject touchHere = Engine.MakePrefab(Obj("TutorialTouchHere", null, "tap here"));

        PopupManager popups = BuildPopups(root, camera);

        UIManager ui = Add<UIManager>("UIManager", root);
        // (int)CharacterType.Max is the count, so there is one background sprite per character
        // type.
        ui.SpritesGameBG = Sprites("SpriteGameBG", (int)CharacterType.Max);
        ui.SpritesListItemBackground = Sprites("SpriteListItemBackground", 2);
        // The alarm and the money effect start inactive.
        ui.ObjMessageAlarm = Obj("ObjMessageAlarm", ui.transform, false);
        ui.TextMessageAlarm = Add<Text>("TextMessageAlarm", ui.ObjMessageAlarm.transform);
        ui.ObjGetMoneyEffect = Obj("ObjGetMoneyEffect", ui.transform, "$$$", false);

        Add<TutorialManager>("TutorialManager", root).PrefabTouchHere = touchHere;
        UIModalLoading loading = Add<UIModalLoading>("UIModalLoading", root);
        loading.ObjLoading = Obj("ObjLoading", loading.transform, "Loading...", false);

        // GameMain's fields are set by hand first. Fill(main) further down then creates only those
        // still null.
        GameMain main = Add<GameMain>("GameMain", root);
        Transform m = main.transform;
        main.UICamera = camera;
        main.BaseCanvas = root.GetComponent<Canvas>();
        main.ButtonBottomManager = Btn("ButtonBottomManager", m, main, "OnPressViewManagerPanel");
        main.ObjManagerHireAlarmIcon = Obj("ObjManagerHireAlarmIcon", main.ButtonBottomManager.transform, "!");
        main.ObjBuyItemAlarmIcon = Obj("ObjBuyItemAlarmIcon", Btn("ButtonShop", m, main, "OnPressViewShopPanel").transform, "!");
        main.ObjAlarmNextStage = Obj("ObjAlarmNextStage", Btn("ButtonStageMap", m, main, "OnPressViewStageMap").transform, "!");
        Btn("ButtonRestart", m, main, "OnPressViewRestart");
        Btn("ButtonSetting", m, main, "OnPressViewSettingPanel");
        main.TextUpgradeLevelUnit = Add<Text>("TextUpgradeLevelUnit", Btn("ButtonUpgradeLevelUnit", m, main, "OnPressUpgradeLevelUnit").transform);
        // The icon is a RawImage. A Button is added on the same object and wired, so "tap
        // ButtonCrossPromotion" can reach it.
        main.ImageDorteriaCrossPromotionButtonIcon = Add<RawImage>("ButtonCrossPromotion", m);
        Wire(main.ImageDorteriaCrossPromotionButtonIcon.gameObject.AddComponent<Button>(), main, "OnPressCrossPromotionIcon");
        main.ButtonWatchADGetOneTimeMoney = Btn("ButtonWatchADGetOneTimeMoney", m, main, "OnPressADOneTimeGetMoney");
        main.ButtonWatchADProductionTimeMultiply = Btn("ButtonWatchADProductionTimeMultiply", m, main, "OnPressADProductionTimeMultiply");
        main.ButtonWatchADFullPrimeTimeGauge = Btn("ButtonWatchADFullPrimeTimeGauge", m, main, "OnPressADFullPrimeTimeGauge");
        main.SpriteCharIcons = Sprites("SpriteCharIcon", (int)CharacterType.Max);
        main.PrefabItems = BuildProductRow(touchHere);
        // The reward panel starts inactive, and its claim button is added once the prime time
        // panel exists.
        main.ObjRewardPrimeStarPanel = Obj("ObjRewardPrimeStarPanel", root, "You got a prime star!", false);
        main.AnimatorRewardPrimeStar = main.ObjRewardPrimeStarPanel.AddComponent<Animator>();
        Fill(main);

        // Prime time is built before the panel list so the reward panel's claim button can target
        // it.
        CPanelPrimeTime primeTime = BuildPrimeTime(root);
        Btn("ButtonGetStarClaim", main.ObjRewardPrimeStarPanel.transform, primeTime, "OnPressGetStarClaim");
        main.subPanelList = new CPanel[]
        {
            BuildManagerList(root), BuildResume(root), primeTime, BuildShop(root), BuildSetting(root), BuildStageMap(root), BuildAskRestart(root),
        };
        // After every builder has wired its parts, each panel is filled only where fields were
        // left empty.
        foreach (CPanel panel in main.subPanelList) Fill(panel);
    }

    static PopupManager BuildPopups(Transform root, Camera camera)
    {
        PopupManager pm = Add<PopupManager>("PopupManager", root);
        pm.PopupCamera = camera;
        // The back blocker is an EventTrigger, not a Button, so a tap fires its single entry,
        // which calls OnPressBackBlocker.
        EventTrigger back = Add<EventTrigger>("BackBlocker", pm.transform);
        var entry = new EventTrigger.Entry();
        entry.callback.AddPersistentListener(pm, "OnPressBackBlocker");
        back.triggers.Add(entry);
        pm.EventTriggerBackBlocking = back;

        // The assignment inside the expression stores ObjCommonPanel and yields its transform in
        // one step.
        Transform common = (pm.ObjCommonPanel = Obj("ObjCommonPanel", pm.transform)).transform;
        pm.TextDescription = Add<Text>("TextDescription", common);
        GameObject ok = Obj("ButtonGroupOK", common), okIcon = Obj("ButtonGroupOKIncIcon", common), yesNo = Obj("ButtonGroupYesNo", common);
        // Group order is OK, OK with icon, then yes/no.
        pm.ObjButtonGroups = new[] { ok, okIcon, yesNo };
        pm.TextButtonOK = Add<Text>("TextButtonOK", Btn("ButtonOK", ok.transform, pm, "OnPressOK").transform);
        // Both OK buttons call the same OnPressOK.
        Button okIconButton = Btn("ButtonOKIncIcon", okIcon.transform, pm, "OnPressOK");
        pm.TextButtonOKIncIcon = Add<Text>("TextButtonOKIncIcon", okIconButton.transform);
        pm.ImageButtonOKIcon = Add<Image>("ImageButtonOKIcon", okIconButton.transform);
        pm.ObjYesButton = Btn("ButtonYes", yesNo.transform, pm, "OnPressYes").gameObject;
        Btn("ButtonNo", yesNo.transform, pm, "OnPressNo");
        pm.ObjButtonClose = Btn("ButtonClosePopup", common, pm, "OnPressClose").gameObject;
        pm.SpriteButtonIcons = Sprites("SpriteButtonIcon", 1);

        GameObject ad = PopupPrefab<PopupAskWatchAD>("PopupAskWatchAD", null);
        Btn("ButtonWatchAD", ad.transform, ad.GetComponent<PopupAskWatchAD>(), "OnPressWatchAD");
        // Slot 0 stays null, and the last three slots share the one ask-watch-AD prefab.
        pm.PrefabPopupTypes = new[]
        {
            null,
            PopupPrefab<PopupCrossPromotion>("PopupCrossPromotion", null, "ButtonDownload", "OnPressDownload"),
            PopupPrefab<PopupData>("PopupCartoon", "Dad dreams of his own lemonade stand..."),
            PopupPrefab<PopupData>("PopupCredit", "Credits: the game team"),
            ad, ad, ad,
        };
        return pm;
    }

    /// <summary>
    /// Built at the scene root with an optional text child and an optional extra button. A close
    /// button calling OnEventClose is always added, then the popup is filled and turned into a
    /// prefab.
    /// </summary>
    static GameObject PopupPrefab<T>(string name, string text, params string[] buttonAndMethod) where T : PopupData
    {
        T popup = Add<T>(name);
        if (text != null) Obj("TextPopup", popup.transform, text);
        // buttonAndMethod is read as a pair, a button name then a method, for example
        // ButtonDownload and OnPressDownload.
        if (buttonAndMethod.Length > 0) Btn(buttonAndMethod[0], popup.transform, popup, buttonAndMethod[1]);
        Btn("ButtonClosePopup", popup.transform, popup, "OnEventClose");
        Fill(popup);
        return Engine.MakePrefab(popup.gameObject);
    }

    static GameObject BuildProductRow(GameObject touchHere)
    {
        ListItemProduct row = Add<ListItemProduct>("ListItemProduct");
        Transform r = row.transform;
        GameObject locked = Obj("GroupLock", r), ready = Obj("GroupReady", r), run = Obj("GroupRun", r);
        // Group order is lock, ready, then run.
        row.ObjGroups = new[] { locked, ready, run };
        row.TextLockName = Add<Text>("TextLockName", locked.transform);
        row.TextLockCost = Add<Text>("TextLockCost", locked.transform);
        row.TextReadyTitle = Add<Text>("TextReadyTitle", ready.transform);
        row.TextReadyCost = Add<Text>("TextReadyCost", ready.transform);
        Btn("ButtonReadyToMake", ready.transform, row, "OnPressReadyToMake");
        row.ButtonMakeIcon = Btn("ButtonMakeIcon", run.transform, row, "OnPressEarning", false);
        row.ButtonRunUpgrade = Btn("ButtonRunUpgrade", run.transform, row, "OnPressUpgrade");
        row.PrefabTutorialTouchHere = touchHere;
        // Fill creates the remaining fields under GroupRun. The header text, the MAX text and the
        // manager image exist only after this call, so the lines below must follow it.
        Fill(row, run.transform);
        row.TextRunUpgradeLevelHeader.text = "Upgrade";
        row.TextMaxUpgradeLevel.text = "MAX";
        // By default the MAX label is hidden and the working manager image is disabled.
        row.TextMaxUpgradeLevel.gameObject.SetActive(false);
        row.ImageWorkingManager.enabled = false;
        return Engine.MakePrefab(row.gameObject);
    }

    static CPanelManagerList BuildManagerList(Transform root)
    {
        CPanelManagerList panel = Panel<CPanelManagerList>("PanelManager", root, null);
        // This panel gets no button from Panel; its own close button is kept in ButtonClose.
        panel.ButtonClose = Btn("ButtonClose", panel.transform, panel, "OnPressClose");
        ListItemManager item = Add<ListItemManager>("ListItemManager", panel.transform);
        item.ButtonHire = Btn("ButtonHire", item.transform, item, "OnPressHire");
        item.ObjAlreadySet = Obj("ObjAlreadySet", item.transform, "hired");
        // The list item template is filled, then deactivated, and stored as BaseListItem.
        Fill(item).gameObject.SetActive(false);
        panel.BaseListItem = item.gameObject;
        return panel;
    }

    static CPanelAppResumeEarning BuildResume(Transform root)
    {
        CPanelAppResumeEarning panel = Panel<CPanelAppResumeEarning>("PanelAppResume", root, null);
        // It pops up without the slide: at start the server time comes back within a frame, and
        // Show ignores a panel whose slide-out from GameMain's HideAllSubPanels still runs.
        panel.ShowOpenCloseTween = false;
        Obj("TextWelcomeBack", panel.transform, "Welcome back! While you were away you earned");
        Btn("ButtonContinue", panel.transform, panel, "OnPressContinue");
        Btn("ButtonWatchAd", panel.transform, panel, "OnPressWatchAd");
        return panel;
    }

    static CPanelPrimeTime BuildPrimeTime(Transform root)
    {
        CPanelPrimeTime panel = Panel<CPanelPrimeTime>("PanelPrimeTime", root, null);
        Transform p = panel.transform;
        // The touch button lives under CanvasGroupUI, and the final Fill puts the panel's
        // remaining fields there too.
        panel.CanvasGroupUI = Add<CanvasGroup>("CanvasGroupUI", p);
        Btn("ButtonTouchRange", panel.CanvasGroupUI.transform, panel, "OnPressTouchRange");

        // All three sub-popups start inactive.
        GameObject start = Obj("SubPopupStart", p, false);
        start.AddComponent<CPanelPrimeTime_PopupStart>();
        panel.TextSubPopupStartTime = Add<Text>("TextSubPopupStartTime", start.transform);
        // The start button calls OnPressSubPopupClose on the panel.
        Btn("ButtonStart", start.transform, panel, "OnPressSubPopupClose");

        Transform result = Obj("SubPopupResult", p, false).transform;
        GameObject clear = Obj("ObjSubPopupClearGroup", result);
        // There is a single clear group, holding the badge and the remaining star text.
        panel.ObjSubPopupClearGroups = new[] { clear };
        panel.ObjClearBadge = Obj("ObjClearBadge", clear.transform);
        panel.TextNextStageRemainPrimeStar = Add<Text>("TextNextStageRemainPrimeStar", clear.transform);
        panel.ButtonWatchAD = Btn("ButtonWatchAD", result, panel, "OnPressWatchAd");
        panel.TextDoubleMoneyDesc = Obj("TextDoubleMoneyDesc", result, "Watch an ad to earn it again").GetComponent<Text>();
        Btn("ButtonClaim", result, panel, "OnPressClaim");
        panel.ImageSubPopupTitle = Add<Image>("ImageSubPopupTitle", result);
        panel.TextSubPopupEarnedMoney = Add<Text>("TextSubPopupEarnedMoney", result);
        panel.TextSubPopupTouchCount = Add<Text>("TextSubPopupTouchCount", result);
        panel.TextSubPopupEarnedMoneyForWatchAD = Add<Text>("TextSubPopupEarnedMoneyForWatchAD", result);

        GameObject readyGo = Obj("SubPopupReadyGo", p, false);
        panel.ImageReadyGoFont = Add<Image>("ImageReadyGoFont", readyGo.transform);
        // Four slots, of which the second and third both hold the result sub-popup.
        panel.ObjSubPopups = new[] { start, result.gameObject, result.gameObject, readyGo };
        panel.SpirtesClearOrFail = Sprites("SpriteClearOrFail", 2);
        // There are two clear/fail sprites and four countdown sprites.
        panel.Sprite321Go = Sprites("Sprite321Go", 4);
        return Fill(panel, panel.CanvasGroupUI.transform);
    }

    static CPanelShop BuildShop(Transform root)
    {
        CPanelShop panel = Panel<CPanelShop>("PanelShop", root);
        CViewPerk perks = Add<CViewPerk>("ViewPerk", panel.transform);
        ListItemPerk item = Add<ListItemPerk>("ListItemPerk", perks.transform);
        item.ButtonBuy = Btn("ButtonBuy", item.transform, item, "OnPressBuy");
        item.ObjSetted = Obj("ObjSetted", item.transform, "owned");
        Fill(item).gameObject.SetActive(false);
        perks.BaseListItem = item.gameObject;
        Fill(perks);
        // View order is Perk, Buff, Gold, and only the Perk view stays active.
        panel.ObjGroupViews = new[] { perks.gameObject, Add<CViewBuff>("ViewBuff", panel.transform).gameObject, Add<CViewGold>("ViewGold", panel.transform).gameObject };
        panel.ObjGroupViews[1].SetActive(false);
        panel.ObjGroupViews[2].SetActive(false);
        ToggleGroup tabs = Add<ToggleGroup>("Tabs", panel.transform);
        foreach (string tab in new[] { "Perk", "Buff", "Gold" })
        {
            Toggle toggle = Add<Toggle>("Tab" + tab, tabs.transform);
            // isOn is set before the listener is added, so the initial value calls no handler.
            // Only TabPerk starts on.
            toggle.isOn = tab == "Perk";
            toggle.group = tabs;
            // Each tab calls OnValueChangedTab plus its name, for example OnValueChangedTabGold.
            toggle.onValueChanged.AddPersistentListener(panel, "OnValueChangedTab" + tab);
        }
        return panel;
    }

    static CPanelSetting BuildSetting(Transform root)
    {
        CPanelSetting panel = Panel<CPanelSetting>("PanelSetting", root);
        Button sound = Btn("ButtonSound", panel.transform, panel, "OnPressSound");
        // The sound button's Image is the one Add created alongside it.
        panel.ImageButtonSound = sound.GetComponent<Image>();
        panel.TextButtonText = Add<Text>("TextButtonText", sound.transform);
        Btn("ButtonFAQ", panel.transform, panel, "OnPressFAQ");
        Btn("ButtonCredit", panel.transform, panel, "OnPressCredit");
        return panel;
    }

    static CPanelStageMap BuildStageMap(Transform root)
    {
        CPanelStageMap panel = Panel<CPanelStageMap>("PanelStageMap", root);
        CViewStageMapState state = Add<CViewStageMapState>("CViewStageMapState", panel.transform);
        state.gameObject.AddComponent<CanvasGroup>();
        state.gameObject.AddComponent<Image>();
        // The state view is itself tappable; a Button on its own object calls OnPressThis.
        Wire(state.gameObject.AddComponent<Button>(), state, "OnPressThis");
        // (int)StageState.Max is the count, so there is one sprite per stage state.
        state.SpriteFramesByState = Sprites("SpriteFrame", (int)CPanelStageMap.StageState.Max);
        state.SpriteNameBacksByState = Sprites("SpriteNameBack", (int)CPanelStageMap.StageState.Max);
        state.SpritesCharImage = Sprites("SpriteChar", (int)CharacterType.Max);
        panel.BaseStageMapState = Fill(state);

        // ScrollStageMap is created by this Fill, so it must come before the item is placed in its
        // content.
        Fill(panel);
        ListItemStageMap item = Add<ListItemStageMap>("ListItemStageMap", panel.ScrollStageMap.content);
        Transform info = Obj("Info", item.transform).transform;
        // State groups are made in the order Complete, Now, Disabled, WaitOpen. The next line
        // reads the group at index (int)StageState.WaitOpen from this array.
        item.ObjGroupsByState = new[] { "Complete", "Now", "Disabled", "WaitOpen" }.Select(s => Obj("State" + s, item.transform)).ToArray();
        Transform waitOpen = item.ObjGroupsByState[(int)CPanelStageMap.StageState.WaitOpen].transform;
        item.ButtonBuyForOpenChar = Btn("ButtonBuyForOpenChar", waitOpen, item, "OnPressBuyForOpenChar");
        item.TextNeedSalesPoint = Add<Text>("TextNeedSalesPoint", waitOpen);
        item.SpritesCharImage = Sprites("SpriteChar", (int)CharacterType.Max);
        item.SpriteFrameByState = Sprites("SpriteFrame", (int)CPanelStageMap.StageState.Max);
        item.SpriteNameBackByState = Sprites("SpriteNameBack", (int)CPanelStageMap.StageState.Max);
        // The item's remaining fields are created under Info, and the filled item becomes the
        // template.
        panel.BaseItemStageMap = Fill(item, info).gameObject;
        return panel;
    }

    static CPanelAskRestart BuildAskRestart(Transform root)
    {
        // The close button calls Hide instead of OnPressClose.
        CPanelAskRestart panel = Panel<CPanelAskRestart>("PanelAskRestart", root, "Hide");
        // The confirm button is kept as ButtonRestart and calls OnPressRestart.
        panel.ButtonRestart = Btn("ButtonConfirmRestart", panel.transform, panel, "OnPressRestart");
        return panel;
    }
}
