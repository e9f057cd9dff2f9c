/*
 * Each frame, once the game instance exists, turns this object to face the world camera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	void Update()
	{
		if (Game.HasInstance()) {
			transform.LookAt(Game.Instance.WorldCamera.Camera.transform.position, Vector3.up);
		}
	}
}
