// Stand-in for Unity's MaskableGraphic (Unity UI, UnityEngine.UI).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
