/*
 * The registered list only grows. Each wait records the list's length when it starts and then
 * scans only newer entries, once per frame. The first newer entry that matches any requested type
 * ends the wait and is stored in data, so a caller waiting on several types can tell which one
 * fired. One registration can satisfy several waits at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities;

namespace GlobalManagers
{
    /// <summary>
    /// Lets coroutines wait for UI events (button presses, ad results). A wait only sees events
    /// registered after it began.
    /// </summary>
    public class EventsManager : MonoBehaviour
    {
        public static EventsManager instance;

        private List<UIEventType> registeredEvents;

        private void Awake()
        {
            instance = this;

            registeredEvents = new List<UIEventType>();
        }

        public void RegisterEvent(UIEventType eventType)
        {
            registeredEvents.Add(eventType);
        }

        public IEnumerator WaitForEvent(UIEventType eventType)
        {
            // The UIEventData made here is never returned, so this form only signals that the
            // event arrived.
            return WaitForEvents(new[] { eventType }, new UIEventData());
        }

        public IEnumerator WaitForEvents(UIEventType[] eventTypes, UIEventData data)
        {
            int start = registeredEvents.Count;

            while (true)
            {
                for (int i = start; i < registeredEvents.Count; i++)
                {
                    if (Array.IndexOf(eventTypes, registeredEvents[i]) >= 0)
                    {
                        data.EventType = registeredEvents[i];
                        yield break;
                    }
                }

                // When run as a coroutine, yield return null resumes the scan on the next frame.
                yield return null;
            }
        }
    }
}
