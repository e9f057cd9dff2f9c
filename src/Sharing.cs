/*
 * Share opens the native share sheet through NativeShare with the given text and the file at path
 * image attached.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using Texture2D = UnityEngine.Texture2D;

public class Sharing
{
    public static void Share(string image, string text)
    {
        NativeShare nativeShare = new NativeShare();
        nativeShare.SetText( text );
        nativeShare.AddFile( image, null );
        nativeShare.Share();
    }
}
