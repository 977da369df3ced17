/*
 * Drives one row of the product list. The row is locked, ready to buy or running, and each state
 * is shown by its own entry in ObjGroups. SetData must run before Start, because Start reads the
 * working data, picks the first state from its level and resumes any job whose start timestamp was
 * saved. FixedUpdate then calls UpdateView to move between states and refresh level, earnings and
 * upgrade cost, and it checks whether to announce that the manager is affordable. A press or a
 * hired manager starts progressSliderRun, which fills the slider over the production time and then
 * credits the earnings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using dorteria;
using dorteria.utils;
using HighlightingSystem;

public class ListItemProduct : MonoBehaviour
{
	/// <summary>
	/// Each value is the index of the ObjGroups entry shown for that state, and Max sizes the
	/// array, so the order matters.
	/// </summary>
	public enum ListState
	{
		Lock,
		Ready,
		Run,
		Max
	}

	public static int MaxProductCount = 10;

	// Lock
	[Header("Lock")]
	public Text TextLockName;

	public Text TextLockCost;
	public Text TextReadyCost;
	// Ready
	[Header("Ready")]
	public Text TextReadyTitle;
	// Run
	[Header("Run")]
	public Image ImageIcon;

	public Button ButtonMakeIcon;
	public Text TextRunTime;
	public ViewBigNumber ViewBigTextRunUpgradeCost;
	public ViewBigNumber ViewBigTextRunEarning;
	public Slider SliderRun;
	public Text TextRunLevel;
	public Text TextRunUpgradeLevelCount;
	public Text TextRunUpgradeLevelHeader;
	public Text TextMaxUpgradeLevel;
	public Button ButtonRunUpgrade;
	public Image ImageWorkingManager;
	public Slider SliderMultiplier;
	public int ProductIndex;
	public Image ImageIconPrimeStar;
	public Sprite SpritePrimeStarEnabled;

	// Debug
	[Header("Debug")]
	public Text TextDBG_MPS;

	/// <summary>
	/// Set by SetData from the product's category minus one, cast to CharacterType, so category 1
	/// becomes the enum value 0.
	/// </summary>
	public CharacterType Owner = CharacterType.None;
	/// <summary>
	/// Index of the product that must be owned before this one can become Ready. A value of -1
	/// means there is no predecessor, and such a row goes straight from Lock to Run.
	/// </summary>
	private int prevProductIndex = -1;
	private ListState CurState;
	public GameObject[] ObjGroups = new GameObject[(int)ListState.Max];
	/// <summary>
	/// Forces UpdateView to rewrite the cost, level and earning texts. Only the Run branch clears
	/// it, so in Lock and Ready the cost text is rewritten on every call.
	/// </summary>
	private bool dirtyChangedFrame = false;
	private Vector2 posManagerIcon;
	private ProductData pData;
	/// <summary>
	/// Accumulates fixed-step time and is never reset, so the hire alarm is held back only during
	/// the row's first 3 seconds.
	/// </summary>
	private float checkedAlarmHireManagerDelay = 0.0f;
	/// <summary>
	/// Cleared after the first alarm and never set again, so each row announces its manager at most
	/// once.
	/// </summary>
	private bool enableAlarmHireManager = true;
	/// <summary>
	/// Money seen at the previous check. The alarm fires only when money crosses the manager cost
	/// between two checks.
	/// </summary>
	private double prevMoney = 0;

	// 제품판매 애니메이션
	private bool doingSliderAnimation = false;

	/// <summary>
	/// Working data for ProductIndex, taken in SetData. The level and the job start timestamp are
	/// read and changed through this field.
	/// </summary>
	private WorkingData baseWorkingData;

	private Image ImageButtonIconFrame;
	public Sprite SpriteIconFrameDisabled;
	public Sprite SpriteIconFrameEnabled;
	public GameObject PrefabTutorialTouchHere;
	private GameObject objTutorialTouchHere;

	public void SetData(int index, int prevIndex)
	{
		this.ProductIndex = index;
		prevProductIndex = prevIndex;
		Owner = (CharacterType)(MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].Category-1);
		baseWorkingData = MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[ProductIndex];
		// Makes the first UpdateView fill in every text.
		dirtyChangedFrame = true;
	}

	// Use this for initialization
	void Start()
	{
		// Remembered so the manager nudge can snap back to its rest position before each run.
		posManagerIcon = ImageWorkingManager.transform.localPosition;

		ImageButtonIconFrame = ButtonMakeIcon.GetComponent<Image>();

		if (TextDBG_MPS)
		{
			TextDBG_MPS.gameObject.SetActive(false);
		}

		// The slider is enabled only while a value is written to it and is disabled otherwise, so
		// the player cannot drag it.
		SliderRun.enabled = true;
		SliderRun.value = 0.0f;
		// Any owned level means the product is running. Level 0 starts locked, and UpdateView
		// decides whether it becomes Ready.
		if (baseWorkingData.Level > 0)
		{
			SetState(ListState.Run);
		}
		else
		{
			SetState(ListState.Lock);
		}

		// Icon SetData
		var icon = Resources.Load<Sprite>(string.Format("Products/{0}", ProductIndex));
		// A missing sprite leaves the prefab's icon in place.
		if (icon)
		{
			ImageIcon.sprite = icon;
			ImageIcon.SetNativeSize();
		}

		TextLockName.text = MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].Name;
		TextReadyTitle.text = MonoSingleton<DataManager>.Instance.GetLangValue("ListItemProductReadyMake") + " " + MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].Name;

		UpdateViewProductionTime();
		if (MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[ProductIndex].SalesAchievement)
		{
			SetSalesPoint();
		}
		if (MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[ProductIndex].IsHiredManager)
		{
			ShowManagerIcon();
		}
		// Runs after the state is set, so a job that finished while away can refresh the view.
		SetJobProgress();
		SliderRun.enabled = false;
		SliderRun.OnDrag(null);
		SliderRun.OnPointerEnter(null);
		dirtyChangedFrame = true;
	}

	public void UpdateViewProductionTime()
	{
		if (!doingSliderAnimation)
		{
			// Shows the full production time rounded up, so 2.3 seconds shows as 3.
			TextRunTime.text = ConvertFormat.ConvertTimeToHMS((int)Math.Ceiling(MonoSingleton<DataManager>.Instance.GetProductionTime(ProductIndex)));
		}
	}

    // SetJobProgress
    void SetJobProgress()
    {
        // A timestamp of 0 means no job was running.
        if (baseWorkingData.JobStartedTimeStamp > 0)
        {
            DateTime OldDateTime = ConvertFormat.UnixTimeStampToDateTime(baseWorkingData.JobStartedTimeStamp);
            Debug.Log("OldDateTime = " + OldDateTime.ToString());
            // The job finished while away, so its earnings at the current level are credited at
            // once and the timestamp is cleared.
            if (DateTime.Now >= OldDateTime.AddSeconds(MonoSingleton<DataManager>.Instance.GetProductionTime(ProductIndex)))
            {
                MonoSingleton<PlayerDataManager>.Instance.IncreaseMoney(MonoSingleton<DataManager>.Instance.GetProductEarningValue(ProductIndex, baseWorkingData.Level));
                baseWorkingData.JobStartedTimeStamp = 0;
                SliderRun.value = 0;
                UpdateView();
            }
            else
            {
                Debug.Log("addSecondTime = " + ((float)(DateTime.Now - OldDateTime).TotalSeconds));

                // Resumes the unfinished job with the elapsed seconds already counted. With a 10
                // second production time and 4 seconds elapsed, the slider starts near 0.4.
                StartCoroutine(progressSliderRun(baseWorkingData.Level, false, (float)(DateTime.Now - OldDateTime).TotalSeconds));
            }
        }
    }

    private void UpdateView()
    {
        // A row without a predecessor unlocks directly to Run. Otherwise Lock turns Ready once the
        // previous product is owned and money covers the first level, and Ready falls back to Lock
        // if money drops below that cost. Run is never left here.
        if (CurState == ListState.Lock && prevProductIndex == -1)
        {
            SetState(ListState.Run);
        }
        else if (CurState == ListState.Lock && MonoSingleton<PlayerDataManager>.Instance.dicWorkingData.ContainsKey(prevProductIndex) && 
                MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[prevProductIndex].Level > 0 && 
                MonoSingleton<PlayerDataManager>.Instance.Money >= MonoSingleton<DataManager>.Instance.GetProductUpgradeCost(ProductIndex, 0, 1))
        {
            SetState(ListState.Ready);
        }
        else if (CurState == ListState.Ready && MonoSingleton<PlayerDataManager>.Instance.Money < MonoSingleton<DataManager>.Instance.GetProductUpgradeCost(ProductIndex, 0, 1))
        {
            SetState(ListState.Lock);
        }

        if (CurState == ListState.Lock)
        {
            if (dirtyChangedFrame)
            {
                TextLockCost.text = "$" + BigNumberHelper.ToBigNumberString(MonoSingleton<DataManager>.Instance.GetProductUpgradeCostCeiling(ProductIndex, 0, 1));
            }
        }
        else if (CurState == ListState.Ready)
        {
            if (dirtyChangedFrame)
            {
                TextReadyCost.text = "$" + BigNumberHelper.ToBigNumberString(MonoSingleton<DataManager>.Instance.GetProductUpgradeCostCeiling(ProductIndex, 0, 1));
            }
        }
        else if (CurState == ListState.Run)
        {
            // Level
            if (dirtyChangedFrame)
            {
                // Cleared here, so the level, earning and multiplier parts are rebuilt only after
                // a change.
                dirtyChangedFrame = false;
                TextRunLevel.text = "x" + baseWorkingData.Level;
                ViewBigTextRunEarning.SetData(MonoSingleton<DataManager>.Instance.GetProductEarningValue(ProductIndex, baseWorkingData.Level), "+$");

                // 가격 레벨 , 시간 레벨 중 하나가 MAX 이면 다음 레벨 판매를 하지 못한다.
                if (baseWorkingData.Level >= ProductData.GetMaxMultiplierLevel())
                {
                    // At the maximum level the multiplier bar is hidden, the upgrade button is
                    // disabled and the bar value is set to full.
                    if (SliderMultiplier.gameObject.activeSelf)
                    {
                        SliderMultiplier.gameObject.SetActive(false);
                    }
                    if (ButtonRunUpgrade.interactable)
                    {
                        ButtonRunUpgrade.interactable = false;
                    }
                    SliderMultiplier.value = 1;
                }
                else
                {
                    int startLevel = MonoSingleton<DataManager>.Instance.GetStartMultiplierLevel(baseWorkingData.Level);
                    int endLevel = MonoSingleton<DataManager>.Instance.GetEndMultiplierLevel(baseWorkingData.Level);

                    // Fraction of progress between the surrounding multiplier thresholds. For
                    // example, start 25, end 50 and level 30 give 0.2.
                    SliderMultiplier.value = ((float)(baseWorkingData.Level - startLevel)) / (endLevel - startLevel);
                }
            }

            // Level Upgrade Cost & Button Activation & Buy Count text
            double upgradeCost = 0;
            // This part runs on every call, not only when dirty, because affordability changes
            // whenever money changes.
            if (baseWorkingData.Level == ProductData.GetMaxMultiplierLevel())
            {
                TextRunUpgradeLevelHeader.gameObject.SetActive(false);
                ViewBigTextRunUpgradeCost.gameObject.SetActive(false);
                TextRunUpgradeLevelCount.gameObject.SetActive(false);
                TextMaxUpgradeLevel.gameObject.SetActive(true);
            }
            else if (baseWorkingData.Level + MonoSingleton<DataManager>.Instance.CurrentUpgradeLevel() >= ProductData.GetMaxMultiplierLevel())
            {
                int upgradeLevel = ProductData.GetMaxMultiplierLevel() - baseWorkingData.Level;
                upgradeCost = MonoSingleton<DataManager>.Instance.GetProductUpgradeCostCeiling(baseWorkingData.ProductIndex, baseWorkingData.Level, upgradeLevel);
                TextRunUpgradeLevelCount.text = "x" + upgradeLevel;
                ViewBigTextRunUpgradeCost.SetData(upgradeCost, string.Empty);
                ButtonRunUpgrade.interactable = MonoSingleton<PlayerDataManager>.Instance.Money >= upgradeCost;
            }
            else
            {
                // Cost of the currently selected upgrade unit. A value of 0 or less falls back to
                // the price of one level.
                upgradeCost = MonoSingleton<DataManager>.Instance.GetProductUpgradeCostByUpgradeLevelUnit(ProductIndex, baseWorkingData.Level);

                if (upgradeCost <= 0)
                {
                    // Max 가 선택되었을때는 한번도 팔린 적이 없으면 1 레벨을 구입하는 가격을 보여준다.
                    upgradeCost = MonoSingleton<DataManager>.Instance.GetProductUpgradeCost(ProductIndex, baseWorkingData.Level, 1);
                    TextRunUpgradeLevelCount.text = "x1";
                }
                else
                { // Max 의 경우는 몇번 업그레이드 하였는지 표시
                    if (MonoSingleton<DataManager>.Instance.UpgradeLevelUnit == eUpgradeLevelUnit.Max)
                    {
                        // The Max unit shows how many levels the money buys, never less than 1.
                        TextRunUpgradeLevelCount.text = "x" + Math.Max(1, MonoSingleton<DataManager>.Instance.GetProductMaxUpgradeLevel(ProductIndex, baseWorkingData.Level));
                    }
                    else
                    {
                        // Other units show their enum name as the count.
                        TextRunUpgradeLevelCount.text = MonoSingleton<DataManager>.Instance.UpgradeLevelUnit.ToString();
                    }
                }
                
                ViewBigTextRunUpgradeCost.SetData(Math.Ceiling(upgradeCost), string.Empty);
                // Affordability is judged on the unrounded cost, while the label shows it rounded
                // up.
                ButtonRunUpgrade.interactable = MonoSingleton<PlayerDataManager>.Instance.Money >= upgradeCost;
            }

            // A hired manager presses the make button on every call. OnPressEarning only starts a
            // cycle when none is running, so production restarts as soon as a cycle ends.
            if (baseWorkingData.IsHiredManager)
            {
                OnPressEarning(true);
            }
        }
    }

    private void SetState(ListState newState)
    {
        // Only the group whose index equals the state stays active, and every other group is
        // hidden.
        for (var i = 0; i < ObjGroups.Length; i++)
        {
            ObjGroups[i].SetActive(i == (int) newState);
        }
        CurState = newState;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        // Polled on the fixed step, so state, texts and manager automation follow money changes
        // without events.
        UpdateView();

        CheckEnableHireManager();
    }

	public void ShowManagerIcon()
	{
		ImageWorkingManager.enabled = true;
		// Icon SetData
		var icon = Resources.Load<Sprite>(string.Format("Managers/img_manager_cha_{0}", MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].ManagerIconNo));
		if (icon)
		{
			ImageWorkingManager.sprite = icon;
			ImageWorkingManager.SetNativeSize();
		}
	}

	void CheckEnableHireManager()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed step length.
		checkedAlarmHireManagerDelay += Time.deltaTime;
		// Example: with a manager cost of 1000, a previous check at 900 and money now at 1050, the
		// alarm shows.
		if (!baseWorkingData.IsHiredManager && enableAlarmHireManager && checkedAlarmHireManagerDelay > 3.0f && prevMoney < MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].ManagerCost && MonoSingleton<PlayerDataManager>.Instance.Money >= MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].ManagerCost)
		{
			MonoSingleton<UIManager>.Instance.ShowMessageAlarm(string.Format(MonoSingleton<DataManager>.Instance.GetLangValue("Message_HIreManager"), MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].ManagerName, MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].Name));
			enableAlarmHireManager = false;
		}

		prevMoney = MonoSingleton<PlayerDataManager>.Instance.Money;
	}

    #region Button Logic

    public void OnPressEarning(bool byManager = false)
    {
        // A new cycle starts only from an empty slider with no coroutine running. The saved
        // timestamp lets SetJobProgress resume the cycle after a restart.
        if (SliderRun.value <= 0f && !doingSliderAnimation)
        {
            baseWorkingData.JobStartedTimeStamp = ConvertFormat.ConvertToTimestamp(DateTime.Now);
            StartCoroutine(progressSliderRun(baseWorkingData.Level, byManager));

            if (byManager)
            {
                if (ImageWorkingManager.enabled)
                {
                    // Killing any running nudge and resetting the position keeps repeated nudges
                    // from drifting the icon.
                    ImageWorkingManager.transform.DOKill();
                    ImageWorkingManager.transform.localPosition = posManagerIcon;
                    
                    // Moves the icon 4 units right of its rest position and back once.
                    ImageWorkingManager.transform.DOLocalMoveX(4.0f, 0.2f).SetRelative().SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutQuad);
                }
            }
        }

        // Manual presses always get the punch and the cash sound, even while a cycle is already
        // running.
        if (!byManager)
        {   // 버튼 쿵쿵거린다. 수동으로 해야한다.
            ButtonMakeIcon.transform.DOKill();
            ButtonMakeIcon.transform.SetLocalScale(1.1f, 1.1f, 1.0f);
            ButtonMakeIcon.transform.DOPunchScale(new Vector3(0.26f, 0.26f, 1f), 0.24f, 10, 1);

            AudioController.Play("sfx_cash");
        }
    }

    // 진행 바 작업
    IEnumerator progressSliderRun(int prevLevel, bool byManager, float addProgressTime = 0)
    {
        // The flag stays set for the whole cycle, so no second cycle starts and the
        // production-time label is not rewritten.
        doingSliderAnimation = true;

        float animatedTime = addProgressTime;
        // Real time since startup is used, so the fill ignores Time.timeScale. addProgressTime
        // lets a resumed job start part way.
        float prevTime = Time.realtimeSinceStartup;
        ImageButtonIconFrame.sprite = SpriteIconFrameDisabled;
        // Duration is read once, so an upgrade that shortens production during a cycle takes
        // effect from the next cycle.
        float duration = MonoSingleton<DataManager>.Instance.GetProductionTime(ProductIndex);
        while (SliderRun.value < 1.0f)
        {
            // The slider is enabled just long enough to accept the new value.
            SliderRun.enabled = true;
            animatedTime += Time.realtimeSinceStartup - prevTime;
            SliderRun.value = animatedTime / duration;
            SliderRun.enabled = false;
            // Countdown of the remaining time, rounded up.
            TextRunTime.text = ConvertFormat.ConvertTimeToHMS((int)Math.Ceiling(duration - animatedTime));

            prevTime = Time.realtimeSinceStartup;
            yield return null;
        }

        SliderRun.value = 0;
        baseWorkingData.JobStartedTimeStamp = 0;
        // Earnings use the level passed in when the cycle began, so levels bought mid-cycle pay
        // from the next cycle.
        MonoSingleton<PlayerDataManager>.Instance.IncreaseMoney(MonoSingleton<DataManager>.Instance.GetProductEarningValue(ProductIndex, prevLevel));
        doingSliderAnimation = false;

        UpdateViewProductionTime();
        // Manager-run rows keep the disabled frame, since their next cycle begins right away.
        if (!byManager)
        {
            ImageButtonIconFrame.sprite = SpriteIconFrameEnabled;
        }
    }

    public void OnPressUpgrade()
    {
        // There is nothing to buy at the maximum level.
        if (baseWorkingData.Level >= ProductData.GetMaxMultiplierLevel())
        {
            return;
        }

        double upgradeCost = 0;
        int upgradeLevel = 0;
        if (baseWorkingData.Level + MonoSingleton<DataManager>.Instance.CurrentUpgradeLevel() >= ProductData.GetMaxMultiplierLevel())
        {
            // 최대 업그래이드 레벨까지 다음 업그래이드 레벨의 경우 수량이 최대 업그래이드 레벨보다 많은 경우는 최대 업그래이드 가능한 레벨만큼만 업그래이드 한다.
            upgradeLevel = ProductData.GetMaxMultiplierLevel() - baseWorkingData.Level;
            upgradeCost = MonoSingleton<DataManager>.Instance.GetProductUpgradeCost(baseWorkingData.ProductIndex, baseWorkingData.Level, upgradeLevel);
        }
        else
        {
            upgradeCost = MonoSingleton<DataManager>.Instance.GetProductUpgradeCostByUpgradeLevelUnit(ProductIndex, baseWorkingData.Level);
            upgradeLevel = MonoSingleton<DataManager>.Instance.CurrentUpgradeLevel(); 

        }

        // During the tutorial the purchase goes through regardless of money.
        if (MonoSingleton<PlayerDataManager>.Instance.Money >= upgradeCost || MonoSingleton<TutorialManager>.Instance.IsPlayingTutorial)
        {
            AudioController.Play("sfx_upgrade");

            // 수량계산이 Max에 의해서 결정된경우 1회의 결제로 얻을수 있는 기준을 Max 레벨을 만족시까지 판매한 횟수로 수정
            if (MonoSingleton<DataManager>.Instance.UpgradeLevelUnit == eUpgradeLevelUnit.Max)
            {
                // With the Max unit, the level count is recomputed after the cost, to the number
                // of levels the money buys, never less than 1.
                upgradeLevel = Mathf.Max(1, MonoSingleton<DataManager>.Instance.GetProductMaxUpgradeLevel(ProductIndex, baseWorkingData.Level));
            }

            MonoSingleton<PlayerDataManager>.Instance.DecreaseMoney(upgradeCost);
            // The prime-time gauge grows by the per-upgrade value times the selected unit count,
            // not times upgradeLevel.
            MonoSingleton<PlayerDataManager>.Instance.IncreasePrimeTimeGauge(MonoSingleton<DataManager>.Instance.HeaderData.IncPrimeTimeValueByUpgrade * MonoSingleton<DataManager>.Instance.CurrentUpgradeLevel());

            int startLevel = baseWorkingData.Level;
            baseWorkingData.Level += upgradeLevel;
            int endLevel = baseWorkingData.Level;

            // Reaching a new multiplier threshold announces either a money boost or a speed boost
            // and saves. Otherwise nothing is saved here.
            if (MonoSingleton<DataManager>.Instance.CompareMultiplierLevel(startLevel, endLevel) >= 0)
            {
                if (MonoSingleton<DataManager>.Instance.CheckMultiplierIncMoney(ProductIndex, startLevel, endLevel))
                {
                    string msg = string.Format(MonoSingleton<DataManager>.Instance.GetLangValue("Message_ProductLevelUp_Amount"),
                                                      MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].Name,
                                                      MonoSingleton<DataManager>.Instance.GetProductMultiplierMoneySingleValue(ProductIndex, endLevel));
                    MonoSingleton<UIManager>.Instance.ShowMessageAlarm(msg);
                }
                else
                {
                    // A speed boost shortens production time, so the label is refreshed before the
                    // message.
                    UpdateViewProductionTime();
                    string msg = string.Format(MonoSingleton<DataManager>.Instance.GetLangValue("Message_ProductLevelUp_Speed"),
                                                      MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].Name,
                                                      MonoSingleton<DataManager>.Instance.GetProductMultiplierTimeSingleValue(ProductIndex, endLevel));
                    MonoSingleton<UIManager>.Instance.ShowMessageAlarm(msg);
                }
                

                MonoSingleton<PlayerDataManager>.Instance.SaveData();
            }

            // A pooled money effect appears on the make button and returns to the pool after 2
            // seconds.
            var t = PoolManager.PoolBase.Spawn("img_goods_money");
            t.SetParent(ButtonMakeIcon.transform, false);
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            PoolManager.PoolBase.Despawn(t, 2f);

            // Marks the texts dirty so the new level and earnings appear at once.
            dirtyChangedFrame = true;
            UpdateView();
        }
    }

    public void OnPressReadyToMake()
    {
        double cost = 0;
        // The first purchase costs one level from 0. A row that already has a level uses the cost
        // of the selected unit.
        if (baseWorkingData.Level == 0)
        {
            cost = MonoSingleton<DataManager>.Instance.GetProductUpgradeCost(ProductIndex, 0, 1);
        }
        else
        {
            cost = MonoSingleton<DataManager>.Instance.GetProductUpgradeCostByUpgradeLevelUnit(ProductIndex, baseWorkingData.Level);
        }

        if (MonoSingleton<PlayerDataManager>.Instance.Money >= cost)
        {
            // The level is set to 1, not increased.
            baseWorkingData.Level = 1;
            MonoSingleton<PlayerDataManager>.Instance.DecreaseMoney(cost);
            MonoSingleton<PlayerDataManager>.Instance.IncreasePrimeTimeGauge(MonoSingleton<DataManager>.Instance.HeaderData.IncPrimeTimeValueByManagerOrItem);
            MonoSingleton<PlayerDataManager>.Instance.RefreshWorkingOrderIndex();
            SetState(ListState.Run);

            dirtyChangedFrame = true;
            UpdateView();
            ImageButtonIconFrame.sprite = SpriteIconFrameEnabled;
            MonoSingleton<PlayerDataManager>.Instance.SaveData();
            AudioController.Play("sfx_product");
        }
    }

	public void ShowEffectGetPrimeStar()
	{
        SetSalesPoint();
        // From() makes the star shrink from scale 6 to its current scale.
        ImageIconPrimeStar.transform.DOScale(6.0f, 0.7f).From().SetEase(Ease.OutQuart);
	}

	public void SetSalesPoint()
	{
		ImageIconPrimeStar.sprite = SpritePrimeStarEnabled;
	}

	#endregion

	public void SetTutorialMakeMoney(bool active)
	{
		if (active)
		{
			// The pointer is parented to the make button at a fixed offset, so it follows the
			// button.
			objTutorialTouchHere = Instantiate(PrefabTutorialTouchHere);
			if (objTutorialTouchHere)
			{
				objTutorialTouchHere.transform.SetParent(ButtonMakeIcon.transform, false);
				objTutorialTouchHere.transform.SetLocalPosition(18.4f, 32.0f, 0.0f);
			}
		}
		else
		{
			if (objTutorialTouchHere)
			{
				Destroy(objTutorialTouchHere);
			}
		}
	}
}
