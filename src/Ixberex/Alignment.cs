/*
 * Alignment values: three horizontal ones (left, mid, right), then two vertical ones (top,
 * bottom).
 */
namespace Ixberex
{
    public enum Alignment
    {
        Left,
        Mid,
        Right,
        Top,
        Bottom,
    }
}
