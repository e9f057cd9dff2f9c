/*
 * Drives one buyable tech row. Setup binds a Tech, fills its texts and icon, subscribes
 * UpdateState to the incremental model's OnChange and wires the button to OnClick. UpdateState
 * then refreshes the price, whether the button can be pressed, the unlock timeline pose and the
 * click sound sequence whenever the model changes or the row is enabled. An affordable click
 * starts BuyTechCoroutine on the Game instance. It buys the upgrade, plays the unlock timeline and
 * fires tech-specific tutorials or transitions. Then it either waits for tutorials to close before
 * an age transition or pans the camera to the boosted building.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Playables;
using System.Collections;


public class TechListItem : MonoBehaviour
{
    public Tech Tech;
    public RepeatButton Button;
    public TMP_Text NameText;
    public TMP_Text DescriptionText;
    public TMP_Text MultiplierText;
    public TMP_Text OnlyDescriptionText;
    public TextSource PriceText;
    public Image Icon;
    public PlayableDirector UnlockTimeline;

    public void Setup(Tech tech)
    {
        Tech = tech;

        // Localize fonts
        LocalizationHelper.LocalizeFont(NameText);
        LocalizationHelper.LocalizeFont(MultiplierText);
        LocalizationHelper.LocalizeFont(DescriptionText);
        LocalizationHelper.LocalizeFont(OnlyDescriptionText);

        // Set names and details on both lines
        NameText.text = tech.DisplayName;
        // Techs whose multiplier base exceeds 1 use the two-line layout of description plus
        // multiplier text. Other techs put everything in OnlyDescriptionText and blank both
        // two-line fields, so only one layout ever shows text.
        if (tech.Multiplier.Base > 1)
        {
            if (!string.IsNullOrEmpty(DescriptionText.text))
            {
                DescriptionText.text += "\n";
            }
            DescriptionText.text = tech.Description;

            // CopyAndFreeze is given the current Game.Instance.Incremental, and the frozen copy
            // supplies the multiplier line shown on the row.
            IncrementalMultiplierFrozen derivedMultiplier = tech.Multiplier.CopyAndFreeze(Game.Instance.Incremental);
            MultiplierText.text = derivedMultiplier.DisplayDescription;

            OnlyDescriptionText.text = string.Empty;
        }
        else
        {
            OnlyDescriptionText.text = tech.Description;
            MultiplierText.text = DescriptionText.text = string.Empty;
        }

        // Unsubscribe and resubscribe, just in case these are duplicates of the same object. If not, we end up unsubscribed.
        Game.Instance.Incremental.OnChange -= UpdateState;
        Game.Instance.Incremental.OnChange += UpdateState;

        // Set on click action
        Button.onClick.RemoveAllListeners();
        Button.onClick.AddListener(OnClick);

        // Set icon
        Icon.sprite = Resources.Load<Sprite>("Techs/" + tech.Name);

        // Update initial state
        UpdateState();
    }

    private void OnClick()
    {
        // Affordability is checked again at click time rather than relying on the button state
        // alone. A passing check also marks the new-tech tutorial complete in the current save.
        if (Game.Instance.Incremental.CanBuy(Tech.IncrementalUpgrade))
        {
            SaveManager.Current.NewTechTutorialComplete = true;
            // The coroutine runs on Game.Instance rather than on this component, so deactivating
            // this row does not stop the purchase sequence partway.
            Game.Instance.StartCoroutine(BuyTechCoroutine());
        }
    }

    private IEnumerator BuyTechCoroutine()
    {
        // Each guard logs an error and ends the coroutine without buying anything.
        if (Tech == null)
        {
            Debug.LogError("TechListItem.BuyTechCoroutine called with null Tech");
        }
        else if (Tech.Multiplier == null)
        {
            Debug.LogError("TechListItem.BuyTechCoroutine called with null Tech.Multiplier");
        }
        else if (!Game.Instance.Ready)
        {
            Debug.LogError("TechListItem.BuyTechCoroutine called game not ready");
        }
        else if (Game.Instance.Incremental == null)
        {
            Debug.LogError("TechListItem.BuyTechCoroutine called with null Game.Instance.Incremental");
        }
        else
        {
            BuildingHUDStats buildingUI = null;
            // Only workplace-targeted techs with a boosting multiplier look up a building HUD. For
            // every other tech buildingUI stays null, and the freeze, camera pan and unfreeze
            // steps are all skipped.
            if (Tech.Multiplier.TargetType == IncrementalMultiplierTarget.Workplace && Tech.Multiplier.Base > 1)
            {
                var targetType = BuildingTypes.ByName(Tech.Multiplier.TargetName);
                if (targetType == null)
                {
                    Debug.LogError($"TechListItem.BuyTechCoroutine can't find building type {Tech.Multiplier.TargetName}");
                }
                var building = Game.Instance.Incremental.GetBuildingOfType(targetType);
                buildingUI = Gui.Views.BuildingStats.GetBuildingHud(building);
            }

            if (buildingUI != null)
            {
                // Both generation displays are frozen across the purchase and any animation wait,
                // and are unfrozen only after UpdateState at the very end.
                buildingUI.GenerationContinuous.Freeze();
                buildingUI.GenerationDiscrete.Freeze();
            }

            // Get Initial unlocked age
            Age originalAge = Game.Instance.Incremental.LastUnlockedAge();

            // Buying between the two LastUnlockedAge reads is what lets an age-completing tech be
            // detected as a new age below.
            Game.Instance.Incremental.Buy(Tech.IncrementalUpgrade);
            // Rewinding to 0 replays the unlock animation from the locked pose. UpdateState leaves
            // the timeline alone while it is Playing, so it will not snap it mid-animation.
            UnlockTimeline.time = 0;
            UnlockTimeline.Play();

            // Specific tech names trigger extra effects: Cloth updates clothes; Bartering and
            // Money rebuild building stats and push their tutorials; Rockets notifies the moon
            // achievement, runs the moon transition and shows current housing.
            if (Tech.Name == "Cloth")
            {
                Game.Instance.UpdateClothes();
            }

            if (Tech.Name == "Bartering")
            {
                Gui.Views.BuildingStats.Generate();
                Gui.Views.BarteringTutorial.Push();
            }
            else if (Tech.Name == "Money")
            {
                Gui.Views.MoneyTutorial.Push();
                Gui.Views.BuildingStats.Generate();
            }
            else if (Tech.Name == "Rockets")
            {
                Achievements.AchievementManager.Instance.NotifyReachTheMoon();
                Game.Instance.DoMoonTransition();
                Game.Instance.World.Housing.ShowCurrentHousing();
            }

            // Get "Current" age after buying
            Age currentAge = Game.Instance.Incremental.LastUnlockedAge();

            // If we have a new age, we want to wait for the tutorial to end
            if (currentAge != originalAge)
            {
                // Loop to wait for tutorials animation to end
                while (Gui.Views.BarteringTutorial.Visible || Gui.Views.MoneyTutorial.Visible)
                {
                    // Polls once per frame until both tutorials are hidden. If neither was pushed,
                    // it passes straight through.
                    yield return null;
                }

                // Reaching Mars runs the age transition directly. Other new ages first switch the
                // world to Earth, except when Rockets caused them, in which case both calls are
                // skipped because the moon transition already ran.
                if (currentAge.Name == "Mars")
                {
                    Game.Instance.DoAgeTransition(originalAge, currentAge);
                }
                else if (Tech.Name != "Rockets")
                {
                    Game.Instance.ChangeWorld("Earth", false);
                    Game.Instance.DoAgeTransition(originalAge, currentAge);
                }

                DinoAnalytics.RegisterNewAgeEvent(currentAge);
                Achievements.AchievementManager.Instance.NotifyAgeUnlocked(currentAge);
            }
            else if (Tech.Multiplier.TargetType == IncrementalMultiplierTarget.Workplace && Tech.Multiplier.Base > 1 && buildingUI != null)
            {
                // Move the camera
                Vector3 position = buildingUI.BuildingBehaviour.transform.position;
                // The look-at target keeps the building's x and z but fixes the height at -5.
                position.y = -5f;
                Game.Instance.WorldCamera.LookAt(position, 0.4f);

                // Wait a little, then play the particles
                yield return new WaitForSeconds(0.6f);

                // Unity's object bool check skips a HUD that has no upgrade timeline assigned.
                if (buildingUI.GenerationUpgradeTimeline)
                {
                    buildingUI.GenerationUpgradeTimeline.Play();
                }
            }

            if (buildingUI != null)
            {
                buildingUI.UpdateState();
                buildingUI.GenerationContinuous.Unfreeze();
                buildingUI.GenerationDiscrete.Unfreeze();
            }
        }
    }

    private void OnEnable()
    {
        // Evaluate applies the timeline at its current time when the row is re-enabled, before
        // UpdateState decides whether to snap it.
        UnlockTimeline.Evaluate();
        UpdateState();
    }

    /// <summary>
    /// Called from Setup, OnEnable and every Incremental OnChange. The early returns skip inactive
    /// or not-yet-set-up rows, and OnEnable later repaints anything missed while hidden.
    /// </summary>
    private void UpdateState()
    {
        // Update UI only if object is active
        if (!gameObject.activeInHierarchy) return;

        // Check if Tech has been setup yet
        if (Tech == null || string.IsNullOrEmpty(Tech.Name)) return;

        // Update price-tag
        IncrementalAmount price = Game.Instance.Incremental.GetPrice(Tech.IncrementalUpgrade);
        PriceText.SetBigNumShort("Amount", price.Amount);
        PriceText.SetString("Currency", GuiHelper.CurrencySprite(price.Currency));

        // Check if we have unlocked
        bool unlocked = Game.Instance.Incremental.IsTechUnlocked(Tech.Name);

        // Set button to buyable state
        Button.interactable = Game.Instance.Incremental.CanBuy(Tech.IncrementalUpgrade);

        // Transition to unlocked state
        if (UnlockTimeline.state != PlayState.Playing && UnlockTimeline.time != (unlocked ? 1 : 0))
        {
            // Snaps to the end pose (time 1) if unlocked or the start pose (time 0) if not.
            // Evaluate applies the pose without playing.
            UnlockTimeline.time = unlocked ? 1 : 0;
            UnlockTimeline.Evaluate();
        }

        //Count techs
        int unlockCount = 0;
        int lockedCount = 0;
        Age lastAge = Game.Instance.Incremental.LastUnlockedAge();
        // Counts unlocked and locked techs belonging to the latest unlocked age only.
        for (int i = 0; i < Game.Instance.Incremental.TechStates.Count; i++)
        {
            TechState techState = Game.Instance.Incremental.TechStates[i];
            if (techState.Tech.Age != lastAge.Name)
            {
                continue;
            }
            if (techState.Unlocked)
            {
                unlockCount++;
            }
            else
            {
                lockedCount++;
            }
        }
        // The click sound sequence restarts at the unlocked count, e.g. 2 unlocked and 3 locked
        // gives ResetSequence(2). When exactly one tech is left locked, it uses 3 instead.
        if (lockedCount == 1)
        {
            Button.ClickAudio.ResetSequence(3);
        }
        else
        {
            Button.ClickAudio.ResetSequence(unlockCount);
        }
    }
}
