/*
 * A per-object pool of child AudioSources. It reuses an idle source first, creates new ones up to
 * MaxSources, and after that takes busy sources in rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSourcePool : MonoBehaviour {

	public List<AudioSource> Sources = new List<AudioSource>();
	public int MaxSources = 3;

	private int lastPlayed = -1;

	public AudioSource GetSource() {
		for (int i = 0; i < Sources.Count; i++) {
			if (!Sources[i].isPlaying) {
				lastPlayed = i;
				return Sources[lastPlayed];
			}
		}
		if (Sources.Count < MaxSources) {
			Sources.Add(CreateAudioSource());
			lastPlayed = Sources.Count-1;
			return Sources[lastPlayed];
		} else {
			// When all sources are busy, the one after the last handed out is reused and its sound
			// is cut off. For example, with 3 busy sources and lastPlayed at 2, source 0 is
			// returned.
			lastPlayed = (lastPlayed+1) % Sources.Count;
			return Sources[lastPlayed];
		}
	}

	private AudioSource CreateAudioSource() {
		var holder = new GameObject("AudioSource");
		holder.transform.SetParent(transform, false);
		var source = holder.AddComponent<AudioSource>();
		source.playOnAwake = false;
		return source;
	}
}
