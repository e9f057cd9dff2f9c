// Stand-in for Unity's Material (UnityEngine core module): an asset renderers refer to.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
