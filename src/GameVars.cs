using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Balance constants and conversions. Costs and generation in the data are written in base units
/// (one tap is one base unit); ExchangeRates gives each currency's worth in base units.
/// </summary>
public static class GameVars {

	/// <summary>
	/// Price of the n-th dino while n is below Count; later dinos cost the last entry times
	/// DinoCostMultiplier(n) once per extra dino.
	/// </summary>
	public static readonly List<IncrementalAmount> DinoCosts = new List<IncrementalAmount> {
		new IncrementalAmount(IncrementalCurrency.Taps, 10),
		new IncrementalAmount(IncrementalCurrency.Taps, 50),
		new IncrementalAmount(IncrementalCurrency.Taps, 250),
		new IncrementalAmount(IncrementalCurrency.Taps, 1000),
		new IncrementalAmount(IncrementalCurrency.Taps, 5000),
		new IncrementalAmount(IncrementalCurrency.Taps, 25000),
	};

	public static double DinoCostMultiplier(int dinoCount) {
		return 5;
	}

	/// <summary>
	/// Worth of one unit of each currency, indexed by (int)IncrementalCurrency. Dollars stay at 1
	/// so taps converted to dollars after the Money tech keep their count.
	/// </summary>
	public static readonly double[] ExchangeRates = {
		1,    // Taps
		1,    // Food
		2,    // Wood
		4,    // Stone
		8,    // Bricks
		16,   // Tools
		32,   // Gold
		1,    // Dollars
		64,   // Steel
		128,  // Oil
		256,  // Energy
		512,  // Crystals
	};

	public static double BaseAmountToCurrency(double baseAmount, IncrementalCurrency currency) {
		return baseAmount / ExchangeRates[(int)currency];
	}

	public static double ToBaseAmount(IncrementalAmount amount) {
		return amount.Amount.Value * ExchangeRates[(int)amount.Currency];
	}

	/// <summary>
	/// Added to a building's position to aim the camera at its middle rather than its base.
	/// </summary>
	public static readonly Vector3 BuildingCenterOffset = new Vector3(0f, 2f, 0f);

	/// <summary>
	/// GameData holds the interval in hours.
	/// </summary>
	public static TimeSpan MaxTimeBetweenAdTimewarp {
		get {
			return TimeSpan.FromHours(GameData.Inst.maxTimeBetweenAdTimewarp);
		}
	}

	public static readonly TimeSpan AdBoostTimeSpan = TimeSpan.FromHours(5);
	public const int MaxAdBoostPerDay = 4;
	public const int DefaultAdBoostMultiplier = 2;

	public static readonly TimeSpan MinUfoRewardTime = TimeSpan.FromMinutes(1);
	public static readonly TimeSpan MaxUfoRewardTime = TimeSpan.FromMinutes(10);
}
