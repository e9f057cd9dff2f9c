using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Root of a world scene (Earth, Moon, Mars). The planet sits at the origin; BuildingSites are in
/// slot order.
/// </summary>
public class WorldBehaviour : MonoBehaviour
{
    public string WorldName;
    public SphereGrid Grid;
    public float Radius = 30f;
    public Housing Housing;
    public GameObject AsteroidPromptCamera;
    public PlayableDirector AgeTransition;
    public PlayableDirector AsteroidSequence;
    public BuildingSite[] BuildingSites;

    public List<DinoBehaviour> Dinos { get; private set; }

    public World World
    {
        get { return Worlds.ByName(WorldName); }
    }

    void Awake()
    {
        Dinos = new List<DinoBehaviour>();
    }

    public void SpawnBuilding(string buildingType)
    {
        for (int i = 0; i < BuildingSites.Length; i++)
        {
            if (BuildingSites[i].BuildingType == buildingType)
            {
                BuildingSites[i].Spawn();
                return;
            }
        }
    }

    /// <summary>
    /// A tap on the ground: one click of taps, the top bar's tap counter, a tremor in every building
    /// and dino, and progress for a tap milestone.
    /// </summary>
    public void Tap(Vector3 point)
    {
        Game.Instance.Incremental.Click();
        Gui.Views.TopBar.RegisterTap();

        for (int i = 0; i < BuildingSites.Length; i++)
        {
            if (BuildingSites[i].BuildingBehaviour != null)
            {
                BuildingSites[i].BuildingBehaviour.TapWorld();
            }
        }

        for (int i = 0; i < Dinos.Count; i++)
        {
            Dinos[i].Tap();
        }

        FindObjectOfType<MilestoneManager>().ReportProgress(MilestoneType.TapTarget, 1);
    }
}
