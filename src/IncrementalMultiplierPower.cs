/// <summary>
/// How IncrementalMultiplier.Value scales Base: None keeps Base, the others raise it to a power
/// of the dino count.
/// </summary>
public enum IncrementalMultiplierPower {
	None,
	DinoCount,
	DinoCountMinOne,
}
