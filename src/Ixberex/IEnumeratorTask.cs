/*
 * A task run as an IEnumerator that is handed a finish callback.
 */
using System.Collections;
using ExecuteFinish = System.Action;

namespace Ixberex
{
    public interface IEnumeratorTask
    {
        IEnumerator StartIEnumeratorTask(ExecuteFinish finishCallback);
    }
}
