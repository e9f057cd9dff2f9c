// Stand-in for Unity's ScrollRect (Unity UI, UnityEngine.UI): a state holder; no inertia or content movement.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private RectTransform m_Viewport;

        private Vector2 m_Velocity;
        private float m_HorizontalNormalizedPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        /// <summary>
        /// Unity computes this from the content and viewport bounds, and its setter moves the
        /// content; here it is only a stored value.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalNormalizedPosition; }
            set { m_HorizontalNormalizedPosition = value; }
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
