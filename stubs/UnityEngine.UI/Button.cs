// Stand-in for Unity's Button (Unity UI, UnityEngine.UI).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // A click fires onClick only on an active, enabled, interactable button.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!enabled || !gameObject.activeInHierarchy || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }
}
