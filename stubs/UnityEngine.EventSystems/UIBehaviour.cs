// Stand-in for Unity's UIBehaviour (Unity UI, UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }
    }
}
