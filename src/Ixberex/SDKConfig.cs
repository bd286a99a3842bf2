namespace Ixberex
{
    /// <summary>
    /// Settings handed to an SDK adapter's InitWithConfig.
    /// </summary>
    public class SDKConfig
    {
    }
}
