/*
 * Recursive helpers that walk a transform's hierarchy, plus a check for a named Animator
 * parameter.
 */
using UnityEngine;

public static class TransformExtensions {
	public static Transform FindRecursive(this Transform t, string name) {
		if (t == null)
			return null;
		if (t.name == name)
			return t;
		for (int i = 0; i < t.childCount; i++) {
			var child = FindRecursive(t.GetChild(i), name);
			if (child)
				return child;
		}
		return null;
	}

	public static void DestroyChildren(this Transform t) {
		if (t == null)
			return;
		// DestroyImmediate removes the child at once, so index 0 always refers to the next
		// remaining child and the loop ends.
		while (t.childCount > 0)
			Object.DestroyImmediate(t.GetChild(0).gameObject);
	}

	public static void ChangeLayer(this Transform t, int layer) {
		t.gameObject.layer = layer;
		for (int i = 0; i < t.childCount; i++)
			ChangeLayer(t.GetChild(i), layer);
	}

	public static bool HasParam(this Animator animator, string param) {
		// An Animator that is inactive in the hierarchy reports false without checking its
		// parameters.
		if (!animator.gameObject.activeInHierarchy)
			return false;
		for (int i = 0; i < animator.parameterCount; i++)
			if (animator.GetParameter(i).name == param)
				return true;
		return false;
	}
}
