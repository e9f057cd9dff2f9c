// Stand-in for Unity's CanvasGroup (UnityEngine UI module).
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;
        [SerializeField]
        private bool m_Interactable = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }

        // Read by Selectable: a non-interactable group makes the Selectables under it non-interactable.
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }
}
