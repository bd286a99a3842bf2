/*
 * A toggleable input source that registers begin, end and press handlers for each key code.
 */
using UnityEngine;

namespace Ixberex
{
    public interface IInputter
    {
        bool isEnabled { get; set; }
        void RegisterKeyCodeMonitor(KeyCode code, Run begin, Run end, Run press);
        void Release();
        void LateUpdate();
    }
}
