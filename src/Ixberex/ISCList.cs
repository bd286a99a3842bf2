/*
 * A list that accepts a visitor, either as an interface or as a delegate.
 */
namespace Ixberex
{
    public interface ISCList<T>
    {
        void Accept(IListVisitor<T> visitor);
        void Accept(ListVisitorDelegate<T> visitor);
    }
}
