/// <summary>
/// The 12 currencies are values 0..11 (IncrementalState keeps one slot for each); later ones are
/// produced by later workplaces. Dollars is the only currency once the Money tech is unlocked.
/// Count bounds loops over the currencies; Invalid marks a price with no currency (free).
/// </summary>
public enum IncrementalCurrency {
	Taps = 0,
	Food = 1,
	Wood = 2,
	Stone = 3,
	Bricks = 4,
	Tools = 5,
	Gold = 6,
	Dollars = 7,
	Steel = 8,
	Oil = 9,
	Energy = 10,
	Crystals = 11,
	Count = 12,
	Invalid = 13,
}
