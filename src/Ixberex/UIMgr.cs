/*
 * Opens and closes panels built from prefabs registered in UIDataTable, and assigns each one a
 * sorting order. Open looks up the panel data, reuses an open singleton panel or instantiates a
 * new one through CreatePanel, and places it with NextSortingOrder. It then logs the open and
 * calls the panel's OpenPanel. Three collections share the state: all open panels, panels flagged
 * as top, and depend panels. ClosePanel drops a panel from all three. Depend panels are opened by
 * OpenDependPanel with a sorting order the caller chooses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Opens and closes the panels registered in UIDataTable. Panels are built from their prefabs
    /// under this object and sorted: each opened panel goes above the panels of its layer, and
    /// top panels (OpenTopPanel) above all the others.
    /// </summary>
    public class UIMgr : TMonoSingleton<UIMgr>
    {
        private const int ORDER_STEP = 10;
        private const int TOP_ORDER_BASE = 1000;

        /// <summary>
        /// Lists every open panel, depend panels included. The top and depend sets are subsets of
        /// it and only change how NextSortingOrder counts a panel.
        /// </summary>
        private List<AbstractPanel> m_OpenPanels = new List<AbstractPanel>();
        private HashSet<AbstractPanel> m_TopPanels = new HashSet<AbstractPanel>();
        private HashSet<AbstractPanel> m_DependPanels = new HashSet<AbstractPanel>();

        public void OpenPanel<T>(T uiid, params object[] args) where T : IConvertible
        {
            Open(uiid.ToInt32(null), false, null, args);
        }

        /// <summary>
        /// Opens the panel above every open panel; listener gets the panel after OnPanelOpen.
        /// </summary>
        public void OpenTopPanel<T>(T uiid, Action<AbstractPanel> listener = null, params object[] args) where T : IConvertible
        {
            Open(uiid.ToInt32(null), true, listener, args);
        }

        public void ClosePanelAsUIID<T>(T uiid) where T : IConvertible
        {
            int id = uiid.ToInt32(null);
            // Iterates over a copy because ClosePanel removes entries from m_OpenPanels. Every
            // open instance with the id is closed.
            foreach (AbstractPanel panel in m_OpenPanels.ToArray())
            {
                if (panel.panelID == id)
                {
                    ClosePanel(panel);
                }
            }
        }

        /// <summary>
        /// The top-most open panel with this id, or null.
        /// </summary>
        public AbstractPanel FindPanel<T>(T uiid) where T : IConvertible
        {
            int id = uiid.ToInt32(null);
            AbstractPanel result = null;
            foreach (AbstractPanel panel in m_OpenPanels)
            {
                // Only non-singleton panels can have several instances. On equal orders the
                // earliest in the list is kept.
                if (panel.panelID == id && (result == null || panel.sortingOrder > result.sortingOrder))
                {
                    result = panel;
                }
            }
            return result;
        }

        public void ClosePanel(AbstractPanel panel)
        {
            // A repeated close does nothing, so the close event is logged at most once per close.
            if (panel == null || panel.isClosed)
            {
                return;
            }
            m_OpenPanels.Remove(panel);
            m_TopPanels.Remove(panel);
            m_DependPanels.Remove(panel);
            PanelData data = UIDataTable.Get(panel.panelID);
            panel.ClosePanel();
            if (data != null && data.eventLogger != null)
            {
                data.eventLogger.LogPanelClose(data.name, PanelEventLogType.Normal);
            }
        }

        internal AbstractPanel OpenDependPanel(int panelID, int sortingOrder)
        {
            AbstractPanel panel = CreatePanel(panelID);
            if (panel == null)
            {
                return null;
            }
            // A depend panel keeps the order it is given, and NextSortingOrder skips it, so it
            // never raises the order of panels opened later.
            panel.SetPanelInfo(panelID, sortingOrder);
            m_OpenPanels.Add(panel);
            m_DependPanels.Add(panel);
            panel.OpenPanel(new object[0]);
            return panel;
        }

        private void Open(int panelID, bool isTop, Action<AbstractPanel> listener, object[] args)
        {
            PanelData data = UIDataTable.Get(panelID);
            if (data == null)
            {
                Log.e("No panel data for id: " + panelID);
                return;
            }

            // Drops entries whose panels were destroyed, so FindPanel and NextSortingOrder see
            // only live panels.
            m_OpenPanels.RemoveAll(p => p == null);
            AbstractPanel panel = null;
            PanelEventLogType logType = PanelEventLogType.Normal;
            if (data.isSingleton)
            {
                // Reopening an open singleton reuses it and re-sorts it to the top of its layer.
                // The open is logged as Cover instead of Normal.
                panel = FindPanel(panelID);
                if (panel != null)
                {
                    logType = PanelEventLogType.Cover;
                }
            }
            if (panel == null)
            {
                panel = CreatePanel(panelID);
                if (panel == null)
                {
                    return;
                }
                m_OpenPanels.Add(panel);
                Log.i("Open panel: " + data.name);
            }

            // A reused panel moves between the top and normal layers according to this call.
            if (isTop)
            {
                m_TopPanels.Add(panel);
            }
            else
            {
                m_TopPanels.Remove(panel);
            }
            panel.SetPanelInfo(panelID, NextSortingOrder(panel, isTop));

            if (data.eventLogger != null)
            {
                data.eventLogger.LogPanelOpen(data.name, logType);
            }

            panel.OpenPanel(args);
            // The listener is skipped if OnPanelOpen closed the panel.
            if (listener != null && !panel.isClosed)
            {
                listener(panel);
            }
        }

        private AbstractPanel CreatePanel(int panelID)
        {
            PanelData data = UIDataTable.Get(panelID);
            if (data == null)
            {
                Log.e("No panel data for id: " + panelID);
                return null;
            }

            ResLoader loader = ResLoader.Allocate("PanelLoader");
            GameObject prefab = loader.LoadSync(data.fullPath) as GameObject;
            loader.Recycle2Cache();
            if (prefab == null)
            {
                Log.e("Panel prefab not found: " + data.fullPath);
                return null;
            }

            GameObject go = Instantiate(prefab, transform);
            go.name = data.name;
            AbstractPanel panel = go.GetComponent<AbstractPanel>();
            // The new instance is destroyed and null is returned, so Open stops without
            // registering anything.
            if (panel == null)
            {
                Log.e("Prefab holds no panel: " + data.fullPath);
                Destroy(go);
            }
            return panel;
        }

        private int NextSortingOrder(AbstractPanel opening, bool isTop)
        {
            int max = isTop ? TOP_ORDER_BASE : 0;
            foreach (AbstractPanel panel in m_OpenPanels)
            {
                if (panel == opening || m_DependPanels.Contains(panel))
                {
                    continue;
                }
                // A normal panel ignores top panels, so it only rises above its own layer.
                // Example: non-depend panels with max orders 10 and 20, plus a top panel at 1010.
                // A normal open gives max(0, 10, 20) + 10 = 30. A top open gives max(1000, 10, 20,
                // 1010) + 10 = 1020.
                if (isTop || !m_TopPanels.Contains(panel))
                {
                    max = Mathf.Max(max, panel.maxSortingOrder);
                }
            }
            return max + ORDER_STEP;
        }
    }
}
