/*
 * Pairs a currency with a BigNum amount so that arithmetic keeps the currency attached, and saves
 * and loads both by key.
 */
using Pomelo.Serialization;
using System;

[Serializable]
public struct IncrementalAmount : IKeyBasedSerializable {

	public IncrementalCurrency Currency;
	public BigNum Amount;

	public IncrementalAmount(IncrementalCurrency currency, BigNum amount) {
		Currency = currency;
		Amount = amount;
	}

	// Operators

	public static IncrementalAmount operator -(IncrementalAmount n1) {
		return new IncrementalAmount(n1.Currency, -n1.Amount);
	}

	public static IncrementalAmount operator +(IncrementalAmount n1, IncrementalAmount n2) {
		// Adding amounts of different currencies throws rather than mixing values; negation and
		// scaling keep the left operand's currency unchanged.
		if (n1.Currency != n2.Currency) {
			throw new ArgumentException("Invalid attempt to add two amounts of different currencies");
		}
		return new IncrementalAmount(n1.Currency, n1.Amount + n2.Amount);
	}

	public static IncrementalAmount operator *(IncrementalAmount n1, double n2) {
		// The double factor is cast to BigNum before multiplying, so scaling by 1.5 turns 10 Gold
		// into 15 Gold.
		return new IncrementalAmount(n1.Currency, n1.Amount * (BigNum)n2);
	}

	public static IncrementalAmount operator *(IncrementalAmount n1, BigNum n2) {
		return new IncrementalAmount(n1.Currency, n1.Amount * n2);
	}

	// Helpers

	public override string ToString() {
		return Currency + " " + Amount;
	}

	// Serializer

	public void Serialize(KeyBasedSerializer serializer) {
		// Currency is written as a byte and Amount as its Value through AddDouble.
		serializer.AddByte("Currency", (byte)Currency);
		serializer.AddDouble("Amount", Amount.Value);
	}

	public void Deserialize(KeyBasedDeserializer deserializer) {
		// On load, a missing key gives the default currency and an Amount built from zero.
		Currency = (IncrementalCurrency)deserializer.ReadByte("Currency", (byte)default(IncrementalCurrency));
		Amount = new BigNum(deserializer.ReadDouble("Amount", default(double)));
	}
}
