/*
 * Cacheable objects carry a settable cache flag and an OnCacheReset hook.
 */
namespace Ixberex
{
    public interface ICacheAble
    {
        void OnCacheReset();
        bool cacheFlag { get; set; }
    } 
}
