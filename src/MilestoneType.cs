/// <summary>
/// Milestone kinds, in trophy-level order; the localization key is "Milestone" + name.
/// </summary>
public enum MilestoneType {
	TapTarget,
	DinoCapacity,
	Jobs,
	Dinos,
}
