/*
 * Activates the housing object for the newest unlocked age once the game is ready, and exposes
 * that housing's dino marker and camera.
 */
using System.Collections;
using UnityEngine;

public class Housing : MonoBehaviour
{
	public GameObject[] AgeHousing;

	public GameObject CurrentHousing
	{
		get
		{
			return GetHousing(Game.Instance.Incremental.LastUnlockedAge());
		}
	}

	public Transform CurrentDinoReference => CurrentHousing.transform.FindRecursive("MP_Dino");

	public Camera CurrentDinoStartCamera => CurrentDinoReference.GetComponentInChildren<Camera>(includeInactive: true);

	/// <summary>
	/// Polls once per frame until the game reports ready.
	/// </summary>
	private IEnumerator Start()
	{
		while (true)
		{
			if (Game.Instance.Ready)
			{
				ShowCurrentHousing();
				break;
			}
			yield return null;
		}
	}

	public void ShowCurrentHousing()
	{
		bool previousNextAgeLocked = false;
		for (int i = 0; i < AgeHousing.Length; i++)
		{
			// With ages 0–1 unlocked and later ones locked, entry 1 is the first whose next age is
			// locked, so it alone is shown.
			bool nextAgeLocked = i + 1 >= Ages.List.Length || !Game.Instance.Incremental.AgeUnlocked(Ages.List[i + 1]);
			AgeHousing[i].SetActive(!previousNextAgeLocked && nextAgeLocked);
			previousNextAgeLocked = nextAgeLocked;
		}
	}

	public GameObject GetHousing(Age age)
	{
		int ageIndex = System.Array.IndexOf(Ages.List, age);
		if (ageIndex >= 0 && ageIndex < AgeHousing.Length)
		{
			return AgeHousing[ageIndex];
		}
		// Null for an age not in Ages.List or past the end of AgeHousing.
		return null;
	}
}
