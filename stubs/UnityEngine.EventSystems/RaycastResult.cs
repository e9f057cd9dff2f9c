// Stand-in for Unity's RaycastResult (Unity UI, UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
