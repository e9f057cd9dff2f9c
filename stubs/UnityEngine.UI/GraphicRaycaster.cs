// Stand-in for Unity's GraphicRaycaster (Unity UI, UnityEngine.UI) for a Screen-space-overlay canvas.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        // Overlay canvas: world positions are screen pixels. Hits are the active, enabled raycast targets under
        // this object whose rect contains the point, topmost (last in hierarchy order) first.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Graphic[] graphics = GetComponentsInChildren<Graphic>(false);
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic graphic = graphics[i];
                if (!graphic.enabled || !graphic.raycastTarget)
                {
                    continue;
                }
                RectTransform rectTransform = graphic.rectTransform;
                Vector3 local = rectTransform.InverseTransformPoint(eventData.position);
                Rect rect = rectTransform.rect;
                if (local.x >= rect.x && local.x < rect.x + rect.width && local.y >= rect.y && local.y < rect.y + rect.height)
                {
                    resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject });
                }
            }
        }
    }
}
