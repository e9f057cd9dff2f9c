using UnityEngine;

/// <summary>
/// Receives the world drags, pinches and wheel scrolls that WorldInput forwards: the world camera
/// normally, the photo mode panel while it is open.
/// </summary>
public interface WorldInputHandler
{
    void DragBegan(Vector3 position);
    void Drag(Vector3 position);
    void DragEnded(Vector3 position);
    void ScrollWheel(Vector2 delta);
    void Pinch(float delta);
}
