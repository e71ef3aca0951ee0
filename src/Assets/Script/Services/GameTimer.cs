using System;

// The game's clock: the current time in milliseconds since the Unix epoch (for unique transaction ids).
public class GameTimer
{
    public static readonly GameTimer instance = new GameTimer();

    public long currentTimeMS
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
    }
}
