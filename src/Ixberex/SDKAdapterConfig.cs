namespace Ixberex
{
    /// <summary>
    /// Per-adapter settings handed to an SDK adapter's InitWithConfig.
    /// </summary>
    public class SDKAdapterConfig
    {
    }
}
