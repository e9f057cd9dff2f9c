/*
 * Returns a source from the object's AudioSourcePool and adds the pool component on first use.
 */
using UnityEngine;

public class AudioManager {

	public static AudioSource GetSource(GameObject go) {
		var pool = go.GetComponent<AudioSourcePool>();
		if (pool == null) {
			pool = go.AddComponent<AudioSourcePool>();
		}
		return pool.GetSource();
	}
}
