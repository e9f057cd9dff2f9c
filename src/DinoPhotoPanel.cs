/*
 * Shows a captured photo. Show writes the texture as a PNG to a fixed file under persistent data
 * and displays it as a sprite shaped by the aspect fitter. Share sends that same file with
 * localized text and reports a mission event. Discard and back both hide the panel and reopen the
 * dino camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class DinoPhotoPanel : Panel
{
    public Button DiscardButton;
    public Button ShareButton;
    public Image Photo;
    public AspectRatioFitter aspectRatioFitter;

    public override void Start()
    {
        base.Start();
        DiscardButton.onClick.AddListener(Discard);
        ShareButton.onClick.AddListener(Share);
    }

    public void Show(Texture2D texture)
    {
        base.Show();

        // For example, a 1920x1080 texture gives an aspect ratio of about 1.78.
        aspectRatioFitter.aspectRatio = (float)texture.width / texture.height;

        // Each new photo overwrites the previous file, and Share reads from the same path.
        System.IO.File.WriteAllBytes(PhotoPath(), texture.EncodeToPNG());

        Photo.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
    }

    void Discard()
    {
        Hide();
        // The flag is set before Show so the camera keeps its selected dino.
        Gui.Views.DinoCamera.preserveSelectedDino = true;
        Gui.Views.DinoCamera.Show();
    }

    void Share()
    {
        // mission - share photo
        MissionsManager.Inst.MissionEvent(MissionData.MissionType.SharePhoto);

        Sharing.Share(PhotoPath(), I2.Loc.ScriptLocalization.PhotoShareText);
    }

    string PhotoPath()
    {
        return System.IO.Path.Combine(Application.persistentDataPath, "photo.png");
    }



    public override bool HandlesBackButton
    {
        get
        {
            return true;
        }
    }

    public override void OnBackButton()
    {
        Discard();
    }
}
