/*
 * Drives the main game screen. On start it builds one list row for each product of the current
 * character, slides the rows in one by one, and then either checks earnings from the time away or,
 * on a first play, opens the cartoon popup. Every fixed step it refreshes the money readout, the
 * hire and shop alarm badges, franchise revenue and the cooldown fills of the three ad buttons,
 * and it starts the first-upgrade or first-manager tutorial once its conditions hold. Sub-panels
 * are found by casting a CPanel.SubPanelMenu value to an index into subPanelList. Rows are found
 * by product index through dicItemProducts, which lets other code reach a product's row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using dorteria;

public class GameMain : MonoSingleton<GameMain>
{
	public Camera UICamera;
	public Canvas BaseCanvas;

	public Image ImageGameBG;
	public Transform PosMoney;

	/// <summary>
	/// subPanelList is indexed by (int)CPanel.SubPanelMenu, so its order must match the enum.
	/// ShowPanel, CloseSubPanel and the resume check all depend on that order.
	/// </summary>
	[Header("PanelMenuList")]
	public CPanel[] subPanelList;
	public GameObject ObjRewardPrimeStarPanel;
	public Animator AnimatorRewardPrimeStar;

	[Space(10)]
	public ViewBigNumber TextUserMoney;
	public Text TextUltCoin;
	public Text TextSalesPoint;
	public Image ImageCharIcon;
	public Text TextCharName;
	public GameObject ObjAlarmNextStage;
	/// <summary>
	/// Sized to CharacterType.Max and indexed by (int)characterType in CreateProductList, so it
	/// needs one sprite for each character.
	/// </summary>
	public Sprite[] SpriteCharIcons = new Sprite[(int)CharacterType.Max];

	//Item List
	public ScrollRect ScrollRectMainListView;
	public GameObject PrefabItems;

	//manager
	public Text TextUpgradeLevelUnit;

	public GameObject ObjManagerHireAlarmIcon;
	public GameObject ObjBuyItemAlarmIcon;

	/// <summary>
	/// None means no panel is recorded as open. HideAllSubPanels hides the panels but leaves this
	/// value as it is.
	/// </summary>
	[HideInInspector]
	public CPanel.SubPanelMenu CurrentSubPanel = CPanel.SubPanelMenu.None;
	
	public CanvasGroup CanvasGroupMain;
	public GameObject ObjGroupPrimeTImeGraph;
	/// <summary>
	/// Maps a product index to its instantiated list row. CreateProductList rebuilds it, and every
	/// method that addresses a row by product reads it.
	/// </summary>
	Dictionary<int, ListItemProduct> dicItemProducts = new Dictionary<int, ListItemProduct>();
	/// <summary>
	/// Stays -1 until a row is created, and is assigned only while it is still -1.
	/// </summary>
	int firstProductIndex = -1;
	/// <summary>
	/// Holds the resume check started from OnApplicationPause, so that a later resume can stop a
	/// check that is still waiting on server time. The check started from Start is not stored here.
	/// </summary>
	Coroutine resumeCheckCoroutine;

	public GameObject ObjFullBlocking;

	public Text TextDBG_MPS;

	//CrossPromotion Variable
	public RawImage ImageDorteriaCrossPromotionButtonIcon;
	public Button ButtonBottomManager;

	[Header("AD Buttons")]
	public Button ButtonWatchADProductionTimeMultiply;
	public Image ImageWatchADProductionTimeMultiplyFilled;
	public Button ButtonWatchADGetOneTimeMoney;
	public Image ImageWatchADGetOneTimeMoneyFilled;
	public Button ButtonWatchADFullPrimeTimeGauge;
	public Image ImageWatchADFullPrimeTimeGaugeFilled;

	/// <summary>
	/// Runs as a coroutine so the entrance animation of the rows can span several frames.
	/// </summary>
	IEnumerator Start ()
	{
		if(TextDBG_MPS != null)
			TextDBG_MPS.gameObject.SetActive(false);

		// App info is requested only when the header flag equals 1. The icon stays hidden until
		// RefreshCrossPromotionIcon runs after the row animation.
		if(MonoSingleton<DataManager>.Instance.HeaderData.EnableDorteriaCrossPromotion == 1)
		{
			CM_main.instance.callAppInfo("FB", "all", GlobalSetting.GetStoreMarketString());
		}	

		HideAllSubPanels();

		ObjFullBlocking.SetActive(false);

		if(ImageDorteriaCrossPromotionButtonIcon != null)
		{
			//게임 시작시에는 아직 cross promotion 요청 처리 여부를 알 수 없음
			ImageDorteriaCrossPromotionButtonIcon.gameObject.SetActive(false);
		}
		
		CreateProductList(MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType);

		AudioController.PlayMusic("bgm_01");
		
		// A returning player gets the resume-earnings check. A first play has no earlier session
		// to measure, so it shows the cartoon popup and fetches server time directly.
		if(MonoSingleton<PlayerDataManager>.Instance.IsFirstPlay == false)
		{
			StartCoroutine(CheckTimeAndOpenResumeEarnMoneyPopup(true));
		}
		else
		{
			MonoSingleton<PopupManager>.Instance.OpenPopup(PopupType.Cartoon);
			StartCoroutine(MonoSingleton<UIManager>.Instance.getServerTimeNew(true));
		}

		updateViewUpgradeLevelUnit();

		UpdateView();

		//프리팹이 열린 후 애니메이션 시작
		foreach(ListItemProduct listItem in dicItemProducts.Values)
		{
			// The rows stay at zero scale through the yield. The next loop restores their scale
			// and tweens each row's anchored X from 0 to where the row sits.
			listItem.transform.localScale = Vector2.zero;
		}
		yield return null;

		foreach(ListItemProduct listItem in dicItemProducts.Values)
		{
			RectTransform rt = listItem.GetComponent<RectTransform>();
			listItem.transform.localScale = Vector2.one;
			rt.DOAnchorPosX(0f, 0.4f, false).From().SetEase(Ease.OutBack);
			// Starts the rows 0.09 s apart. With 10 rows, the last one starts sliding about 0.81 s
			// after the first.
			yield return new WaitForSeconds(0.09f);
		}

		RefreshCrossPromotionIcon();

		// The first-make tutorial is skipped on a first play and once it has been done. It points
		// at the make button of the first product's row.
		if(!MonoSingleton<PlayerDataManager>.Instance.IsFirstPlay
			&& !MonoSingleton<PlayerDataManager>.Instance.LocalDatas.DidTutorialFirstMake)
		{
			MonoSingleton<TutorialManager>.Instance.StartCoroutine(MonoSingleton<TutorialManager>.Instance.StartTutorial_FirstMake(MonoSingleton<GameMain>.Instance.GetFirstMakeIconButtonForTutorial()));
		}
	}

	//캐릭터의 상품 리스트 생성
	public void CreateProductList(CharacterType characterType)
	{
		// The background sprite and, further down, the character icon are both indexed by the
		// character enum value.
		ImageGameBG.sprite = MonoSingleton<UIManager>.Instance.SpritesGameBG[(int)characterType];

		ScrollRectMainListView.content.SetLocalPositionY(0f);

		// The old rows are destroyed before the map is cleared, so that no GameObject outlives its
		// entry.
		foreach(ListItemProduct item in dicItemProducts.Values)
		{
			Destroy(item.gameObject);
		}
		dicItemProducts.Clear();

		int prevIndex = -1;
		// A product belongs to a character when its Category equals the enum value plus one, so
		// the first character type takes category 1. Rows are created in the dictionary's
		// enumeration order.
		foreach(ProductData data in MonoSingleton<DataManager>.Instance.dicProductData.Values)
		{
			if(data.Category == (int)characterType + 1)
			{
				// Working data is created on demand, so every listed product has an entry before
				// its row reads it.
				if(MonoSingleton<PlayerDataManager>.Instance.dicWorkingData.ContainsKey(data.Index) == false)
					MonoSingleton<PlayerDataManager>.Instance.AddWorkingData(data.Index);

				//항상 처음 상품은 오픈되도록
				if(prevIndex == -1)
				{
					// Only the first product of the list is raised from level 0 to level 1. The
					// player therefore always owns at least one product of this character.
					if(MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[data.Index].Level == 0)
						MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[data.Index].Level = 1;
				}

				GameObject objSetItem = Instantiate<GameObject>(PrefabItems);
				objSetItem.transform.SetParent(ScrollRectMainListView.content.transform, false);
				// Each row receives the index of the product before it, and -1 for the first row.
				objSetItem.GetComponent<ListItemProduct>().SetData(data.Index, prevIndex);
				prevIndex = data.Index;
				if(firstProductIndex == -1)
				{
					firstProductIndex = data.Index;
				}

				dicItemProducts[data.Index] = objSetItem.GetComponent<ListItemProduct>();
			}
		}
		// The prime-time product is reset only after the new list exists.
		MonoSingleton<PlayerDataManager>.Instance.LocalDatas.CurrentPrimeTimeProductIndex = MonoSingleton<DataManager>.Instance.GetResettedPrimeTimeProductIndex();
		ImageCharIcon.sprite = SpriteCharIcons[(int)characterType];
		
		Util.SetFont(TextCharName);
		TextCharName.text = DataManager.GetCharacterName(characterType);
	}

	public GameObject GetFirstMakeIconButtonForTutorial()
	{
		// Requires a row for firstProductIndex. Before CreateProductList has created one, the
		// dictionary lookup throws.
		return dicItemProducts[firstProductIndex].ButtonMakeIcon.gameObject;
	}
	public void SetTutorialTouchHere(bool active)
	{
		dicItemProducts[firstProductIndex].SetTutorialMakeMoney(active);
	}

	//manager
	public void SetHireManager(int productIndex)
	{
		// The row's manager icon is updated only when the product has a row on screen. The hired
		// flag is always written, so dicWorkingData must already hold the product.
		if(dicItemProducts.ContainsKey(productIndex))
		{
			dicItemProducts[productIndex].ShowManagerIcon();
		}

		MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[productIndex].IsHiredManager = true;
	}

	void Update()
	{
		// Advances the ad timers every rendered frame. FixedUpdate only reads them.
		MonoSingleton<PlayerDataManager>.Instance.LocalDatas.ProcessADTime();
	}

	void FixedUpdate()
	{
		// Polls the state every physics step instead of reacting to events.
		TextUserMoney.SetData(MonoSingleton<PlayerDataManager>.Instance.Money, "$");

		checkHireAlarmIcon();
		checkShopAlarmIcon();

		MonoSingleton<PlayerDataManager>.Instance.ProcessFranchiseRevenue();

        // A fill shows the remaining time as a fraction of the full span. For example, 30 s left
        // of a 120 s cooldown gives a fill of 0.25. The button is disabled while that time is
        // above zero, and interactable is written only when it changes.
        if(MonoSingleton<PlayerDataManager>.Instance.LocalDatas.RemainADOneTimeGetCoolTime > 0f)
        {
			ImageWatchADGetOneTimeMoneyFilled.fillAmount = MonoSingleton<PlayerDataManager>.Instance.LocalDatas.RemainADOneTimeGetCoolTime / MonoSingleton<DataManager>.Instance.HeaderData.ADOneTimeGetMoneyCoolTimeSec;
			
			if(ButtonWatchADGetOneTimeMoney.interactable == true)
			{
				ButtonWatchADGetOneTimeMoney.interactable = false;
			}
        }
        else
        {
			if(ButtonWatchADGetOneTimeMoney.interactable == false)
			{
				ButtonWatchADGetOneTimeMoney.interactable = true;
			}
        }

        // This button is driven by the boost's remaining active time, not by a cooldown, so it
        // stays disabled while the boost runs.
        if(MonoSingleton<PlayerDataManager>.Instance.LocalDatas.RemainADProductionTimeActiveTimeSec > 0f)
        {
			ImageWatchADProductionTimeMultiplyFilled.fillAmount = MonoSingleton<PlayerDataManager>.Instance.LocalDatas.RemainADProductionTimeActiveTimeSec / MonoSingleton<DataManager>.Instance.HeaderData.ADProductionTimeActivatedTimeSec;

			if(ButtonWatchADProductionTimeMultiply.interactable == true)
			{
				ButtonWatchADProductionTimeMultiply.interactable = false;
			}
        }
        else
        {
            if(ButtonWatchADProductionTimeMultiply.interactable == false)
			{
				ButtonWatchADProductionTimeMultiply.interactable = true;
			}
        }

		
		if(MonoSingleton<PlayerDataManager>.Instance.LocalDatas.RemainADFullPrimeTimeGaugeCoolTime > 0f)
        {
			ImageWatchADFullPrimeTimeGaugeFilled.fillAmount = MonoSingleton<PlayerDataManager>.Instance.LocalDatas.RemainADFullPrimeTimeGaugeCoolTime / MonoSingleton<DataManager>.Instance.HeaderData.ADPrimeTimeGaugeFullCoolTimeSec;

			if(ButtonWatchADFullPrimeTimeGauge.interactable == true)
			{
				ButtonWatchADFullPrimeTimeGauge.interactable = false;
			}
        }
        else
        {
            if(ButtonWatchADFullPrimeTimeGauge.interactable == false)
			{
				ButtonWatchADFullPrimeTimeGauge.interactable = true;
			}
        }

		// The first-upgrade tutorial runs for the Girl character once money covers
		// GetProductUpgradeCost(1, 1, 1). It targets the row with key 1, so product 1 must be in
		// the current list.
		if(MonoSingleton<TutorialManager>.Instance.IsPlayableTutorial()
		&& MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType == CharacterType.Girl
		&& MonoSingleton<PlayerDataManager>.Instance.LocalDatas.DidTutorialFirstUpgrade == false
		&& MonoSingleton<PlayerDataManager>.Instance.Money >= MonoSingleton<DataManager>.Instance.GetProductUpgradeCost(1, 1, 1))
		{
			MonoSingleton<TutorialManager>.Instance.StartCoroutine(MonoSingleton<TutorialManager>.Instance.StartTutorial_FirstUpgrade(dicItemProducts[1].ButtonRunUpgrade.gameObject));
		}

		// The first-manager tutorial also needs product 1 to still be without a manager. It points
		// at the bottom manager button, not at a row.
		if(MonoSingleton<TutorialManager>.Instance.IsPlayableTutorial()
		&& MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType == CharacterType.Girl
		&& MonoSingleton<PlayerDataManager>.Instance.LocalDatas.DidTutorialFirstManager == false
		&& MonoSingleton<PlayerDataManager>.Instance.Money >= MonoSingleton<DataManager>.Instance.dicProductData[1].ManagerCost 
		&& MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[1].IsHiredManager == false)
		{	
			MonoSingleton<TutorialManager>.Instance.StartCoroutine(MonoSingleton<TutorialManager>.Instance.StartTutorial_FirstManager(ButtonBottomManager.gameObject));
		}
    }

	void checkHireAlarmIcon()
	{
		// The badge shows when any owned product (level above 0) has no manager and its manager
		// cost is affordable. The loop stops at the first match.
		bool alarm = false;
		foreach(WorkingData data in MonoSingleton<PlayerDataManager>.Instance.dicWorkingData.Values)
		{
			if(data != null && 
				data.Level > 0 && 
			   	data.IsHiredManager == false && 
			   	MonoSingleton<PlayerDataManager>.Instance.Money >= MonoSingleton<DataManager>.Instance.dicProductData[data.ProductIndex].ManagerCost)
			{
				alarm = true;
				break;
			}
		}

		if(alarm)
		{
			// SetActive is called only when the state actually changes.
			if(ObjManagerHireAlarmIcon.activeSelf == false)
				ObjManagerHireAlarmIcon.SetActive(true);
		}
		else
		{
			if(ObjManagerHireAlarmIcon.activeSelf)
				ObjManagerHireAlarmIcon.SetActive(false);
		}
	}

	void checkShopAlarmIcon()
	{
		// The badge shows when some perk is not yet enabled and is affordable. If listEnablePerks
		// is null, the badge is hidden.
		bool alarm = false;
		if(MonoSingleton<PlayerDataManager>.Instance.listEnablePerks != null)
		{
			foreach(PerkData data in MonoSingleton<DataManager>.Instance.dicPerkData.Values)
			{
				if(data != null && 
					MonoSingleton<PlayerDataManager>.Instance.listEnablePerks.Contains(data.Index) == false && 
					MonoSingleton<PlayerDataManager>.Instance.Money >= data.CostValue)
				{
					alarm = true;
					break;
				}
			}
		}

		if(alarm)
		{
			if(ObjBuyItemAlarmIcon.activeSelf == false)
				ObjBuyItemAlarmIcon.SetActive(true);
		}
		else
		{
			if(ObjBuyItemAlarmIcon.activeSelf)
				ObjBuyItemAlarmIcon.SetActive(false);
		}
	}

	public double GetMPSTotalValue()
	{
		// Money per second is summed over the owned products as each product's earning at its
		// level divided by its production time. For example, an earning of 12 per 4 s cycle adds
		// 3. Products at level 0 add nothing.
		double mpsTotalValue = 0f;
		
		foreach(int key in MonoSingleton<PlayerDataManager>.Instance.dicWorkingData.Keys)
		{
			if(MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[key].Level > 0)
			{
				mpsTotalValue += MonoSingleton<DataManager>.Instance.GetProductEarningValue(key, MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[key].Level) / MonoSingleton<DataManager>.Instance.GetProductionTime(key);
			}
		}

		return mpsTotalValue;
	}	

	public void UpdateView()
	{	
		// The sales text reads "current / needed", for example "3 / 10", for the current
		// character.
		TextUltCoin.text = MonoSingleton<PlayerDataManager>.Instance.UltCoin.ToString();

		TextSalesPoint.text = MonoSingleton<PlayerDataManager>.Instance.LocalDatas.TotalSalesPointOfCurrentStage.ToString() + " / " + MonoSingleton<DataManager>.Instance.NeedSalesPointForOpenNextCharacter(MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType).ToString();
		
		//다음 스테이지로 이동 가능 Alarm
		if(MonoSingleton<PlayerDataManager>.Instance.EnableOpenNextCharacter())
		{
			if(!ObjAlarmNextStage.activeSelf)
				ObjAlarmNextStage.SetActive(true);
			
			// The next-stage tutorial is held back while the prime star reward panel is visible.
			if(
				MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType == CharacterType.Girl
				&& ObjRewardPrimeStarPanel.activeSelf == false
				&& MonoSingleton<PlayerDataManager>.Instance.LocalDatas.DidTutorialMoveNextStage == false
				&& MonoSingleton<TutorialManager>.Instance.IsPlayableTutorial()
			){
				MonoSingleton<TutorialManager>.Instance.StartCoroutine(MonoSingleton<TutorialManager>.Instance.StartTutorial_MoveNextStage(new List<GameObject>(){ ObjAlarmNextStage.transform.parent.gameObject }));
			}
		}
		else
		{
			if(ObjAlarmNextStage.activeSelf)
				ObjAlarmNextStage.SetActive(false);
		}
	}

	void OnApplicationPause(bool pause)
	{
		// Pausing saves the session time that the resume check later measures against.
		if(pause == true)
		{
			MonoSingleton<PlayerDataManager>.Instance.SaveSessionTime();
		}
		else
		{
			// On resume, no check starts while a tutorial is playing. Otherwise any pending check
			// is stopped and a fresh one is started.
			if(MonoSingleton<TutorialManager>.Instance.IsPlayingTutorial == false)
			{
				if(resumeCheckCoroutine != null)
					StopCoroutine(resumeCheckCoroutine);
				resumeCheckCoroutine = StartCoroutine(CheckTimeAndOpenResumeEarnMoneyPopup(false));
			}
		}
	}

	public void HideAllSubPanels()
	{
		// Hides every panel but leaves CurrentSubPanel unchanged.
		foreach(var panel in subPanelList)
		{
			panel.Hide();
		}
	}

	/// <summary>
	/// Orders ItemsData ascending by Index, returning 1, -1 or 0 in the shape of a Comparison
	/// delegate.
	/// </summary>
	int CompareOrder(ItemsData x, ItemsData y)
	{
		if(x.Index > y.Index)
		{
			return 1;
		}
		else if(x.Index < y.Index)
		{
			return -1;
		}
		return 0;
	}

	IEnumerator CheckTimeAndOpenResumeEarnMoneyPopup(bool isAppStart)
	{
		// The local clock is used first, so short absences skip the server request.
		if(ConvertFormat.GetTimeStampUtc() - MonoSingleton<PlayerDataManager>.Instance.lastSessionTimeStamp >= MonoSingleton<DataManager>.Instance.HeaderData.MinResumeTimeDuration)
		{
			yield return MonoSingleton<UIManager>.Instance.getServerTimeNew(isAppStart);

			if(MonoSingleton<PlayerDataManager>.Instance.GettedServerTime)
			{
				Debug.Log("last session time = " + MonoSingleton<PlayerDataManager>.Instance.lastSessionTimeStamp);

				// Once server time is fetched, timestampGap is subtracted from the local time. For
				// example, now 10000, gap 200 and last session 9000 give 800 s. The panel opens
				// only if this corrected duration still reaches the minimum.
				double durationTime = ConvertFormat.GetTimeStampUtc() - MonoSingleton<PlayerDataManager>.Instance.timestampGap - MonoSingleton<PlayerDataManager>.Instance.lastSessionTimeStamp;
				Debug.Log ("CheckAndOpenResumeEarnMoneyPopup durationTime = " + durationTime);
				if(durationTime > 0 && durationTime >= MonoSingleton<DataManager>.Instance.HeaderData.MinResumeTimeDuration)
				{
					// The AppResume slot must hold a CPanelAppResumeEarning. If it holds another
					// type, the cast yields null.
					CPanelAppResumeEarning panel = subPanelList[(int)CPanel.SubPanelMenu.AppResume] as CPanelAppResumeEarning;
					panel.Show(durationTime, MonoSingleton<PlayerDataManager>.Instance.Money);
				}
			}
		}
	}

	public void CloseSubPanel()
	{
		// Does nothing if no panel is recorded, so calling it twice is harmless.
		if(CurrentSubPanel != CPanel.SubPanelMenu.None)
		{
			subPanelList[(int)CurrentSubPanel].Hide();
			CurrentSubPanel = CPanel.SubPanelMenu.None;
		}
	}

	public void ShowPanel(CPanel.SubPanelMenu panelType)
	{
		// Records and shows the new panel without hiding one that is already recorded.
		CurrentSubPanel = panelType;

		subPanelList[(int)panelType].Show();
	}

	public void FadeInMain(float duration = 1f)
	{
		CanvasGroupMain.DOFade(1f, duration);
	}

	public void FadeOutMain(float duration = 1f)
	{
		CanvasGroupMain.DOFade(0f, duration);
	}

	public void StartPrimeTime()
	{
		StartCoroutine(AnimateStartPrimeTime());
	}

	/// <summary>
	/// Input is blocked for the whole second. The main screen fades out over 0.5 s, the prime-time
	/// panel opens, and input returns 0.5 s later. The main screen is not faded back in here.
	/// </summary>
	IEnumerator AnimateStartPrimeTime()
	{
		MonoSingleton<UIManager>.Instance.DisableEventSystem();

		ObjGroupPrimeTImeGraph.SetActive(false);

		FadeOutMain(.5f);

		yield return new WaitForSeconds(.5f);

		ShowPanel(CPanel.SubPanelMenu.PrimeTime);
		yield return new WaitForSeconds(.5f);

		MonoSingleton<UIManager>.Instance.EnableEventSystem();
	}

	

	public void SetProductSalesPoint(int productIndex)
	{
		// The sales achievement flag is set only when the product has a row in the current list.
		if(dicItemProducts.ContainsKey(productIndex))
		{
			MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[productIndex].SalesAchievement = true;
			dicItemProducts[productIndex].SetSalesPoint();
		}
	}

	public void ShowGetPrimeStarAlarm(int productIndex)
	{
		// The reward panel is hidden before UpdateView runs, because its next-stage tutorial check
		// requires that panel to be inactive.
		ObjRewardPrimeStarPanel.gameObject.SetActive(false);
		UpdateView();

		StartCoroutine(processShowGetPrimeStarAlarm(productIndex));
	}

	IEnumerator processShowGetPrimeStarAlarm(int productIndex)
	{
		dicItemProducts[productIndex].ShowEffectGetPrimeStar();

		yield return new WaitForSeconds(.8f);
	
		// After the 0.8 s effect, the player is told either that the next stage is open or how
		// many sales points remain. For example, 10 needed and 7 held gives 3. On the last
		// character neither message appears.
		if(MonoSingleton<PlayerDataManager>.Instance.EnableOpenNextCharacter())
		{
			MonoSingleton<UIManager>.Instance.ShowMessageAlarm(MonoSingleton<DataManager>.Instance.GetLangValue("Message_EnableNextStage"));
		}
		else if(MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType + 1 < CharacterType.Max)
		{
			string message = string.Format(MonoSingleton<DataManager>.Instance.GetLangValue("Message_GetPrimeStar"), (MonoSingleton<DataManager>.Instance.NeedSalesPointForOpenNextCharacter(MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType) - MonoSingleton<PlayerDataManager>.Instance.LocalDatas.TotalSalesPointOfCurrentStage));
			MonoSingleton<UIManager>.Instance.ShowMessageAlarm(message);
		}
	}

	void updateViewUpgradeLevelUnit()
	{
		// Shows the multiplier label. Values outside these four cases leave the text unchanged.
		switch(MonoSingleton<DataManager>.Instance.UpgradeLevelUnit)
		{
		case eUpgradeLevelUnit.x1:
			TextUpgradeLevelUnit.text = "x1";
			break;
		case eUpgradeLevelUnit.x10:
			TextUpgradeLevelUnit.text = "x10";
			break;
		case eUpgradeLevelUnit.x100:
			TextUpgradeLevelUnit.text = "x100";
			break;
		case eUpgradeLevelUnit.Max:
			TextUpgradeLevelUnit.text = "MAX";
			break;
		}
	}

	public void OnPressUpgradeLevelUnit()
	{
		// The control stays locked until the first-upgrade tutorial is done.
		if(!MonoSingleton<PlayerDataManager>.Instance.LocalDatas.DidTutorialFirstUpgrade)
			return;

		AudioController.Play("sfx_click");

		// Steps to the next enum value and wraps from Max back to x1.
		if(MonoSingleton<DataManager>.Instance.UpgradeLevelUnit == eUpgradeLevelUnit.Max)
		{
			MonoSingleton<DataManager>.Instance.UpgradeLevelUnit = eUpgradeLevelUnit.x1;
		}
		else
		{
			MonoSingleton<DataManager>.Instance.UpgradeLevelUnit = MonoSingleton<DataManager>.Instance.UpgradeLevelUnit + 1;
		}

		updateViewUpgradeLevelUnit();
	}

	public void OnPressViewManagerPanel()
	{
		AudioController.Play("sfx_click");

		ShowPanel(CPanel.SubPanelMenu.Manager);
	}

	public void OnPressViewShopPanel()
	{
		AudioController.Play("sfx_click");
		ShowPanel(CPanel.SubPanelMenu.Shop);
	}

	public void OnPressViewRestart()
	{
		AudioController.Play("sfx_click");
		ShowPanel(CPanel.SubPanelMenu.AskRestart);
	}

	public void OnPressViewSettingPanel()
	{
		AudioController.Play("sfx_click");
		ShowPanel(CPanel.SubPanelMenu.Setting);
	}

	public void OnPressViewStageMap()
	{
		AudioController.Play("sfx_click");

		ShowPanel(CPanel.SubPanelMenu.StageMap);
	}

	public void RefreshCrossPromotionIcon()
	{
		// The icon needs the header flag, a successful cross-promotion request and a loaded small
		// icon. If any of these is missing, the button is hidden.
		if(MonoSingleton<DataManager>.Instance.HeaderData.EnableDorteriaCrossPromotion == 1 
			&& CM_main.instance.isCrossPromotionSuceess == true
			&& CM_main.instance.CM_SmallIcon != null)
		{
			if(ImageDorteriaCrossPromotionButtonIcon != null)
			{
				ImageDorteriaCrossPromotionButtonIcon.gameObject.SetActive(true);
				ImageDorteriaCrossPromotionButtonIcon.texture = CM_main.instance.CM_SmallIcon;
			}
		}
		else
		{
			if(ImageDorteriaCrossPromotionButtonIcon != null)
			{
				ImageDorteriaCrossPromotionButtonIcon.gameObject.SetActive(false);
			}
		}
	}

	public void OnPressCrossPromotionIcon()
	{
		AudioController.Play("sfx_click");

		// Logs an impression before opening the popup.
		CM_main.instance.CrossPromotionLog("impression");
        MonoSingleton<PopupManager>.Instance.OpenPopup(PopupType.CrossPromotion);
	}
	
	public void UpdateViewAllProductProductionTime()
	{
		// Refreshes only the rows of the current character.
		foreach(ListItemProduct product in dicItemProducts.Values)
		{
			product.UpdateViewProductionTime();
		}
	}

	public void OnPressADOneTimeGetMoney()
	{
		// The three ad buttons open confirmation popups and grant nothing here.
		MonoSingleton<PopupManager>.Instance.OpenPopup(PopupType.AskWatchADGetOneTimeMoney);
	}

	public void OnPressADProductionTimeMultiply()
	{
		MonoSingleton<PopupManager>.Instance.OpenPopup(PopupType.AskWatchADProductionTimeMultiply);
	}

	public void OnPressADFullPrimeTimeGauge()
	{
		MonoSingleton<PopupManager>.Instance.OpenPopup(PopupType.AskWatchADFullPrimeTimeGauge);
	}
}
