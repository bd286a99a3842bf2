/*
 * Binary search tree elements expose a float SortScore to order by.
 */
namespace Ixberex
{
    public interface IBinarySearchTreeElement
    {
        float SortScore { get; }
    }
}
