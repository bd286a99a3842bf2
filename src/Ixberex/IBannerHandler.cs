/*
 * Reports the banner size in pixels as a Vector2.
 */
using UnityEngine;

namespace Ixberex
{
    public interface IBannerHandler
    {
        Vector2 GetBannerSizeInPixel();
    }
}
