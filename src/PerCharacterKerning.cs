/*
 * Pairs a character, stored as a one-character string, with its kerning value.
 */
using UnityEngine;

[System.Serializable]
public class PerCharacterKerning
{
    public float Second;
    public string First = string.Empty;

    public PerCharacterKerning(string character, float kerning)
    {       
        First = character;
        Second = kerning;
    }

    public PerCharacterKerning(char character, float kerning)
    {
        First = string.Empty + character;
        Second = kerning;
    }

    public char GetChar()
    {
        // Only the first character is returned, and an empty First throws an index exception.
        return First[0];
    }

    public float GetKerningValue()
    {
        return Second;
    }
}
