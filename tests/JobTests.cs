using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each job as a player types it into the host. Unless a test says otherwise the game starts on a
/// save with $10, the first character and the tutorials done.
/// </summary>
public class JobTests : IDisposable
{
    /// <summary>
    /// The getter has no cache and reads Play.Player on every access, so a test that starts again
    /// uses whatever player Play now holds.
    /// </summary>
    static PlayerDataManager Player { get { return Play.Player; } }

    /// <summary>The engine logs and goes on after an exception in the game, as Unity does; none may occur.</summary>
    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Swaps Console.Out for a StringWriter for one command, so lines that stubs write with
    /// Console.WriteLine, such as OpenURL, can be checked. The finally restores the real writer
    /// even if the command throws, so later output still reaches the console.
    /// </summary>
    static string Printed(string command)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { Play.Do(command); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    [Fact]
    public void StartTakesTheServersNewerTables()
    {
        Play.Start(serverOn: true);
        // Version 2 and the renamed first product differ from the offline test below, which gets
        // version 1 and "Hot Dog"; that difference shows the tables came from the server.
        Assert.Equal(2, Play.Data.HeaderData.DataVersion);
        Assert.Equal("Fresh Hot Dog", Play.Text("TextLockName"));
    }

    [Fact]
    public void StartWithTheServerDownGoesOnWithTheLocalTables()
    {
        Play.Start(serverOn: false);
        Assert.Equal(1, Play.Data.HeaderData.DataVersion);
        Assert.Equal("Hot Dog", Play.Text("TextLockName"));

        // A server that answers "null" for a data address without a header does the same.
        Play.Server(true);
        Engine.Reset();
        SceneBuilder.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        // The scene gets two frames to start before the data address is changed. RunSeconds then
        // gives the request to the changed address time to finish before both values are read
        // together in one tuple.
        Engine.RunFrames(2);
        GlobalSetting.ConfigData.FirebaseDBUrl += "missing/";
        Engine.RunSeconds(2f);
        Assert.Equal(("Hot Dog", 1), (Play.Text("TextLockName"), Play.Data.HeaderData.DataVersion));
    }

    [Fact]
    public void TheMainScreenShowsProductsMoneyTrophiesSalesPointsAndUnit()
    {
        Play.Start(serverOn: false);
        string shown = Play.Do("show");
        // Each expected line gets "\n" appended, so "TextSalesPoint: 0 / 1" cannot match a longer
        // value such as "0 / 10", and "x1" cannot match "x10".
        foreach (string line in new[] { "TextUserMoney.TextNumber: $10", "TextUltCoin: 0", "TextSalesPoint: 0 / 1", "TextCharName: Dad",
            "TextUpgradeLevelUnit: x1", "TextRunLevel: x1", "TextLockName: Hot Dog", "TextLockName: Pizza", "ButtonMakeIcon [on]" })
            Assert.Contains(line + "\n", shown);
    }

    [Fact]
    public void MakingAProductPaysItsEarningAfterItsProductionTime()
    {
        Play.Start(serverOn: false);
        Play.Do("tap ButtonMakeIcon");
        // The first product takes one second, as GetProductionTime(1) == 1 in the ad test shows.
        // At 0.5 s the money is still $10, and by 1.1 s its $1 earning has been paid, giving $11.
        Play.Wait(0.5f);
        Assert.Equal(10, Player.Money);
        Play.Wait(0.6f);
        Assert.Equal(11, Player.Money);
    }

    [Fact]
    public void AJobLeftRunningIsSettledOnTheNextStart()
    {
        Play.Start(serverOn: false);
        Play.Do("tap ButtonMakeIcon");
        // Moving the start time 5 s back makes the running job older than its one-second
        // production time. The next start should therefore finish it: money 10 + 1 = 11 shows it
        // paid exactly once.
        Player.dicWorkingData[1].JobStartedTimeStamp -= 5;
        Play.Do("pause");

        Play.Start(serverOn: false, keepSave: true);
        Assert.Equal(11, Player.Money);
        Assert.Equal(0, Player.dicWorkingData[1].JobStartedTimeStamp);
    }

    [Fact]
    public void TheNextProductIsReadyWhenMoneyCoversItAndRunsOnceBought()
    {
        Play.Start(serverOn: false);
        Assert.False(Play.Shown("ButtonReadyToMake"));
        Player.Money = 60;
        // One short wait lets the game see the new money before the ready title is read.
        Play.Wait(0.1f);
        Assert.Equal("Make Hot Dog", Play.Text("TextReadyTitle"));

        Play.Do("tap ButtonReadyToMake", "wait 0.1");
        // $60 goes down to $0, so the second product costs exactly $60. Buying it also adds 2 to
        // the prime-time gauge.
        Assert.Equal((0d, 1), (Player.Money, Player.dicWorkingData[2].Level));
        Assert.Equal("x1", Play.Text("TextRunLevel", 2));
        Assert.Equal(2f, Player.LocalDatas.CurrentPrimeTimeGauge);
    }

    [Fact]
    public void UpgradingPaysTheCostAndRaisesLevelAndEarning()
    {
        Play.Start(serverOn: false);
        Play.Do("tap ButtonRunUpgrade", "wait 0.1");
        // The first upgrade costs 4 × 1.07 = 4.28, leaving 10 − 4.28 = 5.72. The check allows for
        // 4 decimal places of double rounding.
        Assert.Equal(10 - 4 * 1.07, Player.Money, 4);
        Assert.Equal("x2", Play.Text("TextRunLevel"));
        Assert.Equal("+$2", Play.Text("ViewBigTextRunEarning.TextNumber"));
        Assert.Equal(1f, Player.LocalDatas.CurrentPrimeTimeGauge);
    }

    [Fact]
    public void TheUnitCyclesAndCrossingABandIsAnnounced()
    {
        Play.Start(serverOn: false);
        // The unit button cycles x1 → x10 → x100 → MAX → x1. Five taps from x1 give the five
        // labels below and leave the unit at x10.
        var units = Enumerable.Range(0, 5).Select(i => { Play.Do("tap ButtonUpgradeLevelUnit"); return Play.Text("TextUpgradeLevelUnit"); }).ToArray();
        Assert.Equal(new[] { "x10", "x100", "MAX", "x1", "x10" }, units);

        Player.Money = 1000;
        // With the unit left at x10 and $1000 to spend, one tap raises Lemonade from level 1 to
        // 11. That crosses the band at level 10, which is why the message names the x2 earning.
        Play.Do("wait 0.1", "tap ButtonRunUpgrade");
        Assert.Equal(11, Player.dicWorkingData[1].Level);
        Assert.Equal("Lemonade now earns x2!", Play.Text("TextMessageAlarm"));
    }

    [Fact]
    public void TheMaxLevelStopsUpgrades()
    {
        Play.Start(serverOn: false);
        // Level 999 with $1e31 means money can't be what stops the upgrade. One tap at the x1 unit
        // reaches 1000, and the checks after it show that 1000 is the cap.
        Player.dicWorkingData[1].Level = 999;
        Player.Money = 1e31;
        Play.Do("wait 0.1", "tap ButtonRunUpgrade", "wait 0.1");
        Assert.Equal(1000, Player.dicWorkingData[1].Level);
        Assert.Equal("MAX", Play.Text("TextMaxUpgradeLevel"));
        Assert.False(Play.Button("ButtonRunUpgrade").interactable);
        Assert.False(Play.Shown("ViewBigTextRunUpgradeCost"));
    }

    [Fact]
    public void AHiredManagerRunsTheProductByItself()
    {
        Play.Start(serverOn: false);
        Play.Wait(3f);
        // $15 is enough to hire the first manager, which brings up the hire alarm; after hiring,
        // the money is $0, so the hire costs exactly $15.
        Player.Money = 15;
        Play.Wait(0.1f);
        Assert.True(Play.Shown("ObjManagerHireAlarmIcon"));
        Assert.Equal("Max can run Lemonade for you. Hire a manager!", Play.Text("TextMessageAlarm"));

        Play.Do("tap ButtonBottomManager", "wait 0.5");
        // The second ButtonHire is checked to be disabled, so only the first manager can be hired
        // with this money.
        Assert.False(Play.Button("ButtonHire", 2).interactable);
        Play.Do("tap ButtonHire", "tap ButtonClose");
        Assert.True(Player.dicWorkingData[1].IsHiredManager);
        Assert.Equal(0, Player.Money);

        Play.Wait(3.1f);
        // Nobody taps while 3.1 s pass, so about three one-second runs of the $1 product are
        // expected. The range absorbs whether the first run had already started when the manager
        // was hired.
        Assert.InRange(Player.Money, 2, 4);
        Assert.False(Play.Shown("ObjManagerHireAlarmIcon"));
    }

    [Fact]
    public void APerkBoughtInTheShopRaisesEarningsAndTabsSwitchViews()
    {
        Play.Start(serverOn: false);
        // $500 lights the shop alarm. After the perk is bought the money is $0, so a later total
        // of $2 from one make shows the x2 on the $1 earning.
        Player.Money = 500;
        Play.Wait(0.1f);
        Assert.True(Play.Shown("ObjBuyItemAlarmIcon"));

        Play.Do("tap ButtonShop", "wait 0.5");
        Assert.Equal("Every product earns x2", Play.Text("TextPerkDesc"));
        Play.Do("tap ButtonBuy", "wait 0.1");
        Assert.True(Player.EnablePerk(1));
        Assert.Equal("owned", Play.Text("ObjSetted"));
        Assert.False(Play.Shown("ObjBuyItemAlarmIcon"));

        Play.Do("tap TabBuff");
        Assert.True(Play.Shown("ViewBuff") && !Play.Shown("ViewPerk"));

        Play.Do("tap ButtonClose", "wait 0.5", "tap ButtonMakeIcon", "wait 1.1");
        Assert.Equal(2, Player.Money);
    }

    /// <summary>
    /// Adds 10 to the gauge and waits for the prime-time panel to open. Its "10.00s" label matches
    /// the round length that the failure test outlasts with 10.1 s. The final 2.7 s wait follows
    /// Start before the caller acts.
    /// </summary>
    static void OpenPrimeTime()
    {
        Player.IncreasePrimeTimeGauge(10);
        Play.Wait(2.1f);
        Assert.Equal(CPanel.SubPanelMenu.PrimeTime, Play.Main.CurrentSubPanel);
        Assert.Equal("10.00s", Play.Text("TextSubPopupStartTime"));
        Play.Do("tap ButtonStart", "wait 2.7");
    }

    [Fact]
    public void APrimeTimeRoundClearedByTapsGivesAStarAndASalesPoint()
    {
        Play.Start(serverOn: false);
        // Money is set to $0 first, so any money after the taps comes from the round.
        Player.Money = 0;
        OpenPrimeTime();
        // Nine taps on the touch range are enough to clear the round.
        for (int i = 0; i < 9; i++) Play.Do("tap ButtonTouchRange");
        Play.Wait(0.1f);
        double earned = Player.Money;
        Assert.True(earned > 0);
        Assert.True(Play.Shown("ObjSubPopupClearGroup"));
        Assert.Equal(1, Player.LocalDatas.TotalSalesPointOfCurrentStage);
        Assert.True(Player.dicWorkingData[1].SalesAchievement);

        Play.Do("wait 1.1", "tap ButtonWatchAD", "wait 0.1");
        // Watching the ad doubles what the round paid; the check is to 6 decimal places.
        Assert.Equal(2 * earned, Player.Money, 6);

        Play.Do("tap ButtonClaim", "wait 1");
        Assert.Equal(CPanel.SubPanelMenu.None, Play.Main.CurrentSubPanel);
        Play.Do("tap ButtonGetStarClaim", "wait 1");
        // The star claim follows the one sales point the round gave, and one point is what the
        // stage map test needs to open the next character.
        Assert.Equal("The next stage is open!", Play.Text("TextMessageAlarm"));
    }

    [Fact]
    public void APrimeTimeRoundThatRunsOutOfTimeCountsAFailure()
    {
        Play.Start(serverOn: false);
        OpenPrimeTime();
        // 10.1 s outlasts the 10-second round with no taps, so the round counts as failed.
        Play.Wait(10.1f);
        Assert.Equal(1, Player.LocalDatas.ContinuosPrimeTimeFailed);
        Assert.False(Play.Shown("ObjSubPopupClearGroup"));

        Play.Do("wait 1.1", "tap ButtonClaim", "wait 1");
        Assert.Equal(CPanel.SubPanelMenu.None, Play.Main.CurrentSubPanel);
    }

    [Fact]
    public void TheNextCharacterOpensWithEnoughSalesPointsAndReplacesTheList()
    {
        Play.Start(serverOn: false);
        Play.Do("tap ButtonStageMap", "tap ButtonStageMap", "wait 1", "tap CViewStageMapState_1");
        // Alpha 1 on the stage map's full backdrop shows the panel has opened fully.
        Assert.Equal(1f, Play.Main.subPanelList[(int)CPanel.SubPanelMenu.StageMap].ImageFullBack.color.a);
        Assert.False(Play.Button("ButtonBuyForOpenChar").interactable);
        Assert.False(MonoSingleton<PopupManager>.Instance.IsActive);

        // One sales point meets the "0 / 1" shown on the main screen and enables the buy button.
        Player.LocalDatas.TotalSalesPointOfCurrentStage = 1;
        Play.Do("tap ButtonClose", "wait 0.5", "tap ButtonStageMap", "wait 0.5", "tap ButtonBuyForOpenChar");
        Assert.Equal("Move on to Mom's stage?", Play.Text("TextDescription"));

        Play.Do("tap ButtonYes", "wait 1");
        Assert.Equal(CharacterType.Type2, Player.CurrentCharacterType);
        // The new character's products replace the old list with keys 4–6, and the stage's sales
        // points start again from 0.
        Assert.Equal(new[] { 4, 5, 6 }, Player.dicWorkingData.Keys.OrderBy(k => k));
        Assert.Equal(0, Player.LocalDatas.TotalSalesPointOfCurrentStage);
        Assert.Equal(("Mom", "Burger"), (Play.Text("TextCharName"), Play.Text("TextLockName")));
    }

    [Fact]
    public void RestartOnTheLastCharacterGivesATrophyAndGoesBackToTheFirst()
    {
        Play.Start(serverOn: true);
        Play.Do("tap ButtonRestart", "wait 0.5");
        Assert.False(Play.Button("ButtonConfirmRestart").interactable);

        Player.CurrentCharacterType = CharacterType.Dog;
        Player.OpenEnablePerk(1);
        Player.Money = 12345;
        // Moving the last session 10 minutes back gives the restart a time away to skip. The final
        // check shows that no resume panel is offered after restarting.
        Player.lastSessionTimeStamp -= 600;
        Play.Do("tap ButtonClose", "wait 0.5", "tap ButtonRestart", "wait 0.5", "tap ButtonConfirmRestart", "wait 2.5");
        // Restarting from Dog gives one trophy coin, returns to the first character with $20
        // rather than the usual $10, and keeps the perk bought earlier.
        Assert.Equal((1, CharacterType.Type1, 20d), (Player.UltCoin, Player.CurrentCharacterType, Player.Money));
        Assert.True(Player.EnablePerk(1));
        Assert.Equal(("1", "Dad"), (Play.Text("TextUltCoin"), Play.Text("TextCharName")));
        Assert.False(Play.Shown("PanelAppResume"));
    }

    [Fact]
    public void SettingsSwitchSoundShowTheVersionAndOpenFaqAndCredits()
    {
        Play.Start(serverOn: false);
        Play.Do("tap ButtonSetting", "wait 0.5");
        Assert.Equal(("version v.1.0.0", "Sound On"), (Play.Text("TextAppVersion"), Play.Text("TextButtonText")));
        Play.Do("tap ButtonSound");
        Assert.Equal("Sound Off", Play.Text("TextButtonText"));
        Assert.True(AudioController.SoundMuted && !Player.LocalDatas.SoundState);

        // Printed is needed because the OpenURL stub writes the FAQ address to the console instead
        // of opening it.
        Assert.Contains("OpenURL: https://help.example/hc/en-us", Printed("tap ButtonFAQ"));
        Play.Do("tap ButtonCredit", "wait 0.1");
        Assert.Equal("Credits: the game team", Play.Text("TextPopup"));
        Play.Do("tap ButtonClosePopup", "wait 0.1");
        Assert.False(Play.Shown("PopupCredit(Clone)"));
    }

    [Fact]
    public void TheOneTimeMoneyAdPaysOnlyWhenWatchedThenCoolsDown()
    {
        Play.Start(serverOn: false);
        Play.Do("tap ButtonWatchADGetOneTimeMoney", "wait 0.1");
        Assert.Equal("Watch an ad to get $30 now?", Play.Text("TextDescription"));

        // RewardWatched false stands for an ad that was not finished. The ask popup stays open and
        // the money stays at $10.
        MonoSingleton<AdNetworkManager>.Instance.RewardWatched = false;
        Play.Do("tap ButtonWatchAD", "wait 0.1");
        Assert.True(Play.Shown("PopupAskWatchAD(Clone)"));
        Assert.Equal(10, Player.Money);

        MonoSingleton<AdNetworkManager>.Instance.RewardWatched = true;
        Play.Do("tap ButtonWatchAD", "wait 0.1");
        Assert.False(Play.Shown("PopupAskWatchAD(Clone)"));
        // A watched ad pays $30, so 10 + 30 = 40, and the button then stays disabled until about a
        // minute has passed.
        Assert.Equal(40, Player.Money);
        Assert.False(Play.Button("ButtonWatchADGetOneTimeMoney").interactable);
        Play.Wait(60.5f);
        Assert.True(Play.Button("ButtonWatchADGetOneTimeMoney").interactable);
    }

    [Fact]
    public void TheProductionAdHalvesTimesWhileItRuns()
    {
        Play.Start(serverOn: false);
        Play.Do("tap ButtonWatchADProductionTimeMultiply", "wait 0.1", "tap ButtonWatchAD", "wait 0.1");
        // While the ad's effect runs, the first product's one-second time is halved to 0.5 s.
        // After 30.5 s it is back to 1 s and the button works again.
        Assert.Equal(0.5f, Play.Data.GetProductionTime(1));
        Assert.False(Play.Button("ButtonWatchADProductionTimeMultiply").interactable);
        Play.Wait(30.5f);
        Assert.Equal(1f, Play.Data.GetProductionTime(1));
        Assert.True(Play.Button("ButtonWatchADProductionTimeMultiply").interactable);
    }

    [Fact]
    public void TheFullGaugeAdStartsPrimeTime()
    {
        Play.Start(serverOn: false);
        Play.Do("tap ButtonWatchADFullPrimeTimeGauge", "wait 0.1", "tap ButtonWatchAD", "wait 1.2");
        Assert.Equal(CPanel.SubPanelMenu.PrimeTime, Play.Main.CurrentSubPanel);
        // The button stays disabled after use, just as the other ad buttons do.
        Assert.False(Play.Button("ButtonWatchADFullPrimeTimeGauge").interactable);
    }

    [Fact]
    public void ComingBackPaysMoneyPerSecondTimesTheTimeAwayOrDoubleForAnAd()
    {
        Play.Start(serverOn: true);
        Play.Do("pause");
        Player.lastSessionTimeStamp -= 100;
        Play.Do("resume", "wait 0.5");
        Assert.True(Player.GettedServerTime);
        // 100 s away offers about $100. The pattern accepts $100–$102 to allow for the seconds the
        // steps themselves take.
        Assert.Matches(@"^\$10[0-2]$", Play.Text("TextEarningMoney"));
        // With the slide the panel has by default, a second tap lands while it closes.
        Play.Main.subPanelList[(int)CPanel.SubPanelMenu.AppResume].ShowOpenCloseTween = true;
        // Two quick taps must pay only once: 10 + ~100 lands in 110–112, not around 210.
        Play.Do("tap ButtonContinue", "tap ButtonContinue", "wait 0.5");
        Assert.InRange(Player.Money, 110, 112);

        Play.Do("pause");
        Player.lastSessionTimeStamp -= 100;
        Player.SaveData();
        // This time the save is written and the game started again, so the offer comes at startup.
        // Watching the ad doubles it to about 2 × 100 = 200–204.
        Play.Start(serverOn: true, keepSave: true);
        double before = Player.Money;
        Play.Do("tap ButtonWatchAd", "wait 0.1");
        Assert.InRange(Player.Money - before, 200, 204);
    }

    [Fact]
    public void WithoutServerTimeNoEarningsAreOfferedAndTheNetworkMessageShows()
    {
        Play.Start(serverOn: false);
        // With the server off there is no server time, so even 10 minutes away gives no resume
        // panel, only the network message.
        Player.lastSessionTimeStamp -= 600;
        Play.Do("resume", "wait 0.5");
        Assert.False(Player.GettedServerTime);
        Assert.Equal("Network needed. Please check your connection.", Play.Text("TextMessageAlarm"));
        Assert.False(Play.Shown("PanelAppResume"));
    }

    [Fact]
    public void TheCrossPromotionIconOpensItsPopupAndDownloadPrintsTheStoreAddress()
    {
        Play.Start(serverOn: false);
        Play.Do("tap ButtonCrossPromotion", "wait 0.1");
        RawImage banner = Engine.SceneObjects().First(go => go.name == "ImageBanner").GetComponent<RawImage>();
        // The texture is non-null only because the Resources stub found a picture file for it; it
        // must be the same object CM_main holds as its large banner.
        Assert.True(banner.texture == CM_main.instance.CM_LageBanner && banner.texture != null);
        Assert.Contains("OpenURL: https://store.example/GooglePlay/promoted-app", Printed("tap ButtonDownload"));
    }

    [Fact]
    public void AFirstPlayShowsTheCartoonThenEachTutorialOnce()
    {
        // On a first play the cartoon comes first, and closing it starts the tutorial with a
        // single pointer on screen.
        Play.Start(serverOn: false, firstPlay: true);
        Assert.True(Play.Shown("PopupCartoon(Clone)"));
        Play.Do("tap ButtonClosePopup", "wait 0.1");
        Assert.True(MonoSingleton<TutorialManager>.Instance.IsPlayingTutorial);
        Assert.Single(Engine.SceneObjects(), go => go.name == "TutorialTouchHere(Clone)");

        Play.Do("tap ButtonRunUpgrade", "wait 0.1");
        Assert.True(Player.LocalDatas.DidTutorialFirstUpgrade);
        Player.Money = 15;
        Play.Wait(0.5f);
        // After the first upgrade, $15 makes the manager button the next target. Exactly one
        // pointer must now sit on it.
        Assert.Single(Engine.SceneObjects(), go => go.name == "TutorialTouchHere(Clone)" && go.transform.parent.name == "ButtonBottomManager");
        Play.Do("tap ButtonBottomManager", "wait 0.1");
        Assert.True(Player.LocalDatas.DidTutorialFirstManager);
        Assert.False(Play.Shown("TutorialTouchHere(Clone)"));
        Play.Do("pause");

        // After a restart, only the first-make tutorial is left. Tapping the make button finishes
        // it, and no pointer remains.
        Play.Start(serverOn: false, keepSave: true);
        Assert.True(Play.Shown("TutorialTouchHere(Clone)"));
        Play.Do("tap ButtonMakeIcon", "wait 0.1");
        Assert.True(Player.LocalDatas.DidTutorialFirstMake);
        Assert.False(Play.Shown("TutorialTouchHere(Clone)"));
    }

    [Fact]
    public void TheFirstMakeTutorialPointsAtTheCurrentCharactersFirstProduct()
    {
        Play.Start(serverOn: false);
        Player.CurrentCharacterType = CharacterType.Type2;
        // Clearing the working data and both tutorial flags, then saving, makes the next start set
        // up the second character's products from nothing.
        Player.dicWorkingData.Clear();
        Player.LocalDatas.DidTutorialFirstMake = false;
        Player.LocalDatas.DidTutorialFirstManager = false;
        Player.Money = 15;
        Player.SaveData();

        Play.Start(serverOn: false, keepSave: true);
        // Single also checks that exactly one pointer exists, and that it sits on the make button
        // rather than on the manager button that $15 could afford.
        Assert.Equal("ButtonMakeIcon", Engine.SceneObjects().Single(go => go.name == "TutorialTouchHere(Clone)").transform.parent.name);
        Play.Do("tap ButtonMakeIcon", "wait 0.1");
        Assert.True(Player.LocalDatas.DidTutorialFirstMake);
    }

    [Fact]
    public void TheMoveNextStageTutorialPointsAtTheStageMapOnce()
    {
        Play.Start(serverOn: false);
        Player.LocalDatas.DidTutorialMoveNextStage = false;
        Player.LocalDatas.TotalSalesPointOfCurrentStage = 1;
        // The view is updated directly, without waiting, before the stage-map pointer is looked
        // for. Single then checks that the pointer was added only once.
        Play.Main.UpdateView();
        Play.Main.UpdateView();
        Assert.Single(Engine.SceneObjects(), go => go.name == "TutorialTouchHere(Clone)" && go.transform.parent.name == "ButtonStageMap");
        Play.Do("tap ButtonStageMap", "wait 0.1");
        Assert.True(Player.LocalDatas.DidTutorialMoveNextStage);
    }

    [Fact]
    public void CompletedStagesPayFranchiseRevenueOnTheirSchedule()
    {
        Play.Start(serverOn: false);
        Player.CurrentCharacterType = CharacterType.Type3;
        // As the third character, earlier stages pay on their own. Nothing has come at 59.5 s, and
        // $50 has come at 60.5 s. By 120.5 s a second $50 and a $500 have come, so one schedule
        // pays $50 a minute and another pays $500 first at two minutes.
        Play.Wait(59.5f);
        Assert.Equal(10, Player.Money);
        Play.Wait(1f);
        Assert.Equal(10 + 50, Player.Money);
        Play.Wait(60f);
        Assert.Equal(10 + 50 + 50 + 500, Player.Money);
    }

    [Fact]
    public void ProgressIsSavedAndLoadedAcrossStarts()
    {
        Play.Start(serverOn: false);
        Player.Money = 100;
        Play.Do("wait 0.1", "tap ButtonReadyToMake", "pause");

        Play.Start(serverOn: false, keepSave: true);
        // $100 minus the $60 second product leaves $40. The bought level and the gauge's +2 are
        // restored from the save.
        Assert.Equal(40, Player.Money);
        Assert.Equal(1, Player.dicWorkingData[2].Level);
        Assert.Equal("x1", Play.Text("TextRunLevel", 2));
        Assert.Equal(2f, Player.LocalDatas.CurrentPrimeTimeGauge);
    }

    [Fact]
    public void CommonPopupsRunTheirActionsAndTheBackBlockerClosesOnlyWhenEnabled()
    {
        Play.Start(serverOn: false);
        PopupManager popups = MonoSingleton<PopupManager>.Instance;
        int ok = 0, yes = 0, no = 0;
        popups.OpenCommonOK("hello", eventOK: () => ok++);
        Assert.Equal("OK", Play.Text("TextButtonOK"));
        Play.Do("tap ButtonOK");
        Assert.Equal(1, ok);
        Assert.False(popups.IsActive);

        // With enableBackBlockingClose false, a tap on the back blocker leaves the popup open.
        // Only ButtonNo then closes it and runs the no action.
        popups.OpenCommonYesNo("sure?", () => yes++, () => no++, enableBackBlockingClose: false);
        Play.Do("tap BackBlocker");
        Assert.True(popups.IsActive);
        Play.Do("tap ButtonNo");
        Assert.Equal((0, 1), (yes, no));

        popups.OpenCommonYesNo("sure?", () => yes++, () => no++);
        // With the default, the back blocker closes the popup without running either action, so
        // the counts stay (0, 1).
        Play.Do("tap BackBlocker");
        Assert.False(popups.IsActive);
        Assert.Equal((0, 1), (yes, no));
    }
}
