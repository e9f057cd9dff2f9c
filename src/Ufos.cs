/*
 * Spawns UFOs one at a time: after a random wait of MinTime to MaxTime seconds it clones the
 * inactive template if conditions allow, and waits for that flight to end before the next wait.
 */
using System.Collections;
using UnityEngine;

public class Ufos : MonoBehaviour
{
	public Ufo Template;
	public float MinTime = 6;
	public float MaxTime = 60;

	void Start()
	{
		Template.gameObject.SetActive(false);
		StartCoroutine(DoOvnis());
	}

	IEnumerator DoOvnis()
	{
		while(true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(MinTime, MaxTime));

			if (Game.Instance.WorldCamera.EnableDrag && SaveManager.Current.StartTutorialComplete && Game.Instance.Incremental.Buildings.Count > 0 && Gui.Views.GlobalHideMask != PanelMask.Full)
			{
				Ufo ufo = Instantiate (Template.gameObject).GetComponent<Ufo> ();
				ufo.gameObject.SetActive (true);
				yield return ufo.Fly ();
			}
		}
	}
}
