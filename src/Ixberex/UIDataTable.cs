using System;
using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// Registry of every panel UIMgr can open, keyed by the id's int value (UIID, EngineUI and
    /// SDKUI ids never overlap).
    /// </summary>
    public class UIDataTable
    {
        private static Dictionary<int, PanelData> s_PanelDataMap = new Dictionary<int, PanelData>();
        private static bool s_IsABMode;

        /// <summary>
        /// Applies to the panels added after this call.
        /// </summary>
        public static void SetABMode(bool isABMode)
        {
            s_IsABMode = isABMode;
        }

        public static void AddPanelData<T>(T uiid, IPanelEventLogger eventLogger, string path, bool isSingleton = true, int cacheCount = 0) where T : IConvertible
        {
            PanelData data = new PanelData();
            data.panelID = uiid.ToInt32(null);
            data.eventLogger = eventLogger;
            data.path = path;
            data.isSingleton = isSingleton;
            data.cacheCount = cacheCount;
            data.isABMode = s_IsABMode;
            s_PanelDataMap[data.panelID] = data;
        }

        public static PanelData Get(int panelID)
        {
            PanelData data;
            s_PanelDataMap.TryGetValue(panelID, out data);
            return data;
        }
    }
}
