using System;
using System.Collections.Generic;

namespace Welsaro.Core
{
    /// <summary>
    /// Named notifications: listeners register by name and each post calls them in turn.
    /// </summary>
    public static class NotificationManager
    {
        private static readonly Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();

        public static void AddListener(string eventName, Action<object> listener)
        {
            if (!listeners.TryGetValue(eventName, out List<Action<object>> list))
            {
                list = new List<Action<object>>();
                listeners.Add(eventName, list);
            }
            list.Add(listener);
        }

        public static void RemoveListener(string eventName, Action<object> listener)
        {
            if (listeners.TryGetValue(eventName, out List<Action<object>> list))
            {
                list.Remove(listener);
            }
        }

        /// <summary>
        /// Calls every listener of the name with the data. A listener removed while the post runs,
        /// by itself or another, is not called after its removal.
        /// </summary>
        public static void PostNotification(string eventName, object data)
        {
            if (!listeners.TryGetValue(eventName, out List<Action<object>> list))
            {
                return;
            }
            foreach (Action<object> listener in list.ToArray())
            {
                if (list.Contains(listener))
                {
                    listener(data);
                }
            }
        }
    }

    public static class Notifications
    {
        /// <summary>
        /// Posted with the new MenuState boxed as an int.
        /// </summary>
        public const string MainMenuStateChangedEvent = "MainMenuStateChangedEvent";
    }
}
