using UnityEngine;
using JsonFx.Json;

public static class GlobalSetting
{
    public const int LOW_FPS = 30;

    public static ConfigJson ConfigData = new ConfigJson();

    /// <summary>
    /// Reads Resources/config.json; the defaults of ConfigJson stay when it is missing.
    /// </summary>
    public static void LoadConfigData()
    {
        TextAsset config = Resources.Load<TextAsset>("config");
        if (config != null)
        {
            ConfigData = JsonReader.Deserialize<ConfigJson>(config.text);
        }
    }

    public static string GetStoreMarketString()
    {
        return "GooglePlay";
    }
}
