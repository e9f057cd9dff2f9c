/*
 * Returns the name of the world after a named one in list order, or null for the last or an
 * unknown name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Contoso/Worlds")]
public class Worlds : ResourceList<World, Worlds> {
    public string NextWorld(string world) {
        for (int i=0; i+1 < List.Length; i++) {
            if (List[i].Name == world) {
                return List[i + 1].Name;
            }
        }
        return null;
    }
}
