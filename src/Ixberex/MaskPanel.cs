namespace Ixberex
{
    /// <summary>
    /// The mask a popup opens behind itself with OpenDependPanel(EngineUI.MaskPanel); it closes
    /// with the popup.
    /// </summary>
    public class MaskPanel : AbstractPanel
    {
    }
}
