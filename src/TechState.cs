/*
 * Holds one tech's saved state by name (the unlocked flag and a frozen multiplier), reads and
 * writes it by key, and looks up the Tech lazily.
 */
using System;
using Pomelo.Serialization;

[Serializable]
public class TechState : IKeyBasedSerializable
{
	public string Name;
	private Tech tech;
	public bool Unlocked;
	public IncrementalMultiplierFrozen Multiplier;
	public TechState() { }

	public Tech Tech {
		get {
			// The lookup is redone whenever Name differs from the cached tech's name, so a later
			// assignment or Deserialize takes effect on the next get.
			if (tech == null || tech.Name != Name) {
				tech = Techs.ByName(Name);
			}
			return tech;
		}
	}

	/// <summary>
	/// The cached Tech is not copied, so the clone looks it up again on first access.
	/// </summary>
	public TechState Clone() {
		var clone = new TechState();
		clone.Name = Name;
		clone.Unlocked = Unlocked;
		clone.Multiplier = Multiplier;
		return clone;
	}

	public void Serialize(KeyBasedSerializer serializer) {
		serializer.AddString("Name", Name);
		serializer.AddBool("Unlocked", Unlocked);
		serializer.AddOther("Multiplier", Multiplier);
	}

	public void Deserialize(KeyBasedDeserializer deserializer) {
		Name = deserializer.ReadString("Name");
		Unlocked = deserializer.ReadBool("Unlocked");
		Multiplier = deserializer.ReadOther<IncrementalMultiplierFrozen>("Multiplier");
	}
}
