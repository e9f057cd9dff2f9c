/*
 * Runs an inspector-defined list of tutorial steps in order. Action steps run in PlayStep and call
 * Next at once, so consecutive actions all run within one call. Wait steps prepare state in
 * PlayStep and are then polled by Update each frame until their condition holds. When the last
 * step ends, Playing turns false and onTutorialDone fires. onStep reports each step index with a
 * flag for the first non-wait step after a wait.
 */
using UnityEngine;

public class StepsTutorial : MonoBehaviour
{
	[SerializeField]
	TutorialStep[] m_Steps;
	[SerializeField]
	bool m_Debug;

	public event System.Action<int, bool> onStep;

	int m_CurrentStep;
	UnityEngine.Playables.PlayableDirector m_LastTimeline;
	float m_Time;
	int m_LastTaps;
	Building m_Building;

	bool m_Input;

	public int CurrentStep { get { return m_CurrentStep; } }
	public bool Playing { get; private set; }

	public event System.Action onTutorialDone;
	public bool Done { get { return m_CurrentStep >= m_Steps.Length; } }

	/// <summary>
	/// Resumes at aStartStep only when the step before it is a wait step; otherwise it restarts
	/// from 0 and replays earlier actions. For example, StartTutorial(5) resumes at 5 if step 4 is
	/// WaitInput, but starts at 0 if step 4 is a Timeline. A start of 0 looks up index -1, gets
	/// null and starts at 0.
	/// </summary>
	public void StartTutorial(int aStartStep = 0)
	{
		TutorialStep data = GetStepData(aStartStep - 1);

		if(data != null && data.IsWait)
		{
			m_CurrentStep = aStartStep;
		}
		else
		{
			m_CurrentStep = 0;
		}

		Playing = true;
		PlayStep();

	}

	/// <summary>
	/// Sets the flag that a WaitInput step polls. PlayStep clears the flag when that step begins,
	/// so taps made earlier don't count.
	/// </summary>
	public void Input()
	{
		m_Input = true;
	}

	void PlayStep()
	{
		PlayStep(m_Steps[m_CurrentStep]);
	}

	void PlayStep(TutorialStep aStep)
	{
		if(onStep != null)
		{
			TutorialStep prev = GetStepData(m_CurrentStep - 1);
			// The flag is true only when the previous step waited and this one acts, marking the
			// start of a run of actions after a wait.
			bool first = prev != null && prev.IsWait && !aStep.IsWait;
			onStep(m_CurrentStep, first);
		}

		if(m_Debug)
		{
			Debug.Log("Play " + m_CurrentStep);
		}

		if(aStep.stepType == TutorialStep.StepType.CustomAction)
		{
			aStep.customAction.Invoke();
			Next();
		}
		else if(aStep.stepType == TutorialStep.StepType.Timeline)
		{
			aStep.timeline.Play();
			m_LastTimeline = aStep.timeline;
			Next();
		}
		else if(aStep.stepType == TutorialStep.StepType.TimelinePosition)
		{
			aStep.timeline.time = aStep.time;
			aStep.timeline.Evaluate();
			m_LastTimeline = aStep.timeline;
			Next();
		}
		else if(aStep.stepType == TutorialStep.StepType.GiftTaps)
		{
			double needed;

			// Tops up Taps to the cost UpgradeCostToLevel gives for the named building and amount.
			// For example, a cost of 50 with 30 held adds 20, and nothing is added if the player
			// already has enough.
			IncrementalAmount totalTaps = BuildingHUDStats.UpgradeCostToLevel(BuildingTypes.ByName(aStep.buildingName), aStep.amount);
            var requiredTaps = totalTaps.Amount.Value;

            var taps = Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps);

            needed = requiredTaps - taps.Amount.Value;

			if(needed > 0d)
				Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, new BigNum(needed)));

			Next();
		}
		else if(aStep.stepType == TutorialStep.StepType.WaitTaps)
		{
			// Stores a baseline so Update waits for amount taps beyond it; the cast truncates the
			// value to int.
			m_LastTaps = (int)(Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount.Value);
		}
		else if(aStep.stepType == TutorialStep.StepType.WaitForImprovementLevel || aStep.stepType == TutorialStep.StepType.WaitForImprovementCost)
		{
			m_Building = Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(aStep.buildingName));
		}
		else if(aStep.stepType == TutorialStep.StepType.WaitInput)
		{
			m_Input = false;
		}
		else if(aStep.stepType == TutorialStep.StepType.WaitForBuildingCost )
		{
			m_Building = Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(aStep.buildingName));
		}
		
		m_Time = 0f;

		// Update skips its next frame, so a wait condition is checked no earlier than the frame
		// after the step is set up.
		if(aStep.IsWait)
		{
			m_SkipFrame = true;
		}
	}

	/// <summary>
	/// After the last step, m_CurrentStep equals the step count, so Done becomes true and Update
	/// stops.
	/// </summary>
	void Next()
	{
		m_CurrentStep++;

		if(m_CurrentStep < m_Steps.Length)
		{
			PlayStep();
		}
		else
		{
			Playing = false;
			if(onTutorialDone != null)
			{
				onTutorialDone();
			}
		}
	}

	Panel GetPanel(TutorialStep.PanelEnum aPanel)
	{
		if(aPanel == TutorialStep.PanelEnum.DinoUnlock)
		{
			return Gui.Views.DinoUnlock;
		}
		else if(aPanel == TutorialStep.PanelEnum.BuildingCreate)
		{
			return Gui.Views.BuildingCreate;
		}

		return null;
	}

	bool CanAffordDino()
	{
		return Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount >= GameVars.DinoCosts[0].Amount;
	}

	public bool m_SkipFrame;

	void Update()
	{
		if(Done || !Playing) return;

		if(m_SkipFrame)
		{
			m_SkipFrame = false;
			return;
		}
			
		TutorialStep step = m_Steps[m_CurrentStep];

		if(step.stepType == TutorialStep.StepType.WaitTime)
		{
			if(m_Time >= step.time)
			{
				Next();
			}
		}
		else if(step.stepType == TutorialStep.StepType.WaitTaps)
		{
			BigNum taps = Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount;

			// Counts taps gained since the step began; a baseline of 10 with amount 5 advances
			// once Taps reaches 15.
			if(taps - m_LastTaps >= step.amount)
			{
				Next();
			}
		}
		else if(step.stepType == TutorialStep.StepType.WaitTimeline)
		{
			// Advances when no timeline was recorded, when it has reached its duration, or when it
			// is no longer playing. A WaitTimeline after a Timeline step therefore waits for that
			// timeline to finish.
			if(m_LastTimeline == null || m_LastTimeline.time >= m_LastTimeline.duration || m_LastTimeline.state != UnityEngine.Playables.PlayState.Playing)
			{
				Next();
			}
		}
		else if(step.stepType == TutorialStep.StepType.WaitForDinoCost)
		{
			if(CanAffordDino())
			{
				Next();
			}
		}
		else if(step.stepType == TutorialStep.StepType.WaitForTotalDinos)
		{
			if(Game.Instance.Incremental.DinosTotal >= step.amount)
			{
				Next();
			}
		}
		else if(step.stepType == TutorialStep.StepType.WaitForPanelVisible)
		{
			Panel panel = GetPanel(step.panel);

			// The step advances on a visibility match, so the same step type can wait for a panel
			// to open (value true) or to close (false).
			if(panel.Visible == step.value)
			{
				Next();
			}
		}
		else if(step.stepType == TutorialStep.StepType.WaitForBuilding)
		{
			Building building = Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(step.buildingName));

			if(building != null)
			{
				Next();
			}
		}
		else if(step.stepType == TutorialStep.StepType.WaitForImprovementLevel)
		{
			// The building may not exist when the step starts, so the lookup is retried each frame
			// until it succeeds.
			if(m_Building == null)
			{
				m_Building = Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(step.buildingName));
			}

			if(m_Building != null && m_Building.ImprovementLevel >= step.amount)
			{
				Next();
			}
		}
		else if(step.stepType == TutorialStep.StepType.WaitInput)
		{
			if(m_Input)
			{
				Next();
			}
		}
		else if(step.stepType == TutorialStep.StepType.WaitForBuildingCost)
		{
			// If the building was found in PlayStep, the step passes at once; otherwise it waits
			// until the type's IncrementalUpgrade can be bought.
			if(m_Building == null)
			{
				if(Game.Instance.Incremental.CanBuy(BuildingTypes.ByName(step.buildingName).IncrementalUpgrade))
				{
					Next();
				}
			}
			else
			{
				Next();
			}
		}
		else if(step.stepType == TutorialStep.StepType.WaitForImprovementCost)
		{
			// Passes either when the building already has amount improvement levels or when the
			// player can afford UpgradeCostToLevel for this type at level 3.
			var buildingType = BuildingTypes.ByName(step.buildingName);
			if(m_Building == null)
			{
				m_Building = Game.Instance.Incremental.GetBuildingOfType(buildingType);
			}

			if(m_Building != null && m_Building.ImprovementLevel >= step.amount)
			{
				Next();
			}

            else if (Game.Instance.Incremental.CanAfford(BuildingHUDStats.UpgradeCostToLevel(buildingType, 3)))
            {
                Next();
            }
        }

		// The timer is added after the checks, so if Next started a new step this frame, that
		// step's freshly reset timer already counts this frame's delta.
		m_Time += Time.deltaTime;
	}

	/// <summary>
	/// Returns null for out-of-range indices; StartTutorial and PlayStep rely on this when they
	/// look up index -1.
	/// </summary>
	public TutorialStep GetStepData(int aStep)
	{
		if(aStep >= 0 && aStep < m_Steps.Length)
		{
			return m_Steps[aStep];
		}

		return null;
	}
}

[System.Serializable]
public class TutorialStep
{
	public string name;

	public enum StepType
	{
		WaitTime,           // Wait a number of seconds
        WaitTimeline,       // Wait until current Timeline is finished
        WaitInput,          // Wait for player tap in the screen

        Timeline,           // Start PlayableDirector
        CustomAction,       // Call UnityEvent
        WaitTaps,           // Wait until player tap a number of times
        WaitForDinoCost,    // Wait until player has enough money for dino
        WaitForTotalDinos,  // Wait until player has a number of total dinousaurs
        WaitForPanelVisible,// Wait until given panel is in the screen
        WaitForBuilding,    // Wait until given building type is unlocked
        WaitForImprovementLevel, // Wait until a building has this improvement level
        WaitForBuildingCost, // Wait until can afford building
        WaitForImprovementCost, // Wait until can afford improvement level 3
        /// <summary>
        /// Grants enough Taps to meet the cost from buildingName and amount.
        /// </summary>
        GiftTaps,
        TimelinePosition    // Set timeline to position in seconds
    }

	public StepType stepType;

	// Action
	public UnityEngine.Events.UnityEvent customAction;
	public UnityEngine.Playables.PlayableDirector timeline; 

	// Timings
	public float time;          // WaitTime, TimelinePosition
	public int amount;          // WaitTaps, WaitForTotalDinos, WaitForImprovementLevel, WaitForImprovementCost, GiftTaps

	// Panels
	public PanelEnum panel;     // WaitForPanelVisible
	public bool value;          // WaitForPanelVisible

	// Buildings
	public string buildingName; // WaitForBuilding, WaitForImprovementLevel, WaitForBuildingCost, WaitForImprovementCost, GiftTaps

	public enum PanelEnum
	{
		DinoUnlock,
		BuildingCreate
	}

	/// <summary>
	/// True for every type that Update polls; Timeline, CustomAction, GiftTaps and TimelinePosition
	/// finish inside PlayStep.
	/// </summary>
	public bool IsWait
	{
		get
		{ 
			return 
			    stepType == StepType.WaitForBuilding || 
			    stepType == StepType.WaitForBuildingCost || 
			    stepType == StepType.WaitForDinoCost ||
			    stepType == StepType.WaitForImprovementLevel || 
			    stepType == StepType.WaitForImprovementCost || 
			    stepType == StepType.WaitForPanelVisible || 
			    stepType == StepType.WaitForTotalDinos || 
			    stepType == StepType.WaitInput || 
			    stepType == StepType.WaitTaps || 
			    stepType == StepType.WaitTime || 
			    stepType == StepType.WaitTimeline;
		}
	}
}
