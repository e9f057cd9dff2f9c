
/*
 * Photo mode that orbits a camera around one dino at a time. Show picks the last dino in the list
 * unless preserveSelectedDino is set, and gives the world camera's follow to this panel's Camera.
 * Update eases the pivot onto the dino, turns it to the dino's surface normal plus the scroll
 * orbit offsets, and pulls the camera closer when a building blocks the view. Drags feed
 * ScrollHelper, and wheel and pinch change Distance. TakePicture renders one frame into a
 * screen-sized texture and passes it to the photo view.
 */
using UnityEngine;
using UnityEngine.UI;

public class DinoCameraPanel : Panel, WorldInputHandler
{
    public Button CloseButton;
    public Button NextButton;
    public Button PreviousButton;
    public Button TakePictureButton;
    public Camera Camera;
    public Transform CameraPivot;
    public GameObject TutorialParent;
    public TextSource TutorialText;
    public GameObject[] objectsActiveDuringShot;
    public ScrollHelper Scroll;
    public Vector2 DragSpeed = new Vector2(0.3f, -0.3f);
    public Vector2 WheelSpeed = new Vector2(2.0f, -1.0f);
    public float PinchSpeed = -0.3f;
    public float Distance = 30.0f;
    public float MinDistance = 30.0f;
    public float MaxDistance = 30.0f;
    public Vector3 Offset = new Vector3(0.0f, 1.0f, 0.0f);

    int currentDinoIndex;
    DinoBehaviour currentDino;
    bool tutorialComplete;
    public RenderTexture renderTexture;
    public Texture2D texture;
    public bool preserveSelectedDino;
    Vector3 cameraVelocity;

    public override void Start()
    {
        base.Start();
        // The pivot is re-parented under the Game object, and Update then sets its position and
        // rotation directly.
        CameraPivot.SetParent(Game.Instance.transform, false);
        foreach (GameObject obj in objectsActiveDuringShot)
        {
            obj.SetActive(false);
        }

        CloseButton.onClick.AddListener(Hide);
        NextButton.onClick.AddListener(Next);
        PreviousButton.onClick.AddListener(Previous);
        TakePictureButton.onClick.AddListener(TakePicture);
    }

    public override void Show()
    {
        // With no dinos there is no index to select, so the panel refuses to open.
        if(Game.Instance.World.Dinos.Count == 0)
        {
            Debug.LogError("Tried to show dino camera with 0 dinos");
            return;
        }
        base.Show();

        // preserveSelectedDino is a one-shot flag, so it is cleared on use.
        if (preserveSelectedDino)
        {
            preserveSelectedDino = false;
        }
        else
        {
            currentDinoIndex = Game.Instance.World.Dinos.Count-1;
        }

        UpdateCurrentDino();

        Game.Instance.WorldCamera.CustomFollow = Camera;
        Game.Instance.SetAudioSourceRange(8, 18);

        // The tutorial shows only until the first picture and only if its text is localized.
        TutorialParent.SetActive(!tutorialComplete && TutorialText.IsLocalized);
    }

    private void UpdateCurrentDino()
    {
        // Wraps to the first dino when the saved index is past the end, for example after the list
        // shrank.
        if (currentDinoIndex >= Game.Instance.World.Dinos.Count)
        {
            currentDinoIndex = 0;
        }
        currentDino = Game.Instance.World.Dinos[currentDinoIndex];
        CameraPivot.position = currentDino.transform.position;
    }

    public override void Hide()
    {
        base.Hide();
        Game.Instance.WorldCamera.CustomFollow = null;
        Game.Instance.ResetAudioSourceRanges();
    }

    protected override void Update()
    {
        base.Update();
        if (currentDino == null)
        {
            return;
        }

        // Next and Previous appear only when there is more than one dino.
        NextButton.gameObject.SetActive(Game.Instance.Incremental.DinosTotal > 1);
        PreviousButton.gameObject.SetActive(Game.Instance.Incremental.DinosTotal > 1);

        CameraPivot.position = Vector3.SmoothDamp(CameraPivot.position, currentDino.transform.position, ref cameraVelocity, 0.5f, 1000);
        Game.Instance.WorldCamera.AudioListener.transform.position = CameraPivot.position;

        // Up is the direction from the world origin to the dino; the pivot faces along that
        // surface, then yaws by Scroll.Offset.x and pitches by Scroll.Offset.y.
        Vector3 normal = currentDino.transform.position.normalized;
        CameraPivot.localRotation = Quaternion.LookRotation(Quaternion.FromToRotation(Vector3.up, normal) * Vector3.forward, normal) * Quaternion.AngleAxis(Scroll.Offset.x, Vector3.up) * Quaternion.AngleAxis(Scroll.Offset.y, Vector3.right);

        float distance = Distance;

        RaycastHit hitInfo;
        // Casts a 0.5 radius sphere back from the look point up to MaxDistance against buildings
        // and moves the camera in to the hit if it is closer.
        if (Physics.SphereCast(CameraPivot.TransformPoint(currentDino.CameraOffset), 0.5f, CameraPivot.TransformDirection(Vector3.back), out hitInfo, MaxDistance, Layer.BuildingMask))
        {
            distance = Mathf.Min(distance, hitInfo.distance);
        }

        Camera.transform.localPosition = currentDino.CameraOffset + Vector3.back * distance;
    }

    private void Next()
    {
        currentDinoIndex = (currentDinoIndex+1)%Game.Instance.World.Dinos.Count;
        UpdateCurrentDino();
    }

    private void Previous()
    {
        // Adding the count before subtracting keeps the modulo from going negative: index 0 with 4
        // dinos gives 3.
        currentDinoIndex = (currentDinoIndex + Game.Instance.World.Dinos.Count - 1) % Game.Instance.World.Dinos.Count;
        UpdateCurrentDino();
    }

    private void TakePicture()
    {
        tutorialComplete = true;

        // The render texture is made once at the current screen size and then reused.
        if (renderTexture == null)
        {
            renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        }

        Camera.targetTexture = renderTexture;
        Camera.enabled = true;

        // These objects are visible only for the single Render call, so they appear in the photo
        // but not on screen.
        foreach (GameObject obj in objectsActiveDuringShot)
        {
            obj.SetActive(true);
        }

        Camera.Render();
        foreach (GameObject obj in objectsActiveDuringShot)
        {
            obj.SetActive(false);
        }

        Camera.targetTexture = null;
        Camera.enabled = false;

        if (texture == null)
        {
            texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
        }

        // ReadPixels copies from the active render texture, so it is set active for the copy and
        // cleared afterwards.
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        texture.Apply();
        RenderTexture.active = null;

        Hide();
        Gui.Views.DinoPhoto.Show(texture);
    }

    /// <summary>
    /// Screen deltas are scaled by DragSpeed; the negative y inverts vertical drag.
    /// </summary>
    public void DragBegan(Vector3 position)
    {
        Scroll.OnDragBegan(Vector2.Scale(position, DragSpeed));
    }

    public void Drag(Vector3 position)
    {
        Scroll.OnDragMove(this, Vector2.Scale(position, DragSpeed));
    }

    public void DragEnded(Vector3 position)
    {
        Scroll.OnDragEnded(this, Vector2.Scale(position, DragSpeed));
    }

    public void ScrollWheel(Vector2 delta)
    {
        Zoom(delta.y * WheelSpeed.y);
    }

    public void Pinch(float delta)
    {
        Zoom(delta * PinchSpeed);
    }

    public void Zoom(float delta)
    {
        // With the default MinDistance and MaxDistance both 30, Distance stays at 30.
        Distance += delta;
        Distance = Mathf.Clamp(Distance, MinDistance, MaxDistance);
    }

    public override bool HandlesBackButton
    {
        get { return true; }
    }

    public override void OnBackButton()
    {
        Hide();
    }
}
