// Stand-in for Unity's AbstractEventData, BaseEventData and PointerEventData (Unity UI, UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        // The input module sets it on press and clears it once the pointer drags; false on a new event.
        public bool eligibleForClick { get; set; }
    }
}
