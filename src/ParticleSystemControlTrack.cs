/*
 * Timeline track bound to a ParticleSystem whose mixer step pushes that binding into every clip
 * asset, so each clip's playable drives the bound system.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

// control track
[TrackColor(0.4f, 0.7f, 0.6f)]
[TrackClipType(typeof(ParticleSystemControlClip))]
[TrackBindingType(typeof(ParticleSystem))]
public class ParticleSystemControlTrack : TrackAsset
{
    public ParticleSystemControlMixer template = new ParticleSystemControlMixer();

    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        var director = go.GetComponent<PlayableDirector>();
        // The as-cast yields null for a missing or mismatched binding, and the playables then skip
        // all work.
        ParticleSystem trackBinding = director.GetGenericBinding(this) as ParticleSystem;

        foreach (TimelineClip clip in m_Clips)
        {
            var asset = clip.asset as ParticleSystemControlClip;
            asset.ParticleSystem = trackBinding;
        }

        return ScriptPlayable<ParticleSystemControlMixer>.Create(graph, template, inputCount);
    }
}
