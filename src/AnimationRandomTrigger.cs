/*
 * While enabled, waits a random time between MinTime and MaxTime seconds, then fires the same
 * trigger on every listed animator, and repeats until disabled.
 */
using System.Collections;
using UnityEngine;

public class AnimationRandomTrigger : MonoBehaviour
{
    public Animator[] Animators;
    public float MinTime = 4;
    public float MaxTime = 6;
    public string Trigger;
    
    private IEnumerator enumerator;
    
    private void OnEnable() {
        // The enumerator is kept so OnDisable stops this exact coroutine; each enable starts a new
        // one.
        StartCoroutine(enumerator = RandomTriggers());
    }

    private void OnDisable() {
        StopCoroutine(enumerator);
    }
    
    private IEnumerator RandomTriggers() {

        while (true) {
            yield return new WaitForSeconds(Random.Range(MinTime, MaxTime));
            for(int i = 0; i < Animators.Length; i++)
            {
                Animators[i].SetTrigger(Trigger);
            }

        }
    }
}
