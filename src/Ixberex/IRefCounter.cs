/*
 * A reference counter with a read-only refCount plus AddRef and SubRef operations.
 */
using UnityEngine;

namespace Ixberex
{
    public interface IRefCounter
    {
        int refCount { get; }
        void AddRef();
        void SubRef();
    }
}
