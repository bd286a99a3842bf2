namespace Ixberex
{
    /// <summary>
    /// Daily sign-in service, set up at start.
    /// </summary>
    public class SignSystem : TSingleton<SignSystem>
    {
        public void InitSignSystem()
        {
            // Called once at start; nothing to set up before the first sign-in.
        }
    }
}
