namespace Ixberex
{
    /// <summary>
    /// Events sent from the engine's application callbacks. Ids start at 100000, clear of the
    /// game's own event ids. Pause and focus carry the new state as a bool in args[0].
    /// </summary>
    public enum EngineEventID
    {
        OnApplicationQuit = 100000,
        OnApplicationPauseChange = 100001,
        OnApplicationFocusChange = 100002,
    }
}
