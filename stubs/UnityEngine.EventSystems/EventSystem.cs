// Stand-in for Unity's EventSystem (Unity UI, UnityEngine.EventSystems); no input module: tests send the pointer events.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
