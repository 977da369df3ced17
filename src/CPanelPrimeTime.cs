/*
 * A timed tapping round that fills a gauge to win a product's star. Show snapshots the product and
 * starts DelayedStart, which resets the round state, derives the gauge decay rate and opens the
 * Start popup. Closing that popup plays a Ready-Go countdown, then DoPrimeTimeStart sets
 * isPlaying. From then on, Update counts the time down and drains the gauge while taps refill it
 * and pay money. When the time runs out or the gauge reaches CLEAR_VALUE, ProcessResult records
 * the outcome and shows the Clear or Fail popup. Claim then runs FadeOut to return to the main
 * view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using dorteria;

public class CPanelPrimeTime : CPanel
{
    /// <summary>
    /// The enum values double as indices into ObjSubPopups: None (-1) matches no element, Start is
    /// 0, Clear 1, Fail 2 and ReadyGo 3, so the array must follow this order.
    /// </summary>
    enum eSubPopup
    {
        None         = -1,
        Start           ,
        Clear           ,
        Fail            ,
        ReadyGo         ,
    }

    public Image ImageIconBack;
    public Image ImageIconObj;

    /// <summary>
    /// The gauge value that clears the round; it is also the divisor that maps the gauge onto the
    /// icon scale.
    /// </summary>
    static readonly float CLEAR_VALUE = 100f;
    /// <summary>
    /// The icon scale at a full gauge; the icon starts at 3, so the gauge maps onto a scale from 3
    /// to 8.
    /// </summary>
    static readonly float TARGET_OBJ_SCALE = 8f;

    public CanvasGroup CanvasGroupUI;

    [Header("TimeGraph")]
    public Slider SliderTime;
    public Text TextTime;
    /// <summary>
    /// Remaining seconds in the round; it is loaded from a per-character table in DelayedStart and
    /// counted down to zero in Update.
    /// </summary>
    private float startTime;

    private int currentTouchCount;

    public GameObject[] ObjSubPopups;

    [Header("Sub Popups - Start")]
    public Text TextSubPopupStartTime;

    [Header("Sub Popups - Clear & Fail")]
    public Image ImageSubPopupTitle;
    /// <summary>
    /// Index 0 is the clear title and index 1 the fail title.
    /// </summary>
    public Sprite[] SpirtesClearOrFail;
    public Text TextSubPopupEarnedMoney;
    public Text TextSubPopupTouchCount;
    public Text TextSubPopupEarnedMoneyForWatchAD;

    [Header("Sub Popups - Clear")]
    public GameObject[] ObjSubPopupClearGroups;
    public GameObject ObjClearBadge;
    public Text TextNextStageRemainPrimeStar;

    [Space(10)]
    private bool isPlaying;
    public bool IsResult = false;

    private eSubPopup currentSubPopup = eSubPopup.None;

    /// <summary>
    /// ProcessResult sets this when a clear earns a new star; FadeOut reads it to decide whether to
    /// show the star reward.
    /// </summary>
    private bool showGetStarPopup;

    public Text TextCurrentProductScale;

    public Button ButtonWatchAD;
    public Text TextDoubleMoneyDesc;

    [Header("ReadyGo")]
    public Image   ImageReadyGoFont;
    public Sprite[] Sprite321Go;

    public GameObject ObjGroupTouchRate;

    /// <summary>
    /// Money paid by taps this round; the result popup shows it, and a watched ad pays it a second
    /// time.
    /// </summary>
    private double totalEarnedMoney;

    public override void Show()
    {
        // The product index is copied here because FadeOut later resets the shared value;
        // OnPressGetStarClaim still needs the product that was played.
        currentProductIndex = MonoSingleton<PlayerDataManager>.Instance.LocalDatas.CurrentPrimeTimeProductIndex;

        IsResult = false;
        // The object must be active before StartCoroutine, because Unity cannot run coroutines on
        // an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(DelayedStart());

        ObjGroupTouchRate.SetActive(false);
        // The ad controls are shown again for each round, because a successful ad hides them.
        ButtonWatchAD.gameObject.SetActive(true);
        TextDoubleMoneyDesc.gameObject.SetActive(true);
        TextSubPopupEarnedMoneyForWatchAD.gameObject.SetActive(true);
    }

    IEnumerator DelayedStart()
    {
        isPlaying = false;

        Sprite resSprite = Resources.Load<Sprite>(
            string.Format("Products/{0}", MonoSingleton<PlayerDataManager>.Instance.LocalDatas.CurrentPrimeTimeProductIndex));

        // If no sprite exists at Products/{index}, both icons keep their previous sprites.
        if (resSprite)
        {
            ImageIconBack.sprite = ImageIconObj.sprite = resSprite;

            ImageIconObj.SetNativeSize();
            ImageIconBack.SetNativeSize();
        }

        ImageIconBack.transform.localScale = Vector3.one * 3f;

        currentSubPopup = eSubPopup.None;

        totalEarnedMoney = totalTouchCount = 0;

        tapCountBySec = 0;
        currentGaugeValue = 0;
        tapCountBySecDurationTime = 0;

        baseMPS = MonoSingleton<GameMain>.Instance.GetMPSTotalValue() * 
                    MonoSingleton<DataManager>.Instance.HeaderData.PrimeTimeGetMoneyByTapMultiply;

        // K is half the base-10 log of star money over income; for example, a ratio of 10000/100
        // gives log10(100)/2 = 1, and a ratio of 1 gives 0.
        float K = (Mathf.Log10((float)MonoSingleton<DataManager>.Instance.GetCurrentPrimeTimeProductData().MasterStarMoney /
                                        (float)MonoSingleton<GameMain>.Instance.GetMPSTotalValue()) / 2);

        Debug.Log("K = " + K);

        // Clamping keeps K between -1 and 1, so the decay below ranges from decValue/limit to
        // decValue*limit.
        K = Mathf.Clamp(K, -1, 1);

        Debug.Log("after K = " + K);

        // decGaugeValue = limit^K * decValue; with limit 2 and decValue 10, K = 1 gives 20 per
        // second, K = 0 gives 10 and K = -1 gives 5.
        decGaugeValue = Mathf.Pow(MonoSingleton<DataManager>.Instance.HeaderData.listPrimeTimeDecLimitValue[(int)MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType], K);
        decGaugeValue *= MonoSingleton<DataManager>.Instance.HeaderData.listPrimeTimeDecValue[(int)MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType];

        Debug.Log("decGaugeValue = " + decGaugeValue);

        TextCurrentProductScale.text = "0 %";

        // Both the time limit and the gauge tables are indexed by the current character, so each
        // list needs an entry for every CharacterType.
        startTime = MonoSingleton<DataManager>.Instance.HeaderData.listConstantPrimeLimitTime[(int)MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType];
        UpdateSliderText();

        currentTouchCount = 0;

        // The UI starts fully transparent and fades in over 0.5 s one frame later; the Start popup
        // opens once the fade has ended.
        CanvasGroupUI.alpha = 0;

        yield return null;

        CanvasGroupUI.DOFade(1f, 0.5f);

        SliderTime.value = 1;

        ImageIconObj.transform.localScale = new Vector3(3f, 3f);

        yield return new WaitForSeconds(0.5f);

        ShowSubPopup(eSubPopup.Start, 1.0f, true);
    }

    private void DoPrimeTimeStart()
    {
        ImageIconBack.transform.DOScale(TARGET_OBJ_SCALE, 0.4f);

        isPlaying = true;

        ObjGroupTouchRate.SetActive(true);

        // This tween drains the slider over the same number of seconds as startTime, separately
        // from the text countdown in Update. ProcessResult kills it when the round ends early.
        SliderTime.DOValue(0, startTime);
    }

    /// <summary>
    /// Counts the taps in the current one-second window; Update sets it back to zero when
    /// tapCountBySecDurationTime runs out.
    /// </summary>
    private int tapCountBySec = 0;
    private float currentGaugeValue;
    private float decGaugeValue;

    private float tapCountBySecDurationTime = 0;

    /// <summary>
    /// For this many seconds, the popup buttons ignore presses; it counts down only while a popup
    /// is open or the round is not running.
    /// </summary>
    private float touchDelayTime = 0f;

    private void UpdateSliderText()
    {
        TextTime.text = string.Format("{0:0.00}s", startTime);
    }

    double baseMPS;

    int currentProductIndex;

    void Update()
    {
        // The round advances only while it is playing and no sub popup is open, so the ReadyGo
        // countdown and the result popups pause it.
        if(currentSubPopup == eSubPopup.None && isPlaying)
        {
            if (startTime > 0)
            {
                startTime = Mathf.Max(0, startTime - Time.deltaTime);

                UpdateSliderText();

                // The gauge drains only below CLEAR_VALUE and never goes under 0; for example, at
                // 20 per second and 60 fps it loses about 0.33 per frame.
                if (currentGaugeValue < CLEAR_VALUE)
                    currentGaugeValue = Mathf.Max(0, currentGaugeValue - decGaugeValue * Time.deltaTime);

                updateObject();

                // ProcessResult clears isPlaying before its first yield, so this branch is not
                // entered again on the next frame. Which case triggered it does not matter,
                // because the result is judged by the gauge alone.
                if (startTime <= 0)
                {
                    StartCoroutine(ProcessResult());
                }
                else if (currentGaugeValue >= CLEAR_VALUE)
                {
                    StartCoroutine(ProcessResult());
                }
            }

            if(tapCountBySecDurationTime > 0)
            {
                tapCountBySecDurationTime -= Time.deltaTime;

                // When the one-second window ends, the per-second tap limit starts counting again
                // from zero.
                if (tapCountBySecDurationTime <= 0)
                {
                    tapCountBySec = 0;
                }
            }
        }
        else
        {
            if (touchDelayTime > 0)
            {
                touchDelayTime -= Time.deltaTime;
            }
        }
    }

    void ShowSubPopup(eSubPopup subPopup, float firstTouchBlockingDelay, bool enableFullBlocking = false)
    {
        // HideSubPopup clears every popup and the full-blocking overlay first; the overlay is
        // turned back on at the end if it was requested.
        HideSubPopup();

        currentSubPopup = subPopup;

        // Only the popup whose index equals the enum value is activated.
        for(int i = 0; i < ObjSubPopups.Length; ++i)
        {
            if (i == (int)subPopup)
                ObjSubPopups[i].SetActive(true);
        }

        switch(subPopup)
        {
            case eSubPopup.Start:
                TextSubPopupStartTime.text = string.Format("{0:0.00}s", startTime);
                touchDelayTime = firstTouchBlockingDelay;
                break;

            case eSubPopup.ReadyGo:
                StartCoroutine(ProcessReadyGo());
                break;

            case eSubPopup.Clear:
            case eSubPopup.Fail:
                touchDelayTime = firstTouchBlockingDelay;

                // These groups are shown only for a clear and hidden for a fail.
                for(int i = 0; i < ObjSubPopupClearGroups.Length; ++i)
                {
                    ObjSubPopupClearGroups[i].SetActive(subPopup == eSubPopup.Clear);
                }

                TextSubPopupEarnedMoney.text = "$" + BigNumberHelper.ToBigNumberString(totalEarnedMoney);
                // The ad label shows double the money, because a watched ad pays totalEarnedMoney
                // once more on top of what was already paid.
                TextSubPopupEarnedMoneyForWatchAD.text = string.Format("(${0})", 
                    BigNumberHelper.ToBigNumberString( totalEarnedMoney * 2 ));


                if (subPopup == eSubPopup.Clear)
                {
                    AudioController.PauseMusic();
                    AudioController.Play("sfx_prime_success");

                    ImageSubPopupTitle.sprite = SpirtesClearOrFail[0];

                    Util.SetFont(TextNextStageRemainPrimeStar);

                    // When stars are still missing for the next character, the count is shown; for
                    // example, needing 5 with 3 earned shows 2. Otherwise a fixed text is shown.
                    if (MonoSingleton<PlayerDataManager>.Instance.LocalDatas.TotalSalesPointOfCurrentStage
                            < MonoSingleton<DataManager>.Instance.NeedSalesPointForOpenNextCharacter(
                                MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType))
                    {
                        TextNextStageRemainPrimeStar.text = string.Format(MonoSingleton<DataManager>.Instance.GetLangValue("PopupGetPrimeStar_Desc_Next"), 
                            MonoSingleton<DataManager>.Instance.NeedSalesPointForOpenNextCharacter(MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType)
                            - MonoSingleton<PlayerDataManager>.Instance.LocalDatas.TotalSalesPointOfCurrentStage);
                    }
                    else
                    {
                        TextNextStageRemainPrimeStar.text = MonoSingleton<DataManager>.Instance.GetLangValue("PopupGetPrimeStar_Desc");
                    }


                    // The badge starts at double size and, after 0.25 s, shrinks to normal size
                    // over 0.45 s with an overshoot.
                    ObjClearBadge.transform.localScale = Vector3.one * 2f;
                    ObjClearBadge.transform.DOScale(1, 0.45f).SetEase(Ease.OutBack).SetDelay(0.25f);
                }
                else
                {
                    AudioController.Play("sfx_prime_gameover");

                    ImageSubPopupTitle.sprite = SpirtesClearOrFail[1];
                }

                ImageSubPopupTitle.SetNativeSize();
                break;
        }

        

        if(enableFullBlocking)
            MonoSingleton<GameMain>.Instance.ObjFullBlocking.SetActive(true);
    }

    void HideSubPopup()
    {
        for(int i = 0; i < ObjSubPopups.Length; ++i)
        {
            ObjSubPopups[i].SetActive(false);
        }

        currentSubPopup = eSubPopup.None;

        MonoSingleton<GameMain>.Instance.ObjFullBlocking.SetActive(false);
    }

    IEnumerator ProcessReadyGo()
    {
        // Each of the four countdown frames needs a sprite at Sprite321Go[0..3]; at 0.64 s per
        // frame, the countdown lasts about 2.56 s.
        for(int i = 0; i < 4; ++i)
        {
            ImageReadyGoFont.sprite = Sprite321Go[i];
            ImageReadyGoFont.SetNativeSize();
            ImageReadyGoFont.color = Color.white;

            ImageReadyGoFont.transform.localScale = Vector3.one;

            // From() makes the tweens run from scale 2 and alpha 0.3 to the values just set, so
            // each frame shrinks in and fades in.
            ImageReadyGoFont.transform.DOScale(2f, 0.3f).From().SetEase(Ease.InCubic);
            ImageReadyGoFont.DOFade(0.3f, 0.3f).From();

            yield return new WaitForSeconds(0.64f);
        }
        // Hiding the popup resets currentSubPopup to None, and DoPrimeTimeStart sets isPlaying, so
        // Update starts advancing the round.
        HideSubPopup();

        DoPrimeTimeStart();
    }

    IEnumerator ProcessResult()
    {
        // Clearing isPlaying stops taps from counting and stops Update from advancing the round.
        isPlaying = false;
        IsResult = true;
        showGetStarPopup = false;

        SliderTime.DOKill();

        Debug.Log("TotalTapCount = " + totalTouchCount);

        // 3. 지역 PrimeTime 진행률 Update.
        if (currentGaugeValue >= CLEAR_VALUE)
        {
            // The count of consecutive failures is reset on a clear and increased on a fail.
            MonoSingleton<PlayerDataManager>.Instance.LocalDatas.ContinuosPrimeTimeFailed = 0;

            // 성공시 판매 포인트 증가 [별 획득.]
            if (MonoSingleton<PlayerDataManager>.Instance.GetPrimeTimeWorkingData().SalesAchievement == false)
            {
                // A star is awarded only while the working data's SalesAchievement is false; the
                // flag set here makes FadeOut show the star reward.
                showGetStarPopup = true;
                ++MonoSingleton<PlayerDataManager>.Instance.LocalDatas.TotalSalesPointOfCurrentStage;
            }

            MonoSingleton<GameMain>.Instance.SetProductSalesPoint(MonoSingleton<PlayerDataManager>.Instance.LocalDatas.CurrentPrimeTimeProductIndex);
            MonoSingleton<GameMain>.Instance.UpdateView();

            if(MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType < CharacterType.Max
                && MonoSingleton<PlayerDataManager>.Instance.EnableOpenNextCharacter())
            {
            }

            MonoSingleton<UIManager>.Instance.ShowGetMoneyFullScreenEffect();

            ShowSubPopup(eSubPopup.Clear, 1.0f, true);
        }
        else
        {
            MonoSingleton<PlayerDataManager>.Instance.LocalDatas.ContinuosPrimeTimeFailed++;
            ShowSubPopup(eSubPopup.Fail, 1.0f, true);
        }

        
        // Progress is saved after both outcomes.
        MonoSingleton<PlayerDataManager>.Instance.SaveData();

        yield return null;
    }

    IEnumerator FadeOut()
    {
        // The reward panel is hidden before the fade and is opened again at the end if a star was
        // earned.
        MonoSingleton<GameMain>.Instance.ObjRewardPrimeStarPanel.SetActive(false);
        CanvasGroupUI.DOFade(0, 0.5f);

        yield return new WaitForSeconds(0.5f);

        

        MonoSingleton<GameMain>.Instance.FadeInMain(0.5f);
        MonoSingleton<GameMain>.Instance.ObjGroupPrimeTImeGraph.SetActive(true);

        // Despawning every pooled object also removes any money sprites left from taps.
        PathologicalGames.PoolManager.PoolBase.DespawnAll();

        Hide();

        AudioController.PlayMusic("bgm_01", 1f, 0f, 0f);
        
        // The shared product index is reset for the next round; currentProductIndex still holds
        // the product just played.
        MonoSingleton<PlayerDataManager>.Instance.LocalDatas.CurrentPrimeTimeProductIndex = 
            MonoSingleton<DataManager>.Instance.GetResettedPrimeTimeProductIndex();

        if (showGetStarPopup)
        {
            MonoSingleton<GameMain>.Instance.ObjRewardPrimeStarPanel.SetActive(true);
            MonoSingleton<GameMain>.Instance.AnimatorRewardPrimeStar.Play("PrimeTimeGetStar", -1, 0);

            AudioController.Play("sfx_prime_star", 1f, 0.2f);
        }
    }


    int totalTouchCount;

    public void OnPressTouchRange()
    {
        if (!isPlaying) return;

        // A tap still counts while tapCountBySec equals the limit; for example, with a limit of
        // 10, taps 1 to 11 in one window count and the rest are ignored.
        if (tapCountBySec > MonoSingleton<DataManager>.Instance.HeaderData.PrimeTimeLimitTapCountBySec)
            return;
        
        // The i < 1 bound pays at most once per press, and only when at least one touch is active;
        // with Input.touchCount at 0, no money is paid.
        for (int i = 0; i < Input.touchCount && i < 1; ++i)
        {
            double getMoney = baseMPS *
                MonoSingleton<PlayerDataManager>.Instance.GetPerkMultiply(PerkData.Ability.PrimeTimeGetAmountPerTap);

            MonoSingleton<PlayerDataManager>.Instance.IncreaseMoney(getMoney);
            IncreaseObj();
            totalTouchCount++;

            // The one-second window starts at the first counted tap.
            if(tapCountBySec == 0)
            {
                tapCountBySecDurationTime = 1f;
            }

            tapCountBySec++;

            totalEarnedMoney += getMoney;
        }

        // Each active touch spawns a money sprite at its screen position, converted through the UI
        // camera and set to z 0; the sprite is despawned after 2 s.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            var temp = PathologicalGames.PoolManager.PoolBase.Spawn("img_goods_money");
            temp.SetParent(CanvasGroupUI.transform, false);
            temp.position = MonoSingleton<GameMain>.Instance.UICamera.ScreenToWorldPoint(Input.touches[i].position);
            temp.SetLocalPositionZ(0);
            temp.localScale = Vector3.one;
            PathologicalGames.PoolManager.PoolBase.Despawn(temp.transform, 2f);
        }

        AudioController.Play("sfx_cash");
    }

    float getObjScaleByGauge()
    {
        // The scale is 5 * gauge/100 + 3, capped at 8; for example, a gauge of 50 gives 5.5, and
        // any gauge above 100 gives 8.
        return Mathf.Min(TARGET_OBJ_SCALE, (TARGET_OBJ_SCALE-3f) * (currentGaugeValue / CLEAR_VALUE) +3f);
    }

    Tweener increaseTweener;
    void IncreaseObj()
    {
        currentGaugeValue += MonoSingleton<DataManager>.Instance.HeaderData.listPrimeTimeIncValueByTap[(int)MonoSingleton<PlayerDataManager>.Instance.CurrentCharacterType];

        currentTouchCount++;

        // A new shake starts only when the previous one has finished, so fast taps do not stack
        // shakes.
        if(increaseTweener == null || !increaseTweener.IsPlaying())
        {
            increaseTweener = ImageIconObj.transform.DOPunchPosition(new Vector3(-4, 0, 0), 0.14f, 10, 1f);
        }

        updateObject();
    }

    void updateObject()
    {
        float scale = getObjScaleByGauge();
        ImageIconObj.transform.SetLocalScale(scale, scale, 1);
        // The scale is mapped back onto 0 to 100; for example, 5.5 gives InverseLerp(3, 8, 5.5) =
        // 0.5, shown as "50 %".
        TextCurrentProductScale.text = string.Format("{0} %", 
            (int)(Mathf.InverseLerp(3f, TARGET_OBJ_SCALE, scale) * 100));
    }

    public void OnPressSubPopupClose()
    {
        AudioController.Play("sfx_click");

        // The click sound plays even while presses are blocked.
        if (touchDelayTime > 0)
            return;

        switch (currentSubPopup)
        {
            case eSubPopup.Start:
                // ReadyGo closes itself at the end of ProcessReadyGo, so it has no case here and
                // needs no blocking delay.
                ShowSubPopup(eSubPopup.ReadyGo, 0.0f, true);
                break;

            case eSubPopup.Clear:
                // Closing a result popup only hides it; FadeOut runs only from OnPressClaim.
                HideSubPopup();

                break;
            case eSubPopup.Fail:
                HideSubPopup();
                break;

        }
    }

    public void OnPressClaim()
    {
        // While a tutorial is playing, presses are not blocked by the delay.
        if (touchDelayTime > 0 &&
            !MonoSingleton<TutorialManager>.Instance.IsPlayingTutorial)
            return;

        AudioController.Play("sfx_click");

        if (currentSubPopup == eSubPopup.Clear)
        {
            StartCoroutine(FadeOut());
        }
        else if (currentSubPopup == eSubPopup.Fail)
        {
            StartCoroutine(FadeOut());
        }

        // The popup is hidden even when it is neither Clear nor Fail.
        HideSubPopup();
    }

    public void OnPressGetStarClaim()
    {
        AudioController.Play("sfx_click");

        HideSubPopup();
        // The product index copied in Show is used here, because FadeOut may already have reset
        // the shared index.
        MonoSingleton<GameMain>.Instance.ShowGetPrimeStarAlarm(currentProductIndex);
    }

    public void OnPressWatchAd()
    {
        if (touchDelayTime > 0)
            return;

        MonoSingleton<UIModalLoading>.Instance.ShowLoading();

        // The loading overlay is hidden whatever the result. On success, the ad controls are
        // hidden and totalEarnedMoney is paid again and saved.
        MonoSingleton<AdNetworkManager>.Instance.ShowRewardAVIAd((ret) =>
        {
            AudioController.Play("sfx_click");

            MonoSingleton<UIModalLoading>.Instance.HideLoading();
            if (ret)
            {
                ButtonWatchAD.gameObject.SetActive(false);
                TextDoubleMoneyDesc.gameObject.SetActive(false);
                TextSubPopupEarnedMoneyForWatchAD.gameObject.SetActive(false);

                MonoSingleton<PlayerDataManager>.Instance.IncreaseMoney(totalEarnedMoney);
                MonoSingleton<PlayerDataManager>.Instance.SaveData();

                MonoSingleton<UIManager>.Instance.ShowGetMoneyFullScreenEffect();
            }
        });
    }
}
