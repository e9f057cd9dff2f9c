/*
 * Time-warp purchase: after charging Cost it advances offline progress by TimeWarp together with
 * any remaining ad boost, moves the boost end time back by the same span, saves, and can push the
 * result to the time-warp view.
 */
using System;

public class TimeWarpShopItem : ShopItem
{
	public TimeSpan TimeWarp;

	public override string Name
	{
		get
		{
			return "TimeWarp" + TimeWarp.TotalDays;
		}
	}

	public override void Buy(bool gui = false)
	{
		base.Buy(gui);

		double boostTime = 0;

		// Remaining boost seconds are measured before the end time is moved.
		if(SaveManager.Current.AdBoostEndTime > DateTime.Now)
		{
			TimeSpan boostTimeSpan = SaveManager.Current.AdBoostEndTime - DateTime.Now;
			boostTime = boostTimeSpan.TotalSeconds;
		}

		OfflineProgress offlineProgress = Game.Instance.UpdateOfflineTime(TimeWarp, boostTime);
		// The guard keeps the subtraction above DateTime.MinValue, where it would throw.
		if(SaveManager.Current.AdBoostEndTime > DateTime.MinValue + TimeWarp)
			SaveManager.Current.AdBoostEndTime -= TimeWarp;
		
		SaveManager.Save();
		Game.Instance.SaveIncremental();

		if(gui)
			Gui.Views.Timewarp.Push(offlineProgress);
	}
}
