/*
 * SDK adapters report a priority score and initialise from two config objects.
 */
using UnityEngine;

namespace Ixberex
{
    public interface ISDKAdapter
    {
        int GetPriorityScore();
        bool InitWithConfig(SDKConfig config, SDKAdapterConfig adapterConfig);
    }
}
