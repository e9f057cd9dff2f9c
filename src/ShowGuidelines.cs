/*
 * Draws a one-pixel red vertical and horizontal line through the screen centre on every GUI pass,
 * in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShowGuidelines : MonoBehaviour 
{
	Texture2D m_LineTexture;
 
	Texture2D LineTexture 
	{
		get
		{
			// Built on first use and rebuilt only when the texture is missing or destroyed.
			if( m_LineTexture == null )
			{
				m_LineTexture = new Texture2D( 1, 1 );
				m_LineTexture.SetPixel( 0, 0, Color.red );
				m_LineTexture.Apply();
			}
 
			return m_LineTexture;
		}
	}
 
 
	void OnGUI()
	{
		GUI.DrawTexture( new Rect( Screen.width * 0.5f, 0, 1,   Screen.height ), LineTexture );
		GUI.DrawTexture( new Rect( 0,  Screen.height * 0.5f, Screen.width, 1 ), LineTexture );
	}
}
