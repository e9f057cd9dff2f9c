// Stand-in for Unity's LayerMask (UnityEngine core module): the project's layer table by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Fixed table; Unity reads the project's layer settings.
        /// </summary>
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "BuildingSite", 8 },
            { "Dino", 9 },
            { "DinoUnlock", 10 },
            { "Building", 11 },
            { "World", 12 },
            { "WorldMesh", 13 },
            { "Ovni", 14 },
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (layerName != null && s_Layers.TryGetValue(layerName, out layer))
            {
                return layer;
            }
            return -1;
        }
    }
}
