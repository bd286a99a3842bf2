/*
 * Subscribes once to six EasyTouch gestures and passes each one to a copy of the registered
 * observers. Init must run before any gesture is forwarded, and m_HasInit makes repeat calls do
 * nothing, so the handlers are not added twice. Drag also passes whether the touch began over the
 * GUI, a flag that OnTouchStart records.
 */
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Forwards the EasyTouch gestures to the observers added with AddTouchObserver. Observers
    /// that are destroyed Unity objects are dropped.
    /// </summary>
    public class InputMgr : TSingleton<InputMgr>
    {
        private List<IInputObserver> m_Observers = new List<IInputObserver>();
        private bool m_HasInit;
        private bool m_IsTouchStartFromUI;

        public void Init()
        {
            if (m_HasInit)
            {
                return;
            }
            m_HasInit = true;

            EasyTouch.On_TouchStart += OnTouchStart;
            EasyTouch.On_TouchDown += OnTouchDown;
            EasyTouch.On_TouchUp += OnTouchUp;
            EasyTouch.On_Swipe += OnSwipe;
            EasyTouch.On_Drag += OnDrag;
            EasyTouch.On_LongTap += OnLongTap;
        }

        public void AddTouchObserver(IInputObserver observer)
        {
            // An observer is added only once, so it gets each gesture once.
            if (!m_Observers.Contains(observer))
            {
                m_Observers.Add(observer);
            }
        }

        public void RemoveTouchObserver(IInputObserver observer)
        {
            m_Observers.Remove(observer);
        }

        private List<IInputObserver> GetLiveObservers()
        {
            // The cast makes the check use Unity's overloaded ==, which treats a destroyed object
            // as null; a plain null check on the interface would keep it. Observers that are not
            // Unity objects are never removed here.
            m_Observers.RemoveAll(o => o is UnityEngine.Object && (UnityEngine.Object)o == null);
            // Observers loop over this copy, so one that adds or removes observers in its callback
            // does not break the loop.
            return new List<IInputObserver>(m_Observers);
        }

        private void OnTouchStart(Gesture gesture)
        {
            // The flag is kept for the whole touch, so every later drag reports where the touch
            // started, even after the finger leaves the GUI.
            m_IsTouchStartFromUI = gesture.isOverGui;
            foreach (IInputObserver observer in GetLiveObservers())
            {
                observer.On_TouchStart(gesture);
            }
        }

        private void OnTouchDown(Gesture gesture)
        {
            foreach (IInputObserver observer in GetLiveObservers())
            {
                observer.On_TouchDown(gesture);
            }
        }

        private void OnTouchUp(Gesture gesture)
        {
            foreach (IInputObserver observer in GetLiveObservers())
            {
                observer.On_TouchUp(gesture);
            }
        }

        private void OnSwipe(Gesture gesture)
        {
            foreach (IInputObserver observer in GetLiveObservers())
            {
                observer.On_Swipe(gesture);
            }
        }

        private void OnDrag(Gesture gesture)
        {
            foreach (IInputObserver observer in GetLiveObservers())
            {
                observer.On_Drag(gesture, m_IsTouchStartFromUI);
            }
        }

        private void OnLongTap(Gesture gesture)
        {
            foreach (IInputObserver observer in GetLiveObservers())
            {
                observer.On_LongTap(gesture);
            }
        }
    }
}
