/*
 * Shared helpers that hold no state. They turn the screen size into an orientation and format
 * numbers and clock times with the invariant culture. They convert between DateTime and Unix
 * seconds, place or clamp UI rects on a centre-anchored canvas, shuffle lists in place, and open
 * outside pages or record the notification answer in GameSettings' save data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Shared helpers of the game
/// </summary>
public static class Functions
{
    /// <summary>
    /// The epoch is UTC kind, so FromUnixTime returns UTC times, and ToUnixTime converts its input
    /// to UTC before subtracting.
    /// </summary>
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public enum ScreenOrientationType
    {
        Landscape,
        LandscapeLeft,
        Portrait
    }

    public static ScreenOrientationType GetScreenOrientation()
    {
        // A square screen counts as Landscape, and LandscapeLeft is never returned.
        if (Screen.width >= Screen.height)
            return ScreenOrientationType.Landscape;
        return ScreenOrientationType.Portrait;
    }

    public static string GetCurrencyFormat(int value)
    {
        return GetNumberFormat(value);
    }

    public static string GetNumberFormat(int value)
    {
        // N0 with the invariant culture turns 1234567 into 1,234,567 on any device, with no
        // decimals.
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    public static string GetTimeFormat(TimeSpan time)
    {
        // A negative span is clamped to zero, so a countdown that has run past its end shows
        // 00:00.
        if (time < TimeSpan.Zero)
            time = TimeSpan.Zero;
        // TotalHours is used rather than Hours, so 26 hours shows as 26:00:00 instead of wrapping
        // into days, and 5 min 3 s gives 05:03.
        if (time.TotalHours >= 1)
            return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
    }

    public static string ToStringFormatHMS(TimeSpan time)
    {
        if (time < TimeSpan.Zero)
            time = TimeSpan.Zero;
        return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }

    public static DateTime FromUnixTime(this long unixTime)
    {
        return UnixEpoch.AddSeconds(unixTime);
    }

    public static long ToUnixTime(DateTime date)
    {
        // The cast truncates toward zero and drops any fraction of a second.
        return (long)(date.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    public static DateTime ConvertFromUnixTimestamp(double timestamp)
    {
        // Unlike FromUnixTime, this epoch has Unspecified kind. This pair applies no UTC
        // conversion and keeps fractional seconds.
        return new DateTime(1970, 1, 1).AddSeconds(timestamp);
    }

    public static double ConvertToUnixTimestamp(DateTime date)
    {
        return (date - new DateTime(1970, 1, 1)).TotalSeconds;
    }

    // World position -> anchoredPosition on a canvas whose children are anchored at its centre.
    public static Vector2 WorldToCanvas(Camera camera, RectTransform canvas, Vector3 worldPosition)
    {
        Vector3 viewport = camera.WorldToViewportPoint(worldPosition);
        Vector2 size = canvas.sizeDelta;
        // The viewport runs from 0 to 1 and is shifted to the centre: viewport (0.75, 0.5) on a
        // 1080x1920 canvas gives (270, 0).
        return new Vector2((viewport.x - 0.5f) * size.x, (viewport.y - 0.5f) * size.y);
    }

    // Keeps rect inside a width x height area (offset > 0 lets it out, < 0 keeps it further in);
    // returns the edges it was pushed back from: x -1 left / 1 right, y -1 bottom / 1 top.
    public static Vector2 ScreenEdgeLimiter(float width, float height, RectTransform rect, float offset)
    {
        return ScreenEdgeLimiter(width, height, rect, offset, offset, offset, offset);
    }

    public static Vector2 ScreenEdgeLimiter(float width, float height, RectTransform rect, float left, float right, float top, float bottom)
    {
        Vector2 position = rect.anchoredPosition;
        Vector2 half = rect.sizeDelta * 0.5f;
        Vector2 edge = Vector2.zero;
        // The limits assume a centred pivot. With width 1000, rect width 200 and left 0, minX is
        // -400, so an x of -450 is set to -400 with edge.x -1.
        float minX = -width * 0.5f + half.x - left, maxX = width * 0.5f - half.x + right;
        float minY = -height * 0.5f + half.y - bottom, maxY = height * 0.5f - half.y + top;
        if (position.x < minX) { position.x = minX; edge.x = -1; }
        else if (position.x > maxX) { position.x = maxX; edge.x = 1; }
        if (position.y < minY) { position.y = minY; edge.y = -1; }
        else if (position.y > maxY) { position.y = maxY; edge.y = 1; }
        rect.anchoredPosition = position;
        return edge;
    }

    // Shuffles the list in place with the given number of random swaps.
    public static void RandomizeList<T>(List<T> list, int swaps)
    {
        // The two indices are drawn independently and may be the same. Lists with zero or one
        // element are left untouched.
        for (int i = 0; i < swaps && list.Count > 1; i++)
        {
            int a = UnityEngine.Random.Range(0, list.Count);
            int b = UnityEngine.Random.Range(0, list.Count);
            T item = list[a];
            list[a] = list[b];
            list[b] = item;
        }
    }

    public static void RateGame()
    {
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
    }

    // Android needs no registration: the player's yes is kept with the other dialog answers.
    public static void RegisterForNotifications()
    {
        // A GameSettings must be in the scene, because Instance is null otherwise and this line
        // throws.
        Singleton<GameSettings>.Instance.data.dialogs.showed_notification = 1;
    }

    public static void SharePhoto()
    {
        Application.OpenURL("http://bombhunters.example/share");
    }

    public static void MailUs()
    {
        Application.OpenURL("mailto:support@bombhunters.example?subject=Bomb%20Hunters");
    }
}
