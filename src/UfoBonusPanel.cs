/*
 * Fills in a price, shows the panel and plays its Bonus animation, passing HideInstant to Play.
 * Each frame it keeps its pivot over a stored world point.
 */
using UnityEngine;
using TMPro;

public class UfoBonusPanel : Panel {
	public RectTransform Pivot;
	public TextSource    PriceText;
	Vector3 point;
	
	public void Show(IncrementalAmount price, Vector3 point) {
		PriceText.SetBigNumShort("Amount", price.Amount);
		PriceText.SetString     ("Currency", GuiHelper.CurrencySprite(price.Currency));
		PriceText.Apply();
		
		this.point = point;
		StopCurrentTimeline();
		ShowInstant();
		Play("Bonus", HideInstant);
	}
	
	protected override void Update() {
		base.Update();
		if (!Game.Instance.Ready)
			return;
		// The viewport point runs 0 to 1 per axis and is scaled by the parent rect's size, so
		// (0.5, 0.5) maps to half its width and height.
		Vector3 vp = Game.Instance.WorldCamera.Camera.WorldToViewportPoint(point);
		RectTransform canvasRect = Pivot.parent.GetComponent<RectTransform>();
		Pivot.anchoredPosition = new Vector2(
			vp.x * canvasRect.rect.width, 
			vp.y * canvasRect.rect.height
		);
	}
}
