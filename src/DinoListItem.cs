/*
 * One entry in the dinosaur list. Setup stores the dino, spawns a copy of its prefab as a preview
 * mesh under MeshContainer, and subscribes UpdateState to the incremental change event.
 * UpdateState counts the owned instances of this dino and combines their first multipliers into
 * the description text. It returns early while the object is inactive, so OnEnable refreshes it
 * when the item becomes visible. Update scrubs FocusTimeline forward or back by frame time
 * according to the Focus flag, which DinoListPanel sets on the item nearest the scroll centre.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Playables;

public class DinoListItem : MonoBehaviour
{
    public Dino Dino;
    public TMPro.TMP_Text NameText;
    public TextSource CountText;
    public TMPro.TMP_Text DescriptionText;
    public Transform MeshContainer;
    public PlayableDirector FocusTimeline;
    public bool Focus;

    public DinoBehaviour DinoBehaviour;

    private IncrementalMultiplierFrozen lastMultiplier;

    public void Setup(Dino dino)
    {
        Dino = dino;

        LocalizationHelper.LocalizeFont(NameText);
        NameText.text = dino.DisplayName;

        var prefab = Game.Instance.FindDinoPrefab(dino.Name);
        var meshRendererObject = Instantiate(prefab);
        meshRendererObject.gameObject.SetActive(true);

        var t = meshRendererObject.transform;
        t.parent = MeshContainer.transform;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one * 30f;
        t.localRotation = Quaternion.AngleAxis(35, Vector3.up);

        // The true argument includes inactive children, so every renderer moves onto the
        // container's layer and is drawn by whatever camera renders that layer.
        foreach (var renderer in meshRendererObject.GetComponentsInChildren<Renderer>(true))
            renderer.gameObject.layer = MeshContainer.gameObject.layer;

        DinoBehaviour = meshRendererObject.GetComponent<DinoBehaviour>();

        UpdateClothes();

        // Removing before adding keeps a repeated Setup call from subscribing UpdateState twice.
        Game.Instance.Incremental.OnChange -= UpdateState;
        Game.Instance.Incremental.OnChange += UpdateState;

        LocalizationHelper.LocalizeFont(DescriptionText);
        // The text starts empty because UpdateState only rewrites it when the combined multiplier
        // differs from lastMultiplier.
        DescriptionText.text = string.Empty;
        UpdateState();
    }

    #region Time

    void Start()
    {
        FocusTimeline.time = 0;
        FocusTimeline.Evaluate();
    }

    void Update()
    {
        // While focused, time moves toward the timeline's duration; otherwise it moves back toward
        // zero. Each step is one frame's deltaTime, and Evaluate applies the new time immediately.
        if (Focus && FocusTimeline.time < FocusTimeline.duration)
        {
            FocusTimeline.time += Time.deltaTime;
            FocusTimeline.Evaluate();
        }
        else if (!Focus && FocusTimeline.time > 0)
        {
            FocusTimeline.time -= Time.deltaTime;
            FocusTimeline.Evaluate();
        }
    }

    #endregion

    void OnEnable()
    {
        UpdateState();
    }


    void UpdateState()
    {
        // Change events arriving while the item is hidden are skipped; OnEnable calls this again
        // so the count catches up.
        if (!gameObject.activeInHierarchy)
            return;

        // Update count
        var dinoStates = Game.Instance.Incremental.DinoStates;
        var total = 0;
        var multiplier = new IncrementalMultiplierFrozen();
        for (int i = 0; i < Game.Instance.Incremental.DinoStates.Count; i++)
        {
            var state = dinoStates[i];
            if (state.Name == Dino.Name)
            {
                total++;

                // A zero-valued accumulator takes the first match as it is, and later matches are
                // summed with Add. For three matching states, total is 3 and the multiplier is
                // Add(Add(m1, m2), m3).
                if (multiplier.Value == 0)
                    multiplier = state.Multipliers[0];
                else
                    multiplier = IncrementalMultiplierFrozen.Add(multiplier, state.Multipliers[0]);
            }
        }

        // The description is rewritten only when the combined multiplier changes, and it is left
        // empty when the value is zero.
        if (lastMultiplier != multiplier)
        {
            DescriptionText.text = multiplier.Value == 0 ? string.Empty : multiplier.DisplayDescription;
            lastMultiplier = multiplier;

        }

        // The count label is hidden when none are owned.
        CountText.gameObject.SetActive(total > 0);
        CountText.SetInteger("Count", total);
    }

    public void UpdateClothes()
    {
        DinoBehaviour.world = Game.Instance.World;
        DinoBehaviour.UpdateClothes();
    }
}
