/*
 * Copies one texture into a region of another. Pixels that aren't fully opaque are blended over
 * the existing colour, and the result is written back to the target.
 */
using UnityEngine;

public static class Texture2DExtension {
	// Image result = target + image * pos
	public static void SuperimposeImage(this Texture2D aTarget, Texture2D aImage, Rect aPos) {
		// The origin is clamped inside the target and the size is trimmed to fit, so source pixels
		// past the target's edge are skipped.
		aPos.x = Mathf.Min(Mathf.Max(0, aPos.x), aTarget.width - 1);
		aPos.y = Mathf.Min(Mathf.Max(0, aPos.y), aTarget.height - 1);
		aPos.width  = Mathf.Min(aPos.width,  aTarget.width  - aPos.x);
		aPos.height = Mathf.Min(aPos.height, aTarget.height - aPos.y);
	
		int beginX = (int)aPos.x;
		int beginY = (int)aPos.y;
		for (int x = beginX; x < beginX + aPos.width; x++) {
			for (int y = beginY; y < beginY + aPos.height; y++) {
				Color c1 = aImage.GetPixel(x - beginX, y - beginY);
				if (c1.a < 1) {
					Color c2 = aTarget.GetPixel(x, y);
					float r = c1.r * c1.a + c2.r * (1 - c1.a);
					float g = c1.g * c1.a + c2.g * (1 - c1.a);
					float b = c1.b * c1.a + c2.b * (1 - c1.a);
					c1.r = r;
					c1.g = g;
					c1.b = b;
					c1.a = 1;
				}
				aTarget.SetPixel(x, y, c1);
			}
		}
		aTarget.Apply();
	}
} 
