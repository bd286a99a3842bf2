namespace Ixberex
{
    /// <summary>
    /// Ids of the SDK panels, above the EngineUI ids (from 100000).
    /// </summary>
    public enum SDKUI
    {
        AdDisplayer = 200001,
        OfficialVersionAdPanel = 200002,
    }
}
