/// <summary>
/// Serializable pair of an upgrade type and a name, with a ready-made Invalid value that IsInvalid
/// detects.
/// </summary>
[global::System.Serializable]
public struct IncrementalUpgrade
{
	public IncrementalUpgradeType Type;

	public string Name;

	/// <summary>
	/// Only Type is set here, so Name stays null.
	/// </summary>
	public static IncrementalUpgrade Invalid => new IncrementalUpgrade
	{
		Type = IncrementalUpgradeType.Invalid
	};

	public bool IsInvalid => Type == IncrementalUpgradeType.Invalid;

	public override string ToString()
	{
		return "(" + Type + ", " + Name + ")";
	}
}
