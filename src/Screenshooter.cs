/*
 * Holds only settings: an integer SuperSize and a list of size pairs stored as Vector2.
 */
using UnityEngine;

public class Screenshooter : MonoBehaviour 
{
    public int SuperSize = 1;
    public Vector2[] Resolutions = new Vector2[]{
        new Vector2( 1080f, 1920f ),
        new Vector2( 1125f, 2436f ),
        new Vector2( 2048f, 2732f ),
    };
}
