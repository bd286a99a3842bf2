namespace Ixberex
{
    /// <summary>
    /// Delegate form of IListVisitor, for ISCList.Accept.
    /// </summary>
    public delegate void ListVisitorDelegate<T>(T data);
}
