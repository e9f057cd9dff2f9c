/*
 * Defines multipliers whose value depends on game state, and a frozen form that holds a fixed
 * value. CopyAndFreeze evaluates Value against an IncrementalState once and stores the result with
 * the same target. Add merges two frozen multipliers of one target type. The frozen struct builds
 * its localized description on first read and keeps it. It compares by value, type and name, and
 * saves its value through the key-based serializer.
 */
using Pomelo.Serialization;
using System;

[Serializable]
public class IncrementalMultiplier {

	public IncrementalMultiplierTarget TargetType;
	public string TargetName;
	public double Base;
	public IncrementalMultiplierPower Power;

	public IncrementalMultiplier() {
	}

	public BigNum Value(IncrementalState state) {
		BigNum result = Base;
		// Uses BigNum's ^ operator with an exponent taken from state.DinosTotal, then floors the
		// result; any other Power returns Base as is. With DinosTotal 1, DinoCount uses 0 and
		// DinoCountMinOne uses 1; with 5, both use 4.
		switch (Power) {
			case IncrementalMultiplierPower.DinoCount:
				result = (result ^ (BigNum)Math.Max(0, state.DinosTotal - 1)).Floor();
				break;
			case IncrementalMultiplierPower.DinoCountMinOne:
				result = (result ^ (BigNum)Math.Max(1, state.DinosTotal - 1)).Floor();
				break;
		}
		return result;
	}

	public IncrementalMultiplierFrozen CopyAndFreeze(IncrementalState state) {
		return new IncrementalMultiplierFrozen() {
			TargetType = TargetType,
			TargetName = TargetName,
			Value = Value(state),
		};
	}
}

[Serializable]
public struct IncrementalMultiplierFrozen : IKeyBasedSerializable {

	public IncrementalMultiplierTarget TargetType;
	public string TargetName;
	public BigNum Value;

	private string displayDescription;

	public string DisplayDescription {
		get {
			// The text is cached in displayDescription, so later reads skip the lookup. A
			// Workplace with an unknown building, or a target type with no case, leaves it null,
			// and the build is tried again on the next read.
			if (string.IsNullOrEmpty(displayDescription)) {
				switch (TargetType) {
					case IncrementalMultiplierTarget.Workplace:
						BuildingType building = BuildingTypes.ByName(TargetName);
						if (building != null) {
							displayDescription = I2.Loc.ScriptLocalization.MultiplierWorkplace.Replace("{Value}", Value.ToString()).Replace("{Workplace}", building.DisplayName);
						}
						break;
					case IncrementalMultiplierTarget.AutoTapsPerSecond:
						displayDescription = I2.Loc.ScriptLocalization.MultiplierAutoTapsPerSecond.Replace("{Value}", GuiHelper.FormatGeneration(new IncrementalAmount(IncrementalCurrency.Taps, Value), 1f));
						break;
					case IncrementalMultiplierTarget.Taps:
						displayDescription = I2.Loc.ScriptLocalization.MultiplierTaps.Replace("{Value}", Value.ToString());
						break;
					case IncrementalMultiplierTarget.AutoTapsPerSecondMultiplier:
						displayDescription = I2.Loc.ScriptLocalization.MultiplierDinoTap.Replace("{Value}", Value.ToString());
						break;
				}
			}
			return displayDescription;
		}
	}

	public IncrementalMultiplierFrozen Clone() {
		// displayDescription is not copied, so a clone rebuilds its own text.
		return new IncrementalMultiplierFrozen() {
			TargetType = TargetType,
			TargetName = TargetName,
			Value = Value,
		};
	}

	public static IncrementalMultiplierFrozen Add(IncrementalMultiplierFrozen a, IncrementalMultiplierFrozen b) {
		// Different target types are logged and a is returned unchanged; TargetName always comes
		// from a and b's name is not compared.
		if (a.TargetType != b.TargetType) {
			UnityEngine.Debug.LogError("Trying to add multipliers of different types");
			return a;
		}
		var result = new IncrementalMultiplierFrozen() {
			TargetType = a.TargetType,
			TargetName = a.TargetName,
			Value = a.Value,
		};
		// AutoTapsPerSecond values add, so 2 and 3 give 5; the other listed targets multiply, so 2
		// and 3 give 6.
		switch (result.TargetType) {
			case IncrementalMultiplierTarget.Workplace:
				result.Value = result.Value * b.Value;
				break;
			case IncrementalMultiplierTarget.AutoTapsPerSecond:
				result.Value = result.Value + b.Value;
				break;
			case IncrementalMultiplierTarget.Taps:
				result.Value = result.Value * b.Value;
				break;
			case IncrementalMultiplierTarget.AutoTapsPerSecondMultiplier:
				result.Value = result.Value * b.Value;
				break;
		}
		return result;
	}

	public void Serialize(KeyBasedSerializer serializer) {
		serializer.AddByte("TargetType", (byte)TargetType);
		serializer.AddString("TargetName", TargetName);
		serializer.AddDouble("Value", Value.Value);
	}

	public void Deserialize(KeyBasedDeserializer deserializer) {
		TargetType = (IncrementalMultiplierTarget)deserializer.ReadByte("TargetType", (byte)(default(IncrementalMultiplierTarget)));
		TargetName = deserializer.ReadString("TargetName", null);
		Value = new BigNum(deserializer.ReadDouble("Value", default(double)));
	}

	public static bool operator ==(IncrementalMultiplierFrozen n1, IncrementalMultiplierFrozen n2) {
		// Equality ignores the cached description.
		return n1.Value == n2.Value && n1.TargetType == n2.TargetType && n1.TargetName == n2.TargetName;
	}

	public static bool operator !=(IncrementalMultiplierFrozen n1, IncrementalMultiplierFrozen n2) {
		return !(n1 == n2);
	}

	public override bool Equals(object other) {
		return other is IncrementalMultiplierFrozen && this == (IncrementalMultiplierFrozen)other;
	}

	public override int GetHashCode() {
		// Hashing on TargetType alone stays consistent with ==, since equal multipliers always
		// share a TargetType.
		return TargetType.GetHashCode();
	}
}
