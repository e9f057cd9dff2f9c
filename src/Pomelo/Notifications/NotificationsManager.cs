/*
 * Clears badges and pending notifications when the game starts and whenever it regains focus. When
 * focus is lost, it reschedules all notifications.
 */
using UnityEngine;

namespace Pomelo.Notifications
{
    public class NotificationsManager : MonoBehaviour 
    {
        void Start()
        {
            LocalNotifications.RegisterForNotifications();
            Clear();
        }

        void Clear()
        {
            LocalNotifications.ResetBadge();
            LocalNotifications.CancelAllNotifications();
        }

        void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                Clear();
            }
            else
            {
                // Rescheduling only happens once the game reports it is ready, because the
                // Registers subscribers may read its state.
                if (Game.Instance.Ready)
                {
                    LocalNotifications.ReScheduleAll();
                }
            }
        }
    }
}
