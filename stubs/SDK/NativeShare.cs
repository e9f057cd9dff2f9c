// Stand-in for the NativeShare plugin (the platform's share sheet).
using System.Collections.Generic;

public class NativeShare
{
    // Every Share() call, in order; each keeps its text and files.
    internal static List<NativeShare> Shares = new List<NativeShare>();

    internal string Text;
    internal List<string> Files = new List<string>();

    static NativeShare()
    {
        UnityEngine.Engine.Resetting += ResetState;
    }

    private static void ResetState()
    {
        Shares.Clear();
    }

    public NativeShare SetText(string text)
    {
        Text = text;
        return this;
    }

    public NativeShare AddFile(string filePath, string mime = null)
    {
        Files.Add(filePath);
        return this;
    }

    public void Share()
    {
        Shares.Add(this);
    }
}
