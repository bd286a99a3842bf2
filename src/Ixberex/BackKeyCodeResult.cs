/*
 * Four outcomes for back key handling: none, block, process, or process and block.
 */
namespace Ixberex
{
    public enum BackKeyCodeResult
    {
        NONE,
        BLOCK,
        PROCESS,
        PROCESS_AND_BLOCK,
    }
}
