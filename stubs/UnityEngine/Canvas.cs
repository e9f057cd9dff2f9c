// Stand-in for Unity's Canvas (UnityEngine UI module): a Screen-space-overlay canvas.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        private void Awake()
        {
            FitScreen();
        }

        private void Update()
        {
            FitScreen();
        }

        // A root overlay canvas covers the screen: its rect is the screen in pixels, centred on it.
        private void FitScreen()
        {
            if (transform.parent != null && transform.parent.GetComponentInParent<Canvas>() != null)
            {
                return;
            }
            RectTransform rectTransform = (RectTransform)transform;
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
            rectTransform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }
}
