/*
 * Holds inspector pairs of an animation clip and its replacement, and returns them as a list in
 * the shape Unity's AnimatorOverrideController.ApplyOverrides accepts.
 */
using UnityEngine;

using System.Collections.Generic;

public class AnimationOverride : MonoBehaviour
{
    [System.Serializable]
    public class Override
    {
        public AnimationClip Clip;
        public AnimationClip ClipOverride;
    }
    public Override[] Overrides;

    public IList<KeyValuePair<AnimationClip, AnimationClip>> OverridesDictionary
    {
        get
        {
            // Builds a new list on every read, in array order, so editing it leaves Overrides
            // unchanged.
            var list = new List<KeyValuePair<AnimationClip, AnimationClip>>(Overrides.Length);
            for (int i = 0; i < Overrides.Length; i++) {
                list.Add(new KeyValuePair<AnimationClip, AnimationClip>(Overrides[i].Clip, Overrides[i].ClipOverride));
            }
            return list;
        }
    }
}
