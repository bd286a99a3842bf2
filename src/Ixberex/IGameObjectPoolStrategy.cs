/*
 * Pool strategy hooks: one for the container object, one per allocation, and one per recycle.
 */
using UnityEngine;

namespace Ixberex
{
    public interface IGameObjectPoolStrategy
    {
        void ProcessContainer(GameObject container);
        void OnAllocate(GameObject result);
        void OnRecycle(GameObject result);
    }
}
