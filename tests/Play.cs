using System;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a fresh engine and a save folder of the test's own, with
/// the stand-in server running in-process or stopped.
/// </summary>
public static class Play
{
    static HttpListener server;

    /// <summary>Fails at once when a stand-in server started by hand holds the configured port.</summary>
    static Play()
    {
        StandInServer.Start().Close();
    }

    public static PlayerDataManager Player { get { return MonoSingleton<PlayerDataManager>.Instance; } }
    public static DataManager Data { get { return MonoSingleton<DataManager>.Instance; } }
    public static GameMain Main { get { return MonoSingleton<GameMain>.Instance; } }

    public static void Server(bool on)
    {
        if (on && server == null) server = StandInServer.Start();
        if (!on && server != null) { server.Close(); server = null; }
    }

    /// <summary>A new start; keepSave starts again on the last run's save folder.</summary>
    public static void Start(bool serverOn = true, bool keepSave = false, bool firstPlay = false)
    {
        Server(serverOn);
        Engine.Reset();
        if (!keepSave)
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            if (!firstPlay) PlayerPrefs.SetString("PlayerData", "{\"Money\":10,\"LocalDatas\":{\"DidTutorialFirstMake\":true,\"DidTutorialFirstUpgrade\":true,\"DidTutorialFirstManager\":true,\"DidTutorialMoveNextStage\":true},\"dicWorkingData\":{},\"listEnablePerks\":[],\"lastSessionTimeStamp\":" + ConvertFormat.GetTimeStampUtc() + ",\"SavedTimeStamp\":" + ConvertFormat.GetTimeStampUtc() + "}");
        }
        Host.Start();
    }

    public static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Execute));
    }

    public static void Wait(float seconds) { Host.Execute("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

    /// <summary>The text of the n-th active Text of that name, or null.</summary>
    public static string Text(string name, int n = 1)
    {
        return Engine.SceneObjects().Where(go => go.name == name && go.GetComponent<Text>() != null)
            .Select(go => go.GetComponent<Text>().text).Skip(n - 1).FirstOrDefault();
    }

    public static bool Shown(string name) { return Engine.SceneObjects().Any(go => go.name == name); }

    public static Button Button(string name, int n = 1)
    {
        return Engine.SceneObjects().Where(go => go.name == name).Select(go => go.GetComponent<Button>()).Skip(n - 1).FirstOrDefault();
    }
}
