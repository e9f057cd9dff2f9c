/*
 * Keeps the top bar in step with the game: it shows the currency amount, dino count, fossil fuel,
 * and the taps-per-second figure, and it runs the asteroid and ad-timewarp button animations.
 * Setup waits until Game.Instance is ready, then wires the buttons and subscribes UpdateState to
 * income changes. From then on, UpdateState repaints the texts and world buttons on each change.
 * Update does the per-frame work. It turns the tapCount gathered by RegisterTap into a per-second
 * figure, and it plays or stops the timelines. Those depend on the disableAsteroidTimeline and
 * m_AdTimewarpVisible flags, which the click handlers, ShowAsteroid and SetAdTimewarpActive set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using TMPro;

// 顶部条，包括当前金额，每秒产生的金额
public class TopBarPanel : Panel
{
    // 文本显示的来源
    public TextSource TapsText;
    public TextSource DinosText;
    public TextSource FossilFuelText;
    
    public TMP_Text TapsPerSecondText;
    public UnityEngine.UI.Image TapsIcon;
    public MainMenuButton DinoButton;
    public MainMenuButton MissionsButton;
    public GameObject EarthDinoIcon;
    public GameObject MoonDinoIcon;
    public GameObject Asteroid;
    public Button AsteroidButton; //小行星按钮
    public Button AdTimewarpButton; //倍率按钮
    
    public PlayableDirector AsteroidButtonTimeline;
    /// <summary>
    /// Set when the asteroid button is clicked and cleared by ShowAsteroid. Update plays the
    /// asteroid timeline only while the asteroid is active and this flag is false.
    /// </summary>
    private bool disableAsteroidTimeline;

    public Button MoonButton;
    public Button EarthButton;
    public Button MarsButton; //火星
    
    public Button CameraButton;
    
    public GameObject CameraTutorial;
    public bool UseCameraButton;

    public PlayableDirector TimelineAdTimewarpIn;
    public PlayableDirector TimelineAdTimewarpOut;
    public PlayableDirector TimelineAdTimewarpLoop;


    public StepsTutorial MissionsTutorial;

    // Record tap count
    private float lastTapCountTime;
    /// <summary>
    /// Built up by RegisterTap between windows and set back to zero by Update each time a window
    /// closes.
    /// </summary>
    private BigNum tapCount;


    public override void Start()
    {
        base.Start();
        // The coroutine runs on Game.Instance, so its lifetime follows that object rather than
        // this panel.
        Game.Instance.StartCoroutine(Setup());
    }

    private IEnumerator Setup()
    {
        // Polls once per frame. Every Gui.Views and Incremental access below depends on the game
        // being ready.
        while (!Game.Instance.Ready)
        {
            yield return null;
        }

        // 相机按钮不能用
        CameraButton.gameObject.SetActive(false);
        // 底部按钮
        DinoButton.OtherButtons = new MainMenuButton[]
        {
            Gui.Views.MainMenu.Settings,
            Gui.Views.MainMenu.Shop,
            Gui.Views.MainMenu.AdBoost,
            this.DinoButton,
            this.MissionsButton
        };

        // Both buttons share the same group, each one listing itself as well.
        MissionsButton.OtherButtons = new MainMenuButton[]
        {
            Gui.Views.MainMenu.Settings,
            Gui.Views.MainMenu.Shop,
            Gui.Views.MainMenu.AdBoost,
            this.DinoButton,
            this.MissionsButton
        };

        TapsPerSecondText.text = string.Empty;

        AsteroidButton.onClick.AddListener(() =>
        {
            Gui.Views.AsteroidPrompt.Show();
            //开启小行星事件
            disableAsteroidTimeline = true;
        });

        AdTimewarpButton.onClick.AddListener(() =>
        {
            Debug.Log("button listener");
            Gui.Views.AdTimewarp.Show();
        });

        DinoButton.Panel = Gui.Views.DinoList;
        MissionsButton.Panel = Gui.Views.MissionsMenu;


        // Timewarp starts hidden
        SetAdTimewarpActive(false, false);

        // Localize
        LocalizationHelper.LocalizeFont(TapsPerSecondText);

        // Listen for net income change.
        Game.Instance.Incremental.OnChange -= UpdateState;
        // Removing the handler before adding it keeps one subscription if Setup runs more than
        // once. The direct call then fills the texts without waiting for a change.
        Game.Instance.Incremental.OnChange += UpdateState;
        UpdateState();

        MissionsButton.Panel = Gui.Views.MissionsMenu;
        // These world names have to match the strings compared in UpdateState.
        MoonButton.onClick.AddListener(() => { Game.Instance.ChangeWorld("Moon", true); });
        MarsButton.onClick.AddListener(() => { Game.Instance.ChangeWorld("Mars", true); });
        EarthButton.onClick.AddListener(() => { Game.Instance.ChangeWorld("Earth", true); });
        
        // When dino is unlocked or tutorial completed, close the Camera tutorial
        Gui.Views.DinoUnlock.onPop += ShowCameraTutorial;
        Gui.Views.StartTutorial.onTutorialDone += ShowCameraTutorial;
        Gui.Views.DinoCamera.onHide += () =>
        {
            CameraTutorial.SetActive(false);
        };
        CameraTutorial.SetActive(false);
        CameraButton.gameObject.SetActive(false);

        Debug.Log("开始轮询");
    }

    // Set the texts and images
    private void UpdateState()
    {
        // OnChange can fire before the game is ready, so the refresh is skipped until then.
        if (!Game.Instance.Ready)
            return;
        // Amount
        IncrementalAmount currencyAmount = Game.Instance.Incremental.GetAmount(
            Game.Instance.Incremental.UseSingleCurrency
                ? IncrementalCurrency.Dollars
                : IncrementalCurrency.Taps);

        TapsIcon.sprite = Game.Instance.GetCurrencySprite(currencyAmount.Currency);
        TapsText.SetBigNum("Amount", currencyAmount.Amount);
        // The dino count covers only the current world.
        DinosText.SetInteger(
            "Amount", Game.Instance.Incremental.DinosTotalForWorld(Game.Instance.World.World.Name));

        // Which dino?
        bool moon = Game.Instance.World.World.Name == "Moon" ||
                    Game.Instance.World.World.Name == "Mars";
        MoonDinoIcon.SetActive(moon);
        EarthDinoIcon.SetActive(!moon);

        // Only allow access to dinos after start tutorial is complete
        DinoButton.Button.interactable = SaveManager.Current.StartTutorialComplete;

        // Fossil fuel amount
        FossilFuelText.gameObject.SetActive(Game.Instance.Incremental.PrestigeMultiplier > 1);
        // With a multiplier of exactly 1 the text is hidden and left unset. With 2 it shows 2.
        if (Game.Instance.Incremental.PrestigeMultiplier > 1)
            FossilFuelText.SetBigNum("Amount", Game.Instance.Incremental.PrestigeMultiplier);

        // Moon / Mars
        MoonButton.gameObject.SetActive(
            Game.Instance.Incremental.MoonAvailable &&
            SaveManager.Current.CurrentWorld != "Moon");
        // Each world button is hidden while its world is current. Earth has no availability check,
        // so it shows whenever the player is on the Moon or Mars.
        MarsButton.gameObject.SetActive(
            Game.Instance.Incremental.MarsAvailable &&
            SaveManager.Current.CurrentWorld != "Mars");
        EarthButton.gameObject.SetActive(SaveManager.Current.CurrentWorld != "Earth");

        // 总是不显示
        this.MissionsButton.gameObject.SetActive(false);

        // UpdateState switches the camera button off again on every refresh, so no other code path
        // leaves it visible.
        CameraButton.gameObject.SetActive(false);
    }

    private void ShowCameraTutorial()
    {
        Debug.Log("相机教程关闭");
        // 除了启动教程，其他都不会在这里显示相机面板，只需要关闭
        CameraTutorial.SetActive(false);
    }

    /// <summary>
    /// Nothing happens before 1 second has passed, so taps keep building up. A frame between 1.0
    /// and 1.5 seconds publishes the figure and restarts the window. Example: last = 10.0 and now =
    /// 11.2 gives 1.2, so the text updates. If a stall makes the first frame arrive at 11.7, the
    /// window only restarts and the old text stays.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (!Game.Instance.Ready)
            return;
        //处理 点击消耗，小行星，15分钟倍率

        // Tap count
        float tapCountTime = Time.time - lastTapCountTime;
        // If less than 1 second, store tap count, if more than 1 but less than 1.5 seconds, show taps per second text, if more than 1.5 seconds, erase tap count and tap time, reset
        if (tapCountTime >= 1.0f && tapCountTime < 1.5f)
        {
            // Add up the incremental passive income (in case online generation is turned off)
            BigNum tapsPerSecond = tapCount + Game.Instance.Incremental.AutoTapsPerSecond;
            IncrementalAmount tapAmount = new IncrementalAmount(IncrementalCurrency.Taps, tapsPerSecond);
            //两种情况，
            // 使用独立计数，修改默认的已点计数为默认美元符号，所有的值都没有变化，如果有值
            if (Game.Instance.Incremental.UseSingleCurrency)
            {
                // In single-currency mode the taps are turned into dollars before building income
                // is added.
                tapAmount =
                    Game.Instance.Incremental.AmountToCurrency(tapAmount, IncrementalCurrency.Dollars);
                foreach (Building building in Game.Instance.Incremental.Buildings)
                {
                    IncrementalAmount inAmount = building.GenerationPerPeriod(Game.Instance.Incremental);
                    // Dividing by the period gives income per second. A building making 30 per
                    // 10-second period adds 3.
                    inAmount.Amount /= building.GenerationPeriod;
                    tapAmount.Amount += inAmount.Amount;
                }
            }

            // The blank check uses taps plus auto taps and not tapAmount. With no taps and no auto
            // taps the text is empty even if building income was added.
            TapsPerSecondText.text = tapsPerSecond == 0
                ? string.Empty
                : GuiHelper.FormatGenerationNoCurrency(tapAmount, 1.0f);
            lastTapCountTime = Time.time;
            tapCount = 0;
        }
        else if (tapCountTime > 1.0f)
        {
            // 否则，都是初始状态
            lastTapCountTime = Time.time;
            // This branch is reached only at 1.5 seconds or more, because the branch above catches
            // the shorter gaps.
            tapCount = 0;
        }

        // Play/Stop asteroid timeline
        bool playAsteroidTimeline = Asteroid.activeSelf && !disableAsteroidTimeline;
        // The state check stops the timeline being restarted every frame while it is already
        // playing.
        if (playAsteroidTimeline && AsteroidButtonTimeline.state != PlayState.Playing)
            AsteroidButtonTimeline.Play();
        else if (!playAsteroidTimeline)
        {
            if (AsteroidButtonTimeline.state == PlayState.Playing || AsteroidButtonTimeline.time != 0)
            {
                // Stopping, rewinding to 0 and evaluating puts the button back at its first frame.
                // The time check means this runs once, not every frame.
                AsteroidButtonTimeline.Stop();
                AsteroidButtonTimeline.time = 0;
                AsteroidButtonTimeline.Evaluate();
            }
        }

        // Play / stop timewarp in canvas until it's time to make visible
        if (m_AdTimewarpVisible && !AdTimewarpPanel.AdTimewarpAvailable())
            SetAdTimewarpActive(false);
        // Calls happen only when availability differs from the flag, so the In and Out animations
        // are not retriggered each frame.
        if (!m_AdTimewarpVisible && AdTimewarpPanel.AdTimewarpAvailable())
            SetAdTimewarpActive(true);

        // Starts the loop again once the In animation has finished, in case it stopped.
        if (m_AdTimewarpVisible &&
            TimelineAdTimewarpIn.state != PlayState.Playing &&
            TimelineAdTimewarpLoop.state != PlayState.Playing)
            TimelineAdTimewarpLoop.Play();
    }

    // Toggle AdTimwarpButton visibility
    // 倍率显示按钮游戏对象
    private bool m_AdTimewarpVisible;

    // If instant off/on, set and forget. Otherwise, play animations
    private void SetAdTimewarpActive(bool aActive, bool aInstant = false)
    {
        // The flag is recorded before either mode runs, so Update sees the new state on its next
        // frame.
        Debug.Log("aActive = " + aActive+" ,aInstant = "+aInstant);
        m_AdTimewarpVisible = aActive;
        if (!aInstant)
        {
            if (aActive)
            {
                Debug.Log("15分钟奖励广告设置，在updata里，为了不一直打log，说明在这里。。。");
                // 开始播放，15分钟奖励广告的按钮动画
                TimelineAdTimewarpOut.Stop();
                TimelineAdTimewarpIn.Play();
                // Starts the loop only after the In timeline stops playing.
                StartCoroutine(PlayWhenTimelineIsDone(TimelineAdTimewarpIn, TimelineAdTimewarpLoop));
            }
            else
            {
                TimelineAdTimewarpIn.Stop();
                TimelineAdTimewarpOut.Play();
                // The Out timeline plays while the loop is stopped. In animated mode the button's
                // GameObject is never toggled, which leaves its look to the timelines.
                TimelineAdTimewarpLoop.Stop();
            }
        }
        else
        {
            // 这里只是控制倍率广告对象关闭开启的地方
            Debug.Log("关闭或开启广告按钮："+aActive);
            // Instant mode toggles the button object directly and skips the In and Out animations.
            AdTimewarpButton.gameObject.SetActive(aActive);
            if (aActive)
                TimelineAdTimewarpLoop.Play();
            else
                TimelineAdTimewarpLoop.Stop();
        }
    }

    // 点击能量矿
    public void RegisterTap()
    {
        // Each tap adds the current multiplier. A multiplier of 2 over 5 taps adds 10 to the next
        // window.
        PlaySingle("Tap");
        // Taps multiplier is normally 1, but is from tech
        tapCount += Game.Instance.Incremental.TapsMultiplier;
    }

    public void ShowAsteroid()
    {
        //显示小行星
        if (!Asteroid.activeSelf)
        {
            // Re-activating an asteroid that was hidden also re-arms the button animation.
            Asteroid.SetActive(true);
            // A new asteroid plays the button animation again until it is tapped.
            disableAsteroidTimeline = false;
        }
    }

    public void HideAsteroid()
    {
        //关闭小行星
        if (Asteroid.activeSelf)
            Asteroid.SetActive(false);
    }

    /// <summary>
    /// If the In timeline is not playing when first checked, the second timeline starts at once.
    /// </summary>
    private IEnumerator PlayWhenTimelineIsDone(PlayableDirector aInTimeline, PlayableDirector aPlayTimeline)
    {
        while (aInTimeline.state == PlayState.Playing)
            yield return null;
        aPlayTimeline.Play();
    }
}
