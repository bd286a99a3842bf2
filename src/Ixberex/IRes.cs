namespace Ixberex
{
    /// <summary>
    /// A loaded resource, as IResLoader listeners receive it.
    /// </summary>
    public interface IRes
    {
    }
}
