/*
 * Public camera and HUD actions that can be wired to UnityEvents such as a tutorial step's
 * customAction. They lock or unlock camera drag and zoom, aim and zoom the world camera, and play
 * or rewind highlight timelines on a building's HUD. Buildings are found by type name on each
 * call, and calls for a building that doesn't exist do nothing.
 */
using UnityEngine;
using System.Collections;

public class UITutorialActions : MonoBehaviour
{
    [SerializeField]
    UnityEngine.Vector3[] m_Positions;

    [SerializeField]
    float m_CameraTransitionTime = 0.4f;
    BuildingHUDStats m_FarmStats;

	public void PopTechList()
	{
        Gui.Views.TechList.Pop();
	}

	public void PlayDinoTutorial()
	{
        Gui.Views.TopBar.Play("DinoTutorial");
	}

	public void StopCameraMovement()
	{
        Game.Instance.WorldCamera.EnableDrag = false;
        Game.Instance.WorldCamera.EnableZoom = false;
	}

	public void ResumeCameraMovement()
	{
        Game.Instance.WorldCamera.EnableDrag = true;
        Game.Instance.WorldCamera.EnableZoom = true;
	}

	/// <summary>
	/// Snaps the camera with a zero transition time to the building position plus
	/// BuildingCenterOffset at distance 100. It then transitions from custom follow over
	/// m_CameraTransitionTime.
	/// </summary>
	public void LookAtBuilding(string aBuilding)
	{
        var building = Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(aBuilding));

		if(building != null)
		{
            var stats = Gui.Views.BuildingStats.GetBuildingHud(building);
            Game.Instance.WorldCamera.LookAt(stats.BuildingBehaviour.transform.position + GameVars.BuildingCenterOffset, 0f);
            Game.Instance.WorldCamera.Distance = 100f;
            Game.Instance.WorldCamera.TransitionFromCustom(Game.Instance.WorldCamera.CustomFollow, m_CameraTransitionTime);
		}
	}

	public void SetFarmTapTutorialActive(bool value)
    {
        // The Workplace1 HUD is looked up once and cached; if the lookup yields null, it is tried
        // again on the next call.
        if (m_FarmStats == null)
        {
            m_FarmStats = Gui.Views.BuildingStats.GetBuildingHud(Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName("Workplace1")));
        }

        if (m_FarmStats != null)
        {
            // True shows the tap hint directly, while false plays the exit animation instead of
            // deactivating it here.
            if (value)
            {
                m_FarmStats.TapTutorial.SetActive(value);
            }
            else
            {
                m_FarmStats.Play("UpgradeTutorialExit");
            }
        }
    }

    public void PlayCostHighlightTimeline(string aBuilding)
    {
        var building = Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(aBuilding));

        if (building != null)
        {
            var stats = Gui.Views.BuildingStats.GetBuildingHud(building);

            stats.CostHighlightTimeline.Play();
        }
    }

    public void StopCostHighlightTimeline(string aBuilding)
    {
        var building = Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(aBuilding));

        if (building != null)
        {
            var stats = Gui.Views.BuildingStats.GetBuildingHud(building);

            stats.CostHighlightTimeline.Stop();
            // Rewinding to 0 and calling Evaluate applies the timeline's start state at once, so
            // the highlight resets and the next Play begins from the start.
            stats.CostHighlightTimeline.time = 0d;
            stats.CostHighlightTimeline.Evaluate();
        }
    }


    public void PlayRateHighlightTimeline(string aBuilding)
    {
        var building = Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(aBuilding));

        if (building != null)
        {
            var stats = Gui.Views.BuildingStats.GetBuildingHud(building);

            stats.RateHighlightTimeline.Play();
        }
    }

    public void StopRateHighlightTimeline(string aBuilding)
    {
        var building = Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(aBuilding));

        if (building != null)
        {
            var stats = Gui.Views.BuildingStats.GetBuildingHud(building);

            stats.RateHighlightTimeline.Stop();
            stats.RateHighlightTimeline.time = 0;
            stats.RateHighlightTimeline.Evaluate();
        }
    }

    public void CameraLookAt(int target)
    {
        // The index is into the inspector-set m_Positions array.
        Game.Instance.WorldCamera.LookAt(m_Positions[target], m_CameraTransitionTime);
    }

    public void CameraDistance(float distance)
    {
        StartCoroutine(ZoomCoroutine(distance, m_CameraTransitionTime));
    }

    IEnumerator ZoomCoroutine(float target, float duration)
    {
        // Eases Distance from its value when the coroutine starts toward target over duration
        // seconds, one step per frame. The loop can end short of target, so the final assignment
        // sets it exactly, and a duration of 0 or less snaps at once.
        float start = Game.Instance.WorldCamera.Distance;

        float time = 0;
        float pos;

        while (time < duration)
        {
            pos = Tween.CubicEaseInOut(time, 0, 1, duration);

            Game.Instance.WorldCamera.Distance = Mathf.Lerp(start, target, pos);

            time += Time.deltaTime;
            yield return null;
        }

        Game.Instance.WorldCamera.Distance = target;
    }

    public void CameraTransitionFromCustom(float transitionTime)
    {
        Game.Instance.WorldCamera.TransitionFromCustom(Game.Instance.WorldCamera.CustomFollow, transitionTime);
    }
}
