using UnityEngine;

[CreateAssetMenu(fileName = "Studio/BuildingTypes")]
public class BuildingTypes : ResourceList<BuildingType, BuildingTypes> {

    public string BaseWorkplace;

    /// <summary>
    /// Get index by name. Expensive if not using index, use ByName after the list if already created
    /// </summary>
    public static int GetIndex(string name) {
        // Returns the first matching index, or -1 when there is none.
        for(int i = 0; i < List.Length;i++) {
            if(List[i].Name == name) {
                return i;
            }
        }
        return -1;
    }
}
