

/*
 * Keeps one building's floating HUD in step with the game. Setup binds a site and a building and
 * finds the site's BuildingBehaviour; after that, Update and LateUpdate pin the HUD to that
 * behaviour's StatsPivot and animate the generation timer and the level progress. UpdateState
 * refreshes the total, generation rate, level, upgrade cost and button states, and Update does not
 * call it, so it runs from Setup and from any other caller when the economy changes. Improve buys
 * one upgrade per click and treats clicks closer than HoldTime as one hold for missions and the
 * hold tutorial. LevelUp opens the level-up panel only when the building's iteration actually
 * changed.
 */
using UnityEngine.Playables;
using UnityEngine;
using UnityEngine.UI;

public class BuildingHUDStats : BuildingHUDBase
{
    public TextSource Total;
    public TextSource GenerationContinuous;
    public TextSource GenerationDiscrete;
    public TextSource CurrentLevel;
    public TextSource LevelUpCost;
    public Image Currency;
    public Image CostCurrency;
    public Graphic Timer;
    public PlayableDirector ContinuousTimer;
    public PlayableDirector LeveUpTimeline;
    public PlayableDirector GenerationUpgradeTimeline;
    public PlayableDirector GenerationTimeline;
    public PlayableDirector CostHighlightTimeline;
    public PlayableDirector RateHighlightTimeline;
    public PlayableDirector TapBuildingTutorialTimelineExit;
    public TextSource GenerationTimelineCurrency;
    public Graphic LevelProgress;
    public Button ImproveButton;
    public Button LevelUpButton;
    public BuildingSite Site;
    public Building Building;
    public GameObject TapTutorial;
    public GameObject HoldTutorial;
    public GameObject BuildingTapTutorial;
    public float HoldTime = 0.3f;
    public AudioEvent[] CurrencyAudio;
    public AudioSource CurrencyAudioSource;
    public ParticleSystem ExchangeTap;
    public Transform[] ExchangeSources;
    public Transform ExchangeTarget;
    public BuildingBehaviour BuildingBehaviour;
    /// <summary>
    /// Remaining purchases before the hold tutorial closes; reset to holdTutorialUpdates each time
    /// that tutorial is shown.
    /// </summary>
    int holdTutorialCount;
    int holdTutorialUpdates = 10;
    /// <summary>
    /// Elapsed generation time seen on the previous frame; a smaller value this frame means the
    /// counter wrapped and a generation happened.
    /// </summary>
    double lastSecondsSinceLastGeneration;
    /// <summary>
    /// Time of the last Improve click; m_HoldAmount counts consecutive clicks and resets when the
    /// gap exceeds HoldTime.
    /// </summary>
    float m_LastHold;
    int m_HoldAmount;

    /// <summary>
    /// Tutorial objects start hidden; Update decides when each one appears.
    /// </summary>
    public override void Start()
    {
        base.Start();
        TapTutorial.SetActive(false);
        HoldTutorial.SetActive(false);
        BuildingTapTutorial.SetActive(false);
        ImproveButton.onClick.AddListener(Improve);
        LevelUpButton.onClick.AddListener(LevelUp);
    }

    /// <summary>
    /// Until this runs, Update and LateUpdate return early because Building and BuildingBehaviour
    /// are null; calling Update here places and fills the HUD without waiting a frame.
    /// </summary>
    public void Setup(BuildingSite site, Building building)
    {
        Building = building;
        Site = site;
        BuildingBehaviour = Site.GetComponentInChildren<BuildingBehaviour>();
        UpdateState();
        Update();
    }

    protected override void Update()
    {
        base.Update();

        if(!Game.Instance.Ready)
        {
            return;
        }

        if(Building == null || BuildingBehaviour == null)
        {
            return;
        }

        Position(BuildingBehaviour.StatsPivot.position);
        
        // Periods over 1.5 seconds show a fading discrete Timer; shorter periods loop
        // ContinuousTimer instead, and each branch stops or starts that timeline only when its
        // state needs changing.
        if(Building.GenerationPeriod > 1.5)
        {
            Timer.enabled = true;
            if (ContinuousTimer.state == PlayState.Playing)
            {
                ContinuousTimer.Stop();
            }

            Color color = Timer.color;
            // Alpha is the elapsed fraction of the period, clamped to 0..1; for example, 3 seconds
            // into a 6 second period gives 0.5.
            color.a = Mathf.Clamp01((float)(Building.SecondsSinceLastGeneration / Building.GenerationPeriod));
            Timer.color = color;

            // A drop in elapsed time marks a completed generation, so the burst timeline plays
            // once per cycle and not every frame.
            if (Building.SecondsSinceLastGeneration < lastSecondsSinceLastGeneration)
            {
                if(GenerationTimeline != null)
                {
                    GenerationTimeline.Play();
                    GenerationTimelineCurrency.SetString("Currency", GuiHelper.CurrencySprite(Building.GenerationCurrency(Game.Instance.Incremental)));
                }
            }
            lastSecondsSinceLastGeneration = Building.SecondsSinceLastGeneration;
        }
        else
        {
            Timer.enabled = false;
            if (ContinuousTimer.state != PlayState.Playing)
            {
                ContinuousTimer.Play();
            }
        }


        // Progress opacity equals LevelIterationProgress, and the graphic is disabled entirely at
        // zero.
        Color progressColor = LevelProgress.color;
        progressColor.a = Building.LevelIterationProgress;
        LevelProgress.color = progressColor;

        LevelProgress.enabled = Building.LevelIterationProgress > 0;

        // Both tutorials are driven only from the HUD of the building type named Workplace1.
        if(Building.BuildingType.Name=="Workplace1")
        {
            // The hold tutorial appears once the start tutorial is done and the player can pay for
            // holdTutorialUpdates upgrades in a row, so holding has something to buy.
            if (!SaveManager.Current.HoldTutorialComplete && !HoldTutorial.activeSelf && SaveManager.Current.StartTutorialComplete && CanAffordMultipleUpdates())
            {
                holdTutorialCount = holdTutorialUpdates;
                HoldTutorial.SetActive(true);
            }

            // The building tap tutorial waits for the hold and new tech tutorials and for PlayTime
            // above 1200.
            if(!SaveManager.Current.TapBuildingTutorialComplete && SaveManager.Current.HoldTutorialComplete && SaveManager.Current.NewTechTutorialComplete && !BuildingTapTutorial.activeSelf && SaveManager.Current.PlayTime > 1200)
            {
                BuildingTapTutorial.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sums improve costs from the level after the current one up to aLevel inclusive; with current
    /// level 3 and aLevel 5 it adds the costs at levels 4 and 5. With no existing building the
    /// current level counts as 0. At or above aLevel the amount is 0, with the currency of the next
    /// level's cost.
    /// </summary>
    public static IncrementalAmount UpgradeCostToLevel(BuildingType aBuildingType, int aLevel)
    {
        Building existing = Game.Instance.Incremental.GetBuildingOfType(aBuildingType);
        int level = 0;

        if(existing != null)
        {
            level = existing.ImprovementLevel;
        }

        IncrementalAmount result = aBuildingType.ImproveCostAtLevel(level+1);
        if (level >= aLevel)
        {
            result.Amount = 0;
            return result;
        }

        for(int i=level+2; i<=aLevel; i++)
        {
            Debug.Log("Level: " + i + ", " + result.Amount);
            result.Amount += aBuildingType.ImproveCostAtLevel(i).Amount;
        }

        return result;
    }

    /// <summary>
    /// Adds the costs of the next holdTutorialUpdates levels; with level L and the default 10, that
    /// is levels L+1 through L+10.
    /// </summary>
    bool CanAffordMultipleUpdates()
    {
        IncrementalAmount cost = Building.BuildingType.ImproveCostAtLevel(Building.ImprovementLevel + 1);
        for (int i = Building.ImprovementLevel + 2; i <= Building.ImprovementLevel + holdTutorialUpdates; i++)
        {
            cost.Amount += Building.BuildingType.ImproveCostAtLevel(i).Amount;
        }

        return Game.Instance.Incremental.CanAfford(cost);
    }

    /// <summary>
    /// Repositions again after every Update of the frame, so the HUD follows a pivot moved later in
    /// that frame.
    /// </summary>
    void LateUpdate()
    {
        if(!Game.Instance.Ready)
        {
            return;
        }

        if(Building == null || BuildingBehaviour == null)
        {
            return;
        }
        Position(BuildingBehaviour.StatsPivot.position);
    }
    public void UpdateState()
    {
        IncrementalCurrency currency = Building.GenerationCurrency(Game.Instance.Incremental);
        Currency.sprite = Game.Instance.GetCurrencySprite(currency);

        // In single-currency mode the total is hidden.
        if(Game.Instance.Incremental.UseSingleCurrency)
        {
            Total.gameObject.SetActive(false);
        }
        else
        {
            Total.gameObject.SetActive(true);
            Total.SetBigNumShort("Total", Game.Instance.Incremental.GetAmount(currency).Amount);
            Total.Apply();
        }

        GuiHelper.FormatGenerationNoCurrency(GenerationContinuous,GenerationDiscrete, Building.GenerationPerPeriod(Game.Instance.Incremental), Building.GenerationPeriod);

        CurrentLevel.SetInteger("Level", Building.ImprovementLevel);
        CurrentLevel.Apply();

        // The shown cost comes from the upgrade item's current price, not from ImproveCostAtLevel.
        IncrementalAmount cost = Game.Instance.Incremental.GetPrice(Building.BuildingType.IncrementalUpgrade);
        CostCurrency.sprite = Game.Instance.GetCurrencySprite(cost.Currency);
        LevelUpCost.SetString("Currency", GuiHelper.CurrencySprite(cost.Currency));
        LevelUpCost.SetBigNumShort("Amount", cost.Amount);
        LevelUpCost.Apply();
        ImproveButton.interactable = Game.Instance.Incremental.CanBuy(Building.BuildingType.IncrementalUpgrade);
        // A disabled improve button also stops taking raycasts, so taps pass through it.
        ImproveButton.GetComponent<Image>().raycastTarget = ImproveButton.interactable;
        // The level-up button is toggled only when its state differs from CanLevelUp.
        if (LevelUpButton.gameObject.activeSelf != Building.CanLevelUp)
        {
            LevelUpButton.gameObject.SetActive(Building.CanLevelUp);
        }

        
    }

    /// <summary>
    /// Completes the building tap tutorial once; the state check keeps a second tap from restarting
    /// the exit timeline.
    /// </summary>
    public void Tap()
    {
        if(BuildingTapTutorial.activeSelf && TapBuildingTutorialTimelineExit.state != PlayState.Playing)
        {
            TapBuildingTutorialTimelineExit.Play();
            SaveManager.Current.TapBuildingTutorialComplete = true;
        }
    }

    void Improve()
    {
        if(Building == null)
        {
            return;
        }

        // Nothing happens, not even tutorial or mission counting, when the upgrade can't be
        // bought.
        if(!Game.Instance.Incremental.CanBuy(Building.BuildingType.IncrementalUpgrade))
        {
            return;
        }

        if(HoldTutorial.activeSelf)
        {
            holdTutorialCount--;
            if(holdTutorialCount <= 0)
            {
                HoldTutorial.SetActive(false);
                SaveManager.Current.HoldTutorialComplete = true;
            }
        }

        // A gap longer than HoldTime starts a new hold, clearing the count and the mission tally
        // first; with HoldTime 0.3, clicks at 1.0 and 1.2 form one hold of two, and a click at 1.6
        // starts over.
        if (Time.time - m_LastHold > HoldTime)
        {
            m_HoldAmount = 0;
            MissionsManager.Inst.ClearBuildingHold(Building.BuildingTypeName);
        }
        MissionsManager.Inst.RegisterBuildingHold(Building.BuildingTypeName);
        ++m_HoldAmount;
        m_LastHold = Time.time;

        Game.Instance.Incremental.Buy(Building.BuildingType.IncrementalUpgrade);

        // Stop before Play restarts the animation on rapid repeated clicks.
        LeveUpTimeline.Stop();
        LeveUpTimeline.Play();

        // The sound is picked by the currency's enum value, using Dollars in single-currency mode;
        // it plays only if that slot exists and is set and the source is idle, so held clicks
        // don't stack sounds.
        int currencyIndex = Game.Instance.Incremental.UseSingleCurrency ? (int)IncrementalCurrency.Dollars : (int)Building.BuildingType.CostCurrency;
        if (currencyIndex < CurrencyAudio.Length && CurrencyAudio[currencyIndex]&&!CurrencyAudioSource.isPlaying)
        {
            CurrencyAudio[currencyIndex].Play(CurrencyAudioSource, 0);
        }
    }

    /// <summary>
    /// Opens the level-up panel only when Building.LevelUp changed LevelIterations.
    /// </summary>
    public void LevelUp()
    {
        int previousIteration = Building.LevelIterations;
        Building.LevelUp();
        if(previousIteration != Building.LevelIterations)
        {
            Gui.Views.BuildingLevelUp.Push(BuildingBehaviour, Site);
        }
    }
}
