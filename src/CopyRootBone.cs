using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copy bones from from source to another target meshes, if they use the same root bone topology
/// </summary>
public class CopyRootBone : MonoBehaviour {
    public SkinnedMeshRenderer Source;
    public SkinnedMeshRenderer Target;

    void Start() {
        if (Target == null) Target = GetComponent<SkinnedMeshRenderer>();

        Dictionary<string, Transform> transMap = new Dictionary<string, Transform>();

        foreach (Transform t in Source.bones) {
            // If Source has duplicate bone names, the last one wins.
            transMap[t.name] = t;
        }

        Transform[] boneMap = Target.bones;
        for (int i = 0; i < boneMap.Length; i++) {
            if (boneMap[i] == null) continue;

            string boneName = boneMap[i].name;

            // A target bone with no same-named Source bone becomes null, because TryGetValue
            // writes default on a miss.
            transMap.TryGetValue(boneName, out boneMap[i]);
        }
        // The remap takes effect only when the array is assigned back.
        Target.bones = boneMap;
    }
    
}
