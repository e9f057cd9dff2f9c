/*
 * Runs the main menu. Once the game reports ready, a coroutine on the Game object gives the three
 * menu buttons a shared button group and their target panels, and hides the shop when in-app
 * purchases are off. After that, every half second of real time it updates the ad-boost countdown,
 * starts or stops the boost timeline and glow, and turns the gift marker and shop tutorial on or
 * off.
 */
using I2.Loc;
using Mopsicus.Plugins;
using Parse;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Playables;

public class MainMenuPanel : Panel
{
    public MainMenuButton Settings;
    public MainMenuButton Shop;
    public MainMenuButton AdBoost;

    public GameObject NewMarker;

    public TextSource AdBoostTimer;
    public PlayableDirector AdBoostTimeline;

    public GameObject AdBoostGlow;
    public GameObject VisitShopForGiftTutorial;

    public override void Start()
    {
        base.Start();

        // The coroutine runs on Game.Instance, so it does not depend on this panel's GameObject
        // staying active.
        Game.Instance.StartCoroutine(Setup());
        VisitShopForGiftTutorial.SetActive(false);

        Debug.Log("进入游戏主界面");
    }

    IEnumerator Setup() {
        while (!Game.Instance.Ready)
            yield return null;

        var otherButtons = new MainMenuButton[]
        {
            Settings, Shop, AdBoost, Gui.Views.TopBar.DinoButton, Gui.Views.TopBar.MissionsButton
        };

        // All three buttons share one array, which also holds the two top-bar buttons.
        Settings.OtherButtons = Shop.OtherButtons = AdBoost.OtherButtons = otherButtons;
        Settings.Panel = Gui.Views.Settings;
        Shop.Panel = Gui.Views.Shop;
        AdBoost.Panel = Gui.Views.AdBoost;

        if (AdBoostGlow)
            AdBoostGlow.SetActive(false);

        if (!Purchaser.Instance.UseIAPs)
            Shop.gameObject.SetActive(false);
    }

    float lastUpdate = 0f;
    protected override void Update()
    {
        base.Update();

        // realtimeSinceStartup ignores Time.timeScale. Since lastUpdate starts at 0, the first
        // refresh happens once half a second of real time has passed.
        if ((Time.realtimeSinceStartup - lastUpdate) > 0.5f)
        {
            lastUpdate = Time.realtimeSinceStartup;

            TimeSpan timeLeft = SaveManager.Current.AdBoostEndTime - DateTime.Now;
            // An expired boost gives a negative span, which is clamped so the timer shows zero.
            if (timeLeft < TimeSpan.Zero)
                timeLeft = TimeSpan.Zero;
            // Drops the sub-second ticks, so 90.7 s left is shown as 90 s.
            timeLeft = new TimeSpan(timeLeft.Ticks - (timeLeft.Ticks % TimeSpan.TicksPerSecond));

            AdBoostTimer.SetTimeSpan("Time", timeLeft);
            AdBoostTimer.Apply();

            // The boost is offered only when no boost time is left, a rewarded video is available
            // and the start tutorial is done.
            bool offerBoost = timeLeft == TimeSpan.Zero &&
                AdManager.Instance.VRAvailable &&
                SaveManager.Current.StartTutorialComplete;
            // The state check stops the timeline from restarting on every half-second tick.
            if (offerBoost && AdBoostTimeline.state != PlayState.Playing)
            {
                if (AdBoostGlow)
                    AdBoostGlow.SetActive(true);
                AdBoostTimeline.Play();
            }
            else if (!offerBoost)
            {
                // Also stops a timeline that is not playing but whose time is not zero.
                if (AdBoostTimeline.state == PlayState.Playing || AdBoostTimeline.time != 0)
                {
                    AdBoostTimeline.Stop();

                    if (AdBoostGlow)
                        AdBoostGlow.SetActive(false);
                }
            }

            if (GiftManager.HasGiftAvailable)
            {
                NewMarker.SetActive(true);
                // The tutorial shows only until the save marks it complete.
                VisitShopForGiftTutorial.SetActive(!SaveManager.Current.VisitShopForGiftTutorialComplete);
            }
            else
            {
                NewMarker.SetActive(false);
                VisitShopForGiftTutorial.SetActive(false);
            }
            
        }
    }
}
