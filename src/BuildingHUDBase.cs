
/*
 * Places and scales a HUD over a world point on each call. The viewport position is mapped into
 * the parent canvas rect, and depth relative to the world origin drives scale, fade and
 * visibility.
 */
using UnityEngine;

public class BuildingHUDBase : GuiView
{
	public RectTransform Pivot;
	public GameObject Content;
	public CanvasGroup CanvasGroup;
	public float ZOffset;

	public float MinScale = 0.3f;
	public float MaxScale = 1.0f;
	public float ScaleDistance = 30.0f;
	public float CloseUpScale = 1.5f;

	public void Position(Vector3 point)
	{
		Vector3 pos = Game.Instance.WorldCamera.Camera.WorldToViewportPoint(point);
		RectTransform canvas = this.Pivot.parent.GetComponent<RectTransform>();
		this.Pivot.anchoredPosition = new Vector2(pos.x * canvas.rect.width, pos.y * canvas.rect.height);

		// Scale
		Vector3 centerPos = Game.Instance.WorldCamera.Camera.WorldToViewportPoint(Vector3.zero);
		float depth = centerPos.z;
		// Points at or beyond the origin's depth, less ZOffset, give 0 and hide the content. With
		// ZOffset 0 and ScaleDistance 30, a point 15 units nearer than the origin gives 0.5 and a
		// scale of 0.65.
		float alpha = Mathf.Clamp01((depth - pos.z + ZOffset) / ScaleDistance);
		if (alpha == 0)
		{
			this.Content.SetActive(false);
			return;
		}
		else
		{
			this.Content.SetActive(true);
		}

		float scale = Mathf.Lerp(MinScale, MaxScale, alpha);

		float closeUpAlpha = Mathf.Lerp(1, CloseUpScale, 1f - Game.Instance.WorldCamera.DistanceAlpha);

		Pivot.localScale = Vector3.one * (scale * closeUpAlpha);

		if (CanvasGroup != null)
		{
			this.CanvasGroup.alpha = Mathf.Clamp01(alpha);
		}
	}
}
