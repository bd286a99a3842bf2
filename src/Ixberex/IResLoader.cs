/*
 * Queues named resources with result listeners, placed last in order by default, and releases
 * them.
 */
using UnityEngine;
using System;
using UObject = UnityEngine.Object;

namespace Ixberex
{
    public interface IResLoader
    {
        bool Add2Load(string name, Action<bool, IRes> listener, bool lastOrder = true);
        void ReleaseAllRes();
        void UnloadImage(bool flag);
    }
}
