// Stand-in for Unity's RenderTexture (UnityEngine core module): a pixel array a Camera renders into.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private static RenderTexture s_Active;

        static RenderTexture()
        {
            Engine.Resetting += ResetState;
        }

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
        }

        // The render texture ReadPixels reads from; null means the screen.
        public static RenderTexture active
        {
            get { return s_Active; }
            set { s_Active = value; }
        }

        private static void ResetState()
        {
            s_Active = null;
        }
    }
}
