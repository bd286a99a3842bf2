using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Behaviour that listens to the events listed in m_InteresetEvents: SetInterestEvent fills
    /// the list, Awake registers HandleEvent for each, and OnDestroy unregisters them.
    /// </summary>
    public class EventObj : MonoBehaviour
    {
        protected int[] m_InteresetEvents;

        protected virtual void Awake()
        {
            SetInterestEvent();
            if (m_InteresetEvents == null)
            {
                return;
            }

            foreach (int key in m_InteresetEvents)
            {
                TSingleton<EventSystem>.S.Register(key, HandleEvent);
            }
        }

        protected virtual void OnDestroy()
        {
            if (m_InteresetEvents == null)
            {
                return;
            }

            foreach (int key in m_InteresetEvents)
            {
                TSingleton<EventSystem>.S.UnRegister(key, HandleEvent);
            }
        }

        protected virtual void SetInterestEvent()
        {
        }

        public virtual void HandleEvent(int eventId, params object[] param)
        {
        }
    }
}
