// Stand-in for Unity's Graphic (Unity UI, UnityEngine.UI).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;

        /// <summary>
        /// Unlike Unity, setting the color here marks nothing dirty, so no mesh rebuild follows.
        /// </summary>
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        // Read by GraphicRaycaster.
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        // Unity's default mesh: one quad over the rect in the graphic's color.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            // Unity takes the pixel-adjusted rect here; this stub uses the plain rect.
            Rect r = rectTransform.rect;
            UIVertex[] quad = { UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert };
            quad[0].position = new Vector3(r.x, r.y);
            quad[1].position = new Vector3(r.x, r.y + r.height);
            quad[2].position = new Vector3(r.x + r.width, r.y + r.height);
            quad[3].position = new Vector3(r.x + r.width, r.y);
            quad[1].uv0 = new Vector2(0f, 1f);
            quad[2].uv0 = new Vector2(1f, 1f);
            quad[3].uv0 = new Vector2(1f, 0f);
            for (int i = 0; i < quad.Length; i++)
            {
                quad[i].color = color;
            }
            vh.Clear();
            vh.AddUIVertexQuad(quad);
        }
    }
}
