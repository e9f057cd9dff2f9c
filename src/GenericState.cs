using System;
using Pomelo.Serialization;

/// <summary>
/// Unlock state of one GenericResource (for example "MoonRocket" or "MarsPortal"), kept by
/// name in IncrementalState.GenericStates.
/// </summary>
[Serializable]
public class GenericState : IKeyBasedSerializable {
	public string Name;
	public bool Unlocked;

	public GenericState() { }

	public GenericResource Resource {
		get {
			return GenericResources.ByName(Name);
		}
	}

	public GenericState Clone() {
		var result = new GenericState();
		result.Name = Name;
		result.Unlocked = Unlocked;
		return result;
	}

	public void Serialize(KeyBasedSerializer serializer) {
		serializer.AddString("Name", Name);
		serializer.AddBool("Unlocked", Unlocked);
	}

	public void Deserialize(KeyBasedDeserializer deserializer) {
		Name = deserializer.ReadString("Name");
		Unlocked = deserializer.ReadBool("Unlocked");
	}
}
