using UnityEngine;

/// <summary>
/// Shared helpers of the game
/// </summary>
public static class Functions
{
    public enum ScreenOrientationType
    {
        Landscape,
        LandscapeLeft,
        Portrait
    }

    public static ScreenOrientationType GetScreenOrientation()
    {
        if (Screen.width >= Screen.height)
            return ScreenOrientationType.Landscape;
        return ScreenOrientationType.Portrait;
    }

    public static string GetCurrencyFormat(int value)
    {
        return value.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
    }
}
