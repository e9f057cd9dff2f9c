using UnityEngine;
using System;

[Serializable]
/// <summary>Defines a mission for the user to get a reward by fulfilling the requirements</summary>
public class Mission
{
    /// <summary>Different types of rewards for the mission</summary>
    public enum RewardType
    {
        SoftCurrency,
        HardCurrency,
        Time
    }

    /// <summary>
    /// Every entry must be complete; an empty array counts as complete.
    /// </summary>
    public MissionData[] missions;
    public RewardType rewardType = RewardType.Time;
    /// <summary>
    /// The default reward is 1800 seconds, that is 30 minutes, when rewardType is Time.
    /// </summary>
    public int rewardAmount = 30 * 60;

    /// <summary>Whether the mission can be claimed for the reward</summary>
    public bool Complete()
    {
        for(int i=0; i<missions.Length; i++)
        {
            if(! missions[i].Complete())
            {
                return false;
            }
        }

        return true;
    }

    public void SetTextSource(TextSource aSource)
    {
        // Only the first entry's text is shown, so missions needs at least one element.
        missions[0].SetTextSource(aSource);
    }

    public void SetRewardTextSource(TextSource aSource)
    {
        aSource.SetLocalizedKey("RewardType" + rewardType.ToString() );
        if(rewardType == RewardType.Time)
        {
            TimeSpan time = TimeSpan.FromSeconds(rewardAmount);
            aSource.SetString(MissionData.AMOUNT_KEY, GuiHelper.TimeToString(time) );
        }
        else
        {
            aSource.SetInteger(MissionData.AMOUNT_KEY, rewardAmount); 
        }
    }

    /// <summary>
    /// Called for remuneration
    /// </summary>
    public void ClaimReward()
    {
        if(rewardType == RewardType.HardCurrency)
        {
            SaveManager.Current.HardCurrency += rewardAmount;
            SaveManager.Save();

            Gui.Views.HardCurrencyGifted.Push(rewardAmount);
        }
        else if(rewardType == RewardType.SoftCurrency)
        {
            Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, rewardAmount));
            Game.Instance.SaveIncremental();
        }
        else if(rewardType == RewardType.Time)
        {
            // adBoostSeconds is the ad-boost time still remaining, in seconds, or 0 when no boost runs. For
            // example, it is 600 if the boost ends ten minutes from now.
            double adBoostSeconds = 0;
            if (SaveManager.Current.AdBoostEndTime > System.DateTime.Now)
            {
                TimeSpan left = SaveManager.Current.AdBoostEndTime - System.DateTime.Now;
                adBoostSeconds = left.TotalSeconds;
            }
            TimeSpan time = TimeSpan.FromSeconds(rewardAmount);
            var offlineProgress = Game.Instance.UpdateOfflineTime(time, adBoostSeconds);

			// The boost end moves earlier by the skipped time. The guard keeps the subtraction
			// above DateTime.MinValue, since going below it throws.
			if(SaveManager.Current.AdBoostEndTime > System.DateTime.MinValue + time)
			{
				SaveManager.Current.AdBoostEndTime -= time;
			}

			// Both the save and the incremental state are written before the result is shown.
			SaveManager.Save();
			Game.Instance.SaveIncremental();

			Gui.Views.Timewarp.Push(offlineProgress);
        }

    }

}
