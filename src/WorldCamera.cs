using UnityEngine;

/// <summary>
/// Orbits the world camera around the planet at the origin: a one-finger drag turns the view
/// around the planet, pinch and wheel change the distance. While CustomFollow is set, the camera
/// takes that camera's view instead.
/// </summary>
public class WorldCamera : MonoBehaviour, WorldInputHandler
{
    public Camera Camera;
    public AudioListener AudioListener;

    public float MinDistance = 60f;
    public float MaxDistance = 140f;
    /// <summary>Degrees turned per pixel dragged.</summary>
    public float DragSpeed = 0.15f;
    public float WheelSpeed = 5f;
    public float PinchSpeed = 0.1f;

    public bool EnableDrag { get; set; }
    public bool EnableZoom { get; set; }
    public Camera CustomFollow { get; set; }
    public float Distance { get; set; }

    /// <summary>0 fully zoomed in, 1 fully zoomed out.</summary>
    public float DistanceAlpha
    {
        get { return Mathf.Clamp01((Distance - MinDistance) / (MaxDistance - MinDistance)); }
    }

    Quaternion orbit = Quaternion.identity;
    Vector3 lastDragPosition;

    Quaternion lookFrom, lookTo;
    float lookTime, lookElapsed;

    Vector3 transitionPosition;
    Quaternion transitionRotation;
    float transitionTime, transitionElapsed;

    void Awake()
    {
        EnableDrag = true;
        EnableZoom = true;
        Distance = (MinDistance + MaxDistance) / 2;
    }

    /// <summary>
    /// Turns the view so that the target is in the middle of the screen, over time seconds (at once
    /// for 0).
    /// </summary>
    public void LookAt(Vector3 target, float time = 0)
    {
        Quaternion goal = Quaternion.LookRotation(-target.normalized, orbit * Vector3.up);
        if (time <= 0)
        {
            orbit = goal;
            lookTime = 0;
            return;
        }
        lookFrom = orbit;
        lookTo = goal;
        lookTime = time;
        lookElapsed = 0;
    }

    /// <summary>
    /// Leaves the custom view and blends from the given camera's view back to the orbit over time
    /// seconds.
    /// </summary>
    public void TransitionFromCustom(Camera from, float time)
    {
        CustomFollow = null;
        if (from == null)
        {
            transitionTime = 0;
            return;
        }
        transitionPosition = from.transform.position;
        transitionRotation = from.transform.rotation;
        transitionTime = time;
        transitionElapsed = 0;
    }

    void Update()
    {
        if (lookTime > 0)
        {
            lookElapsed += Time.deltaTime;
            float t = Mathf.Clamp01(lookElapsed / lookTime);
            orbit = Quaternion.Slerp(lookFrom, lookTo, Ease(t));
            if (t >= 1)
            {
                lookTime = 0;
            }
        }

        Vector3 position = orbit * (Vector3.back * Distance);
        Quaternion rotation = orbit;

        if (CustomFollow != null)
        {
            position = CustomFollow.transform.position;
            rotation = CustomFollow.transform.rotation;
        }
        else
        {
            AudioListener.transform.localPosition = Vector3.zero;

            if (transitionTime > 0)
            {
                transitionElapsed += Time.deltaTime;
                float t = Ease(Mathf.Clamp01(transitionElapsed / transitionTime));
                position = Vector3.Lerp(transitionPosition, position, t);
                rotation = Quaternion.Slerp(transitionRotation, rotation, t);
                if (transitionElapsed >= transitionTime)
                {
                    transitionTime = 0;
                }
            }
        }

        Camera.transform.position = position;
        Camera.transform.rotation = rotation;
    }

    static float Ease(float t)
    {
        return t * t * (3f - 2f * t);
    }

    public void DragBegan(Vector3 position)
    {
        lastDragPosition = position;
    }

    public void Drag(Vector3 position)
    {
        Vector3 delta = position - lastDragPosition;
        lastDragPosition = position;
        if (!EnableDrag || CustomFollow != null)
        {
            return;
        }
        // Moving the finger right or up turns the planet with it, so the camera goes the other way.
        orbit = orbit * Quaternion.AngleAxis(delta.x * DragSpeed, Vector3.up) * Quaternion.AngleAxis(-delta.y * DragSpeed, Vector3.right);
        lookTime = 0;
    }

    public void DragEnded(Vector3 position)
    {
        Drag(position);
    }

    public void ScrollWheel(Vector2 delta)
    {
        Zoom(-delta.y * WheelSpeed);
    }

    public void Pinch(float delta)
    {
        Zoom(-delta * PinchSpeed);
    }

    void Zoom(float delta)
    {
        if (!EnableZoom)
        {
            return;
        }
        Distance = Mathf.Clamp(Distance + delta, MinDistance, MaxDistance);
    }
}
