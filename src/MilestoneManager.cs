using System.Collections.Generic;
using UnityEngine;

/// <summary>Manages the completion and claiming of trophies</summary>
public class MilestoneManager : MonoBehaviour
{
    /// <summary>
    /// List order is trophy order; a trophy's index is its MilestoneLevel minus one.
    /// </summary>
    public List<MilestoneDef> Milestones = new List<MilestoneDef>()
    {
        new MilestoneDef(MilestoneType.TapTarget, 50 ), // level  1
        new MilestoneDef(MilestoneType.DinoCapacity, 10 ), // level  2
        new MilestoneDef(MilestoneType.Jobs, 10 ), // level  3
        new MilestoneDef(MilestoneType.Dinos, 40 ) // level  4
    };

    /// <summary>The current trophy</summary>
    public MilestoneDef CurrentMilestone
    {
        get
        {
            // MilestoneLevel is 1-based and must be at least 1, so level 1 maps to index 0.
            int index = SaveManager.Current.MilestoneLevel - 1;

            // Past the last trophy this returns null, and claiming and reporting then do nothing.
            if(index >= Milestones.Count)
            {
                return null;
            }

            return Milestones[index];
        }
    }

    /// <summary>Claims the trophy and moves on the next if pressed</summary>
    public void ClaimMilestone()
    {
        MilestoneDef cm = CurrentMilestone;
        if (cm != null && cm.Complete)
        {
            // The count is reset before the level advances so the next trophy starts from zero.
            SaveManager.Current.CurrentMilestoneCount = 0;
            SaveManager.Current.MilestoneLevel++;
            SaveManager.Save();
        }
    }

    /// <summary>Reports progress towards trophy completion. Called from gameplay events such as
    /// tapping a building. Updates current task in progress bar, and completes the task if all
    /// required steps have been reported</summary>
    ///
    /// <param name="type">Type of gameplay event</param>
    /// <param name="value">Amount of progress to add</param>
    public void ReportProgress(MilestoneType type, float value)
    {
        // Events of any other type are dropped, not banked toward later trophies.
        if (CurrentMilestone != null && CurrentMilestone.Type == type)
        {
            SaveManager.Current.CurrentMilestoneCount += value;
            SaveManager.Save();
        }
    }
}
