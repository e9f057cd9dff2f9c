/*
 * Extends Unity's ScrollRect with an optional horizontal snap. When a drag ends with Snap on, a
 * coroutine waits for the fling to slow, then eases the scroll position toward the child nearest
 * the view's origin. Starting a new drag cancels a running snap.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PomeloScrollRect : ScrollRect
{
	public bool Snap;

	/// <summary>
	/// Kept so that a new drag or a new snap can stop the one in progress.
	/// </summary>
	private System.Collections.IEnumerator snapCoroutine;

	public float SnapVelocityThreshold = 1f;

	public float SnapTime = 1f;

	public bool IsDragging { get; private set; }

	public bool IsStatic
	{
		get
		{
			return !IsDragging && base.velocity == Vector2.zero;
		}
	}

	public override void OnBeginDrag(PointerEventData data)
	{
		base.OnBeginDrag(data);
		IsDragging = true;
		if (snapCoroutine != null)
		{
			StopCoroutine(snapCoroutine);
			snapCoroutine = null;
		}
	}

	public override void OnEndDrag(PointerEventData data)
	{
		base.OnEndDrag(data);
		IsDragging = false;
		if (Snap)
		{
			if (snapCoroutine != null)
			{
				StopCoroutine(snapCoroutine);
			}
			StartCoroutine(snapCoroutine = SnapCoroutine());
		}
	}

	private System.Collections.IEnumerator SnapCoroutine()
	{
		while (Mathf.Abs(base.velocity.x) > SnapVelocityThreshold)
		{
			yield return null;
		}
		float targetPosition = TargetNormalizedPosition();
		float curVel = 0f;
		// Clears the remaining velocity so inertia does not fight the easing below.
		StopMovement();
		float timeSnapStarted = Time.time;
		while (Time.time - timeSnapStarted < SnapTime)
		{
			base.horizontalNormalizedPosition = Mathf.SmoothDamp(base.horizontalNormalizedPosition, targetPosition, ref curVel, SnapTime, 100f);
			yield return null;
		}
		// SmoothDamp may not land exactly within SnapTime, so the final position is set directly.
		base.horizontalNormalizedPosition = targetPosition;
	}

	private float TargetNormalizedPosition()
	{
		float closestDistance = float.MaxValue;
		float result = 0f;
		for (int i = 0; i < base.content.childCount; i++)
		{
			Transform child = base.content.GetChild(i);
			Vector3 localPosition = base.transform.InverseTransformPoint(child.transform.position);
			float distance = Mathf.Abs(localPosition.x);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				// Turns the child's local x offset into normalized units; e.g. a child 50 units
				// right with content 1000 wide adds 0.05 to the current position.
				result = base.horizontalNormalizedPosition + base.transform.InverseTransformPoint(child.transform.position).x / base.content.sizeDelta.x;
			}
		}
		return result;
	}
}
