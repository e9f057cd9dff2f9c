/*
 * A Timeline clip asset that builds an AudioEventControlPlayable from its serialized template and
 * gives it the bound GameObject as Root. Root is where pooled sources are taken.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class AudioEventControlClip : PlayableAsset
{
	public AudioEventControlPlayable template = new AudioEventControlPlayable();

	public override Playable CreatePlayable(PlayableGraph graph, GameObject go) {
		// Create copies the template's fields into a new behaviour for this graph.
		var playable = ScriptPlayable<AudioEventControlPlayable>.Create(graph, template);
		playable.GetBehaviour().Root = go;
		return playable;
	}
}
