/*
 * Plays the assigned AudioEvent through this object's audio source whenever a Button on the same
 * object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent] 
public class ButtonAudio : MonoBehaviour {
    public AudioEvent AudioEvent;

    private void Start() {
        var button = GetComponent<Button>();
        if (button) {
            button.onClick.AddListener(
                () =>
                {
                    // Checked at click time, so the event can be assigned or cleared after Start.
                    if(AudioEvent != null)
                        AudioEvent.Play(AudioManager.GetSource(gameObject), 0f);
                });
        }
    }
}
