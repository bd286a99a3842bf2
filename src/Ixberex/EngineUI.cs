/*
 * Engine panel identifiers, numbered explicitly from Engine at 100000 and rising by one per entry
 * up to RatePanel at 100011.
 */
namespace Ixberex
{
    public enum EngineUI
    {
        Engine = 100000,
        FloatMessagePanel = 100001,
        LightMessagePanel = 100002,
        MsgBoxPanel = 100003,
        TransitionPanel = 100004,
        HighlightMaskPanel = 100005,
        GuideHandPanel = 100006,
        GuidePanel = 100007,
        MaskPanel = 100008,
        ColorFadeTransition = 100009,
        ExitPanel = 100010,
        RatePanel = 100011,
    }
}
