/*
 * Empty behaviour serving as the particle track's mixer; it adds no logic.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class ParticleSystemControlMixer : PlayableBehaviour
{
    public ParticleSystemControlMixer() { }
}
