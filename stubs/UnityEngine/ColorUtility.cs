// Stand-in for Unity's ColorUtility (UnityEngine core module).
namespace UnityEngine
{
    public class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
        }
    }
}
