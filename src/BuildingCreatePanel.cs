/*
 * Extends the level-up panel to show a new building's localized name and description. The
 * generic-state overload also points the world camera at a camera found under that state. It
 * starts two delayed steps that activate the state and play the world object's create animation,
 * and queues a callback that runs once on the next Hide.
 */
using System.Collections;
using UnityEngine;

public class BuildingCreatePanel : BuildingLevelUpPanel
{
	public TextSource Name;
	public TextSource Description;

	private event System.Action m_Callback;

	public override void Push(BuildingBehaviour buildingBehaviour, BuildingSite site)
	{
		base.Push(buildingBehaviour, site);
		this.Name.SetLocalizedKey(buildingBehaviour.Building.BuildingType.DisplayNameKey);
		this.Description.SetLocalizedKey(buildingBehaviour.Building.BuildingType.DescriptionKey);
	}

	public void Push(GenericStateBehaviour aGenericState, GenericStateWorldObject worldObject, System.Action aCallback)
	{
		this.Push();

		// Includes inactive children, so a disabled camera under the state is still found.
		Camera customFollowCamera = aGenericState.GetComponentInChildren<Camera>(true);
		Game.Instance.WorldCamera.CustomFollow = customFollowCamera;
		Game.Instance.WorldCamera.AudioListener.transform.localPosition = Vector3.back * 100;

		StartCoroutine(this.BuildGenericCoroutine(aGenericState));
		StartCoroutine(this.GenericUpgradeCoroutine(worldObject));

		if (aCallback != null)
		{
			this.m_Callback += aCallback;
		}

		this.Name.SetLocalizedKey(worldObject.GenericStateRef.Resource.DisplayNameKey);
		this.Description.SetLocalizedKey(worldObject.GenericStateRef.Resource.DescriptionKey);
	}

	private IEnumerator BuildGenericCoroutine(GenericStateBehaviour aGenericState)
	{
		yield return new WaitForSeconds(TimeToChangeBuilding);
		aGenericState.Activate();
	}

	private IEnumerator GenericUpgradeCoroutine(GenericStateWorldObject worldObject)
	{
		yield return new WaitForSeconds(TimeToSiteUpgrade);
		worldObject.PlayCreate();
	}

	public override void PlayTimeline()
	{
		site.PlayCreate();
	}

	public override void Hide()
	{
		base.Hide();

		// Callbacks added by several pushes before a Hide all run together. The event is then
		// cleared so they never run twice.
		if (this.m_Callback != null)
		{
			this.m_Callback();
			this.m_Callback = null;
		}
	}
}
