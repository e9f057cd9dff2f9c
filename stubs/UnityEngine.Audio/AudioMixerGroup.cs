// Stand-in for Unity's AudioMixerGroup (UnityEngine audio module): a mixer output sources route to.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
