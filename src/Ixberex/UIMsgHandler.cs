namespace Ixberex
{
    /// <summary>
    /// Handler of framework UI messages.
    /// </summary>
    public class UIMsgHandler : TSingleton<UIMsgHandler>
    {
        public void Init()
        {
            // Called once when the gameplay starts; no UI message needs a handler.
        }
    }
}
