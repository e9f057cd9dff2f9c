
/*
 * Tracks a saved boost end time and a per-day count of watched videos, redrawing the timer,
 * multiplier and videos-left texts every half second. Watching an ad counts the video, extends the
 * boost and opens the offline reward view. Buying the shop item extends the boost the same way, or
 * opens the hard currency prompt if it can't be bought. Both paths save and redraw through
 * ApplyBoost.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

// Shows a dialog encouraging the player to watch
// an ad for additional coins. Also shows details
// about the coins boost received by watching an ad
// or purchasing an item.
public class AdBoostPanel : Panel
{
	public Button AdButton;
	public Button InAppButton;
	public Button CloseButton;
	public TextSource TimerText;
	public TextSource MessageText;
	public TextSource InAppText;
	public TextSource InAppCost;
	public TextSource VideosLeftText;

	private float lastUpdate = 0;
	public AudioEvent BuyAudio;
	public AudioEvent NotEnoughAudio;

	public override void Start()
	{
		base.Start();

		if (CloseButton)
		{
			this.CloseButton.onClick.AddListener(this.Pop);
		}
		AdButton.onClick.AddListener(ShowAd);
		InAppButton.onClick.AddListener(BuyInApp);
		if (!Purchaser.Instance.UseIAPs)
		{
			InAppButton.gameObject.SetActive(false);
		}
	}

	private bool m_AdBlocked = false;
	void ShowAd()
	{
		Debug.Log("广告奖励方法，5小时资源加成 ，AdBoostPanel ShowAd");
		// The guard is cleared again before returning, so it only blocks calls that arrive while
		// this method is still running.
		if (m_AdBlocked) return;
		m_AdBlocked = true;
		IncrementVideoDayCount();
		ApplyBoost();
		Gui.Views.OfflineReward.Show();
		m_AdBlocked = false;
	}

	void ApplyBoost()
	{
		// Extends from the later of now and the current end time, so boosts stack: with 2 hours
		// left and a 4 hour span, the boost ends 6 hours from now.
		DateTime now = DateTime.Now;
		if (SaveManager.Current.AdBoostEndTime > now)
		{
			now = SaveManager.Current.AdBoostEndTime;
		}
		SaveManager.Current.AdBoostEndTime = now + GameVars.AdBoostTimeSpan;

		MissionsManager.Inst.MissionEvent(MissionData.MissionType.UseBoost);

		SaveManager.Save();

		UpdateTexts();
	}

	protected override void Update()
	{
		base.Update();

		if (Time.realtimeSinceStartup - lastUpdate > 0.5f)
		{
			lastUpdate = Time.realtimeSinceStartup;
			UpdateTexts();
		}
	}

	void UpdateTexts()
	{
		if (SaveManager.Current.AdBoostEndTime > DateTime.Now)
		{
			TimerText.gameObject.SetActive(true);
			TimeSpan ts = SaveManager.Current.AdBoostEndTime - DateTime.Now;
			// Drops sub-second ticks so the timer shows whole seconds, e.g. 1:02:03.7 becomes
			// 1:02:03.
			ts = new TimeSpan(ts.Ticks - (ts.Ticks % TimeSpan.TicksPerSecond));
			TimerText.SetTimeSpan("Time", ts);
			TimerText.Apply();
		}
		else
		{
			TimerText.gameObject.SetActive(false);
		}

		MessageText.SetInteger("Boost", SaveManager.Current.AdBoostMultiplier);

		MessageText.SetBigNum("Hours", GameVars.AdBoostTimeSpan.TotalHours);

		InAppText.SetInteger("Boost", SaveManager.Current.AdBoostMultiplier + ShopItems.AdWatchBoost.Multiplier);
		InAppCost.SetInteger("Cost", ShopItems.AdWatchBoost.Cost);

		int videosLeft = GetVideosLeft();
		AdButton.interactable = true;

		// A full allowance shows no text; the zero and singular cases have their own strings.
		if (videosLeft == GameVars.MaxAdBoostPerDay)
		{
			VideosLeftText.SetText(string.Empty);
		}
		else if (videosLeft == 0)
		{
			VideosLeftText.SetText(ScriptLocalization.AdBoostVideosNone);
		}
		else if (videosLeft == 1)
		{
			VideosLeftText.SetText(ScriptLocalization.AdBoostVideosLeftSingular);
		}
		else
		{
			VideosLeftText.SetText(ScriptLocalization.AdBoostVideosLeft);
			VideosLeftText.SetInteger("N", videosLeft);
		}

		VideosLeftText.Apply();
	}

	int GetVideosLeft()
	{

		int videosLeft = GameVars.MaxAdBoostPerDay;
		// Counts from an earlier calendar day are ignored. For example, with a maximum of 3 and 2
		// videos counted today, 1 is left, and a count above the maximum clamps to 0.
		if (SaveManager.Current.AdBoostLastVideoTime.Date == DateTime.Now.Date)
		{
			videosLeft -= SaveManager.Current.AdBoostDayCount;
			if (videosLeft < 0)
			{
				videosLeft = 0;
			}
		}
		return videosLeft;
	}

	void IncrementVideoDayCount()
	{
		// A new calendar day restarts the count at 1.
		if (SaveManager.Current.AdBoostLastVideoTime.Date == DateTime.Now.Date)
		{
			++SaveManager.Current.AdBoostDayCount;
		}
		else
		{
			SaveManager.Current.AdBoostDayCount = 1;
		}
		SaveManager.Current.AdBoostLastVideoTime = DateTime.Now;
	}

	void BuyInApp()
	{
		if (ShopItems.AdWatchBoost.CanBuy())
		{
			ShopItems.AdWatchBoost.Buy();
			ApplyBoost();

			if (this.BuyAudio)
			{
				this.BuyAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject));
			}
		}
		else
		{
			Gui.Views.HardCurrencyPrompt.Push();

			if (this.NotEnoughAudio)
			{
				this.NotEnoughAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject));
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
		if (this.Visible)
		{
			Gui.Views.MainMenu.AdBoost.Click();
		}
	}
}
