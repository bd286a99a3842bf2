/*
 * Implementers expose one method, Recycle2Cache, for recycling into a cache.
 */
namespace Ixberex
{
    public interface ICacheType
    {
        void Recycle2Cache();
    }
}
