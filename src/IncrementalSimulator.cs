/*
 * Runs a scripted playthrough of the incremental game and logs what it buys over time. Time
 * advances in fixed steps, grouped into play sessions and offline gaps. At each step
 * BuyBestUpgrade repeatedly picks the affordable upgrade with the best short-term payoff, using
 * PossibleUpgrades and the CanBuy/Buy wrappers. Each purchase, building level-up and
 * end-of-session snapshot becomes a State row, which is then logged and added to a CSV string.
 * Stages are split by prestige resets, either at set times or at set prestige multipliers. The
 * final state is written to the save game.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// Data structure (CSV): [time, totalCurrency, currencyPerSecond, autoTapsPerSecond, tapsMultiplier, upgradeName]

public class IncrementalSimulator
{
  public const string LAST_SIM = "DinoHelper[LastSim]";

  private const int DAY_WIDTH = 100;
  private const int MARGIN = 20;
  private const int DAY_MARKER_HALF_HEIGHT = 20;
  private const int MARKER_HALF_HEIGHT = 15;
  private static readonly Color BACKGROUND = Color.black;
  /// <summary>
  /// Indexed by (int)Upgrade.Type in both the debug log and the timeline, so it holds one colour
  /// per upgrade type value from 0 to 4.
  /// </summary>
  private static readonly Color[] COLORS = {Color.black, Color.yellow, Color.cyan, Color.magenta, Color.green};
  private static readonly Color COLOR_LINE = Color.white;

  public class Settings
  {
    /// <summary>
    /// Absolute end time of the run. A stage reaches it when it is not cut short by a time-based
    /// stage length, and the last stage always runs until it.
    /// </summary>
    public TimeSpan Duration = TimeSpan.FromDays(30);
    public TimeSpan Step = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Play time per session. A snapshot is taken only once the accumulated session time goes
    /// strictly past this.
    /// </summary>
    public TimeSpan Session = TimeSpan.FromMinutes(10);
    public TimeSpan BetweenSessions = TimeSpan.FromHours(8);
    /// <summary>
    /// How far ahead a trial copy of the state is simulated when upgrade candidates are scored.
    /// </summary>
    public TimeSpan UpgradeTestTime = TimeSpan.FromMinutes(30);
    /// <summary>
    /// Maximum sessions per stage. Zero means no limit, and the counter restarts in every stage.
    /// </summary>
    public int SessionCount;
    public int Multiplier = 1;
    /// <summary>
    /// Per-stage thresholds for the prestige multiplier. There are as many reset stages as entries,
    /// plus one final stage.
    /// </summary>
    public double[] resetValues = new double[0];
    /// <summary>
    /// Per-stage lengths, converted with TimeSpan.FromDays. They are used instead of resetValues
    /// when useResetTime is set.
    /// </summary>
    public double[] resetHours;
    public bool useResetTime;
    public bool debug;
  }

  /// <summary>
  /// One output row: a purchase with its cost, a building level-up with only Time set, or a session
  /// snapshot whose Upgrade is left unset.
  /// </summary>
  public class State
  {
    public TimeSpan Time;
    public BigNum TotalCurrency;
    public BigNum CurrencyPerSecond;
    public BigNum AutoTapsPerSecond;
    public BigNum TapsMultiplier;
    public IncrementalUpgrade Upgrade;
    public IncrementalAmount UpgradeCost;

    public override string ToString()
    {
      return Time + ": " + TotalCurrency + " " + Upgrade.Name;
    }
  }

  /// <summary>
  /// A candidate upgrade with the currency per second a trial copy reached. Result stays unset for
  /// Generic picks, because those are taken without a trial.
  /// </summary>
  private class UpgradeResult
  {
    public IncrementalUpgrade Upgrade;
    public BigNum Result;
  }

  public static void Simulate(Settings settings)
  {
    // Sortable "s" format with colons swapped for dashes. It is only used in the closing log
    // message.
    var timestamp = DateTime.Now.ToString("s").Replace(":", "-").Replace("/", "-");

    SaveManager.ClearSaveGame();
    SaveManager.Current.Multiplier = settings.Multiplier;

    var csv = "time,currency,currencyPerSecond,autoTapsPerSecond,tapsMultiplier,upgrade\n";

    Debug.Log("<color=#00ff00>############ START ############</color>");

    var start = DateTime.Now;

    var elapsed = TimeSpan.Zero;
    var session = TimeSpan.Zero;

    TimeSpan stopTime;

    var incremental = new IncrementalState();

    int stageCount;

    if (settings.useResetTime)
    {
      stageCount = settings.resetHours.Length + 1;
    }
    else
    {
      stageCount = settings.resetValues.Length + 1;
    }
    
    // elapsed, session and incremental carry over between stages. states and sessionCount start
    // fresh in each stage.
    for ( int stage = 0; stage < stageCount; stage++)
    {
      var states = new List<State>();

      int sessionCount = 0;

      if(settings.useResetTime && stage < settings.resetHours.Length)
      {
        // The stop time is relative to the time already elapsed, so each entry is a stage length
        // rather than an absolute time.
        stopTime = elapsed + TimeSpan.FromDays(settings.resetHours[stage]);
      }
      else
      {
        stopTime = settings.Duration;
      }
      
      while (elapsed < stopTime)
      {

        // Buys up to 1000 upgrades per step. It stops early at the first call that finds nothing
        // affordable.
        for (int count = 0; count < 1000; count++)
        {
          if (!BuyBestUpgrade(settings, elapsed, incremental, states))
            break;
        }
        // Any building that allows a level-up gets it at once, and this is recorded as a
        // Building-type pseudo-upgrade named "<type>:LevelUp".
        foreach (var building in incremental.Buildings)
        {
          if (building.CanLevelUp)
          {
            building.LevelUp();
            var upgrade = new IncrementalUpgrade();
            upgrade.Type = IncrementalUpgradeType.Building;
            upgrade.Name = building.BuildingTypeName + ":LevelUp";
            states.Add(new State { Upgrade = upgrade, Time = elapsed });
          }
        }

        elapsed += settings.Step;
        // Simulates five taps per second of step. For example, a 10 s step gives (int)10 * 5 = 50
        // clicks.
        incremental.Click((int)settings.Step.TotalSeconds * 5);
        incremental.Update(settings.Step.TotalSeconds, 0);
        session += settings.Step;

        // The check is strict: with 10 s steps and a 10-minute session, the snapshot comes after
        // the 61st step, at 610 s.
        if (session > settings.Session)
        {
          states.Add(new State { Time = elapsed, CurrencyPerSecond = incremental.CurrencyPerSecond, TotalCurrency = incremental.CurrencyTotal, AutoTapsPerSecond = incremental.AutoTapsPerSecond, TapsMultiplier = incremental.TapsMultiplier });
          sessionCount++;

          // This leaves only the time loop, so the stage still logs its rows and can prestige.
          if (settings.SessionCount > 0 && sessionCount >= settings.SessionCount)
            break;

          session = TimeSpan.Zero;
          // The offline gap moves the clock forward and is applied to the state in one Update
          // call.
          elapsed += settings.BetweenSessions;
          incremental.Update(settings.BetweenSessions.TotalSeconds, 0);
        }

        // In threshold mode a stage ends once the multiplier from the prestige points generated
        // reaches that stage's value, and only if a prestige is allowed.
        if(!settings.useResetTime && stage < settings.resetValues.Length && 
                    incremental.MultiplierForPrestigePoints(incremental.PrestigePointsGenerated) >= (BigNum)settings.resetValues[stage] && incremental.CanPrestige())
        {
          break;
        }
      }

      // Each building upgrade name is logged only the first time. Other upgrade types are logged
      // every time they are bought.
      var used = new HashSet<string>();

      int upgradeCount = 0;

      foreach (var state in states)
      {
        var upgradeName = "";

        // A row with no valid upgrade is a session snapshot, so it closes the current run of
        // purchases and resets their count.
        if (state.Upgrade.IsInvalid)
        {
          if(settings.debug)
            Debug.Log(state.Time + " **end** " + upgradeCount + " upgrades ");
          upgradeCount = 0;
        }
        else
        {
          if( upgradeCount == 0 && settings.debug )
            Debug.Log(state.Time + " **start** " + state.TotalCurrency );
          upgradeName = state.Upgrade.Type.ToString();
          // Tech names get their age added, giving names like "Tech:<age>:<name>", so the log and
          // the CSV group techs by age.
          if (upgradeName == "Tech")
          {
            var tech = Techs.ByName(state.Upgrade.Name);
            upgradeName += ":" + tech.Age;
          }
          upgradeName += ":" + state.Upgrade.Name;
          if ((state.Upgrade.Type != IncrementalUpgradeType.Building) || !used.Contains(upgradeName))
          {
            used.Add(upgradeName);
            if(settings.debug)
              Debug.Log("<color=#" + ColorUtility.ToHtmlStringRGB(COLORS[(int)state.Upgrade.Type]) + ">" + state.Time + " " + upgradeName + " " + GameVars.ToBaseAmount(state.UpgradeCost) + "</color>");
          }
        }


        if(!state.Upgrade.IsInvalid)
        {
          upgradeCount += 1;
        }

        // One CSV row per State, with time in fractional hours. Snapshots carry an empty upgrade
        // column.
        csv += state.Time.TotalHours + "," + state.TotalCurrency.Value + "," + state.CurrencyPerSecond.Value + "," + state.AutoTapsPerSecond.Value + "," + state.TapsMultiplier.Value + "," + upgradeName + "\n";

      }

      // Before the last stage the state is reset only if a prestige is allowed. Otherwise the next
      // stage continues from the same state.
      if (stage < stageCount - 1)
      {
        if (incremental.CanPrestige())
        {
          // The reset row records the prestige multiplier in the upgrade column, as
          // "Reset:<multiplier>".
          csv += elapsed.TotalHours + "," + incremental.CurrencyPerSecond.Value + ",,,,Reset:" + incremental.MultiplierForPrestigePoints(incremental.PrestigePointsGenerated) + "\n";

          if(settings.debug)
            Debug.Log("<color=#ffffff>############ RESET ############</color>");

          incremental.Prestige();
        }
      }
      else
      {
        // After the last stage the save is cleared and refilled with the simulated state, with
        // both tutorials marked done, so the game loads it.
        SaveManager.ClearSaveGame();
        SaveManager.Current.StartTutorialComplete = SaveManager.Current.NewTechTutorialComplete = true;
        SaveManager.Current.IncrementalState = incremental;
        SaveManager.Current.LastIncrementalUpdate = DateTime.Now;
        SaveManager.Save(true);
      }
    }

    Debug.Log("Simulation " + timestamp + " complete in " + (DateTime.Now - start));
    Debug.Log("<color=#ffff00>############ END ############</color>");
  }

  /// <summary>
  /// Returns true after buying one upgrade and false when nothing is affordable. Generic upgrades,
  /// and buildings of a type not yet owned, are taken at once. Every other affordable candidate is
  /// bought on a JSON round-trip copy of the state, run for UpgradeTestTime, and scored by its
  /// currency per second.
  /// </summary>
  private static bool BuyBestUpgrade(Settings settings, TimeSpan elapsed, IncrementalState incremental, List<State> states)
  {
    UpgradeResult best = null;
    foreach (var upgrade in PossibleUpgrades(incremental))
    {
      if (CanBuy(incremental, upgrade))
      {
        var result = new UpgradeResult { Upgrade = upgrade};
        if (upgrade.Type == IncrementalUpgradeType.Generic)
        {
          best = result;
          break;
        }

        var incrementalClone = JsonUtility.FromJson<IncrementalState>(JsonUtility.ToJson(incremental));
        Buy(incrementalClone, upgrade);
        incrementalClone.Update(settings.UpgradeTestTime.TotalSeconds, 0);
        result.Result = incrementalClone.CurrencyPerSecond;
        if ((result.Upgrade.Type == IncrementalUpgradeType.Building) && (incremental.GetBuildingOfType(BuildingTypes.ByName(result.Upgrade.Name)) == null))
        {
          best = result;
          break;
        }
        // A candidate replaces the current best when its type value is lower or its trial income
        // is higher, so the result depends on the order in which candidates are listed.
        if ((best == null) || (result.Upgrade.Type < best.Upgrade.Type) || (result.Result > best.Result))
        {
          best = result;
        }
      }
    }
    if (best != null)
    {
      // The price is read before buying, so the recorded cost is what was paid, not the next
      // level's price.
      var cost = incremental.GetPrice(best.Upgrade);
      Buy(incremental, best.Upgrade);
      // A zero-length update refreshes the derived rates so that the recorded row reflects the
      // purchase.
      incremental.Update(0, 0);
      states.Add(new State { Time = elapsed, TotalCurrency = incremental.CurrencyTotal, CurrencyPerSecond = incremental.CurrencyPerSecond, AutoTapsPerSecond = incremental.AutoTapsPerSecond, TapsMultiplier = incremental.TapsMultiplier, Upgrade = best.Upgrade, UpgradeCost = cost });
      return true;
    }
    return false;
  }

  /// <summary>
  /// This is a lazy iterator, so every call checks unlock state again and picks a new random dino.
  /// </summary>
  public static IEnumerable<IncrementalUpgrade> PossibleUpgrades(IncrementalState incremental)
  {
    foreach (var buildingType in BuildingTypes.List)
    {
      // Moon buildings need the moon to be available, and Mars buildings need the generic
      // "MarsPortal" unlocked.
      if (buildingType.MeshName.StartsWith("Moon") && !incremental.MoonAvailable)
        continue;
      if (buildingType.MeshName.StartsWith("Mars") && !ContainsRequirement(incremental, IncrementalUpgradeType.Generic, "MarsPortal"))
        continue;
      yield return buildingType.IncrementalUpgrade;
    }
    foreach (var tech in Techs.List)
    {
      if (incremental.AgeUnlocked(Ages.ByName(tech.Age)) && !incremental.IsTechUnlocked(tech.Name))
      {
        yield return tech.IncrementalUpgrade;
      }
    }
    // The int overload of Random.Range excludes its maximum, so any index in the dino list can
    // come up.
    yield return Dinos.List[UnityEngine.Random.Range(0, Dinos.List.Length)].IncrementalUpgrade;
    foreach (var genericResource in GenericResources.List)
    {
      if (!ContainsRequirement(incremental, genericResource.RequireType, genericResource.RequireName))
        continue;
      if (incremental.GetGenericState(genericResource.Name).Unlocked)
        continue;
      yield return genericResource.IncrementalUpgrade;
    }
  }

  /// <summary>
  /// Checks whether a named requirement is met. Requirement types other than Tech, Building and
  /// Generic always pass.
  /// </summary>
  private static bool ContainsRequirement(IncrementalState incremental, IncrementalUpgradeType type, string name)
  {
    if (type == IncrementalUpgradeType.Tech)
    {
      return incremental.IsTechUnlocked(name);
    }
    else if (type == IncrementalUpgradeType.Building)
    {
      // A building not bought yet has no state, and does not meet the requirement.
      return incremental.GetBuildingOfType(BuildingTypes.ByName(name))?.ImprovementLevel > 0;
    }
    else if (type == IncrementalUpgradeType.Generic)
    {
      return incremental.GetGenericState(name).Unlocked;
    }
    else
    {
      return true;
    }
  }

  /// <summary>
  /// When exchange is in use, the balances of all higher currencies are converted into the price
  /// currency. The sum is added to the balance only for the CanBuy check, and the original amount
  /// is restored afterwards.
  /// </summary>
  private static bool CanBuy(IncrementalState incremental, IncrementalUpgrade upgrade)
  {
    if ( !UseExchange(incremental) ) {
      return incremental.CanBuy(upgrade);
    }
    // Calculate how much of the price can be exchanged from higher currencies
    var price = incremental.GetPrice(upgrade);
    if (price.Currency == IncrementalCurrency.Invalid)
    {
      return incremental.CanBuy(upgrade);
    }
    var exchanged = (BigNum)0d;
    for (int i = ((int)IncrementalCurrency.Count - 1); i > (int)price.Currency; i--) {
      var currency = (IncrementalCurrency)i;
      var exchangeRate = incremental.ExchangeRate(currency, price.Currency);
      exchanged += incremental.GetAmount(currency).Amount * (BigNum)exchangeRate;  
    }

    var current = incremental.GetAmount(price.Currency);
    incremental.SetAmount(new IncrementalAmount(current.Currency, current.Amount + exchanged));
    var canBuy = incremental.CanBuy(upgrade);
    incremental.SetAmount(current);
    return canBuy;
  }

  private static void Buy(IncrementalState incremental, IncrementalUpgrade upgrade)
  {
    if ( !UseExchange(incremental) || incremental.CanBuy(upgrade) ) {
      incremental.Buy(upgrade);
      return;
    }
    // Exchange parts of the higher currencies until the price can be paid
    var price = incremental.GetPrice(upgrade);
    if (price.Currency == IncrementalCurrency.Invalid)
    {
      incremental.Buy(upgrade);
      return;
    }
    // Each source currency is tried with 10%, 50% and then 100% of its balance as read at that
    // attempt. Buying stops at the first attempt that makes the upgrade affordable.
    var attempts = new float[] {0.1f, 0.5f, 1};
    for (int c = ((int)price.Currency + 1); c < (int)IncrementalCurrency.Count; c++) {
      var sourceCurrency = (IncrementalCurrency)c;
      for (int s = 0; s < attempts.Length; s++) {
        var amount = incremental.GetAmount(sourceCurrency);
        amount.Amount = amount.Amount * (BigNum)attempts[s];
        incremental.Exchange(amount, price.Currency);
        if (incremental.CanBuy(upgrade)) {
          incremental.Buy(upgrade);
          return;
        }
      }
    }
    // This shouldn't happen, CanBuy should return true
    Debug.LogError("Failed to buy upgrade " + upgrade);
  }

  /// <summary>
  /// Returns false, so CanBuy and Buy pass straight through to the state's own checks.
  /// </summary>
  private static bool UseExchange(IncrementalState incremental) {
    return false;
  }

  private static void DrawTimeline(Texture2D texture, int days, List<State> states, string name)
  {
    // Pixels per minute across the width inside the margins. For example, a 3040 px texture over
    // 30 days gives 3000 / 43200 ≈ 0.069, so a purchase at 24 h lands at x = 20 + 100 = 120.
    var scale = (float)(texture.width - 2 * MARGIN) / (days * 24 * 60);
    var used = new HashSet<string>();
    foreach (var state in states)
    {
      var upgradeName = state.Upgrade.Type.ToString();
      if (upgradeName == "Tech")
      {
        var tech = Techs.ByName(state.Upgrade.Name);
        upgradeName += ":" + tech.Age;
      }
      upgradeName += ":" + state.Upgrade.Name;
      if (state.Upgrade.IsInvalid)
        continue;
      if ((state.Upgrade.Type == IncrementalUpgradeType.Building) && used.Contains(upgradeName))
        continue;
      used.Add(upgradeName);
      // The first minute sits at the left margin.
      var x = MARGIN + Mathf.RoundToInt(scale * (float)state.Time.TotalMinutes);
      // A vertical marker 30 px tall, centred on the texture's middle row and coloured by upgrade
      // type.
      DrawLine(texture, x, texture.height / 2 - MARKER_HALF_HEIGHT, x, texture.height / 2 + MARKER_HALF_HEIGHT, COLORS[(int)state.Upgrade.Type]);
    }
  }

  /// <summary>
  /// Horizontal and vertical lines are drawn by stepping one axis. Other lines use an error
  /// accumulator that moves y by one pixel each time the summed slope reaches 0.5.
  /// </summary>
  private static void DrawLine(Texture2D texture, int fromX, int fromY, int toX, int toY, Color color)
  {
    if (fromY == toY)
    {
      var sign = Math.Sign(toX - fromX);
      for (int x = fromX; x <= toX; x += sign)
        texture.SetPixel(x, fromY, color);
      return;
    }
    if (fromX == toX)
    {
      var sign = Math.Sign(toY - fromY);
      for (int y = fromY; y <= toY; y += sign)
        texture.SetPixel(fromX, y, color);
      return;
    }
    var differenceX = (float)(toX - fromX);
    var differenceY = (float)(toY - fromY);
    // Tracing (0,0) to (4,2): the slope is 0.5, and the pixels plotted are (0,0), (1,1), (2,1),
    // (3,2) and (4,2).
    var slope = differenceY <= 0 ? 0 : Math.Abs(differenceY / differenceX);
    var error = 0f;
    var currentY = fromY;
    var signX = Math.Sign(toX - fromX);
    for (int currentX = fromX; currentX <= toX; currentX += signX)
    {
      texture.SetPixel(currentX, currentY, color);
      error += slope;
      if (error >= 0.5f)
      {
        currentY += (int)Mathf.Sign(differenceY);
        error -= 1f;
      }
    }
  }
}
