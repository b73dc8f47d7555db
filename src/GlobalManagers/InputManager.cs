/*
 * Maps keys to multicast callbacks: Subscribe and Unsubscribe edit the map, Update runs the
 * callbacks of keys pressed this frame, SimulateKeyPress runs one key's callbacks without input,
 * and GetHorizontalAxisValue turns the first touch into a steering value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace GlobalManagers
{
    public class InputManager : MonoBehaviour
    {
        public static InputManager instance;

        private Dictionary<KeyCode, Action> inputSubscribers;

        void Awake()
        {
            instance = this;

            inputSubscribers = new Dictionary<KeyCode, Action>();
        }

        void Update()
        {
            if (inputSubscribers.Count > 0)
            {
                // Handlers are gathered first and run after the loop because they may Subscribe or
                // Unsubscribe, and changing the dictionary while enumerating it would throw.
                Action simulatedAction = null;

                foreach (var item in inputSubscribers)
                    if (Input.GetKeyDown(item.Key) && item.Value != null)
                        simulatedAction += item.Value;

                if (simulatedAction != null)
                    simulatedAction();
            }
        }

        public void Subscribe(KeyCode keyCode, Action subscriberAction)
        {
            if (inputSubscribers.ContainsKey(keyCode))
                inputSubscribers[keyCode] += subscriberAction;
            else
                inputSubscribers.Add(keyCode, subscriberAction);
        }

        public void Unsubscribe(KeyCode keyCode, Action subscriberAction)
        {
            if (inputSubscribers.ContainsKey(keyCode))
            {
                inputSubscribers[keyCode] -= subscriberAction;

                // Removing the last handler leaves null, so the key is dropped from the map.
                if (inputSubscribers[keyCode] == null)
                    inputSubscribers.Remove(keyCode);
            }
        }

        public void SimulateKeyPress(KeyCode keyCode)
        {
            if (inputSubscribers.Count > 0 && inputSubscribers.ContainsKey(keyCode))
            {
                Action simulatedAction = (from s in inputSubscribers
                                          where s.Key == keyCode
                                          select s).Single().Value;
                if (simulatedAction != null)
                    simulatedAction();
            }
        }

        public float GetHorizontalAxisValue()
        {
            // Maps the first touch's x from 0..width to -1..1, so on a 1080-wide screen x = 270
            // gives 2 * 0.25 - 1 = -0.5; with no touch the value is 0.
            return Input.touchCount > 0 ? (2.0f * (Input.GetTouch(0).position.x / Screen.width) - 1.0f) : 0;
        }
    }
}
