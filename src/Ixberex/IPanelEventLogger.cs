/*
 * Logs panel opens and closes by name, tagged with whether the panel opened normally or as a
 * cover.
 */
using UnityEngine;

namespace Ixberex
{
    public interface IPanelEventLogger
    {
        void LogPanelOpen(string name, PanelEventLogType eventType);
        void LogPanelClose(string name, PanelEventLogType eventType);
    }

    /// <summary>
    /// 记录panel打开类型
    /// </summary>
    public enum PanelEventLogType
    { 
        Normal,     //正常打开
        Cover,      //覆盖打开
    }
}
