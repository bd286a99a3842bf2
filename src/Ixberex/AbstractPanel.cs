using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Base of every panel UIMgr opens. UIMgr runs OnUIInit once per instance, then OnPanelOpen on
    /// each opening; closing runs OnClose, drops the events registered through RegisterEvent,
    /// closes the depend panels and destroys the panel.
    /// </summary>
    public class AbstractPanel : MonoBehaviour
    {
        /// <summary>
        /// Set by UIMgr when the panel is opened; higher orders draw above lower ones.
        /// </summary>
        protected int m_SortingOrder;

        private int m_PanelID = -1;
        private bool m_HasInit;
        private bool m_IsClosed;
        private List<KeyValuePair<int, OnEvent>> m_EventList;
        private List<AbstractPanel> m_DependPanels;

        public int panelID
        {
            get { return m_PanelID; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
        }

        /// <summary>
        /// The highest order in use by this panel: its own, or that of a renderer it holds (effects,
        /// particles).
        /// </summary>
        public int maxSortingOrder
        {
            get
            {
                int max = m_SortingOrder;
                foreach (Renderer r in GetComponentsInChildren<Renderer>())
                {
                    max = Mathf.Max(max, r.sortingOrder);
                }
                return max;
            }
        }

        public bool isClosed
        {
            get { return m_IsClosed; }
        }

        #region Life cycle (called by UIMgr)

        internal void SetPanelInfo(int panelID, int sortingOrder)
        {
            m_PanelID = panelID;
            m_SortingOrder = sortingOrder;
            if (m_DependPanels != null)
            {
                foreach (AbstractPanel panel in m_DependPanels)
                {
                    panel.m_SortingOrder = sortingOrder - 1;
                }
            }
        }

        internal void OpenPanel(object[] args)
        {
            if (!m_HasInit)
            {
                m_HasInit = true;
                OnUIInit();
            }
            BeforePanelOpen();
            OnPanelOpen(args);
        }

        internal void ClosePanel()
        {
            if (m_IsClosed)
            {
                return;
            }
            m_IsClosed = true;

            OnClose();
            UnRegisterAllEvent();

            if (m_DependPanels != null)
            {
                List<AbstractPanel> dependPanels = m_DependPanels;
                m_DependPanels = null;
                foreach (AbstractPanel panel in dependPanels)
                {
                    TMonoSingleton<UIMgr>.S.ClosePanel(panel);
                }
            }
            OnPanelDestroy();
            Destroy(gameObject);
        }

        /// <summary>
        /// Runs on every opening, before OnPanelOpen.
        /// </summary>
        internal virtual void BeforePanelOpen()
        {
        }

        /// <summary>
        /// Runs after OnClose, before the panel object is destroyed.
        /// </summary>
        internal virtual void OnPanelDestroy()
        {
        }

        #endregion

        #region Overridables

        protected virtual void OnUIInit()
        {
        }

        protected virtual void OnPanelOpen(params object[] args)
        {
        }

        protected virtual void OnClose()
        {
        }

        #endregion

        public void CloseSelfPanel()
        {
            TMonoSingleton<UIMgr>.S.ClosePanel(this);
        }

        /// <summary>
        /// Opens a panel that lives just below this one and closes with it (the mask behind a
        /// popup). Opening the same depend panel again keeps the one already open.
        /// </summary>
        public void OpenDependPanel<T>(T uiid) where T : IConvertible
        {
            int id = uiid.ToInt32(null);
            if (m_DependPanels == null)
            {
                m_DependPanels = new List<AbstractPanel>();
            }
            m_DependPanels.RemoveAll(p => p == null || p.isClosed);
            if (m_DependPanels.Exists(p => p.panelID == id))
            {
                return;
            }

            AbstractPanel panel = TMonoSingleton<UIMgr>.S.OpenDependPanel(id, m_SortingOrder - 1);
            if (panel != null)
            {
                m_DependPanels.Add(panel);
            }
        }

        #region Events

        /// <summary>
        /// Registers with the EventSystem until the panel closes.
        /// </summary>
        protected void RegisterEvent<T>(T eventId, OnEvent handler) where T : IConvertible
        {
            int key = eventId.ToInt32(null);
            if (m_EventList == null)
            {
                m_EventList = new List<KeyValuePair<int, OnEvent>>();
            }
            m_EventList.Add(new KeyValuePair<int, OnEvent>(key, handler));
            TSingleton<EventSystem>.S.Register(key, handler);
        }

        protected void SendEvent<T>(T eventId, params object[] param) where T : IConvertible
        {
            TSingleton<EventSystem>.S.Send(eventId.ToInt32(null), param);
        }

        private void UnRegisterAllEvent()
        {
            if (m_EventList == null)
            {
                return;
            }
            foreach (var pair in m_EventList)
            {
                TSingleton<EventSystem>.S.UnRegister(pair.Key, pair.Value);
            }
            m_EventList = null;
        }

        #endregion
    }
}
