using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Place in a world scene where a generic resource appears once unlocked; the resource's model is
/// put under Content.
/// </summary>
public class GenericStateWorldObject : MonoBehaviour
{
    public string ResourceName;

    public Transform Content;

    public PlayableDirector CreatePlayable;

    public GenericState GenericStateRef
    {
        get { return Game.Instance.Incremental.GetGenericState(ResourceName); }
    }

    public void PlayCreate()
    {
        if (CreatePlayable != null)
        {
            CreatePlayable.Play();
        }
    }
}
