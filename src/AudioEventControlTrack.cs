/*
 * A Timeline track that takes only AudioEventControlClip clips and mixes them through an
 * AudioEventControlMixer. The mixer is built from the template with one input per clip.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(0.4f, 0.7f, 0.6f)]
[TrackClipType(typeof(AudioEventControlClip))]
public class AudioEventControlTrack : TrackAsset
{
	public AudioEventControlMixer template = new AudioEventControlMixer();

	public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) {
		return ScriptPlayable<AudioEventControlMixer>.Create(graph, template, inputCount);
	}
}
