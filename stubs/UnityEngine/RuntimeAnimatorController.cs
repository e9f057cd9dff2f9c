// Stand-in for Unity's RuntimeAnimatorController and AnimatorOverrideController (UnityEngine animation module).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private RuntimeAnimatorController m_Controller;

        // Original clip to its replacement, in the order applied.
        internal readonly List<KeyValuePair<AnimationClip, AnimationClip>> Overrides = new List<KeyValuePair<AnimationClip, AnimationClip>>();

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            m_Controller = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        /// <summary>
        /// Only records each pair, replacing any earlier pair for the same original; unlike Unity,
        /// no animator's clips change.
        /// </summary>
        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (KeyValuePair<AnimationClip, AnimationClip> pair in overrides)
            {
                Overrides.RemoveAll(existing => existing.Key == pair.Key);
                Overrides.Add(pair);
            }
        }
    }
}
