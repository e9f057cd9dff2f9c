// Stand-in for Unity's VertexHelper (Unity UI, UnityEngine.UI): keeps the vertices and triangle indices.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        internal readonly List<UIVertex> vertices = new List<UIVertex>();
        internal readonly List<int> indices = new List<int>();

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        // Four vertices and the two triangles (0,1,2) and (2,3,0) of the quad.
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = vertices.Count;
            for (int i = 0; i < 4; i++)
            {
                vertices.Add(verts[i]);
            }
            indices.Add(start);
            indices.Add(start + 1);
            indices.Add(start + 2);
            indices.Add(start + 2);
            indices.Add(start + 3);
            indices.Add(start);
        }
    }
}
