/*
 * Saves a renderer's shared material on a MaterialBackup component added to that renderer's
 * object, so RestoreAll can later put it back on every renderer under a root that has one.
 */
using UnityEngine;

public class MaterialBackup : MonoBehaviour
{
    public static void RestoreAll(GameObject go)
    {
        // Passing true includes inactive children, so hidden renderers are restored too.
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer renderer in renderers)
        {
            MaterialBackup backup = renderer.GetComponent<MaterialBackup>();
            if (backup != null)
            {
                renderer.material = backup.PreviousMaterial;
            }
        }
    }

    public Material PreviousMaterial;

    public static void Backup(Renderer renderer)
    {
        MaterialBackup backup = renderer.GetComponent<MaterialBackup>();
        if (backup == null)
        {
            backup = renderer.gameObject.AddComponent<MaterialBackup>();
        }
        backup.PreviousMaterial = renderer.sharedMaterial;
    }
}
