/*
 * Fades the splash out over one second, waits until Game.Instance.Ready, fades the loading group
 * out over 0.3 seconds, then deactivates itself.
 */
using System.Collections;
using UnityEngine;

public class Loading : MonoBehaviour
{
	public CanvasGroup CanvasGroup;
	public CanvasGroup SplashCanvasGroup;
	IEnumerator Start() {
		yield return FadeOut(SplashCanvasGroup, 1f);
		while (!Game.Instance.Ready) yield return null;
		yield return FadeOut(CanvasGroup, 0.3f);
		gameObject.SetActive(false);
	}

	static IEnumerator FadeOut(CanvasGroup canvasGroup, float duration)
	{
		var start = Time.realtimeSinceStartup;
		while ((Time.realtimeSinceStartup - start) < duration) {
			var a = 1 - (Time.realtimeSinceStartup - start) / duration;
			canvasGroup.alpha = Tween.CubicEaseOut(a, 0, 1);
			yield return null;
		}

		// The loop can end before alpha reaches zero, so it is set to zero here.
		canvasGroup.alpha = 0;
	}
}
