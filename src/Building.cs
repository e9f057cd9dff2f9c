using System;
using Pomelo.Serialization;

/// <summary>
/// One owned building; IncrementalState keeps at most one per BuildingType. Its state lives in
/// public fields so the simulator's JsonUtility copy of the whole state keeps it.
/// Stages (LevelIterations): every LevelsPerIteration improvement levels one more stage becomes
/// available; LevelUp takes it, and each stage taken doubles the building's output.
/// </summary>
[Serializable]
public class Building : IKeyBasedSerializable {

	private const int LevelsPerIteration = 10;
	private const double IterationMultiplier = 2;
	/// <summary>
	/// A tap on the building moves its timer this far toward the next payout (the tap timeline
	/// runs at 4x for half a second, 1.5 seconds ahead of normal speed).
	/// </summary>
	private const double TapSeconds = 1.5;

	public string BuildingTypeName;
	/// <summary>
	/// Buying the building pays ImproveCostAtLevel(0) and gives level 1; every further purchase
	/// adds one level.
	/// </summary>
	public int ImprovementLevel = 1;
	/// <summary>
	/// Product of the Workplace multipliers of dinos and techs, rebuilt by
	/// IncrementalState.UpdateMultipliers.
	/// </summary>
	public BigNum Multiplier = 1;
	public double SecondsSinceLastGeneration;
	public int Iteration;

	public Building() { }

	// Direct accessors

	public BuildingType BuildingType {
		get {
			return BuildingTypes.ByName(BuildingTypeName);
		}
	}

	public double GenerationPeriod {
		get {
			return BuildingType.GenerationPeriod;
		}
	}

	// Stages

	public int LevelIterations {
		get {
			return Iteration;
		}
	}

	private int AvailableIterations {
		get {
			return ImprovementLevel / LevelsPerIteration;
		}
	}

	public bool CanLevelUp {
		get {
			return Iteration < AvailableIterations;
		}
	}

	/// <summary>
	/// 0..1 toward the next stage; 1 while a stage is waiting for LevelUp. For example, level 14
	/// at stage 1 gives 0.4.
	/// </summary>
	public float LevelIterationProgress {
		get {
			if (CanLevelUp) {
				return 1f;
			}
			int levels = ImprovementLevel - Iteration * LevelsPerIteration;
			return Math.Clamp(levels / (float)LevelsPerIteration, 0f, 1f);
		}
	}

	public void LevelUp() {
		if (CanLevelUp) {
			Iteration++;
		}
	}

	// Generation

	public IncrementalCurrency GenerationCurrency(IncrementalState state) {
		return state.UseSingleCurrency ? IncrementalCurrency.Dollars : BuildingType.GenerationCurrency;
	}

	/// <summary>
	/// The type's output at the current level, times this building's multiplier, the state's
	/// global multiplier (prestige, shop and, inside the boosted part of an update, the ad boost)
	/// and the stage bonus. In single-currency mode it is given in dollars, matching
	/// GenerationCurrency.
	/// </summary>
	public IncrementalAmount GenerationPerPeriod(IncrementalState state) {
		IncrementalAmount amount = BuildingType.GenerationPerPeriodAtLevel(ImprovementLevel);
		BigNum iterationBonus = (BigNum)IterationMultiplier ^ Iteration;
		amount.Amount = (amount.Amount * Multiplier * state.CurrentMultiplier * iterationBonus).Round();
		if (state.UseSingleCurrency && amount.Currency != IncrementalCurrency.Dollars) {
			amount = state.AmountToCurrency(amount, IncrementalCurrency.Dollars);
		}
		return amount;
	}

	public void Tap() {
		SecondsSinceLastGeneration += TapSeconds;
	}

	// Helpers

	public Building Clone() {
		var result = new Building();
		result.BuildingTypeName = BuildingTypeName;
		result.ImprovementLevel = ImprovementLevel;
		result.Multiplier = Multiplier;
		result.SecondsSinceLastGeneration = SecondsSinceLastGeneration;
		result.Iteration = Iteration;
		return result;
	}

	// Serializer

	public void Serialize(KeyBasedSerializer serializer) {
		serializer.AddString("BuildingTypeName", BuildingTypeName);
		serializer.AddInt("ImprovementLevel", ImprovementLevel);
		serializer.AddDouble("Multiplier", Multiplier.Value);
		serializer.AddDouble("SecondsSinceLastGeneration", SecondsSinceLastGeneration);
		serializer.AddInt("Iteration", Iteration);
	}

	public void Deserialize(KeyBasedDeserializer deserializer) {
		BuildingTypeName = deserializer.ReadString("BuildingTypeName", null);
		ImprovementLevel = deserializer.ReadInt("ImprovementLevel", 1);
		Multiplier = new BigNum(deserializer.ReadDouble("Multiplier", 1));
		SecondsSinceLastGeneration = deserializer.ReadDouble("SecondsSinceLastGeneration", 0);
		Iteration = deserializer.ReadInt("Iteration", 0);
	}
}
