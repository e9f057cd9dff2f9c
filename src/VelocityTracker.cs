using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Estimates the velocity of a drag from timestamped positions, like Android's VelocityTracker:
/// only the samples of the last Horizon seconds before the newest one count.
/// </summary>
public class VelocityTracker
{
    const float Horizon = 0.1f;

    struct Sample
    {
        public Vector3 position;
        public float time;
    }

    readonly List<Sample> samples = new List<Sample>();

    public void Reset()
    {
        samples.Clear();
    }

    public void AddPoint(Vector3 position, float time)
    {
        samples.Add(new Sample { position = position, time = time });

        while (time - samples[0].time > Horizon)
            samples.RemoveAt(0);
    }

    /// <summary>
    /// Distance per time unit of the samples (seconds when AddPoint gets Time.time), times units.
    /// Zero with fewer than two samples.
    /// </summary>
    public Vector3 ComputeCurrentVelocity(int units)
    {
        if (samples.Count < 2)
            return Vector3.zero;

        Sample first = samples[0];
        Sample last = samples[samples.Count - 1];
        float duration = last.time - first.time;
        if (duration <= 0)
            return Vector3.zero;

        return (last.position - first.position) * (units / duration);
    }
}
