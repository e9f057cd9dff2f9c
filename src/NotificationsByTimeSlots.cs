/*
 * Schedules local notifications by simulating the incremental game forward from now and checking
 * what would become affordable at each of three fixed offsets. Setup subscribes SetupNotifications
 * to LocalNotifications.Registers, which passes it the registry to fill. The simulated state
 * advances step by step, each step only by the gap since the last checked moment, so the offsets
 * must stay in ascending order. An ad boost longer than five minutes gets its own end message
 * first, and then each slot yields at most one message, tried in order: next age, a building, a
 * dinosaur.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pomelo.Notifications;

public class NotificationsByTimeSlots
{
    public static TimeSpan[] TimesForNotifications = new TimeSpan[]{
        TimeSpan.FromHours(1),
        TimeSpan.FromHours(24),
        TimeSpan.FromDays(7)
    };
    /// <summary>
    /// Slots with an index below this count as short-term: they never reach the dinosaur check, and
    /// a qualifying ad boost skips them.
    /// </summary>
    static int ShortTermNotificationBoundary = 1;
    public static void Setup() {
        // Removing before adding keeps a single subscription however often Setup runs.
        LocalNotifications.Registers -= SetupNotifications;
        LocalNotifications.Registers += SetupNotifications;
    }

    static void SetupNotifications(LocalNotificationsRegistry registry) {
        IncrementalState incrementalState = Game.Instance.Incremental.Clone();
        double accumulatedSeconds = 0.0;
        // Building types already announced, so one building is not announced again in a later
        // slot.
        List<BuildingType> built = new List<BuildingType>();
        List<GenericResource> ageResources = new List<GenericResource>();
        bool dinoNotificationScheduled = false;
        bool nextAgeNotificationScheduled = false;
        int i = 0;
        // A boost over 300 seconds is simulated and its end announced first, and i jumps past the
        // short-term slots. Example: a 2 hour boost simulates 7200 s and skips the 1 hour slot,
        // and the 24 hour slot then simulates 86400 - 7200 = 79200 s.
        if(SaveManager.Current.AdBoostSeconds > TimeSpan.FromMinutes(5).TotalSeconds){
            double seconds = SaveManager.Current.AdBoostSeconds;
            // The second argument is the boost time not yet simulated; here it is the whole boost,
            // and in the loop it drops to zero or below once the boost span is passed.
            incrementalState.Update(seconds - accumulatedSeconds, SaveManager.Current.AdBoostSeconds - accumulatedSeconds);
            accumulatedSeconds += seconds;
            var notification_message = I2.Loc.ScriptLocalization.NotificationAdBoostEnd;
            registry.Add(new NotificationConfig {
                Time = DateTime.Now + TimeSpan.FromSeconds(SaveManager.Current.AdBoostSeconds),
                Message = notification_message
            });
            i = ShortTermNotificationBoundary;
        }
        while(i < TimesForNotifications.Length) {
            TimeSpan timeSpan = TimesForNotifications[i];
            // Read before i is incremented, so with a boundary of 1 only index 0 is short-term.
            bool shortTerm = i < ShortTermNotificationBoundary;
            i++;
            double seconds = timeSpan.TotalSeconds;
            // Drops a slot earlier than the time already simulated; a 30 hour boost (108000 s)
            // drops the 24 hour slot.
            if(seconds < accumulatedSeconds)
                continue;
            incrementalState.Update(seconds - accumulatedSeconds, SaveManager.Current.AdBoostSeconds - accumulatedSeconds);
            accumulatedSeconds = seconds;
            // If been in Age long enough to buy all techs
            bool thisLoopBuilt = false;

            // Sums the prices of every still-locked tech of the last unlocked age per currency and
            // announces the next age only if all totals are affordable and a next age exists; this
            // fires once per run.
            if(!nextAgeNotificationScheduled && !thisLoopBuilt) {
                Age unlockedAge = incrementalState.LastUnlockedAge();
                // One entry per IncrementalCurrency value, indexed by its int value, so prices in
                // the same currency add up in one entry.
                IncrementalAmount[] techAmounts = new IncrementalAmount[Enum.GetValues(typeof(IncrementalCurrency)).Length];
                foreach(Tech tech in Techs.List) {
                    if(tech.Age != unlockedAge.Name)
                        continue;
                    if(!incrementalState.GetTechState(tech.Name).Unlocked) {
                        IncrementalAmount techAmount = incrementalState.GetPrice(tech.IncrementalUpgrade);
                        int currencyIndex = (int)techAmount.Currency;
                        techAmounts[currencyIndex] = new IncrementalAmount(techAmount.Currency, techAmounts[currencyIndex].Amount + techAmount.Amount);
                    }
                }

                bool haveTheCurrency = true;
                foreach(IncrementalAmount techAmount in techAmounts) {
                    if(!incrementalState.CanAfford(techAmount)) {
                        haveTheCurrency = false;
                        break;
                    }
                }
                if(haveTheCurrency && incrementalState.NextAge() != null) {
                    nextAgeNotificationScheduled = true;
                    thisLoopBuilt = true;
                    var notification_message = incrementalState.NextAge().Notification;
                    registry.Add(new NotificationConfig {
                        Time = DateTime.Now + timeSpan,
                        Message = notification_message
                    });
                    if(i < ShortTermNotificationBoundary) {
                        i = ShortTermNotificationBoundary;
                        continue;
                    }
                }
            }

            // Walks building types from last to first, so the highest-index unannounced, unowned
            // type that passes the world and price checks wins, and the loop stops after it.
            for(int bi = BuildingTypes.List.Count() - 1; bi >= 0; bi--) {
                if(thisLoopBuilt)
                    break;
                BuildingType buildingType = BuildingTypes.List[bi];
                if(built.Contains(buildingType))
                    continue;
                IncrementalUpgrade upgrade = buildingType.IncrementalUpgrade;
                Building building = incrementalState.GetBuildingOfType(buildingType);
                if(building == null) {
                    // Indices 0 to 6 need no world check, 7 to 10 need the moon, and 11 and up
                    // need both the moon and Mars.
                    if(bi < 7 || incrementalState.MoonAvailable) {
                        if(bi < 11 || incrementalState.MarsAvailable) {
                            if(incrementalState.CanBuy(upgrade)) {
                                thisLoopBuilt = true;
                                built.Add(buildingType);
                                var notification_message = buildingType.Notification;
                                registry.Add(new NotificationConfig {
                                    Time = DateTime.Now + timeSpan,
                                    Message = notification_message
                                });
                            }
                        }
                    }
                }
            }
            if(shortTerm) {
                continue;
            }

            // The dinosaur message depends on buying the first entry of Dinos.List, is scheduled
            // at most once, and only in a slot with no other message.
            if(!thisLoopBuilt && !dinoNotificationScheduled) {
                if(incrementalState.CanBuy(Dinos.List[0].IncrementalUpgrade)) {
                    dinoNotificationScheduled = true;
                    thisLoopBuilt = true;
                    var notification_message = I2.Loc.ScriptLocalization.NotificationDinosaur;
                    registry.Add(new NotificationConfig {
                        Time = DateTime.Now + timeSpan,
                        Message = notification_message
                    });
                }
            }
        }
    }
}
