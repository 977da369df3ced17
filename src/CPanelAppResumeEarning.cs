/*
 * Offers the player the money earned while the app was away. Show multiplies GameMain's total
 * money-per-second by the elapsed duration and displays that sum and its double. Continue credits
 * the sum, and a rewarded ad credits twice the sum, but only when the ad reports a reward.
 * earnMoney holds the pending amount between Show and either button and is zeroed after crediting,
 * so a second press adds nothing.
 */
using DG.Tweening;
using dorteria.AdNetwork;
using dorteria.Marketing;
using UnityEngine;
using UnityEngine.UI;

public class CPanelAppResumeEarning : CPanel
{
    public Text TextEarningMoney;
    public Text TextDoubleEarningMoeny;
    private double earnMoney;

    public void Show(double durationTime, double oldMoney)
    {
        base.Show();
        earnMoney = 0;

        // Example: 50 per second over 120 seconds gives 6000, shown as 6000 and as 12000 for the
        // ad option.
        earnMoney = MonoSingleton<GameMain>.Instance.GetMPSTotalValue() * durationTime;

        // With nothing to award, the panel closes right after opening.
        if (durationTime <= 0 || earnMoney <= 0)
        {
            Hide();
            return;
        }

        TextEarningMoney.text = "$" + BigNumberHelper.ToBigNumberString(earnMoney);

        TextDoubleEarningMoeny.text = string.Format("(${0})", BigNumberHelper.ToBigNumberString(earnMoney * 2));

        MonoSingleton<PlayerDataManager>.Instance.SaveData();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPressContinue()
    {
        MonoSingleton<PlayerDataManager>.Instance.IncreaseMoney(earnMoney);
        earnMoney = 0;

        MonoSingleton<PlayerDataManager>.Instance.SaveData();

        MonoSingleton<UIManager>.Instance.ShowGetMoneyFullScreenEffect();

        Hide();
    }

    public void OnPressWatchAd()
    {
        MonoSingleton<UIModalLoading>.Instance.ShowLoading();

        // 광고시청후 보상여부 리턴받으면 저장처리한다.
        MonoSingleton<AdNetworkManager>.Instance.ShowRewardAVIAd(
            (ret) =>
            {
                // Loading is hidden whatever the result. After a failed or skipped ad the panel
                // stays open with earnMoney intact, so Continue still works.
                MonoSingleton<UIModalLoading>.Instance.HideLoading();

                if (ret)
                {
                    MonoSingleton<PlayerDataManager>.Instance.IncreaseMoney(earnMoney * 2);
                    earnMoney = 0;

                    MonoSingleton<PlayerDataManager>.Instance.SaveData();

                    MonoSingleton<UIManager>.Instance.ShowGetMoneyFullScreenEffect();

                    Hide();
                }
            });
    }    
}
