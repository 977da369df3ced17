// Stand-in for the AppsFlyer marketing SDK: it records the values it is given and reports nothing.
public static class AppsFlyer
{
    public static string DevKey;
    public static string AppID;

    public static void init(string devKey) { DevKey = devKey; }

    public static void setAppID(string appID) { AppID = appID; }
}
