/*
 * Gives elapsed time since the 1970 epoch by subtracting it from the current UTC clock.
 */
using System;
using UnityEngine;

public static class GameTime
{
    private static readonly DateTime _unixTS = new DateTime(1970, 1, 1);

    public static TimeSpan GetUnixTime()
    {
        return DateTime.UtcNow - _unixTS;
    }
}
