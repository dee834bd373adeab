/*
 * Returns the current UTC time as whole seconds since the Unix epoch.
 */
using System;

public static class TimeHelper
{
    public static long GetTimeNow()
    {
        TimeSpan ts = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1));
        return (long) ts.TotalMilliseconds / 1000;
    }
}
