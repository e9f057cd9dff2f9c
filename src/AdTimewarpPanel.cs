
/*
 * Offers a three-minute offline progress grant once the tutorial is done and the cooldown since
 * the last grant has passed. The panel hides itself whenever that stops being true. Both claiming
 * and closing record the current time, which restarts the cooldown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Shows a dialog (when eligible) offering 3 minutes of offline progress
// for watching an ad
public class AdTimewarpPanel : Panel
{
	public Button AdButton;
	public Button CloseButton;

	private bool m_AdBlocked = false;
	public override void Start()
	{
		base.Start();

		if (CloseButton)
		{
			CloseButton.onClick.AddListener(() => {
				SaveManager.Current.LastAdTimwarp = DateTime.Now;
				SaveManager.Save();
				this.Hide();
			});
		}
		AdButton.onClick.AddListener(ShowAd);
	}

	void ShowAd()
	{
		Debug.Log("定时看广告奖励，15分钟收获，AdTimewarpPanel ShowAd");
		if (m_AdBlocked)
			return;

		m_AdBlocked = true;
		HideInstant();
		ApplyTimewarp();
		SaveManager.Current.LastAdTimwarp = DateTime.Now;
		m_AdBlocked = false;
		Hide();
	}

	protected override void Update()
	{
		base.Update();

		if (Visible && !AdTimewarpAvailable())
		{
			Hide();
		}
	}

	void ApplyTimewarp()
	{
		// Get the remainder of the boost
		double adBoostSeconds = 0;
		// Passes the remaining boost seconds so the simulated three minutes can apply the boost
		// only for the part it still covers.
		if (SaveManager.Current.AdBoostEndTime > DateTime.Now)
		{
			adBoostSeconds = (SaveManager.Current.AdBoostEndTime - DateTime.Now).TotalSeconds;
		}

		TimeSpan offline = TimeSpan.FromMinutes(3);
		OfflineProgress result = Game.Instance.UpdateOfflineTime(offline, adBoostSeconds);

		SaveManager.Current.LastAdTimwarp = DateTime.Now;
		// The granted minutes are taken off the boost. The guard keeps the subtraction from going
		// below DateTime.MinValue, as with an unset end time.
		if (SaveManager.Current.AdBoostEndTime > DateTime.MinValue + offline)
		{
			SaveManager.Current.AdBoostEndTime -= offline;
		}

		SaveManager.Save();
		Game.Instance.SaveIncremental();

		Gui.Views.Timewarp.Push(result);
	}

	public static bool AdTimewarpAvailable()
	{
		if (!SaveManager.Current.StartTutorialComplete)
		{
			return false;
		}
		if (DateTime.Now - SaveManager.Current.LastAdTimwarp > GameVars.MaxTimeBetweenAdTimewarp)
		{
			return true;
		}
		return false;
	}
}
