using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class AudioEventControlPlayable : PlayableBehaviour
{
	[System.NonSerialized]
	public GameObject Root;
	public AudioEvent AudioEvent;

	private AudioSource audioSource;

	public override void OnGraphStart(Playable playable) {
		audioSource = null;
	}

	public override void ProcessFrame(Playable playable, FrameData info, object playerData) {
		// The source is taken on the clip's first frame, when the clips already under way are
		// playing theirs, so overlapping clips each get their own.
		if (audioSource == null) {
			audioSource = AudioManager.GetSource(Root);
		}
		// Restarts the event when the source has stopped or drifted more than 0.1 s from the
		// timeline time, e.g. after scrubbing.
		if (!audioSource.isPlaying || System.Math.Abs(audioSource.time - playable.GetTime()) > 0.1) {
			AudioEvent.Play(audioSource, (float) playable.GetTime());
		}
	}
}
