// Stand-in for Unity's immediate-mode GUI (UnityEngine IMGUI module): nothing is drawn.
namespace UnityEngine
{
    public class GUI
    {
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}
