/*
 * Timeline clip that builds a ParticleSystemControlPlayable from its template and hands it the
 * particle system the track stored in ParticleSystem.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class ParticleSystemControlClip : PlayableAsset, ITimelineClipAsset
{
    public ParticleSystemControlPlayable template = new ParticleSystemControlPlayable ();

    public ClipCaps clipCaps
    {
        get { return ClipCaps.Blending; }
    }

    public ParticleSystem ParticleSystem { get; set; }

    public override Playable CreatePlayable (PlayableGraph graph, GameObject go)
    {
        var playable = ScriptPlayable<ParticleSystemControlPlayable>.Create (graph, template);
        // Assigned to the new behaviour after creation, so every playable built from this clip
        // drives the clip's particle system.
        playable.GetBehaviour().particleSystem = ParticleSystem;
        return playable;
    }
}
