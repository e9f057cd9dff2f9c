/*
 * Holds the progress of one incremental-game run: a balance per currency, owned dinos, buildings,
 * tech and generic unlock states, and prestige points. Update splits elapsed time into an
 * ad-boosted chunk and a plain chunk. Each chunk first rebuilds the multipliers from dinos and
 * unlocked techs, then Step pays out building generation and auto taps. Purchases go through
 * CanBuy and GetPrice, then Buy, which deducts the price and calls Unlock to record the upgrade
 * and raise OnUnlock and OnChange. Once the Money tech is unlocked, prices and incoming amounts
 * are converted to Dollars through the GameVars exchange rates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IncrementalState : Pomelo.Serialization.IKeyBasedSerializable {
	/// <summary>
	/// The constructor fills this with one entry per currency index below
	/// IncrementalCurrency.Count. IncrementAmount and SetAmount only update existing entries, so a
	/// currency without an entry never receives anything.
	/// </summary>
	public List<IncrementalAmount> Amounts = new List<IncrementalAmount>();
	public List<DinoState> DinoStates = new List<DinoState>();
	public List<Building> Buildings = new List<Building>();
	public List<TechState> TechStates = new List<TechState>();
	public List<GenericState> GenericStates = new List<GenericState>();
	/// <summary>
	/// Raised after clicks, exchanges, unlocks, prestige, and any Update whose Step paid something
	/// out.
	/// </summary>
	public Action OnChange;
	public Action<IncrementalUpgrade> OnUnlock;
	public BigNum AutoTapsPerSecond { get; private set; }
	public BigNum TapsMultiplier { get; private set; }
	public BigNum PrestigePoints = 0;
	/// <summary>
	/// Seconds accumulated toward the next auto-tap payout. Step resets it to 0 whenever it pays
	/// taps.
	/// </summary>
	public double autoTapSeconds = 0;
	/// <summary>
	/// Set by Update for each time chunk and read by CurrentMultiplier, so the ad boost only
	/// applies while that chunk's multipliers are built.
	/// </summary>
	private bool applyAdMultiplier;
	public IncrementalState() {
		for (int i = 0; i < (int)IncrementalCurrency.Count; ++i) {
			Amounts.Add(new IncrementalAmount((IncrementalCurrency) i, 0));
		}
	}
	public const string MOON_STATE_NAME = "MoonRocket";
	private GenericState m_MoonState;
	/// <summary>
	/// The first read calls GetGenericState, which adds the entry to GenericStates if it is absent,
	/// so even reading MarsAvailable creates the Mars entry.
	/// </summary>
	private GenericState MoonState {
		get {
			if (m_MoonState == null) {
				m_MoonState = GetGenericState(MOON_STATE_NAME);
			}
			return m_MoonState;
		}
	}
	public const string MARS_STATE_NAME = "MarsPortal";
	private GenericState m_MarsState;
	private GenericState MarsState {
		get {
			if (m_MarsState == null) {
				m_MarsState = GetGenericState(MARS_STATE_NAME);
			}
			return m_MarsState;
		}
	}

	/// <summary>
	/// Linear search by name. An unknown name gets a new state with default values appended, so
	/// every lookup leaves an entry behind.
	/// </summary>
	public GenericState GetGenericState(string stateName) {
		foreach (GenericState state in GenericStates) {
			if (state.Name == stateName) {
				return state;
			}
		}
		
		GenericState newState = new GenericState {
			Name = stateName,
		};
		GenericStates.Add(newState);
		return newState;
	}
	
	/// <summary>
	/// Event handlers, the cached moon and mars states, and applyAdMultiplier are not carried over;
	/// the lists of buildings, dinos, techs and generic states are copied through each element's
	/// Clone.
	/// </summary>
	public IncrementalState Clone() {
		IncrementalState clone = new IncrementalState();

		clone.PrestigePoints = PrestigePoints;
		clone.AutoTapsPerSecond = AutoTapsPerSecond;
		clone.TapsMultiplier = TapsMultiplier;
		clone.autoTapSeconds = autoTapSeconds;
		
		// The clone's constructor already added a zeroed entry per currency, so clearing here
		// avoids ending up with two entries per currency.
		clone.Amounts.Clear();
		foreach (IncrementalAmount amount in Amounts) {
			clone.Amounts.Add(amount);
		}
		
		foreach (Building building in Buildings) {
			clone.Buildings.Add(building.Clone());
		}
		
		foreach (DinoState dinoState in DinoStates) {
			clone.DinoStates.Add(dinoState.Clone());
		}		
		
		foreach (TechState techState in TechStates) {
			clone.TechStates.Add(techState.Clone());
		}
		
		foreach (GenericState genericState in GenericStates) {
			clone.GenericStates.Add(genericState.Clone());
		}
		
		return clone;
	}
	
	/// <summary>
	/// BigNum fields are stored as plain doubles through their Value, and the lists are written by
	/// key.
	/// </summary>
	public void Serialize(Pomelo.Serialization.KeyBasedSerializer serializer) {
		serializer.AddDouble("PrestigePoints", PrestigePoints.Value);
		serializer.AddDouble("AutoTapsPerSecond", AutoTapsPerSecond.Value);
		serializer.AddDouble("TapsMultiplier", TapsMultiplier.Value);
		serializer.AddDouble("autoTapSeconds", autoTapSeconds);

		serializer.AddList("Amounts", Amounts);
		serializer.AddList("Buildings", Buildings);
		serializer.AddList("DinoStates", DinoStates);
		serializer.AddList("TechStates", TechStates);
		if (GenericStates == null) {
			GenericStates = new List<GenericState>();
		}
		serializer.AddList("GenericStates", GenericStates);
	}

	/// <summary>
	/// Missing scalar keys read as 0. TapsMultiplier can therefore be 0 until the next Update calls
	/// UpdateMultipliers, and a Click in that window adds nothing.
	/// </summary>
	public void Deserialize(Pomelo.Serialization.KeyBasedDeserializer deserializer) {
		PrestigePoints = new BigNum(deserializer.ReadDouble("PrestigePoints", 0));
		AutoTapsPerSecond = new BigNum(deserializer.ReadDouble("AutoTapsPerSecond", 0));
		TapsMultiplier = new BigNum(deserializer.ReadDouble("TapsMultiplier", 0));
		autoTapSeconds = deserializer.ReadDouble("autoTapSeconds", 0);
		
		Amounts = deserializer.ReadList<IncrementalAmount>("Amounts");
		Buildings = deserializer.ReadList<Building>("Buildings");
		DinoStates = deserializer.ReadList<DinoState>("DinoStates");
		TechStates = deserializer.ReadList<TechState>("TechStates");
		GenericStates = deserializer.ReadList<GenericState>("GenericStates");
	}
	
	/// <summary>
	/// Adds count times TapsMultiplier, rounded; for example, a multiplier of 3 and count 2 give 6
	/// taps. Under single currency, IncrementAmount credits the converted value to Dollars instead.
	/// </summary>
	public void Click(int count = 1) {
		IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, (TapsMultiplier * count).Round()));
		OnChange?.Invoke();
	}
	
	public bool UseSingleCurrency {
		get {
			return IsTechUnlocked("Money");
		}
	}
	
	/// <summary>
	/// Bartering stops counting as available once Money makes everything a single currency.
	/// </summary>
	public bool UseBartering {
		get {
			return IsTechUnlocked("Bartering") && !UseSingleCurrency;
		}
	}
	
	public bool MoonAvailable {
		get {
			return IsTechUnlocked("Rockets");
		}
	}

	public bool MarsAvailable {
		get {
			return MarsState != null && MarsState.Unlocked;
        }
	}

	/// <summary>
	/// Starts as an Invalid-currency price of 0, which an upgrade type not matched below keeps. A
	/// building is priced at its current improvement level, or level 0 if it is not owned yet.
	/// Dinos are priced by how many are already owned.
	/// </summary>
	public IncrementalAmount GetPrice(IncrementalUpgrade upgrade) {
		IncrementalAmount price = new IncrementalAmount(IncrementalCurrency.Invalid, 0);
		if (upgrade.Type == IncrementalUpgradeType.Tech) {
			price = Techs.ByName(upgrade.Name).Cost;
		}
		else if (upgrade.Type == IncrementalUpgradeType.Building) {
			BuildingType type = BuildingTypes.ByName(upgrade.Name);
			Building building = GetBuildingOfType(type);
			int level = building != null ? building.ImprovementLevel : 0;
			price = type.ImproveCostAtLevel(level);
		}
		else if (upgrade.Type == IncrementalUpgradeType.Dino) {
			int n = DinosTotal;
			if ( n < GameVars.DinoCosts.Count ) {
				price = GameVars.DinoCosts[n];
			} else {
				price = GameVars.DinoCosts[GameVars.DinoCosts.Count - 1];
				// Beyond the cost table, the last cost is scaled up. For example, with 5 table
				// entries and 6 dinos owned, the price is the last entry times
				// DinoCostMultiplier(6) to the power 2.
				price.Amount *= (BigNum) GameVars.DinoCostMultiplier(n) ^ (n - GameVars.DinoCosts.Count + 1);
			}
		} else if (upgrade.Type == IncrementalUpgradeType.Generic) {
			price = GenericResources.ByName(upgrade.Name).Cost;
		}
		// After Money, every real price is shown and charged in Dollars; an Invalid price is left
		// as it is.
		if (UseSingleCurrency && price.Currency != IncrementalCurrency.Invalid) {
			price = AmountToCurrency(price, IncrementalCurrency.Dollars);
		}
		return price;
	}
	
	/// <summary>
	/// Scales by source rate over target rate, then rounds the result to a whole amount.
	/// </summary>
	public IncrementalAmount AmountToCurrency(IncrementalAmount amount, IncrementalCurrency currency) {
		double rate = ExchangeRate(amount.Currency, currency);
		return new IncrementalAmount(currency, (amount.Amount * rate).Round());
	}
	
	/// <summary>
	/// An age counts as unlocked once every tech of the age before it in Ages.List is unlocked, and
	/// the first age always is. A name not found in the list is judged against the last age.
	/// </summary>
	public bool AgeUnlocked(Age age) {
		Age previousAge = null;
		for (int i = 0; i < Ages.List.Length; ++i) {
			if (Ages.List[i].Name == age.Name) {
				break;
			}
			previousAge = Ages.List[i];
		}
		if (previousAge == null) {
			return true;
		}
		for (int i = 0; i < Techs.List.Length; ++i) {
			Tech tech = Techs.List[i];
			if (tech.Age == previousAge.Name && !IsTechUnlocked(tech.Name)) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// The same tech check as AgeUnlocked, but the caller passes the earlier age directly; null
	/// counts as unlocked.
	/// </summary>
	public bool NextAgeUnlocked(Age previousAge) {
		if (previousAge == null) {
			return true;
		}
		for (int i = 0; i < Techs.List.Length; ++i) {
			Tech tech = Techs.List[i];
			if (tech.Age == previousAge.Name && !IsTechUnlocked(tech.Name)) {
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Walks the ages in order and stops at the first locked one, so the result defaults to the
	/// first age.
	/// </summary>
	public Age LastUnlockedAge() {
		Age lastUnlocked = Ages.List[0];
		for (int i = 0; i < Ages.List.Length; ++i) {
			Age age = Ages.List[i];
			if (!AgeUnlocked(age)) {
				break;
			}
			lastUnlocked = age;
		}
		return lastUnlocked;
	}
	
	/// <summary>
	/// Returns the first locked age, or null once every age is unlocked.
	/// </summary>
	public Age NextAge() {
		for (int i = 0; i < Ages.List.Length; ++i) {
			Age age = Ages.List[i];
			if (!AgeUnlocked(age)) {
				return age;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Like GetGenericState, an unknown name gets a new entry, so even CanBuy's check on a tech
	/// adds that tech's state.
	/// </summary>
	public TechState GetTechState(string name) {
		for (int i = 0; i < TechStates.Count; ++i) {
			if (TechStates[i].Name == name) {
				return TechStates[i];
			}
		}
		
		TechState newState = new TechState {
			Name = name,
		};
		TechStates.Add(newState);
		return newState;
	}

	/// <summary>
	/// Unlike GetTechState, this has no side effect and reports false for unknown names.
	/// </summary>
	public bool IsTechUnlocked(string name) {
		for (int i = 0; i < TechStates.Count; ++i) {
			if (TechStates[i].Name == name) {
				return TechStates[i].Unlocked;
			}
		}
		return false;
	}

	public bool IsGenericUnlocked(string name) {
		for (int i = 0; i < GenericStates.Count; ++i) {
			if (GenericStates[i].Name == name) {
				return GenericStates[i].Unlocked;
			}
		}
		return false;
	}

	/// <summary>
	/// A tech must still be locked, and every tech of the age just before its own must be unlocked.
	/// A tech whose age is the first, or is not in Ages.List, skips the age check. After those
	/// checks, affordability decides.
	/// </summary>
	public bool CanBuy(IncrementalUpgrade upgrade) {
		if (upgrade.IsInvalid) {
			return false;
		}
		if (upgrade.Type == IncrementalUpgradeType.Tech) {
			TechState techState = GetTechState(upgrade.Name);
			if (techState.Unlocked) {
				return false;
			}
			Age previousAge = null;
			for (int i = 0; i < Ages.List.Length; ++i) {
				if (Ages.List[i].Name == techState.Tech.Age) {
					if (i > 0) {
						previousAge = Ages.List[i-1];
					}
					break;
				}
			}
			if (previousAge != null) {
				for (int i = 0; i < Techs.List.Length; ++i) {
					Tech tech = Techs.List[i];
					if (tech.Age == previousAge.Name && !IsTechUnlocked(tech.Name)) {
						return false;
					}
				}
			}
		}
		return CanAfford(GetPrice(upgrade));
	}
	
	/// <summary>
	/// Holding exactly the price counts as affordable; only a price strictly above the balance
	/// fails.
	/// </summary>
	public bool CanAfford(IncrementalAmount amount) {
		if (amount.Amount > GetAmount(amount.Currency).Amount) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// A currency without an entry reads as 0 rather than failing.
	/// </summary>
	public IncrementalAmount GetAmount(IncrementalCurrency currency) {
		for (int i = 0; i < Amounts.Count; ++i) {
			if (Amounts[i].Currency == currency) {
				return Amounts[i];
			}
		}
		return new IncrementalAmount(currency, 0);
	}

	/// <summary>
	/// Negative amounts subtract, which is how Buy and Exchange deduct money. Under single
	/// currency, non-Dollar input is converted first.
	/// </summary>
	public void IncrementAmount(IncrementalAmount amount) {
		if (UseSingleCurrency && amount.Currency != IncrementalCurrency.Dollars) {
			amount = AmountToCurrency(amount, IncrementalCurrency.Dollars);
		}
		for (int i = 0; i < Amounts.Count; ++i) {
			if (Amounts[i].Currency == amount.Currency) {
				IncrementalAmount stored = Amounts[i];
				stored.Amount += amount.Amount;
				// Writing the changed value back keeps the list in step with the local that was
				// modified.
				Amounts[i] = stored;
				return;
			}
		}
	}
	
	/// <summary>
	/// Replaces the balance as given, with no single-currency conversion.
	/// </summary>
	public void SetAmount(IncrementalAmount amount) {
		for (int i = 0; i < Amounts.Count; ++i) {
			if (Amounts[i].Currency == amount.Currency) {
				Amounts[i] = amount;
				return;
			}
		}
	}
	
	/// <summary>
	/// Refuses and logs when the balance is short. Otherwise it debits the source and credits the
	/// converted amount; for example, rates 1 and 10 turn 50 source units into 5 target units.
	/// </summary>
	public void Exchange(IncrementalAmount sourceAmount, IncrementalCurrency currencyTarget) {
		BigNum moveAmount = sourceAmount.Amount;
		IncrementalAmount actualAmount = GetAmount(sourceAmount.Currency);
		if (moveAmount > actualAmount.Amount) {
			Debug.LogError("Trying to exchange currency with insufficient funds");
			return;
		}
		double rate = ExchangeRate(sourceAmount.Currency, currencyTarget);
		IncrementAmount(-sourceAmount);
		IncrementAmount(new IncrementalAmount(currencyTarget, (sourceAmount.Amount * rate).Round()));
		OnChange?.Invoke();
	}
	
	/// <summary>
	/// The price is recomputed after CanBuy, deducted only when it has a real currency, and
	/// recorded with its Dollar value.
	/// </summary>
	public void Buy(IncrementalUpgrade upgrade) {
		if (!CanBuy(upgrade)) {
			Debug.LogError("Trying to buy upgrade that can't be bought " + upgrade);
			return;
		}
		IncrementalAmount price = GetPrice(upgrade);
		if (price.Currency != IncrementalCurrency.Invalid) {
			IncrementAmount(-price); // purchase
		}
		Unlock(upgrade);
		EventRecorder.AddUnlockEvent(upgrade, AmountToCurrency(price, IncrementalCurrency.Dollars).Amount);
	}
	
	/// <summary>
	/// Records the upgrade according to its type, then raises OnUnlock followed by OnChange.
	/// </summary>
	public void Unlock(IncrementalUpgrade upgrade) {
		if (upgrade.Type == IncrementalUpgradeType.Dino) {
			MissionsManager.Inst.MissionEvent(MissionData.MissionType.DinoSpawn);
			Dino dino = Dinos.ByName(upgrade.Name);
			// The dino's multipliers are frozen against this state at the moment it is bought.
			DinoStates.Add(new DinoState {
				Name = upgrade.Name,
				Multipliers = CopyAndFreeze(dino.Multipliers),
			});
		} else if (upgrade.Type == IncrementalUpgradeType.Building) {
			BuildingType type = BuildingTypes.ByName(upgrade.Name);
			Building building = GetBuildingOfType(type);
			if (building != null) {
				building.ImprovementLevel++; // already own it, just increment
			} else {
				building = new Building {
					BuildingTypeName = upgrade.Name, // adding new building
				};
				Buildings.Add(building);
			}
			MissionsManager.Inst.RegisterBuildingLevel(upgrade.Name);
			DinoAnalytics.RegisterBuildingLevelEvent(building);
		} else if (upgrade.Type == IncrementalUpgradeType.Tech) {
			// The balances are converted before Money is marked unlocked. While Money is still
			// locked, IncrementAmount leaves the source debit in its own currency; afterwards it
			// would turn that debit into Dollars, leaving the source balance untouched.
			if (upgrade.Name == "Money") {
				for (int i = 0; i < (int)IncrementalCurrency.Count; ++i) {
					Exchange(GetAmount((IncrementalCurrency) i), IncrementalCurrency.Dollars);
				}
			}
			TechState techState = GetTechState(upgrade.Name);
			techState.Unlocked = true;
			// The tech's multiplier is frozen against the current state, just as dino multipliers
			// are.
			techState.Multiplier = techState.Tech.Multiplier.CopyAndFreeze(this);
		} else if (upgrade.Type == IncrementalUpgradeType.Generic) {
			GenericState genericState = GetGenericState(upgrade.Name);
			genericState.Unlocked = true;
		}
		OnUnlock?.Invoke(upgrade);
		OnChange?.Invoke();
	}
	
	/// <summary>
	/// Freezes each multiplier against this state, keeping the input order.
	/// </summary>
	private IncrementalMultiplierFrozen[] CopyAndFreeze(IncrementalMultiplier[] multipliers) {
		IncrementalMultiplierFrozen[] frozenMultipliers = new IncrementalMultiplierFrozen[multipliers.Length];
		for (int i = 0; i < multipliers.Length; ++i) {
			frozenMultipliers[i] = multipliers[i].CopyAndFreeze(this);
		}
		return frozenMultipliers;
	}
	
	/// <summary>
	/// Returns the first owned building whose type matches, or null if none does.
	/// </summary>
	public Building GetBuildingOfType(BuildingType type) {
		for (int i = 0; i < Buildings.Count; ++i) {
			if (type == Buildings[i].BuildingType) {
				return Buildings[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Because MultiplierForPrestigePoints never goes below 1, this needs at least 2 generated
	/// points.
	/// </summary>
	public bool CanPrestige() {
		return MultiplierForPrestigePoints(PrestigePointsGenerated) >= 2;
	}
	
	/// <summary>
	/// Takes income per second divided by CurrentMultiplier, then its base-1.2 log, divided by 30.
	/// For example, a ratio of 1.2^60 gives 60 / 30 = 2 points, the minimum for CanPrestige. Zero
	/// income makes Math.Log return negative infinity, which CanPrestige rejects.
	/// </summary>
	public BigNum PrestigePointsGenerated {
		get {
			BigNum perSecond = CurrencyPerSecond;
			return (BigNum) System.Math.Log(perSecond.Value / CurrentMultiplier.Value, 1.2) / 30;
		}
	}
	
	public BigNum MultiplierForPrestigePoints(BigNum points) {
		return BigNum.Max(1, points);
	}
	
	public BigNum PrestigeMultiplier {
		get {
			return MultiplierForPrestigePoints(PrestigePoints);
		}
	}

	/// <summary>
	/// Prestige multiplier times the saved multiplier (counted as at least 1), times the ad boost
	/// only while applyAdMultiplier is set.
	/// </summary>
	public BigNum CurrentMultiplier {
		get {
			return PrestigeMultiplier * Mathf.Max(1, SaveManager.Current.Multiplier) * (applyAdMultiplier ? SaveManager.Current.AdBoostMultiplier : 1);
		}
	}
	
	public void Prestige() {
		if (!CanPrestige()) {
			Debug.LogError("Tried to prestige when not possible");
			return;
		}
		// Taken before the reset, which leaves no income to compute it from.
		BigNum generated = PrestigePointsGenerated;
		DinoAnalytics.RegisterResetEvent((float) generated.Value);
		// Points add to any earned in earlier prestiges rather than replacing them.
		PrestigePoints += generated;
		DinoStates.Clear();
		Buildings.Clear();
		TechStates.Clear();
		GenericStates.Clear();

		// Immediately recompute moon and mars state
		m_MarsState = null;
		m_MoonState = null;

		// Balances are zeroed in place, so each currency keeps its entry. AutoTapsPerSecond and
		// TapsMultiplier keep their old values until the next Update.
		for (int i = 0; i < Amounts.Count; ++i) {
			Amounts[i] = new IncrementalAmount(Amounts[i].Currency, 0);
		}
		
		OnChange?.Invoke();

		EventRecorder.AddPrestigeEvent(MultiplierForPrestigePoints(generated));
	}

	/// <summary>
	/// The boosted chunk is min(seconds, adBoostSeconds) and the plain chunk is seconds minus the
	/// boost. For example, 100 s with 30 s of boost runs 30 boosted and 70 plain seconds. With 20 s
	/// elapsed and 30 s of boost, only 20 boosted seconds run, because the plain chunk comes out
	/// negative.
	/// </summary>
	public void Update(double seconds, double adBoostSeconds = 0) {
		if (seconds < 0) {
			seconds = 0; // don't update backwards in time
		}

		bool change = false;

		// Update in two chunks, one affected by add boosts, one not
		// Ad boosters only last for 24 hours, the game can be closed for 2 weeks, so we only care about the exact time in 24h or less (only update twice per offline second, no worries)

		double chunkSeconds = System.Math.Min(seconds, adBoostSeconds);
		if (chunkSeconds > 0) {
			applyAdMultiplier = true;
			// Multipliers are rebuilt before each chunk so the changed applyAdMultiplier takes
			// effect in that chunk.
			UpdateMultipliers();
			Step(chunkSeconds, ref change);
		}

		chunkSeconds = seconds - System.Math.Max(adBoostSeconds, 0);
		if (chunkSeconds > 0) {
			applyAdMultiplier = false;
			UpdateMultipliers();
			Step(chunkSeconds, ref change);
		}

		if (change) {
			OnChange?.Invoke();
		}
	}

	/// <summary>
	/// Auto taps are summed from additive bonuses and then scaled by the product of
	/// CurrentMultiplier and every auto-tap multiplier. For example, two +5 bonuses, a ×2
	/// multiplier and a current multiplier of 3 give 10 × 6 = 60.
	/// </summary>
	private void UpdateMultipliers() {
		AutoTapsPerSecond = 0;
		double autoTapsPerSecondMultiplier = CurrentMultiplier.Value;

		TapsMultiplier = CurrentMultiplier;
		
		for (int i = 0; i < Buildings.Count; ++i) {
			// Building multipliers are reset here so repeated calls do not compound them.
			Buildings[i].Multiplier = 1;
		}
		
		for (int i = 0; i < DinoStates.Count; ++i) {
			DinoState state = DinoStates[i];
			for (int j = 0; j < state.Multipliers.Length; ++j) {
				ApplyMultiplier(state.Multipliers[j], ref autoTapsPerSecondMultiplier);
			}
		}
		
		for (int i = 0; i < TechStates.Count; ++i) {
			TechState state = TechStates[i];
			if (state.Unlocked) {
				ApplyMultiplier(state.Multiplier, ref autoTapsPerSecondMultiplier);
			}
		}
		
		AutoTapsPerSecond *= autoTapsPerSecondMultiplier;
		AutoTapsPerSecond = AutoTapsPerSecond.Round();
		TapsMultiplier = TapsMultiplier.Round();
	}
	
	/// <summary>
	/// Workplace multipliers apply to every building whose type name matches; targets not listed
	/// here change nothing.
	/// </summary>
	private void ApplyMultiplier(IncrementalMultiplierFrozen multiplier, ref double autoTapsPerSecondMultiplier) {
		switch (multiplier.TargetType) {
			case IncrementalMultiplierTarget.Workplace:
				for (int j = 0; j < Buildings.Count; ++j) {
					Building building = Buildings[j];
					if (building.BuildingTypeName == multiplier.TargetName) {
						building.Multiplier *= multiplier.Value;
					}
				}
				break;
				
			case IncrementalMultiplierTarget.AutoTapsPerSecond:
				AutoTapsPerSecond += multiplier.Value;
				break;
				
			case IncrementalMultiplierTarget.Taps:
				TapsMultiplier *= multiplier.Value;
				break;

			case IncrementalMultiplierTarget.AutoTapsPerSecondMultiplier:
				autoTapsPerSecondMultiplier *= multiplier.Value.Value;
				break;
		}
	}
	
	private void Step(double seconds, ref bool change) {
		for (int j = 0; j < Buildings.Count; ++j) {
			Building building = Buildings[j];
			building.SecondsSinceLastGeneration = building.GenerationPerPeriod(this).Amount > 0 ? building.SecondsSinceLastGeneration + seconds : 0; // 0 generation... shouldn't ever accumulate seconds, guaranteeing update doesn't run until the earned amount is positive
			if (building.SecondsSinceLastGeneration > building.GenerationPeriod) {
				// Pays whole periods only, and only once the accumulated time strictly exceeds one
				// period. For example, a 2 s period with 5 s accumulated pays 2 periods and keeps
				// 1 s.
				double periods = System.Math.Floor(building.SecondsSinceLastGeneration / building.GenerationPeriod);
				IncrementalAmount generation = building.GenerationPerPeriod(this);
				IncrementAmount(new IncrementalAmount(generation.Currency, generation.Amount * periods));
				// For periods of 0.1 s or less, the leftover fraction is dropped instead of
				// carried forward.
				if (building.GenerationPeriod > 0.1f) {
					building.SecondsSinceLastGeneration -= periods * building.GenerationPeriod;
				} else {
					building.SecondsSinceLastGeneration = 0;
				}
				change = true;
			}
		}
		// Time builds up until more than one tap is owed; the whole taps are then paid and the
		// fractional remainder is discarded. For example, at 0.4 taps/s, 3 s owe 1.2 taps: 1 is
		// paid and the 0.2 is lost.
		if (AutoTapsPerSecond > 0) {
			autoTapSeconds += seconds;
			BigNum taps = AutoTapsPerSecond * autoTapSeconds;
			if (taps > 1) {
				IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, taps.Floor()));
				autoTapSeconds = 0;
				change = true;
			}
		}
	}
	
	/// <summary>
	/// Returns the first dino state with that name, or null if there is none.
	/// </summary>
	public DinoState FindDinoState(string name) {
		for (int i = 0; i < DinoStates.Count; i++)
			if (DinoStates[i].Name == name)
				return DinoStates[i];
		return null;
	}

	/// <summary>
	/// Counts the owned dinos whose World equals the given world.
	/// </summary>
	public int DinosTotalForWorld(string world) {
		int total = 0;
		for (int i = 0; i < DinoStates.Count; ++i) {
			if (world == DinoStates[i].World) {
				++total;
			}
		}
		return total;
	}

	public int DinosTotal {
		get {
			return DinoStates.Count;
		}
	}
	
	/// <summary>
	/// The exchange-rate table is indexed by the currency's enum value.
	/// </summary>
	public BigNum AmountToBaseCurrency(IncrementalAmount amount) {
		return amount.Amount * GameVars.ExchangeRates[(int) amount.Currency];
	}
	
	/// <summary>
	/// For example, rates of 10 and 2 give 5 target units per source unit.
	/// </summary>
	public double ExchangeRate(IncrementalCurrency currencySource, IncrementalCurrency currencyTarget) {
		return GameVars.ExchangeRates[(int) currencySource] * 1.0 / GameVars.ExchangeRates[(int) currencyTarget];
	}
	
	/// <summary>
	/// The sum of all balances in base-currency terms.
	/// </summary>
	public BigNum CurrencyTotal {
		get {
			BigNum total = BigNum.Zero;
			for (int i = 0; i < Amounts.Count; ++i) {
				total += AmountToBaseCurrency(Amounts[i]);
			}
			return total;
		}
	}
	
	/// <summary>
	/// Values auto taps as the Taps currency, then adds each building's per-period generation
	/// divided by its period. PrestigePointsGenerated depends on this total.
	/// </summary>
	public BigNum CurrencyPerSecond {
		get {
			BigNum total = AmountToBaseCurrency(new IncrementalAmount(IncrementalCurrency.Taps, AutoTapsPerSecond));
			for (int i = 0; i < Buildings.Count; ++i) {
				Building building = Buildings[i];
				IncrementalAmount amount = building.GenerationPerPeriod(this);
				amount.Amount /= building.GenerationPeriod;
				total += AmountToBaseCurrency(amount);
			}
			return total;
		}
	}
	
	/// <summary>
	/// Forwards to EventRecorder, the same recorder that Buy and Prestige write to.
	/// </summary>
	public void AddLevelUpEvent(string buildingName) {
		EventRecorder.AddLevelUpEvent(buildingName);
	}
	
	public void SaveRecording(string filename){
		EventRecorder.Serialize(filename);
	}
}
