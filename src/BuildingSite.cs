/*
 * Turns an empty site into a building: Start wires the build button to the site's building type,
 * and SpawnInstant or Spawn run Prepare, which puts the type's prefab under Content, passes it the
 * matching incremental building data, and hides the button and empty-site objects. Clear removes
 * the model and shows them again. The Play methods start optional timelines and skip any that are
 * unassigned.
 */
using UnityEngine;
using UnityEngine.Playables;

public class BuildingSite : MonoBehaviour
{
    public string BuildingType;

    public Transform Content;

    public PlayableDirector CreatePlayableEarth;
    public PlayableDirector CreatePlayableMoon;
    
    public PlayableDirector UpgradePlayable;
    public PlayableDirector TapPlayable;

    public BuildingHUDNew BuildButton;

    public BuildingBehaviour BuildingBehaviour;

    public Transform ExchangePivot;

    public GameObject[] EmptySiteObjects;
    
    /// <summary>
    /// The slot is the site's index among its siblings, so reordering the hierarchy changes it.
    /// </summary>
    public int Slot => transform.GetSiblingIndex();

    public virtual void Start()
    {
        BuildButton.Setup(this, BuildingTypes.ByName(BuildingType));
    }


    protected virtual void Prepare()
    {
        var prefab = Game.Instance.FindBuildingPrefab(BuildingType);
        var go = Instantiate(prefab);
        go.name = prefab.scene.name;

        // DestroyImmediate makes childCount drop on each pass; Destroy waits until the end of the
        // frame, so this loop would never end.
        while (Content.childCount > 0)
        {
            DestroyImmediate(Content.GetChild(0).gameObject);
        }

        // The previous model is gone by now (cleared from Content here or by Clear), so the
        // reference is tested as a plain one: its StatsPivot still stands on the site.
        if (!ReferenceEquals(BuildingBehaviour, null))
        {
            Destroy(BuildingBehaviour.StatsPivot.gameObject);
        }

        BuildingBehaviour = go.GetComponent<BuildingBehaviour>();
        BuildingBehaviour.Setup(this, Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(BuildingType)));

        go.transform.parent = Content.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        // The stats pivot moves up to the site so that clearing Content leaves it in place; the
        // next Prepare destroys it separately.
        BuildingBehaviour.StatsPivot.SetParent(transform);

        go.SetActive(true);

        BuildButton.gameObject.SetActive(false);

        foreach (var siteObject in EmptySiteObjects)
        {
            siteObject.SetActive(false);
        }

    }

    public void SpawnInstant()
    {
        Prepare();
        BuildingBehaviour.UpdateLevelIteration();
    }

    public void Spawn()
    {
        Prepare();
        Gui.Views.BuildingCreate.Push(GetComponentInChildren<BuildingBehaviour>(), this);
    }

    public void PlayUpgrade()
    {
        if (UpgradePlayable != null)
        {
            UpgradePlayable.Play();
        }
    }

    public void PlayCreate()
    {
        // The Moon timeline plays only if it is set and the current world is named "Moon";
        // otherwise the Earth timeline plays, if it is set.
        if (CreatePlayableMoon != null && Game.Instance.World.World.Name == "Moon")
        {
            CreatePlayableMoon.Play();
        }
        else if (CreatePlayableEarth != null)
        {
            CreatePlayableEarth.Play();
        }
    }

    public void PlayTap()
    {
        if (TapPlayable != null)
        {
            // Stopping first makes each tap restart the timeline from the beginning.
            TapPlayable.Stop();
            TapPlayable.Play();
        }
    }

    public void Clear()
    {
        // Clear leaves BuildingBehaviour and its stats pivot in place; Prepare removes the pivot
        // later.
        while (Content.childCount > 0)
        {
            DestroyImmediate(Content.GetChild(0).gameObject);
        }

        BuildButton.gameObject.SetActive(true);

        foreach (var siteObject in EmptySiteObjects)
        {
            siteObject.SetActive(true);
        }
    }
}
