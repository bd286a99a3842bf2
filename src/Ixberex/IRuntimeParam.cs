/*
 * Receives runtime parameters as an untyped object array through SetParam.
 */
using UnityEngine;

namespace Ixberex
{
    public interface IRuntimeParam
    {
        void SetParam(object[] param);
    }
}
