/*
 * A mixer for the audio event track that adds no blending logic.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class AudioEventControlMixer : PlayableBehaviour { }
