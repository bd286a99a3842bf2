namespace Ixberex
{
    /// <summary>
    /// Ids of the SDK panels, from 200000, above the EngineUI ids.
    /// </summary>
    public enum SDKUI
    {
        SDK = 200000,
        AdDisplayer = 200001,
        OfficialVersionAdPanel = 200002,
    }
}
