using UnityEngine;

/// <summary>A single task that rewards a Trophy</summary>
public class MilestoneDef
{
    public int Level;

    public MilestoneType Type;
    public BigNum Target;

    public MilestoneDef(MilestoneType type, BigNum target)
    {
        Type = type;
        Target = target;
    }

    /// <summary>Value that determines the current progress towards completing the task</summary>
    public BigNum CurrentValue
    {
        get
        {
            // Every type reads the saved counter that ReportProgress adds to for the current trophy.
            switch (Type)
            {
                case MilestoneType.TapTarget:
                case MilestoneType.DinoCapacity:
                case MilestoneType.Jobs:
                case MilestoneType.Dinos:
                    return SaveManager.Current.CurrentMilestoneCount;
            }

            return 0;
        }
    }

    /// <summary>Whether the task is complete and the rewards can be claimed</summary>
    public bool Complete
    {
        get { return CurrentValue >= Target; }
    }

    /// <summary>Task description, to be shown in the task list</summary>
    public string Description
    {
        get
        {
			string localized = I2.Loc.ScriptLocalization.Get("Milestone" + Type.ToString());
			if (string.IsNullOrEmpty(localized))
			{
				Debug.LogError("Localized text not found for milestone " + Type);
				return Type.ToString()+" "+Target;
			}
			else
			{
				// "{C}" in the localized text becomes Target; for example, "Tap {C} times" with
				// Target 50 reads "Tap 50 times".
				return localized.Replace("{C}", Target.ToString());
			}
        }
    }

    /// <summary>How near completion the task is</summary>
    public float Progress
    {
        // Clamp01 keeps the bar within 0..1 when the count overshoots; for example, 60 of 50 gives
        // 1.
        get
        { return Mathf.Clamp01((float)(CurrentValue / Target).Value); }
    }
}
