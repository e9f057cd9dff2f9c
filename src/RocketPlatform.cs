/*
 * Shows this object's mesh each frame only while the moon is available, once the game reports
 * ready.
 */
using UnityEngine;

public class RocketPlatform : MonoBehaviour {
    MeshRenderer MeshRenderer;
    void Start() {
        MeshRenderer = GetComponent<MeshRenderer>();
    }
	void Update () {
		if(Game.Instance.Ready) {
            MeshRenderer.enabled = Game.Instance.Incremental.MoonAvailable;
        }
	}
}
