/*
 * Three application modes, debug, test and release, in that order.
 */
namespace Ixberex
{
    public enum APP_MODE
    {
        DebugMode,
        TestMode,
        ReleaseMode
    }
}
