using UnityEngine;

public class MaterialBackup : MonoBehaviour
{
    /// <summary>
    /// Only renderers that were passed to Backup carry a MaterialBackup; any other renderer under
    /// go keeps its current material.
    /// </summary>
    public static void RestoreAll(GameObject go)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in renderers)
        {
            MaterialBackup mb = r.GetComponent<MaterialBackup>();
            if (mb != null)
            {
                r.material = mb.PreviousMaterial;
            }
        }
    }

    public Material PreviousMaterial;

    public static void Backup(Renderer renderer)
    {
        MaterialBackup mb = renderer.GetComponent<MaterialBackup>();
        if (mb == null)
        {
            mb = renderer.gameObject.AddComponent<MaterialBackup>();
        }
        // A repeated Backup overwrites the stored material, so RestoreAll brings back the most
        // recent one.
        mb.PreviousMaterial = renderer.sharedMaterial;
    }
}
