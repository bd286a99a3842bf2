/*
 * Two flip directions: right to left, which is zero, and left to right.
 */
namespace Ixberex
{
    public enum FlipMode
    {
        RightToLeft,
        LeftToRight,
    }
}
