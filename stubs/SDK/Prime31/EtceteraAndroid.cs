// Stand-in for Prime31 Etcetera's EtceteraAndroid (local notifications part).
using System.Collections.Generic;

namespace Prime31
{
    // Keeps the scheduled notifications by id; nothing is ever shown.
    public static class EtceteraAndroid
    {
        internal static SortedDictionary<int, AndroidNotificationConfiguration> Scheduled = new SortedDictionary<int, AndroidNotificationConfiguration>();
        private static int lastId;

        static EtceteraAndroid()
        {
            UnityEngine.Engine.Resetting += ResetState;
        }

        private static void ResetState()
        {
            Scheduled.Clear();
            lastId = 0;
        }

        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            lastId++;
            Scheduled[lastId] = config;
            return lastId;
        }

        public static void cancelNotification(int notificationId)
        {
            Scheduled.Remove(notificationId);
        }

        public static void cancelAllNotifications()
        {
            Scheduled.Clear();
        }
    }
}
