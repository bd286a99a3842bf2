/*
 * Singletons get an OnSingletonInit hook for their initialisation work.
 */
namespace Ixberex
{
    public interface ISingleton
    {
        void OnSingletonInit();
    }
}
