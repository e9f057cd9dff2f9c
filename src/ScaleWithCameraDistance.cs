/*
 * Each frame, scales the object linearly from MaxScale at MinDistance or closer down to MinScale
 * at MaxDistance or farther from the world camera; at distance 105 with the defaults, t is 0.5 and
 * the scale is 1.5.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScaleWithCameraDistance : MonoBehaviour
{
    public float MinScale = 1f;
    public float MaxScale = 2f;
    public float MinDistance = 70f;
    public float MaxDistance = 140f;
    
    void Update()
    {
        if(!Game.HasInstance()) return;

        float distance = Vector3.Distance( Game.Instance.WorldCamera.Camera.transform.position, transform.position );
        float t = Mathf.Clamp01((distance - MinDistance) / (MaxDistance - MinDistance) );
        transform.localScale = Vector3.one * (MinScale + (MaxScale - MinScale) * (1-t));
    }
}
