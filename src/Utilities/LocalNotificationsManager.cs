/*
 * Static notification entry points whose bodies are empty, so calling them does nothing. Two
 * private constants hold the alert action text and the alert body text.
 */
using UnityEngine;

namespace Utilities
{
    public static class LocalNotificationsManager
    {
        private const string AlertActionText = "Collect Your Money!";
        private const string AlertBodyText = "Enter the game and check your offline earnings";

        public static void RegisterForNotifications()
        {

        }

        public static void ClearLocalNotifications()
        {

        }

        public static void ScheduleOfflineEarningNotification()
        {

        }
    }
}
