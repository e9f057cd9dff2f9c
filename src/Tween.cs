using System;

/// <summary>
/// Robert Penner's easing equations: t time, b begin value, c change, d duration.
/// </summary>
public static class Tween
{
    public static float CubicEaseOut(float t, float b, float c, float d = 1)
    {
        t = t / d - 1;
        return c * (t * t * t + 1) + b;
    }

    public static float CubicEaseInOut(float t, float b, float c, float d)
    {
        t /= d / 2;
        if (t < 1)
            return c / 2 * t * t * t + b;
        t -= 2;
        return c / 2 * (t * t * t + 2) + b;
    }

    public static float CircEaseInOut(float t, float b, float c, float d)
    {
        t /= d / 2;
        if (t < 1)
            return -c / 2 * ((float)Math.Sqrt(1 - t * t) - 1) + b;
        t -= 2;
        return c / 2 * ((float)Math.Sqrt(1 - t * t) + 1) + b;
    }
}
