/*
 * When the popup starts, it keeps the popup type that PopupManager is showing and fills the
 * description from the language table. A press shows the loading overlay and plays a rewarded ad.
 * If the ad is watched, it gives the reward for the kept type, sets that reward's cooldown or
 * active time, saves and closes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks to watch a rewarded ad; one prefab class for the three AD popup types. The reward follows
/// the popup type it was opened as. An ad that was not watched leaves the popup open.
/// </summary>
public class PopupAskWatchAD : PopupData
{
    public Text TextDescription;

    PopupType adType;

    public override void Start()
    {
        // The type is read once here, so the ad callback later uses the type this popup was opened
        // as.
        adType = MonoSingleton<PopupManager>.Instance.CurrentPopupType;

        JsonTableHeader header = MonoSingleton<DataManager>.Instance.HeaderData;
        // The key is built from the type name, e.g. "PopupAskWatchADGetOneTimeMoney_Desc". Its
        // text can use {0} for the money, {1} for the multiplier and {2} for the seconds.
        TextDescription.text = string.Format(MonoSingleton<DataManager>.Instance.GetLangValue("Popup" + adType + "_Desc"),
            BigNumberHelper.ToBigNumberString(getOneTimeMoney()), header.ADProductionTimeMuliply, header.ADProductionTimeActivatedTimeSec);

        base.Start();
    }

    /// <summary>
    /// This is the total money per second times the header's multiplier. It is worked out again
    /// when the reward is paid, so the amount paid can differ from the amount shown.
    /// </summary>
    double getOneTimeMoney()
    {
        return MonoSingleton<GameMain>.Instance.GetMPSTotalValue() * MonoSingleton<DataManager>.Instance.HeaderData.ADOneTimeGetMoneyPerSecondMuliply;
    }

    public void OnPressWatchAD()
    {
        MonoSingleton<UIModalLoading>.Instance.ShowLoading();

        MonoSingleton<AdNetworkManager>.Instance.ShowRewardAVIAd((ret) =>
        {
            MonoSingleton<UIModalLoading>.Instance.HideLoading();
            if (!ret)
                return;

            PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
            JsonTableHeader header = MonoSingleton<DataManager>.Instance.HeaderData;
            switch (adType)
            {
                case PopupType.AskWatchADGetOneTimeMoney:
                    player.IncreaseMoney(getOneTimeMoney());
                    player.LocalDatas.RemainADOneTimeGetCoolTime = header.ADOneTimeGetMoneyCoolTimeSec;
                    MonoSingleton<UIManager>.Instance.ShowGetMoneyFullScreenEffect();
                    break;

                case PopupType.AskWatchADProductionTimeMultiply:
                    player.LocalDatas.RemainADProductionTimeActiveTimeSec = header.ADProductionTimeActivatedTimeSec;
                    MonoSingleton<GameMain>.Instance.UpdateViewAllProductProductionTime();
                    break;

                case PopupType.AskWatchADFullPrimeTimeGauge:
                    player.LocalDatas.RemainADFullPrimeTimeGaugeCoolTime = header.ADPrimeTimeGaugeFullCoolTimeSec;
                    // It adds one whole target. With perk multipliers of 1 or more, the gauge
                    // reaches the target, empties and starts prime time.
                    player.IncreasePrimeTimeGauge(player.GetPrimeTimeGaugeTarget());
                    break;
            }

            player.SaveData();
            OnEventClose();
        });
    }
}
