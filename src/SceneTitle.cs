/*
 * Runs the title scene's startup: it loads config and player data, sets up the UI, starts
 * attribution and advertising-id lookup, reads the local tables, then downloads a remote table
 * header. A newer remote DataVersion makes it wait for DataManager's full data download. Whatever
 * the outcome, it rebuilds the header's derived lists and loads scene 1. The remaining types are
 * data shapes: config, table rows built from JSON arrays by column position, tuning values with
 * lists derived from them, saved local state with ad timers, and time request and response shapes.
 * Code that replaces HeaderData must call SetAfterDeserialized before anything reads its lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Globalization;

using System.Linq;
using JsonFx.Json;
using UnityEngine.SceneManagement;
using Dorteria.GDPR; 


public class SceneTitle : MonoBehaviour
{
    public Text TextVersion;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. Config has to load before the frame rate and
    /// version text are set, because both read GlobalSetting.ConfigData.
    /// </summary>
    IEnumerator Start()
    {
        GlobalSetting.LoadConfigData();
        MonoSingleton<PlayerDataManager>.Instance.LoadData();
        Application.targetFrameRate = GlobalSetting.LOW_FPS;
        TextVersion.text = GlobalSetting.ConfigData.AppVersion;
        UIManager.SetScene(SceneType.Title, this);

        // Defers the rest of the setup to the next frame.
        yield return null;

        AppsFlyer.init("APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("APPSFLYER_APP_ID");

        // The callback can fire later than this method's remaining steps, so AdvertisingID is set
        // whenever it arrives; if an error comes back, it is only logged.
        Application.RequestAdvertisingIdentifierAsync((string advertisingId, bool trackingEnabled, string error) =>
        {
            Debug.Log("advertisingId " + advertisingId + " " + trackingEnabled + " " + error);
            PlayerDataManager.AdvertisingID = advertisingId;
        });

        // Tables are read synchronously before the download coroutine starts, so the DataVersion
        // it compares against is whatever DataManager holds after this read.
        MonoSingleton<DataManager>.Instance.ReadLocalTables();
        StartCoroutine(connectFirebaseDB());

        // Runs alongside the download; connectFirebaseDB loads the next scene without waiting for
        // this check.
        PopupDorteriaGDPR.Instance.CheckGDPR(MonoSingleton<PlayerDataManager>.Instance.IsFirstPlay, GlobalSetting.GetStoreMarketString(), GlobalSetting.ConfigData.AppVersion);
    }

    /// <summary>
    /// Starts a new header fetch from the beginning; like every run of connectFirebaseDB, it ends
    /// by loading scene 1 whatever the result.
    /// </summary>
    void RetryConnect()
    {
        StartCoroutine(connectFirebaseDB());
    }

    IEnumerator connectFirebaseDB()
    {
        // Fetches the header node alone, so the full tables are only requested when its version
        // shows they are needed.
        WWW wwwfirebaseDBConnecting = new WWW(DataManager.FirebaseDBUrl + "Header.json");
        yield return wwwfirebaseDBConnecting;

        JsonTableHeader serverHeaderData;
        // The error check comes first and short-circuits, so the body of a failed request is never
        // parsed.
        if (wwwfirebaseDBConnecting.error == null && TryReadHeader(wwwfirebaseDBConnecting.text, out serverHeaderData))
        {
            Debug.Log("get data");
            // The old version must be read before the next assignment, since after it HeaderData
            // is the server's. Example: local 3, server 5 downloads the tables; server 3 still
            // takes the new header but skips the download.
            int oldVersion = MonoSingleton<DataManager>.Instance.HeaderData.DataVersion;
            int newVersion = serverHeaderData.DataVersion;
            MonoSingleton<DataManager>.Instance.HeaderData = serverHeaderData;

            if (newVersion > oldVersion)
            {
                Debug.Log("old version : " + oldVersion);
                // Yielding on StartCoroutine holds this coroutine until DataManager's download has
                // finished, so the next scene never loads on a half-filled data set.
                yield return StartCoroutine(MonoSingleton<DataManager>.Instance.WaitNetworkGetFirebaseDBData());
                // This can show a different version than newVersion if the download replaced
                // HeaderData again.
                Debug.Log("new version : " + MonoSingleton<DataManager>.Instance.HeaderData.DataVersion);
            }
        }
        else
        {
            // On any request error, or a body that is not a header, the game goes on with the
            // locally read tables and header.
            Debug.LogWarning("Need network");
        }
        // Disposed after both branches, once the response is no longer read.
        wwwfirebaseDBConnecting.Dispose();

        // Rebuilds the derived lists from whichever header stands now, remote or local, because
        // deserialization only fills the plain fields.
        MonoSingleton<DataManager>.Instance.HeaderData.SetAfterDeserialized();
        // Loads by build index, not by name.
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// False for a body that does not read as a header, such as the "null" of a missing node.
    /// </summary>
    static bool TryReadHeader(string text, out JsonTableHeader header)
    {
        // Parser exceptions are logged and turned into a false result instead of stopping the
        // startup coroutine.
        try
        {
            header = JsonReader.Deserialize<JsonTableHeader>(text);
        }
        catch (Exception e)
        {
            Debug.LogWarning("header unreadable: " + e.Message);
            header = null;
        }
        // A body that parses to null counts as unreadable, the same as one that throws.
        return header != null;
    }

    void Update()
    {
    }
}

/// <summary>
/// Application settings: version strings and the base URLs for table data and time requests.
/// </summary>
public class ConfigJson
{
    public string AppVersion;
    public int BundleVersion;
    public string FirebaseDBUrl;
    public string TimeServerUrl;

    /// <summary>
    /// These defaults stand for any value that is never assigned.
    /// </summary>
    public ConfigJson()
    {
        AppVersion = "1.0.0";
        BundleVersion = 1;
    }
}

[Serializable]
public class ItemsData
{
    public int Category;
    public int Index;
    public string Name;
    public double Cost;
    public int Time;
    public double Earn;
    public double Makecost;

    public ItemsData(List<object> jsonObject)
    {
        this.Category = (int)jsonObject[0];
        this.Index = (int)jsonObject[1];
        this.Name = (string)jsonObject[2];
        this.Cost = Convert.ToDouble(jsonObject[3], CultureInfo.InvariantCulture);
        this.Time = (int)jsonObject[4];
        this.Earn = Convert.ToDouble(jsonObject[5], CultureInfo.InvariantCulture);
        this.Makecost = Convert.ToDouble(jsonObject[6], CultureInfo.InvariantCulture);
    }
}

/// <summary>
/// Saved progress for one product line.
/// </summary>
[Serializable]
public class WorkingData
{
    public int ProductIndex;
    public int Level;
    public long JobStartedTimeStamp;
    public int Multiplier;
    public bool IsHiredManager;
    public int OpendListReverseIndex;
    public bool SalesAchievement;

    /// <summary>
    /// Parameterless constructor for deserializers, which set the fields afterwards.
    /// </summary>
    public WorkingData()
    {
        
    }

    /// <summary>
    /// Every field except ProductIndex keeps its default: level 0, multiplier 0, timestamp 0, all
    /// flags false.
    /// </summary>
    public WorkingData(int productIndex)
    {
        ProductIndex = productIndex;
    }
}

/// <summary>
/// Shape of the downloaded table set: a typed header and three tables whose rows stay untyped
/// arrays; the positional constructors of ItemsData, PerkData and ProductData each take one such
/// List&lt;object&gt;.
/// </summary>
[Serializable]
public class JsonTables
{
    public JsonTableHeader Header;
    public List<List<object>> Items;
    public List<List<object>> Products;
    public List<List<object>> Perks;
}

[Serializable]
public class JsonTableHeader
{
    public int DataVersion;
    /// <summary>
    /// Field initializers keep their values when the deserialized data does not set the field; the
    /// same holds at MinResumeTimeDuration and the two IncPrimeTimeValue fields.
    /// </summary>
    public int MaxResumeDay = 2;
    public long MinResumeTimeDuration = 3;
    public int FirstMoney;
    public int ConstantPrimeLimitTimeStage1;
    public int ConstantPrimeLimitTimeStage2;
    public int ConstantPrimeLimitTimeStage3;
    public int ConstantPrimeLimitTimeStage4;
    public int ConstantPrimeLimitTimeStage5;
    public float ConstantPrimeLimitTimeMultiplySalesAchive;
    public float ConstantPrimeGaugeFailureDiscountRate;
    public int NeedSalesPointNextCharacter_2;
    public int NeedSalesPointNextCharacter_3;
    public int NeedSalesPointNextCharacter_4;
    public int NeedSalesPointNextCharacter_5;
    public int Stage1FranchiseRevenueDuration;
    public int Stage1FranchiseRevenue;
    public int Stage2FranchiseRevenueDuration;
    public int Stage2FranchiseRevenue;
    public int Stage3FranchiseRevenueDuration;
    public int Stage3FranchiseRevenue;
    public int Stage4FranchiseRevenueDuration;
    public int Stage4FranchiseRevenue;
    public int EnableDorteriaCrossPromotion;

    public int ADOneTimeGetMoneyCoolTimeSec;
    public int ADOneTimeGetMoneyPerSecondMuliply;

    public float ADProductionTimeMuliply;
    public int ADProductionTimeActivatedTimeSec;

    public int ADPrimeTimeGaugeFullCoolTimeSec;

    /// <summary>
    /// These strings hold JSON arrays as text; SetAfterDeserialized parses them, e.g. "[10,25,50]"
    /// becomes a list of 10, 25, 50.
    /// </summary>
    public string ProductMultiplyPatternArray_1;
    public string ProductMultiplyPatternArray_2;
    public string ProductMultiplyPatternArray_3;
    public string ProductMultiplyPatternArray_4;

    public string ProductMultiplierLevelCap;

    public float PrimeTimeGetMoneyByTapMultiply;
    public int IncPrimeTimeValueByUpgrade = 1;
    public int IncPrimeTimeValueByManagerOrItem = 1;
    public float PrimeTimeIncValueByTap_1;
    public float PrimeTimeIncValueByTap_2;
    public float PrimeTimeIncValueByTap_3;
    public float PrimeTimeIncValueByTap_4;
    public float PrimeTimeIncValueByTap_5;
    public float PrimeTimeDecValue_1;
    public float PrimeTimeDecValue_2;
    public float PrimeTimeDecValue_3;
    public float PrimeTimeDecValue_4;
    public float PrimeTimeDecValue_5;
    public float PrimeTimeDecLimitValue_1;
    public float PrimeTimeDecLimitValue_2;
    public float PrimeTimeDecLimitValue_3;
    public float PrimeTimeDecLimitValue_4;
    public float PrimeTimeDecLimitValue_5;

    public int PrimeTimeLimitTapCountBySec;

    /// <summary>
    /// Derived lists and dictionary: they start empty and are filled only by SetAfterDeserialized,
    /// never from the data itself.
    /// </summary>
    [NonSerialized]
    public List<float> listConstantPrimeLimitTime = new List<float>();
    [NonSerialized]
    public Dictionary<int, List<int>> dicMultiplierPattern = new Dictionary<int, List<int>>();
    [NonSerialized]
    public List<int> listMultiplierLevelCap = new List<int>();
    [NonSerialized]
    public List<float> listPrimeTimeIncValueByTap = new List<float>();
    [NonSerialized]
    public List<float> listPrimeTimeDecValue = new List<float>();
    [NonSerialized]
    public List<float> listPrimeTimeDecLimitValue = new List<float>();

    public JsonTableHeader()
    {
        
    }

    /// <summary>
    /// Turns the numbered fields into indexed collections. Each collection is cleared before it is
    /// filled, so a second call leaves five entries per list, not ten. The dictionary would also
    /// throw on a duplicate key without that Clear.
    /// </summary>
    public void SetAfterDeserialized()
    {
        listMultiplierLevelCap.Clear();
        dicMultiplierPattern.Clear();

        // Assigns a new list rather than filling the cleared one, so any caller still holding the
        // old list keeps an emptied copy.
        listMultiplierLevelCap = JsonReader.Deserialize<Int32[]>(ProductMultiplierLevelCap).ToList();

        // Dictionary keys are 1 to 4, one per pattern string, not 0-based.
        dicMultiplierPattern.Add(1, JsonReader.Deserialize<Int32[]>(ProductMultiplyPatternArray_1).ToList());
        dicMultiplierPattern.Add(2, JsonReader.Deserialize<Int32[]>(ProductMultiplyPatternArray_2).ToList());
        dicMultiplierPattern.Add(3, JsonReader.Deserialize<Int32[]>(ProductMultiplyPatternArray_3).ToList());
        dicMultiplierPattern.Add(4, JsonReader.Deserialize<Int32[]>(ProductMultiplyPatternArray_4).ToList());

        listConstantPrimeLimitTime.Clear();
        // List index 0 to 4 holds stage 1 to 5; the int stage values widen to float here.
        listConstantPrimeLimitTime.Add(ConstantPrimeLimitTimeStage1);
        listConstantPrimeLimitTime.Add(ConstantPrimeLimitTimeStage2);
        listConstantPrimeLimitTime.Add(ConstantPrimeLimitTimeStage3);
        listConstantPrimeLimitTime.Add(ConstantPrimeLimitTimeStage4);
        listConstantPrimeLimitTime.Add(ConstantPrimeLimitTimeStage5);

        listPrimeTimeIncValueByTap.Clear();
        listPrimeTimeIncValueByTap.Add(PrimeTimeIncValueByTap_1);
        listPrimeTimeIncValueByTap.Add(PrimeTimeIncValueByTap_2);
        listPrimeTimeIncValueByTap.Add(PrimeTimeIncValueByTap_3);
        listPrimeTimeIncValueByTap.Add(PrimeTimeIncValueByTap_4);
        listPrimeTimeIncValueByTap.Add(PrimeTimeIncValueByTap_5);

        listPrimeTimeDecValue.Clear();
        listPrimeTimeDecValue.Add(PrimeTimeDecValue_1);
        listPrimeTimeDecValue.Add(PrimeTimeDecValue_2);
        listPrimeTimeDecValue.Add(PrimeTimeDecValue_3);
        listPrimeTimeDecValue.Add(PrimeTimeDecValue_4);
        listPrimeTimeDecValue.Add(PrimeTimeDecValue_5);

        listPrimeTimeDecLimitValue.Clear();
        listPrimeTimeDecLimitValue.Add(PrimeTimeDecLimitValue_1);
        listPrimeTimeDecLimitValue.Add(PrimeTimeDecLimitValue_2);
        listPrimeTimeDecLimitValue.Add(PrimeTimeDecLimitValue_3);
        listPrimeTimeDecLimitValue.Add(PrimeTimeDecLimitValue_4);
        listPrimeTimeDecLimitValue.Add(PrimeTimeDecLimitValue_5);
    }

    /// <summary>
    /// Type1 to Type4 map to stage 1 to 4 revenue; any other character type gets 0.
    /// </summary>
    public int GetStageFranchiseRevenue(CharacterType characterType)
    {
        switch (characterType)
        {
            case CharacterType.Type1:
                return Stage1FranchiseRevenue;
            case CharacterType.Type2:
                return Stage2FranchiseRevenue;
            case CharacterType.Type3:
                return Stage3FranchiseRevenue;
            case CharacterType.Type4:
                return Stage4FranchiseRevenue;
        }

        return 0;
    }

    /// <summary>
    /// Same mapping as GetStageFranchiseRevenue, for the duration fields; unmatched types return 0.
    /// </summary>
    public int GetStageFranchiseRevenueDuration(CharacterType characterType)
    {
        switch (characterType)
        {
            case CharacterType.Type1:
                return Stage1FranchiseRevenueDuration;
            case CharacterType.Type2:
                return Stage2FranchiseRevenueDuration;
            case CharacterType.Type3:
                return Stage3FranchiseRevenueDuration;
            case CharacterType.Type4:
                return Stage4FranchiseRevenueDuration;
        }

        return 0;
    }
}

/// <summary>
/// Per-player state saved on the device between sessions.
/// </summary>
[Serializable]
public class JsonTableLocalData
{
    public int ContinuosPrimeTimeFailed;
    public int CurrentPrimeTimeProductIndex = -1;
    public float CurrentPrimeTimeGauge;
    public int TotalSalesPointOfCurrentStage;
    public bool SoundState = true;

    //tutorial
    public bool DidTutorialFirstMake;
    public bool DidTutorialFirstUpgrade;
    public bool DidTutorialFirstManager;
    public bool DidTutorialPrimeTime;
    public bool DidTutorialMoveNextStage;
    public bool DidTutorialRestart;

    // AD
    public float RemainADProductionTimeActiveTimeSec;
    public float RemainADOneTimeGetCoolTime;
    public float RemainADFullPrimeTimeGaugeCoolTime;

    /// <summary>
    /// Clears only the prime-time counters and the stage sales total; CurrentPrimeTimeProductIndex,
    /// sound, tutorial flags and ad timers keep their values.
    /// </summary>
    public void Reset()
    {
        ContinuosPrimeTimeFailed = 0;
        CurrentPrimeTimeGauge = 0f;
        TotalSalesPointOfCurrentStage = 0;
    }

    /// <summary>
    /// Charges time spent outside the game against each running ad timer, clamped at 0. Example: 30
    /// seconds left and durationTime 45 gives 0, not -15. Timers at 0 or below are left untouched.
    /// </summary>
    public void DidLoaded(float durationTime)
    {
        if (RemainADProductionTimeActiveTimeSec > 0f)
        {
            RemainADProductionTimeActiveTimeSec = Mathf.Max(0, RemainADProductionTimeActiveTimeSec - durationTime);
        }

        if (RemainADOneTimeGetCoolTime > 0f)
        {
            RemainADOneTimeGetCoolTime = Mathf.Max(0, RemainADOneTimeGetCoolTime - durationTime);
        }

        if (RemainADFullPrimeTimeGaugeCoolTime > 0f)
        {
            RemainADFullPrimeTimeGaugeCoolTime = Mathf.Max(0, RemainADFullPrimeTimeGaugeCoolTime - durationTime);
        }
    }

    /// <summary>
    /// The per-frame counterpart of DidLoaded: it subtracts Time.deltaTime, so it counts real time
    /// only if called once per frame; at 60 fps each call takes about 0.0167 seconds off each
    /// running timer.
    /// </summary>
    public void ProcessADTime()
    {
        if (RemainADProductionTimeActiveTimeSec > 0f)
        {
            RemainADProductionTimeActiveTimeSec = Mathf.Max(0, RemainADProductionTimeActiveTimeSec - Time.deltaTime);
        }

        if (RemainADOneTimeGetCoolTime > 0f)
        {
            RemainADOneTimeGetCoolTime = Mathf.Max(0, RemainADOneTimeGetCoolTime - Time.deltaTime);
        }

        if (RemainADFullPrimeTimeGaugeCoolTime > 0f)
        {
            RemainADFullPrimeTimeGaugeCoolTime = Mathf.Max(0, RemainADFullPrimeTimeGaugeCoolTime - Time.deltaTime);
        }
    }
}


/// <summary>
/// Common block of a time request; the upper-case field names in these request and response classes
/// are the JSON keys themselves, so renaming one changes the wire format.
/// </summary>
[System.Serializable]
public class NetReqCommon
{
    public string platform = "android"; //android / ios
    public string project = "fb";
    public string deviceId = "test";
    public string adId = System.String.Empty;
    public string byEvent = System.String.Empty;
}

[System.Serializable]
public class NetReqSubTime
{
    /// <summary>
    /// Typed as object, so any value the serializer can write fits.
    /// </summary>
    public System.Object REQ_TIME;
}

[System.Serializable]
public class NetReqTime
{
    public NetReqCommon COMMON = new NetReqCommon();
    /// <summary>
    /// Untyped list, so entries such as NetReqSubTime can sit in it.
    /// </summary>
    public List<System.Object> DATA = new List<System.Object>();
}

[System.Serializable]
public class NetRecvCommon
{
    public string result;
}

[System.Serializable]
public class NetRecvSubTime
{
    public string time;
}

[System.Serializable]
public class NetRecvBody
{
    public NetRecvSubTime RES_TIME;
}

/// <summary>
/// Response to a time request: COMMON.result carries the status and DATA.RES_TIME.time carries the
/// time as a string.
/// </summary>
[System.Serializable]
public class NetRecvTime
{
    public NetRecvCommon COMMON;
    public NetRecvBody DATA;
}


[Serializable]
public class PerkData
{
    public enum Ability { IncreaseProductAmount, DecreaseProductTime, PrimeGaugeFaster, PrimeTimeGetAmountPerTap }

    public int Index;
    public string Name;
    public int IconNo;
    public Ability AbilityType;
    public int AbilityValue;
    public double CostValue;

    /// <summary>
    /// Positional row: 0 Index, 1 Name, 2 IconNo, 3 ability name, 4 AbilityValue, 5 cost.
    /// Enum.Parse is case-sensitive here and throws on a name that is not an Ability member. Column
    /// 5 must be a string, e.g. "1500.5", because of the cast before the invariant parse.
    /// </summary>
    public PerkData(List<object> jsonObject)
    {
        this.Index = (int)jsonObject[0];
        this.Name = (string)jsonObject[1];
        this.IconNo = (int)jsonObject[2];
        this.AbilityType = (Ability)Enum.Parse(typeof(Ability), (string)jsonObject[3]);
        this.AbilityValue = (int)jsonObject[4];
        this.CostValue = Convert.ToDouble((string)jsonObject[5], CultureInfo.InvariantCulture);
    }
}




public class ProductData
{
    public int Category;
    public int Index;
    public string Name;
    public float ProductionTime;

    public int MathType;
    public double Type1_var_a0;
    public float Type1_var_r;
    public double Type2_var_a0;
    public double Type2_var_b0;
    public double Type2_var_d;
    [NonSerialized]
    public double Type2_b0_substract_d;

    public string ManagerName;
    public int ManagerIconNo;
    public double ManagerCost;

    public double GetMoney_Basic;
    public float GetMoney_r;
    public int First_FilledLevel;
    public float Filled_r;

    public int Multiply_Money;

    public double MasterStarMoney;

    public int PrimeTimeGuageMax;

    public int LevelMultiplierPatternIndex;

    /// <summary>
    /// Column order differs from field order: columns 7 and 8 are GetMoney_Basic and GetMoney_r,
    /// placed between the type 1 and type 2 values. Columns read with a (string) cast must arrive
    /// as strings, and the (int) columns must arrive as boxed ints.
    /// </summary>
    public ProductData(List<object> jsonObject)
    {
        this.Category = (int) jsonObject[0];
        this.Index = (int) jsonObject[1];
        this.Name = (string) jsonObject[2];
        this.ProductionTime = Convert.ToSingle(jsonObject[3], CultureInfo.InvariantCulture);
        this.MathType = (int)jsonObject[4];
        this.Type1_var_a0 = Convert.ToDouble((string) jsonObject[5], CultureInfo.InvariantCulture);
        this.Type1_var_r = Convert.ToSingle(jsonObject[6], CultureInfo.InvariantCulture);
        GetMoney_Basic = Convert.ToDouble((string)jsonObject[7], CultureInfo.InvariantCulture);
        GetMoney_r = Convert.ToSingle(jsonObject[8], CultureInfo.InvariantCulture);
        this.Type2_var_a0 = Convert.ToDouble((string) jsonObject[9], CultureInfo.InvariantCulture);
        this.Type2_var_b0 = Convert.ToDouble((string) jsonObject[10], CultureInfo.InvariantCulture);
        this.Type2_var_d = Convert.ToDouble((string) jsonObject[11], CultureInfo.InvariantCulture);
        First_FilledLevel = (int) jsonObject[12];
        Filled_r = Convert.ToSingle(jsonObject[13], CultureInfo.InvariantCulture);
        this.ManagerName = (string) jsonObject[14];
        this.ManagerIconNo = (int) jsonObject[15];
        this.ManagerCost = Convert.ToDouble((string) jsonObject[16], CultureInfo.InvariantCulture);
        this.Multiply_Money = (int) jsonObject[17];
        this.MasterStarMoney = Convert.ToDouble((string)jsonObject[18], CultureInfo.InvariantCulture);
        this.PrimeTimeGuageMax = (int) jsonObject[19];
        this.LevelMultiplierPatternIndex = (int)jsonObject[20];

        // The difference is only precomputed for MathType 2; other types leave it at 0. Example:
        // b0 100 and d 5 give 95.
        if (MathType == 2)
        {
            this.Type2_b0_substract_d = Type2_var_b0 - Type2_var_d;
        }
    }

    /// <summary>
    /// Fixed cap of 1000, independent of the loaded tables.
    /// </summary>
    public static int GetMaxMultiplierLevel()
    {
        return 1000;
    }
}
