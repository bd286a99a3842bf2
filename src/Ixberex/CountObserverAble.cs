/*
 * Exposes a read-only current count through a single getter property.
 */
using UnityEngine;

namespace Ixberex
{
    public interface CountObserverAble
    {
        int currentCount
        {
            get;
        }
    }
}
