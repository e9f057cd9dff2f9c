/*
 * Each frame, picks one background track for the latest unlocked age and cross-fades to it. The
 * chosen source fades in and plays, while the others fade out and stop once silent. No track plays
 * while the game isn't ready or while the age-transition or asteroid timeline is playing. An age
 * counts as unlocked by its extra condition (a tech or generic upgrade) when one matches its name,
 * and otherwise by the incremental system's own age check.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    [System.Serializable]
    public class ExtraCondition {
        public string age;
        public IncrementalUpgradeType targetType;
        public string targetName;
    }

    public AudioSource[] BaseMusicByAge;
    public ExtraCondition[] extraConditions;
    public float UpgradingMusicTimeout = 10;
    public float FadeSpeed = 0.5f;
    
    private AudioSource[] allSources;
    

    private void Start() {
        // Update fades every source in this array, which Start sets to the per-age tracks.
        allSources = BaseMusicByAge;
    }

    private void Update() {

        int baseSongIndex = 0;
        // Advances while the next age is unlocked and stops at the first locked one or the last
        // track; age 0's song is the fallback.
        for (;baseSongIndex + 1 < Ages.List.Length 
                && baseSongIndex + 1 < BaseMusicByAge.Length; baseSongIndex++) {
            var age = Ages.List[baseSongIndex + 1];
            if (!Unlocked(age)) {
                break;
            }
        }
        var baseSong = BaseMusicByAge[baseSongIndex];

        if (!Game.Instance.Ready || Game.Instance.World.AgeTransition.state == UnityEngine.Playables.PlayState.Playing ||
            Game.Instance.World.AsteroidSequence.state == UnityEngine.Playables.PlayState.Playing) {
            // With no chosen song, every source takes the fade-out branch.
            baseSong = null;
        } 
        
        for (int i = 0; i < allSources.Length; i++) {
            var source = allSources[i];
            if (source == baseSong) {
                if (source.volume < 1) {
                    // Volume rises by FadeSpeed per second, so at 0.5 a fade from 0 to 1 takes
                    // about two seconds.
                    source.volume += Time.deltaTime * FadeSpeed;
                }
                if (!source.isPlaying) {
                    // Starts at game time modulo clip length, as if the track had looped since
                    // launch. For example, at Time.time 130 with a 60 s clip, it starts at 10 s.
                    source.time = Time.time % source.clip.length;
                    source.Play();
                }
            } else {
                if (source.volume > 0) {
                    source.volume -= Time.deltaTime * FadeSpeed;
                }
                // Stopping only once silent lets the fade-out play out in full.
                if (source.volume <= 0 && source.isPlaying) {
                    source.Stop();
                }
            }
        }
    }

    /// <summary>
    /// The first condition for this age with type Tech or Generic decides the result. A matching
    /// condition of any other type is passed over, and later ones are still checked.
    /// </summary>
    private bool Unlocked(Age age) {
        for (int i = 0; i < extraConditions.Length; i++) {
            var condition = extraConditions[i];
            if (condition.age == age.Name) {
                if (condition.targetType == IncrementalUpgradeType.Tech)
                    return Game.Instance.Incremental.IsTechUnlocked(condition.targetName);
                if (condition.targetType == IncrementalUpgradeType.Generic)
                    return Game.Instance.Incremental.IsGenericUnlocked(condition.targetName);
            }
        }
        return Game.Instance.Incremental.AgeUnlocked(age);
    }
}
