/*
 * In the visitor pattern, each Visit call receives one element of type T.
 */
namespace Ixberex
{
    public interface IListVisitor<T>
    {
        void Visit(T data);
    }
}
