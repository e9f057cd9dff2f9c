// Stand-in for Unity's AudioClip (UnityEngine audio module): a clip with a length and no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Length in seconds; a blank clip lasts one second.
        public float length { get; internal set; } = 1f;
    }
}
