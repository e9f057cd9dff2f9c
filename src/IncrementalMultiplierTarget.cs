/// <summary>
/// What an IncrementalMultiplier acts on; stored as one byte.
/// </summary>
public enum IncrementalMultiplierTarget {
	/// <summary>Multiplies the output of the building named by TargetName.</summary>
	Workplace,
	/// <summary>Adds flat auto taps per second.</summary>
	AutoTapsPerSecond,
	/// <summary>Multiplies the taps a click gives.</summary>
	Taps,
	/// <summary>Multiplies the auto taps per second.</summary>
	AutoTapsPerSecondMultiplier,
}
