using System.Collections.Generic;
using System.IO;

/// <summary>
/// Records balancing events (purchases with their dollar price, prestiges, building level-ups)
/// in memory, one text line each, and writes them to a file on request.
/// </summary>
public static class EventRecorder {
	static List<string> events = new List<string>();

	public static void AddUnlockEvent(IncrementalUpgrade upgrade, BigNum dollars) {
		events.Add("Unlock " + upgrade.Type + " " + upgrade.Name + " " + dollars.Value);
	}

	public static void AddPrestigeEvent(BigNum multiplier) {
		events.Add("Prestige " + multiplier.Value);
	}

	public static void AddLevelUpEvent(string buildingName) {
		events.Add("LevelUp " + buildingName);
	}

	public static void Serialize(string filename) {
		File.WriteAllLines(filename, events);
	}
}
