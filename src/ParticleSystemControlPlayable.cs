/*
 * Drives one particle system from a Timeline clip: in play mode it stops the system at graph start
 * and starts it while the clip runs, and in the editor it simulates to the clip's local time so
 * scrubbing shows the matching state.
 */
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class ParticleSystemControlPlayable : PlayableBehaviour
{
    /// <summary>
    /// When true, each frame after the system is playing emits the constant count of the emission
    /// module's first burst.
    /// </summary>
    public bool emit = false;
    public ParticleSystem particleSystem { get; set; }

    public override void OnGraphStart(Playable playable)
    {
        if (particleSystem == null) return;

        if (Application.isPlaying)
        {
            particleSystem.Stop();
        }
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        if (particleSystem == null) return;

        if (!particleSystem.gameObject.activeInHierarchy) return;

        float localTime = (float)playable.GetTime();

        if (Application.isPlaying)
        {
            if (!particleSystem.isPlaying) particleSystem.Play(true);
            else if (emit) particleSystem.Emit((int) particleSystem.emission.GetBurst(0).count.constant);
        }
        else
        {
            // Moving forward simulates only the gap from the system's current time; moving back
            // restarts and simulates from zero up to localTime.
            if (localTime > particleSystem.time)
                particleSystem.Simulate(localTime - particleSystem.time, true);
            else
                particleSystem.Simulate(localTime, true, true);
        }
    }
}
