/*
 * A manager to which IEnumeratorTask instances are posted.
 */
namespace Ixberex
{
    public interface IEnumeratorTaskMgr
    {
        void PostIEnumeratorTask(IEnumeratorTask task);
    }
}
