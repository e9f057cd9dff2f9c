/*
 * Builds a horizontally scrolling list with one DinoListItem per entry in Dinos.List. Init waits
 * for the game to be ready, clones Template for each dino, hides the template, and subscribes to
 * change and unlock events. Each frame, Update gives focus to the item whose x position is closest
 * to the scroll centre. UpdateDinoMaterials shows unowned dinos with NotOwnedMaterial and a frozen
 * animator.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DinoListPanel : Panel
{
    public DinoListItem Template;
    public TextSource NewDinoPrice;
    public Material NotOwnedMaterial;

    private List<DinoListItem> items = new List<DinoListItem>();

    public PomeloScrollRect Scroll;
    public Button CloseButton;

    public override void Start()
    {
        base.Start();

        // The coroutine runs on Game.Instance rather than on this panel, so it keeps running if
        // this panel's object is disabled before the game is ready.
        Game.Instance.StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        while (!Game.Instance.Ready)
            yield return null;

        var dinos = Dinos.List;
        for (var i = 0; i < dinos.Length; ++i)
        {
            var dino = dinos[i];
            // Clones share the template's parent and pose, so they join the same layout group.
            var item = Instantiate(Template, Template.transform.position, Template.transform.rotation, Template.transform.parent);
            item.Setup(dino);
            items.Add(item);
        }
        UpdateDinoMaterials();

        // The template is hidden only after cloning, because Instantiate copies the active state
        // and the clones must start active.
        Template.gameObject.SetActive(false);
        Game.Instance.Incremental.OnChange -= UpdateButton;
        Game.Instance.Incremental.OnChange += UpdateButton;
        Game.Instance.Incremental.OnUnlock -= OnUnlock;
        Game.Instance.Incremental.OnUnlock += OnUnlock;
        UpdateButton();

        var group = Scroll.GetComponentInChildren<HorizontalLayoutGroup>();
        var paddingOffset = 148;
        // Padding on each side is half the scroll width minus 148, which lets the end items scroll
        // toward the middle. For example, a width of 1000 gives 352 on each side.
        var paddingX = (int)Scroll.GetComponent<RectTransform>().rect.width / 2 - paddingOffset;
        group.padding = new RectOffset(paddingX, paddingX, 0, 0);

        // Closing goes through the top bar button's Click instead of popping the panel directly.
        CloseButton.onClick.AddListener(Gui.Views.TopBar.DinoButton.Click);
    }

    void OnUnlock(IncrementalUpgrade upgrade)
    {
        if (upgrade.Type == IncrementalUpgradeType.Dino)
            UpdateDinoMaterials();
    }

    DinoListItem selectedItem;

    protected override void Update()
    {
        base.Update();

        // Distance is the absolute x in the scroll's local space. The smallest distance wins, and
        // on a tie the earlier item is kept.
        var minDist = float.PositiveInfinity;
        DinoListItem newSelectedItem = null;
        for (var i = 0; i < items.Count; ++i)
        {
            var item = items[i];
            var dist = Mathf.Abs(Scroll.transform.InverseTransformPoint(item.transform.position).x);
            if (dist < minDist)
            {
                minDist = dist;
                newSelectedItem = item;
            }
        }

        // Focus flags change only when the nearest item changes.
        if (selectedItem != newSelectedItem)
        {
            if (selectedItem != null)
                selectedItem.Focus = false;
            if (newSelectedItem != null)
                newSelectedItem.Focus = true;
            selectedItem = newSelectedItem;
        }
    }

    void OnEnable()
    {
        UpdateButton();
    }

    void UpdateButton()
    {
        if (!gameObject.activeInHierarchy)
            return;

        // The price shown is for the first dino's upgrade, the same upgrade DinoUnlockButton
        // checks.
        var price = Game.Instance.Incremental.GetPrice(Dinos.List[0].IncrementalUpgrade);
        NewDinoPrice.SetString("Currency", GuiHelper.CurrencySprite(price.Currency));
        NewDinoPrice.SetBigNum("Amount", price.Amount);
    }

    public void UpdateClothes()
    {
        for (int i = 0; i < items.Count; ++i)
            items[i].UpdateClothes();

        UpdateDinoMaterials();
    }

    void UpdateDinoMaterials()
    {
        for (var i = 0; i < items.Count; ++i)
        {
            var dinoItem = items[i];
            // Materials are restored on every pass before unowned dinos are swapped again, so a
            // dino that has just become owned gets its own look back.
            MaterialBackup.RestoreAll(dinoItem.gameObject);
            var owned = Game.Instance.Incremental.FindDinoState(dinoItem.Dino.Name) != null;
            // Animator speed 0 freezes the preview of an unowned dino.
            dinoItem.DinoBehaviour.Animator.speed = owned ? 1 : 0;

            if (!owned)
            {
                foreach (var meshRenderer in dinoItem.GetComponentsInChildren<Renderer>(true))
                {
                    MaterialBackup.Backup(meshRenderer);
                    meshRenderer.sharedMaterial = NotOwnedMaterial;
                }
            }
        }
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
        if (Visible)
            Gui.Views.TopBar.DinoButton.Click();
    }
}
