/*
 * Checks the game's rules against its local data tables and helpers: number and time formatting,
 * singleton recreation, upgrade costs under each level unit, multiplier bands, earnings and
 * production times, character unlock thresholds, prime-time product choice, table parsing and the
 * prime-time gauge. Most tests go through LocalTables, which resets the engine and reads the
 * bundled tables without starting the game. The gauge test starts a full game with the server
 * stopped. Tests run one at a time because the engine and singletons are shared statics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RulesTests
{
    static DataManager LocalTables()
    {
        // The reset keeps tables and player data from an earlier test from leaking in; the
        // returned object is the same instance as Play.Data.
        Engine.Reset();
        Play.Data.ReadLocalTables();
        return Play.Data;
    }

    [Fact]
    public void BigNumbersShowTheWholeNumberBelowAMillionThenAValueAndUnitWord()
    {
        // Below a million the whole part prints with group separators and the fraction is dropped,
        // not rounded up. From a million the value keeps up to three decimals, so 999999999 stays
        // 999.999 million instead of becoming a billion.
        Assert.Equal("999,999", BigNumberHelper.ToBigNumberString(999999.9));
        Assert.Equal("1.5 million", BigNumberHelper.ToBigNumberString(1500000));
        Assert.Equal("999.999 million", BigNumberHelper.ToBigNumberString(999999999));
        Assert.Equal("2 billion", BigNumberHelper.ToBigNumberString(2e9));

        string number, unit;
        // The out overload splits the same result, and the unit is empty below a million.
        BigNumberHelper.ToBigNumberString(12345, out number, out unit);
        Assert.Equal(("12,345", ""), (number, unit));
        BigNumberHelper.ToBigNumberString(3.25e15, out number, out unit);
        Assert.Equal(("3.25", "quadrillion"), (number, unit));
    }

    [Fact]
    public void TimestampsRoundTripAndDurationsReadAsHoursMinutesSeconds()
    {
        DateTime moment = new DateTime(2026, 12, 13, 23, 17, 35, DateTimeKind.Local);
        Assert.Equal(moment, ConvertFormat.UnixTimeStampToDateTime(ConvertFormat.ConvertToTimestamp(moment)));
        // The epoch in UTC maps to zero, so timestamps count UTC seconds even though the round
        // trip gives back local time.
        Assert.Equal(0, ConvertFormat.ConvertToTimestamp(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
        // The two clock reads happen at different moments, so up to one second of difference is
        // allowed.
        Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - ConvertFormat.GetTimeStampUtc(), 0, 1);
        Assert.Equal("01:02:05", ConvertFormat.ConvertTimeToHMS(3725));
    }

    [Fact]
    public void ASingletonIsLiveAgainAfterItsObjectIsDestroyed()
    {
        Engine.Reset();
        UIModalLoading first = MonoSingleton<UIModalLoading>.Instance;
        Assert.Same(first, MonoSingleton<UIModalLoading>.Instance);

        Object.Destroy(first.gameObject);
        // The frame lets the deferred destroy complete before Instance is read again.
        Engine.Frame();

        UIModalLoading second = MonoSingleton<UIModalLoading>.Instance;
        Assert.True(second != null);
        Assert.NotSame(first, second);
    }

    [Fact]
    public void LevelCostsFollowTheMathTypeAndTheSelectedUnit()
    {
        DataManager data = LocalTables();
        // Product 1 is MathType 1 (a0 4, r 1.07); product 3 MathType 2, level n costing 100 * (2 + n).
        Assert.Equal(4, data.GetProductUpgradeCost(1, 0, 1), 6);
        Assert.Equal(4 * 1.07 + 4 * 1.07 * 1.07, data.GetProductUpgradeCost(1, 1, 2), 4);
        Assert.Equal(5, data.GetProductUpgradeCostCeiling(1, 1, 1));
        Assert.Equal(300 + 400, data.GetProductUpgradeCost(3, 0, 2), 6);

        // The x100 unit fixes the count at 100, whatever the money.
        data.UpgradeLevelUnit = eUpgradeLevelUnit.x100;
        Assert.Equal(100, data.CurrentUpgradeLevel());
        Assert.Equal(data.GetProductUpgradeCost(3, 0, 100), data.GetProductUpgradeCostByUpgradeLevelUnit(3, 0));

        // With Max the count comes from money. At 699, level 1 costs 300 and two levels cost 700,
        // so one level is bought. At 299 none is affordable and the cost reads 0.
        data.UpgradeLevelUnit = eUpgradeLevelUnit.Max;
        Assert.Equal(1, data.CurrentUpgradeLevel());
        Play.Player.Money = 699;
        Assert.Equal(1, data.GetProductMaxUpgradeLevel(3, 0));
        Assert.Equal(300, data.GetProductUpgradeCostByUpgradeLevelUnit(3, 0));
        Play.Player.Money = 299;
        Assert.Equal(0, data.GetProductUpgradeCostByUpgradeLevelUnit(3, 0));
        Play.Player.Money = 1e12;
        // From level 995 with ample money the count stops at 5, matching the last band's end at
        // 1000.
        Assert.Equal(5, data.GetProductMaxUpgradeLevel(3, 995));
    }

    [Fact]
    public void BandsGiveTheirStartEndCrossingAndKind()
    {
        DataManager data = LocalTables();
        // Bands 10, 25, 50, ... 1000; product 1's pattern starts money, speed, money.
        Assert.Equal(new[] { 0, 10, 25 }, new[] { 9, 10, 49 }.Select(data.GetStartMultiplierLevel));
        Assert.Equal(new[] { 10, 25, 1000 }, new[] { 9, 10, 1000 }.Select(data.GetEndMultiplierLevel));
        // The result is the index of the highest boundary passed, or -1 when none. For example, 5
        // to 30 passes 10 and 25, giving 1.
        Assert.Equal(new[] { 0, 1, -1 }, new[] { (9, 10), (5, 30), (10, 24) }.Select(p => data.CompareMultiplierLevel(p.Item1, p.Item2)));
        // Passing 10 hits a money band; passing 25 hits a speed band, and passing none is false.
        Assert.True(data.CheckMultiplierIncMoney(1, 9, 10));
        Assert.False(data.CheckMultiplierIncMoney(1, 20, 25));
        Assert.False(data.CheckMultiplierIncMoney(1, 10, 24));
    }

    [Fact]
    public void EarningsAndProductionTimesApplyBandsPerksAndTheAdTimer()
    {
        DataManager data = LocalTables();
        PlayerDataManager player = Play.Player;
        Assert.Equal(9, data.GetProductEarningValue(1, 9));
        // Earnings equal the level until the first band; reaching 10 doubles them.
        Assert.Equal(10 * 2, data.GetProductEarningValue(1, 10));

        player.AddWorkingData(1);
        player.dicWorkingData[1].Level = 25;
        // Level 25 has passed the speed band, which gives 0.5.
        Assert.Equal(0.5f, data.GetProductionTime(1));

        Assert.Equal(1f, player.GetPerkMultiply(PerkData.Ability.IncreaseProductAmount));
        player.OpenEnablePerk(1);
        player.OpenEnablePerk(2);
        // Perks 1 and 2 together double earnings, 25 * 2 * 2 = 100, and halve the time again, to
        // 0.25.
        Assert.Equal(25 * 2 * 2, data.GetProductEarningValue(1, 25));
        Assert.Equal(0.25f, data.GetProductionTime(1));

        // Any remaining ad seconds halve the time once more: 0.25 becomes 0.125.
        player.LocalDatas.RemainADProductionTimeActiveTimeSec = 5;
        Assert.Equal(0.125f, data.GetProductionTime(1));
    }

    [Fact]
    public void EachCharacterNeedsItsOwnSalesPointsAndTheLastNone()
    {
        DataManager data = LocalTables();
        // Thresholds are set by hand so the expected values are known. Types -1 to 4 map to 0, 2,
        // 3, 4, 5, 0.
        data.HeaderData.NeedSalesPointNextCharacter_2 = 2;
        data.HeaderData.NeedSalesPointNextCharacter_3 = 3;
        data.HeaderData.NeedSalesPointNextCharacter_4 = 4;
        data.HeaderData.NeedSalesPointNextCharacter_5 = 5;
        Assert.Equal(new[] { 0, 2, 3, 4, 5, 0 }, Enumerable.Range(-1, 6).Select(i => data.NeedSalesPointForOpenNextCharacter((CharacterType)i)));
    }

    [Fact]
    public void PrimeTimeGoesToTheLastOpenedProductWithoutAStar()
    {
        DataManager data = LocalTables();
        PlayerDataManager player = Play.Player;
        // With no working products there is no candidate, so the result is -1.
        Assert.Equal(-1, data.GetResettedPrimeTimeProductIndex());

        foreach (int index in new[] { 1, 2, 3 }) player.AddWorkingData(index);
        player.dicWorkingData[1].Level = 3;
        player.dicWorkingData[2].Level = 1;
        // The order has to be refreshed after adding products. Product 3's level is never raised,
        // and it is passed over for 2.
        player.RefreshWorkingOrderIndex();
        Assert.Equal(2, data.GetResettedPrimeTimeProductIndex());

        player.dicWorkingData[2].SalesAchievement = true;
        // A star on 2 moves the choice to 1. Once both are starred it falls back to 2.
        Assert.Equal(1, data.GetResettedPrimeTimeProductIndex());
        player.dicWorkingData[1].SalesAchievement = true;
        Assert.Equal(2, data.GetResettedPrimeTimeProductIndex());
    }

    [Fact]
    public void TableRowsAndHeaderArraysParseThroughTheJsonReader()
    {
        // Each pattern is a JSON string holding an array, parsed later by SetAfterDeserialized.
        string patterns = string.Concat(Enumerable.Range(1, 4).Select(i => "\"ProductMultiplyPatternArray_" + i + "\":\"[1," + i + "]\","));
        JsonTables tables = JsonReader.Deserialize<JsonTables>("{\"Header\":{" + patterns + "\"ProductMultiplierLevelCap\":\"[5,10]\",\"PrimeTimeDecValue_2\":1.5},"
            + "\"Products\":[[1,7,\"Tea\",2.5,1,\"3\",1.1,\"2\",1.0,\"0\",\"0\",\"0\",0,1.0,\"Al\",1,\"9.5\",2,\"100\",10,1]],"
            + "\"Perks\":[[1,\"Cheer\",1,\"PrimeGaugeFaster\",3,\"50\"]]}");

        // The reader yields int for small whole numbers, double for decimals and long beyond int
        // range; ProductData takes all of these.
        Assert.IsType<int>(tables.Products[0][1]);
        Assert.IsType<double>(tables.Products[0][3]);
        Assert.IsType<long>(JsonReader.Deserialize<List<object>>("[3000000000]")[0]);
        // A device that writes decimals with a comma reads the tables' dotted strings the same.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        ProductData product;
        // Restoring the culture in finally keeps a throwing constructor from changing it for later
        // tests.
        try { product = new ProductData(tables.Products[0]); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Equal((7, 2.5f, 9.5d), (product.Index, product.ProductionTime, product.ManagerCost));
        Assert.Equal(PerkData.Ability.PrimeGaugeFaster, new PerkData(tables.Perks[0]).AbilityType);

        // The second call shows it can run again without doubling list entries.
        // PrimeTimeDecValue_2 lands at index 1.
        tables.Header.SetAfterDeserialized();
        tables.Header.SetAfterDeserialized();
        Assert.Equal(new List<int> { 5, 10 }, tables.Header.listMultiplierLevelCap);
        Assert.Equal(new List<int> { 1, 3 }, tables.Header.dicMultiplierPattern[3]);
        Assert.Equal(1.5f, tables.Header.listPrimeTimeDecValue[1]);
        Assert.Equal(2, tables.Header.MaxResumeDay);
    }

    [Fact]
    public void TheGaugeTargetDropsWithEachFailureAndThePerkFillsItFaster()
    {
        // This test needs a started game, with its save and main panel.
        Play.Start(serverOn: false);
        PlayerDataManager player = Play.Player;
        player.LocalDatas.ContinuosPrimeTimeFailed = 2;
        // Each consecutive failure multiplies the target by 0.8: 10, then 8, then 6.4.
        Assert.Equal(10 * 0.8f * 0.8f, player.GetPrimeTimeGaugeTarget(), 3);

        player.IncreasePrimeTimeGauge(2);
        player.OpenEnablePerk(3);
        // Once perk 3 is open, gains count double: 2 + 2 * 2 = 6.
        player.IncreasePrimeTimeGauge(2);
        Assert.Equal(6f, player.LocalDatas.CurrentPrimeTimeGauge);

        // Another 0.5 counts as 1, which takes the gauge to 7 and past 6.4. The gauge resets to 0,
        // and after the wait the prime-time sub-panel is shown.
        player.IncreasePrimeTimeGauge(0.5f);
        Assert.Equal(0f, player.LocalDatas.CurrentPrimeTimeGauge);
        Play.Wait(0.6f);
        Assert.Equal(CPanel.SubPanelMenu.PrimeTime, Play.Main.CurrentSubPanel);
    }
}
