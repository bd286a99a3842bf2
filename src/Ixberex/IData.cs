/*
 * Data entries expose a single read-only integer Value.
 */
namespace Ixberex
{
    public interface IData
    {
        int Value { get; }
    }
}
