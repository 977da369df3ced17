using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Util
{
    static Font gameFont;

    /// <summary>
    /// Gives the text the game's font, Resources/Fonts/GameFont, where the build ships one.
    /// </summary>
    public static void SetFont(Text text)
    {
        if (gameFont == null)
        {
            gameFont = Resources.Load<Font>("Fonts/GameFont");
        }

        if (gameFont != null)
        {
            text.font = gameFont;
        }
    }
}

public static class ConvertFormat
{
    static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Seconds since 1970-01-01 UTC, now.
    /// </summary>
    public static long GetTimeStampUtc()
    {
        return ConvertToTimestamp(DateTime.UtcNow);
    }

    public static long ConvertToTimestamp(DateTime value)
    {
        return (long)(value.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    /// <summary>
    /// The moment of a Unix timestamp in local time.
    /// </summary>
    public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
    {
        return UnixEpoch.AddSeconds(unixTimeStamp).ToLocalTime();
    }

    /// <summary>
    /// "hh:mm:ss", e.g. 3725 seconds give "01:02:05".
    /// </summary>
    public static string ConvertTimeToHMS(int seconds)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }
}

public static class BigNumberHelper
{
    static readonly string[] Units = { "million", "billion", "trillion", "quadrillion", "quintillion", "sextillion", "septillion", "octillion", "nonillion", "decillion" };

    public static string ToBigNumberString(double value)
    {
        string number, unit;
        ToBigNumberString(value, out number, out unit);

        return unit.Length == 0 ? number : number + " " + unit;
    }

    /// <summary>
    /// Below a million the whole number, e.g. "12,345" with no unit; from a million on, the value
    /// in the largest unit it reaches, e.g. 1,500,000 gives "1.5" and "million".
    /// </summary>
    public static void ToBigNumberString(double value, out string number, out string unit)
    {
        int unitIndex = -1;
        double scaled = value;
        while (unitIndex + 1 < Units.Length && Math.Abs(scaled) >= (unitIndex < 0 ? 1000000d : 1000d))
        {
            scaled /= unitIndex < 0 ? 1000000d : 1000d;
            unitIndex++;
        }

        if (unitIndex < 0)
        {
            number = Math.Floor(value).ToString("#,0", CultureInfo.InvariantCulture);
            unit = string.Empty;
        }
        else
        {
            number = (Math.Floor(scaled * 1000) / 1000).ToString("0.###", CultureInfo.InvariantCulture);
            unit = Units[unitIndex];
        }
    }
}
