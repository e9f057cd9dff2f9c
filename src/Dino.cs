/*
 * Data for a dino species: its scene, the terrain flags it can walk on, its multipliers and a Dino
 * upgrade key.
 */
using UnityEngine;

[System.Serializable]
public class Dino : ResourceType {
    public string Scene;

    [EnumFlags]
    public SphereGrid.TerrainType walkableTerrain = SphereGrid.TerrainType.Ground;
    public IncrementalMultiplier[] Multipliers;

    public string SceneName {
        get {
            // Strips folder and extension, so Scenes/Foo.unity yields Foo.
            return System.IO.Path.GetFileNameWithoutExtension(Scene);
        }
    }

    public IncrementalUpgrade IncrementalUpgrade {
        get
        {
            return new IncrementalUpgrade { Type = IncrementalUpgradeType.Dino, Name = Name };
        }
    }


}
