/*
 * An asset describing one sound: its clips, mixer output, delay and loop flag. Play picks a clip,
 * either at random or in round-robin order, sets it on the given AudioSource and starts it. The
 * sequence position and last play time live on the asset, so every caller that plays the same
 * asset shares them.
 */
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(fileName = "Audio Event")]
public class AudioEvent : ScriptableObject
{
    public AudioClip[] Clips;
    public AudioMixerGroup Output;
    public float Delay = 0;
    public bool Loop = false;

    public AudioClipConfigVariationMode Mode;
    public float SequenceResetTimeout = 0; // If >0 and the time from the last play exceeds the timeout, the sequence will be reset
    
    public System.Action OnPlay;
    
    private int next;
    private float lastTime = 0;
    
    public void Play(AudioSource source, float time = 0) {
        
		if (Clips.Length == 0) { return; } 
        
        // Example: with a timeout of 2, a last play at 10 s and a play now at 13 s, 3 > 2 restarts
        // the sequence at the first clip.
        if (SequenceResetTimeout > 0 && Time.realtimeSinceStartup - lastTime > SequenceResetTimeout) {
            next = 0;
        }
        lastTime = Time.realtimeSinceStartup;

        // The modulo keeps the index in range even after next grows past the clip count or
        // ResetSequence sets it higher.
        var selected = next % Clips.Length;

        if (Mode == AudioClipConfigVariationMode.Random) {
            // Random mode leaves next unchanged, so the sequence position doesn't move.
            selected = Random.Range(0, Clips.Length);
        } else {
            next++;
        }

        source.clip = Clips[selected];
        source.loop = Loop;
        source.outputAudioMixerGroup = Output;

        if (time > 0) {
            // Clamped to the clip's length so a seek past the end lands at the end.
            source.time = Mathf.Min(time, source.clip.length);
        }

        if (Delay > 0) {
            source.PlayDelayed(Delay);
        } else {
            source.Play();
        }

        if (OnPlay != null) {
			OnPlay.Invoke();
		}
    }

    public void ResetSequence(int next)
    {
        this.next = next;
    }
}
