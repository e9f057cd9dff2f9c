// Stand-in for Unity's AudioMixer (UnityEngine audio module): exposed parameter values, no mixing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        // Value of each exposed parameter set so far, by name.
        internal readonly Dictionary<string, float> Values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            Values[name] = value;
            return true;
        }
    }
}
