/*
 * Draws a debug map of where buttons take taps. ShowButtonBoxes raycasts the GUI canvas at every
 * point of a width by height grid from the screen origin and paints each pixel in a color chosen
 * for the button that owns the top hit, leaving other pixels transparent. The result goes into a
 * new texture shown through DebugImage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DebugPanel : Panel
{
    public Image DebugImage;
    public GraphicRaycaster Raycaster;
    public EventSystem EventSystem;

    public int width = 400;
    public int height = 700;
    private Sprite sprite;
    private Texture2D texture;

    public void ShowButtonBoxes()
    {
        Raycaster = Gui.Instance.Canvas.GetComponent<GraphicRaycaster>();
        EventSystem = Gui.Instance.GetComponentInChildren<EventSystem>();

        texture = new Texture2D(width, height);

        //Create the sprite with the Texture.
        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
        DebugImage.sprite = sprite;

        List<RaycastResult> results = new List<RaycastResult>();

        PointerEventData pointerData = new PointerEventData(EventSystem);
        Color[] colors = new Color[]
        {
            Color.red, Color.blue, Color.green, Color.cyan, Color.magenta, Color.yellow
        };
        int colorIndex = 0;

        Dictionary<Button, Color> buttonColors = new Dictionary<Button, Color>();

        // One raycast per pixel: 400 by 700 gives 280,000 raycasts.
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                pointerData.position = new Vector2(x, y);

                results.Clear();
                Raycaster.Raycast(pointerData, results);
                texture.SetPixel(x, y, new Color(0, 0, 0, 0));

                if(results.Count>0)
                {
                    // Only the first result counts, and GetComponentInParent maps a button's child
                    // graphics to the button.
                    Button button = results[0].gameObject.GetComponentInParent<Button>();
                    if(button!=null)
                    {
                        Color color;
                        if(!buttonColors.TryGetValue(button, out color))
                        {
                            // The index advances before use, so the first button gets blue, the
                            // sixth red, and colors repeat from the seventh.
                            colorIndex = (colorIndex + 1) % colors.Length;
                            color = colors[colorIndex];
                            buttonColors[button] = color;

                            Debug.Log(button + " " + color, button);
                        }

                        texture.SetPixel(x, y, color);
                    }
                }
            }
        }

        // Uploads the painted pixels so the sprite shows them.
        texture.Apply();
    }
}
