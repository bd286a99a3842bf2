/*
 * Routes int-keyed events to delegate lists. Register adds a handler to its key's list and creates
 * the list on first use, UnRegister removes the handler, and Send calls the handlers in the order
 * they were added. The generic overloads turn the key into an int with ToInt32(null) and then call
 * the int versions.
 */
using System;
using System.Collections.Generic;

namespace Ixberex
{
    public delegate void OnEvent(int key, params object[] param);

    /// <summary>
    /// Global event hub keyed by int; enum keys are sent as their int value. A handler is kept
    /// once per key, and handlers added or removed during a Send take effect from the next Send.
    /// </summary>
    public class EventSystem : TSingleton<EventSystem>
    {
        private Dictionary<int, List<OnEvent>> m_AllListenerMap = new Dictionary<int, List<OnEvent>>();

        #region Register

        public bool Register<T>(T key, OnEvent handler) where T : IConvertible
        {
            return Register(key.ToInt32(null), handler);
        }

        public bool Register(int key, OnEvent handler)
        {
            List<OnEvent> listeners;
            // The list is created before the handler is checked, so a null or repeated handler can
            // still leave an empty list behind; Send treats that the same as a missing key.
            if (!m_AllListenerMap.TryGetValue(key, out listeners))
            {
                listeners = new List<OnEvent>();
                m_AllListenerMap.Add(key, listeners);
            }

            // Contains compares delegates by method and target, so the same method on the same
            // object counts as a repeat and gets false.
            if (handler == null || listeners.Contains(handler))
            {
                return false;
            }

            listeners.Add(handler);
            return true;
        }

        public void UnRegister<T>(T key, OnEvent handler) where T : IConvertible
        {
            UnRegister(key.ToInt32(null), handler);
        }

        public void UnRegister(int key, OnEvent handler)
        {
            List<OnEvent> listeners;
            if (m_AllListenerMap.TryGetValue(key, out listeners))
            {
                listeners.Remove(handler);
            }
        }

        #endregion

        #region Send

        public bool Send<T>(T key, params object[] param) where T : IConvertible
        {
            return Send(key.ToInt32(null), param);
        }

        public bool Send(int key, params object[] param)
        {
            List<OnEvent> listeners;
            if (!m_AllListenerMap.TryGetValue(key, out listeners) || listeners.Count == 0)
            {
                // False tells the caller that nobody listens to this key.
                return false;
            }

            // Iterating a copy keeps the loop valid when a handler registers or unregisters for
            // this key while it runs.
            foreach (OnEvent handler in listeners.ToArray())
            {
                handler(key, param);
            }
            return true;
        }

        #endregion
    }
}
