/*
 * Schedules Android local notifications through the Prime31 EtceteraAndroid plugin. It uses one
 * lazily created registry. ReScheduleAll cancels what was saved and resets the registry. It then
 * lets every Registers subscriber add notifications and saves the ids that were scheduled to
 * PlayerPrefs. Each new notification is given the previous one's id as the id it cancels, which
 * chains them.
 */
using System;
using I2.Loc;
using UnityEngine;

namespace Pomelo.Notifications {
	public class LocalNotifications {
		/// <summary>
		/// Subscribers get the registry and call Add on it for each notification they want
		/// scheduled.
		/// </summary>
		public static Action<LocalNotificationsRegistry> Registers;
		
		static LocalNotificationsRegistry registry;
		private static LocalNotificationsRegistry Registry {
			get {
				if (registry == null) {
					registry = new LocalNotificationsRegistry();
				}
				return registry;
			}
		}

		public static void RegisterForNotifications()
		{
		}

		public static void ResetBadge()
		{
		}

		public static void CancelAllNotifications()
		{
			Registry.CancelAllNotifications();
		}

		/// <summary>
		/// Cancelling comes first, because it reads the ids saved by the last Done. Reset then
		/// clears the list before new ids are appended to it.
		/// </summary>
		public static void ReScheduleAll() {
			CancelAllNotifications();
			Registry.Reset();
			if (Registers != null)
				Registers(Registry);
			Registry.Done();
		}
	}

    public class LocalNotificationsRegistry {
		const int NotificationSoundStart = 10;
		const int NotificationSoundEnd   = 22;

		const string Name = "Dino";
		const string SaveKey = "AndroidNotificationIds";

        /// <summary>
        /// This starts at -1 after Reset. Each Add passes it on as the cancel id and then replaces
        /// it with the new id.
        /// </summary>
        int previousNotificationId;
		bool LoadedNotificationsId;
		/// <summary>
		/// Holds the scheduled ids separated by commas, with a trailing comma, for example
		/// "12,13,". Done writes it to PlayerPrefs.
		/// </summary>
		public string AndroidNotifications;

        public void Reset() {
            previousNotificationId = -1;
			AndroidNotifications = "";
		}

		public void Done() {
			PlayerPrefs.SetString(SaveKey, AndroidNotifications);
		}

        public int Add(NotificationConfig config) {
            previousNotificationId = ScheduleNotification(config, config.Time, previousNotificationId);
			return previousNotificationId;
        }

        public void CancelAllNotifications() {
			// The trailing comma leaves an empty last piece. An empty saved string gives a single
			// empty piece. TryParse rejects both, so they are skipped.
			var ids = PlayerPrefs.GetString(SaveKey).Split(',');
			for(var i = 0; i < ids.Length; i++) {
				CancelNotification(ids[i]);
			}
			AndroidNotifications = "";

			// Saving the empty list now stops the same ids from being cancelled again later.
			Done();
			Prime31.EtceteraAndroid.cancelAllNotifications();
        }

		public void CancelNotification(string id) {
			int cancelId = 0;
			if (int.TryParse(id, out cancelId)) {
				Prime31.EtceteraAndroid.cancelNotification(cancelId);
			}
		}

        int ScheduleNotification(NotificationConfig config, DateTime time, int cancelId = -1) {
			Debug.Log("[" + time.ToShortDateString() + " " + time.ToShortTimeString() + "] " + config .Message);

			// The delay is the number of whole seconds from now until the given time. For example,
			// a time 90 minutes ahead gives 5400.
			var androidConfig = new Prime31.AndroidNotificationConfiguration((long) (time - DateTime.Now) .TotalSeconds, Name, config .Message, config .Message);
			androidConfig .largeIcon       = "ic_large_default";
			androidConfig .smallIcon       = "ic_stat_default";
			// Sound and vibration follow the hour of the notification's own time, not the current
			// hour.
			androidConfig .sound = androidConfig .vibrate = NotificationSound(config .Time);
			androidConfig .cancelsNotificationId = cancelId;

			int id = Prime31.EtceteraAndroid.scheduleNotification(androidConfig);
			AndroidNotifications += id + ",";
			return id;
        }

		public bool NotificationSound(DateTime dateTime) {
			// Hours 10 through 21 give true. For example, 21:30 rings but 22:00 is silent.
			return (dateTime.Hour >= NotificationSoundStart && dateTime.Hour < NotificationSoundEnd);
        }
    }
}
