// Stand-in for Timeline's TimelineClip (Timeline package, UnityEngine.Timeline).
using System;

namespace UnityEngine.Timeline
{
    [Serializable]
    public class TimelineClip
    {
        public Object asset { get; set; }
    }
}
