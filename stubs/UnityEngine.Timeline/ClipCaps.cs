// Stand-in for Timeline's ClipCaps and ITimelineClipAsset (Timeline package, UnityEngine.Timeline).
using System;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        Blending = 16
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }
}
