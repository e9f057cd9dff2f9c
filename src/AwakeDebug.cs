/*
 * Logs the object's name when Unity calls Awake and then Start.
 */
using UnityEngine;

public class AwakeDebug : MonoBehaviour {
	void Start () {
		Debug.Log("Start " + gameObject.name);
	}
	
	void Awake () {
        Debug.Log("Awake " + gameObject.name);
    }
}
