using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Game tables (header, products, perks), the language table, and the rules computed from them:
/// level costs, multiplier bands, earnings and production times.
/// </summary>
public class DataManager : MonoSingleton<DataManager>
{
    public JsonTableHeader HeaderData;
    public Dictionary<int, ProductData> dicProductData = new Dictionary<int, ProductData>();
    public Dictionary<int, PerkData> dicPerkData = new Dictionary<int, PerkData>();
    public eUpgradeLevelUnit UpgradeLevelUnit = eUpgradeLevelUnit.x1;

    Dictionary<string, string> dicLang = new Dictionary<string, string>();

    public static string FirebaseDBUrl
    {
        get { return GlobalSetting.ConfigData.FirebaseDBUrl; }
    }

    public void ReadLocalTables()
    {
        SetTables(Resources.Load<TextAsset>("Tables").text);
        dicLang = JsonReader.Deserialize<Dictionary<string, string>>(Resources.Load<TextAsset>("Lang").text);
    }

    /// <summary>
    /// Downloads the whole tables document; on an error, or a body that is not JSON or is null (a
    /// missing node), the tables in use stay.
    /// </summary>
    public IEnumerator WaitNetworkGetFirebaseDBData()
    {
        WWW www = new WWW(FirebaseDBUrl + ".json");
        yield return www;

        if (www.error == null)
        {
            try
            {
                SetTables(www.text);
            }
            catch (Exception e)
            {
                Debug.LogWarning("tables unreadable: " + e.Message);
            }
        }
        else
        {
            Debug.LogWarning("tables download failed: " + www.error);
        }
        www.Dispose();
    }

    void SetTables(string json)
    {
        JsonTables tables = JsonReader.Deserialize<JsonTables>(json);

        HeaderData = tables.Header;
        HeaderData.SetAfterDeserialized();

        dicProductData.Clear();
        foreach (List<object> row in tables.Products)
        {
            ProductData product = new ProductData(row);
            dicProductData[product.Index] = product;
        }

        dicPerkData.Clear();
        foreach (List<object> row in tables.Perks)
        {
            PerkData perk = new PerkData(row);
            dicPerkData[perk.Index] = perk;
        }
    }

    /// <summary>
    /// The text for a language key, or the key itself when the table has none.
    /// </summary>
    public string GetLangValue(string key)
    {
        string value;
        return dicLang.TryGetValue(key, out value) ? value : key;
    }

    public static string GetCharacterName(CharacterType characterType)
    {
        return Instance.GetLangValue("CharacterName_" + ((int)characterType + 1));
    }

    public int NeedSalesPointForOpenNextCharacter(CharacterType characterType)
    {
        switch (characterType)
        {
            case CharacterType.Type1:
                return HeaderData.NeedSalesPointNextCharacter_2;
            case CharacterType.Type2:
                return HeaderData.NeedSalesPointNextCharacter_3;
            case CharacterType.Type3:
                return HeaderData.NeedSalesPointNextCharacter_4;
            case CharacterType.Type4:
                return HeaderData.NeedSalesPointNextCharacter_5;
        }

        return 0;
    }

    #region Upgrade cost

    /// <summary>
    /// Cost of reaching level (level + 1). MathType 1 is geometric, a0 * r^level; MathType 2 is
    /// linear in the 1-based level n, a0 * (b0 - d + d * n).
    /// </summary>
    double GetLevelCost(ProductData data, int level)
    {
        if (data.MathType == 2)
        {
            return data.Type2_var_a0 * (data.Type2_b0_substract_d + data.Type2_var_d * (level + 1));
        }

        return data.Type1_var_a0 * Math.Pow(data.Type1_var_r, level);
    }

    /// <summary>
    /// Sum of the costs of the upgradeCount levels after level.
    /// </summary>
    public double GetProductUpgradeCost(int productIndex, int level, int upgradeCount)
    {
        ProductData data = dicProductData[productIndex];
        double cost = 0;
        for (int i = 0; i < upgradeCount; ++i)
        {
            cost += GetLevelCost(data, level + i);
        }

        return cost;
    }

    public double GetProductUpgradeCostCeiling(int productIndex, int level, int upgradeCount)
    {
        return Math.Ceiling(GetProductUpgradeCost(productIndex, level, upgradeCount));
    }

    public int CurrentUpgradeLevel()
    {
        switch (UpgradeLevelUnit)
        {
            case eUpgradeLevelUnit.x10:
                return 10;
            case eUpgradeLevelUnit.x100:
                return 100;
        }

        return 1;
    }

    /// <summary>
    /// Most levels the player's money buys at once, capped at the max level.
    /// </summary>
    public int GetProductMaxUpgradeLevel(int productIndex, int level)
    {
        ProductData data = dicProductData[productIndex];
        double money = MonoSingleton<PlayerDataManager>.Instance.Money;
        double cost = 0;
        int count = 0;
        while (level + count < ProductData.GetMaxMultiplierLevel())
        {
            cost += GetLevelCost(data, level + count);
            if (cost > money)
            {
                break;
            }
            ++count;
        }

        return count;
    }

    /// <summary>
    /// Max: the cost of the levels the money buys (0 when none); otherwise the cost of the
    /// selected step.
    /// </summary>
    public double GetProductUpgradeCostByUpgradeLevelUnit(int productIndex, int level)
    {
        if (UpgradeLevelUnit == eUpgradeLevelUnit.Max)
        {
            int count = GetProductMaxUpgradeLevel(productIndex, level);
            return count == 0 ? 0 : GetProductUpgradeCost(productIndex, level, count);
        }

        return GetProductUpgradeCost(productIndex, level, CurrentUpgradeLevel());
    }

    #endregion

    #region Multiplier bands

    /// <summary>
    /// Highest band level reached at level, or 0.
    /// </summary>
    public int GetStartMultiplierLevel(int level)
    {
        return HeaderData.listMultiplierLevelCap.Where(cap => cap <= level).DefaultIfEmpty(0).Max();
    }

    /// <summary>
    /// Next band level above level, or the max level.
    /// </summary>
    public int GetEndMultiplierLevel(int level)
    {
        return HeaderData.listMultiplierLevelCap.Where(cap => cap > level).DefaultIfEmpty(ProductData.GetMaxMultiplierLevel()).Min();
    }

    /// <summary>
    /// Index of the highest band crossed going from startLevel to endLevel, or -1.
    /// </summary>
    public int CompareMultiplierLevel(int startLevel, int endLevel)
    {
        return HeaderData.listMultiplierLevelCap.FindLastIndex(cap => startLevel < cap && cap <= endLevel);
    }

    /// <summary>
    /// True when the highest band crossed raises money (pattern 1) rather than speed (pattern 2).
    /// </summary>
    public bool CheckMultiplierIncMoney(int productIndex, int startLevel, int endLevel)
    {
        int band = CompareMultiplierLevel(startLevel, endLevel);
        List<int> pattern = HeaderData.dicMultiplierPattern[dicProductData[productIndex].LevelMultiplierPatternIndex];

        return band >= 0 && band < pattern.Count && pattern[band] == 1;
    }

    public int GetProductMultiplierMoneySingleValue(int productIndex, int level)
    {
        return dicProductData[productIndex].Multiply_Money;
    }

    public int GetProductMultiplierTimeSingleValue(int productIndex, int level)
    {
        return 2;
    }

    /// <summary>
    /// How many bands of the given pattern kind (1 money, 2 speed) are reached at level.
    /// </summary>
    int CountReachedBands(ProductData data, int level, int kind)
    {
        List<int> pattern = HeaderData.dicMultiplierPattern[data.LevelMultiplierPatternIndex];
        int count = 0;
        for (int i = 0; i < HeaderData.listMultiplierLevelCap.Count && i < pattern.Count; ++i)
        {
            if (HeaderData.listMultiplierLevelCap[i] <= level && pattern[i] == kind)
            {
                ++count;
            }
        }

        return count;
    }

    #endregion

    /// <summary>
    /// Basic money times level, times Multiply_Money for each money band reached, times the
    /// IncreaseProductAmount perks.
    /// </summary>
    public double GetProductEarningValue(int productIndex, int level)
    {
        ProductData data = dicProductData[productIndex];

        return data.GetMoney_Basic * level
            * Math.Pow(data.Multiply_Money, CountReachedBands(data, level, 1))
            * MonoSingleton<PlayerDataManager>.Instance.GetPerkMultiply(PerkData.Ability.IncreaseProductAmount);
    }

    /// <summary>
    /// Production time halved for each speed band reached at the product's level, divided by the
    /// DecreaseProductTime perks and, while the AD timer runs, by the AD multiply.
    /// </summary>
    public float GetProductionTime(int productIndex)
    {
        ProductData data = dicProductData[productIndex];
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;
        WorkingData working;
        int level = player.dicWorkingData.TryGetValue(productIndex, out working) ? working.Level : 0;

        float time = data.ProductionTime / Mathf.Pow(GetProductMultiplierTimeSingleValue(productIndex, level), CountReachedBands(data, level, 2));
        time /= player.GetPerkMultiply(PerkData.Ability.DecreaseProductTime);

        if (player.LocalDatas.RemainADProductionTimeActiveTimeSec > 0f)
        {
            time /= HeaderData.ADProductionTimeMuliply;
        }

        return time;
    }

    /// <summary>
    /// Among the opened products, the most recently opened one without a sales achievement, else
    /// the most recently opened one; -1 when none is opened.
    /// </summary>
    public int GetResettedPrimeTimeProductIndex()
    {
        List<WorkingData> opened = MonoSingleton<PlayerDataManager>.Instance.dicWorkingData.Values
            .Where(data => data.Level > 0)
            .OrderBy(data => data.OpendListReverseIndex)
            .ToList();

        if (opened.Count == 0)
        {
            return -1;
        }

        WorkingData notAchieved = opened.FirstOrDefault(data => !data.SalesAchievement);

        return (notAchieved ?? opened[0]).ProductIndex;
    }

    public ProductData GetCurrentPrimeTimeProductData()
    {
        return dicProductData[MonoSingleton<PlayerDataManager>.Instance.LocalDatas.CurrentPrimeTimeProductIndex];
    }
}
