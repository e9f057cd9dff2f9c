using UnityEngine;

/// <summary>
/// Root of a generic resource scene (the moon rocket, the mars portal). Game keeps the loaded root
/// as a prefab; the copy placed in the world stays hidden until Activate.
/// </summary>
public class GenericStateBehaviour : MonoBehaviour
{
    public void Activate()
    {
        gameObject.SetActive(true);
    }
}
