using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// The saved part of the player's progress, stored as one JSON string in PlayerPrefs.
/// </summary>
[Serializable]
public class PlayerSaveData
{
    public double Money;
    public int UltCoin;
    public CharacterType CurrentCharacterType;
    public Dictionary<int, WorkingData> dicWorkingData;
    public List<int> listEnablePerks;
    public JsonTableLocalData LocalDatas;
    public long lastSessionTimeStamp;
    public long SavedTimeStamp;
}

/// <summary>
/// The player's progress: money, trophies, the current character and its products, perks, prime
/// time, stages and restart, and its save and load.
/// </summary>
public class PlayerDataManager : MonoSingleton<PlayerDataManager>
{
    const string SaveKey = "PlayerData";

    public static string AdvertisingID;

    public double Money;
    public int UltCoin;
    public CharacterType CurrentCharacterType = CharacterType.Type1;
    public Dictionary<int, WorkingData> dicWorkingData = new Dictionary<int, WorkingData>();
    public List<int> listEnablePerks = new List<int>();
    public JsonTableLocalData LocalDatas = new JsonTableLocalData();
    public bool IsFirstPlay;

    /// <summary>
    /// Server-corrected seconds (local minus timestampGap) at the last pause.
    /// </summary>
    public long lastSessionTimeStamp;
    /// <summary>
    /// Local minus server time in seconds, valid while GettedServerTime is set.
    /// </summary>
    public long timestampGap;
    public bool GettedServerTime;

    float[] franchiseTimes = new float[(int)CharacterType.Max];

    /// <summary>
    /// Without a save this is a first play on the first character, with the header's FirstMoney
    /// once the tables are read. With one, the AD timers lose the time since it was written.
    /// </summary>
    public void LoadData()
    {
        if (PlayerPrefs.HasKey(SaveKey))
        {
            PlayerSaveData data = JsonReader.Deserialize<PlayerSaveData>(PlayerPrefs.GetString(SaveKey));

            Money = data.Money;
            UltCoin = data.UltCoin;
            CurrentCharacterType = data.CurrentCharacterType;
            dicWorkingData = data.dicWorkingData;
            listEnablePerks = data.listEnablePerks;
            LocalDatas = data.LocalDatas;
            lastSessionTimeStamp = data.lastSessionTimeStamp;
            IsFirstPlay = false;

            LocalDatas.DidLoaded(ConvertFormat.GetTimeStampUtc() - data.SavedTimeStamp);
        }
        else
        {
            IsFirstPlay = true;
            CurrentCharacterType = CharacterType.Type1;
            StartCoroutine(setFirstMoney());
        }
    }

    IEnumerator setFirstMoney()
    {
        while (MonoSingleton<DataManager>.Instance.HeaderData == null)
        {
            yield return null;
        }

        Money = MonoSingleton<DataManager>.Instance.HeaderData.FirstMoney;
    }

    public void SaveData()
    {
        PlayerSaveData data = new PlayerSaveData();
        data.Money = Money;
        data.UltCoin = UltCoin;
        data.CurrentCharacterType = CurrentCharacterType;
        data.dicWorkingData = dicWorkingData;
        data.listEnablePerks = listEnablePerks;
        data.LocalDatas = LocalDatas;
        data.lastSessionTimeStamp = lastSessionTimeStamp;
        data.SavedTimeStamp = ConvertFormat.GetTimeStampUtc();

        PlayerPrefs.SetString(SaveKey, JsonWriter.Serialize(data));
        PlayerPrefs.Save();
    }

    public void SaveSessionTime()
    {
        lastSessionTimeStamp = ConvertFormat.GetTimeStampUtc() - timestampGap;
        SaveData();
    }

    public void IncreaseMoney(double value)
    {
        Money += value;
    }

    public void DecreaseMoney(double value)
    {
        Money -= value;
    }

    public void AddWorkingData(int productIndex)
    {
        dicWorkingData[productIndex] = new WorkingData(productIndex);
    }

    /// <summary>
    /// Products open in list order, so the opened product with the highest index was opened last
    /// and gets reverse index 0, the one before it 1, and so on.
    /// </summary>
    public void RefreshWorkingOrderIndex()
    {
        List<WorkingData> opened = new List<WorkingData>(dicWorkingData.Values);
        opened.RemoveAll(data => data.Level <= 0);
        opened.Sort((a, b) => b.ProductIndex.CompareTo(a.ProductIndex));

        for (int order = 0; order < opened.Count; ++order)
        {
            opened[order].OpendListReverseIndex = order;
        }
    }

    #region Prime time

    /// <summary>
    /// The prime-time product's gauge max, lowered by the failure discount rate for each
    /// consecutive failure, e.g. 20 after two failures at 0.2 gives 20 * 0.8 * 0.8 = 12.8.
    /// </summary>
    public float GetPrimeTimeGaugeTarget()
    {
        return MonoSingleton<DataManager>.Instance.GetCurrentPrimeTimeProductData().PrimeTimeGuageMax
            * Mathf.Pow(1f - MonoSingleton<DataManager>.Instance.HeaderData.ConstantPrimeGaugeFailureDiscountRate, LocalDatas.ContinuosPrimeTimeFailed);
    }

    /// <summary>
    /// Gains are multiplied by the PrimeGaugeFaster perks; reaching the target empties the gauge
    /// and starts prime time.
    /// </summary>
    public void IncreasePrimeTimeGauge(float value)
    {
        LocalDatas.CurrentPrimeTimeGauge += value * GetPerkMultiply(PerkData.Ability.PrimeGaugeFaster);

        if (LocalDatas.CurrentPrimeTimeGauge >= GetPrimeTimeGaugeTarget())
        {
            LocalDatas.CurrentPrimeTimeGauge = 0f;
            MonoSingleton<GameMain>.Instance.StartPrimeTime();
        }
    }

    public WorkingData GetPrimeTimeWorkingData()
    {
        return dicWorkingData[LocalDatas.CurrentPrimeTimeProductIndex];
    }

    #endregion

    #region Perk

    /// <summary>
    /// Product of the values of the owned perks of that ability, 1 when none is owned.
    /// </summary>
    public float GetPerkMultiply(PerkData.Ability ability)
    {
        float multiply = 1f;
        foreach (int perkIndex in listEnablePerks)
        {
            PerkData perk;
            if (MonoSingleton<DataManager>.Instance.dicPerkData.TryGetValue(perkIndex, out perk) && perk.AbilityType == ability)
            {
                multiply *= perk.AbilityValue;
            }
        }

        return multiply;
    }

    public bool EnablePerk(int perkIndex)
    {
        return listEnablePerks.Contains(perkIndex);
    }

    public void OpenEnablePerk(int perkIndex)
    {
        if (!listEnablePerks.Contains(perkIndex))
        {
            listEnablePerks.Add(perkIndex);
        }
    }

    #endregion

    #region Stage

    public bool EnableOpenNextCharacter()
    {
        return CurrentCharacterType + 1 < CharacterType.Max
            && LocalDatas.TotalSalesPointOfCurrentStage >= MonoSingleton<DataManager>.Instance.NeedSalesPointForOpenNextCharacter(CurrentCharacterType);
    }

    public bool EnableCharacter(CharacterType characterType)
    {
        return characterType <= CurrentCharacterType;
    }

    public void OpenPopupNextCharacter(CharacterType characterType)
    {
        string message = string.Format(MonoSingleton<DataManager>.Instance.GetLangValue("Popup_OpenNextCharacter"), DataManager.GetCharacterName(characterType));

        MonoSingleton<PopupManager>.Instance.OpenCommonYesNo(message, () => moveToCharacter(characterType));
    }

    /// <summary>
    /// The new character's products replace the old ones, and the stage progress starts over.
    /// </summary>
    void moveToCharacter(CharacterType characterType)
    {
        GameMain gameMain = MonoSingleton<GameMain>.Instance;

        CurrentCharacterType = characterType;
        LocalDatas.Reset();
        dicWorkingData.Clear();

        CPanelManagerList managerList = gameMain.subPanelList[(int)CPanel.SubPanelMenu.Manager] as CPanelManagerList;
        managerList.IsInit = false;

        gameMain.CloseSubPanel();
        gameMain.CreateProductList(characterType);
        gameMain.UpdateView();

        SaveData();
    }

    /// <summary>
    /// Each completed stage (every character before the current one) pays its franchise revenue
    /// once per its duration of play. Called on the fixed step.
    /// </summary>
    public void ProcessFranchiseRevenue()
    {
        JsonTableHeader header = MonoSingleton<DataManager>.Instance.HeaderData;

        for (int i = 0; i < (int)CurrentCharacterType; ++i)
        {
            int duration = header.GetStageFranchiseRevenueDuration((CharacterType)i);
            if (duration <= 0)
            {
                continue;
            }

            franchiseTimes[i] += Time.deltaTime;
            if (franchiseTimes[i] >= duration)
            {
                franchiseTimes[i] -= duration;
                IncreaseMoney(header.GetStageFranchiseRevenue((CharacterType)i));
            }
        }
    }

    public bool IsEnableRestart()
    {
        return CurrentCharacterType == CharacterType.Dog;
    }

    /// <summary>
    /// One trophy, then back to the first character with the first money; perks stay.
    /// </summary>
    public void Restart()
    {
        UltCoin += 1;
        CurrentCharacterType = CharacterType.Type1;
        Money = MonoSingleton<DataManager>.Instance.HeaderData.FirstMoney;
        dicWorkingData.Clear();
        LocalDatas.Reset();

        SaveSessionTime();
    }

    #endregion
}
