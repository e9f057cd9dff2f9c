/*
 * Holds one dino's saved data: its Name, World and frozen multipliers, read and written by key
 * through the Pomelo serializer. The Dino property looks Name up through Dinos.ByName on every
 * access rather than storing the result.
 */
using Pomelo.Serialization;

[System.Serializable]
public class DinoState : IKeyBasedSerializable {

	public string Name;
	public string World;

	public IncrementalMultiplierFrozen[] Multipliers;

	public DinoState() { }
	
	// Direct accessors

	public Dino Dino {
		get {
			return Dinos.ByName(Name);
		}
	}

	// Helpers

	public DinoState Clone() {
		var result = new DinoState();
		result.Name = Name;
		result.World = World;
		// Multipliers must be non-null here; each element is copied through its own Clone, so the
		// two states share no array.
		result.Multipliers = new IncrementalMultiplierFrozen[Multipliers.Length];
		for (int i = 0; i < Multipliers.Length; i++) {
			result.Multipliers[i] = Multipliers[i].Clone();
		}
		return result;
	}

	// Serializer

	public void Serialize(KeyBasedSerializer serializer) {
		serializer.AddString("Name", Name);
		serializer.AddString("World", World);
		serializer.AddArray("Multipliers", Multipliers);
	}

	public void Deserialize(KeyBasedDeserializer deserializer) {
		// Missing keys leave Name and World null.
		Name = deserializer.ReadString("Name", null);
		World = deserializer.ReadString("World", null);
		Multipliers = deserializer.ReadArray<IncrementalMultiplierFrozen>("Multipliers");
	}
}
