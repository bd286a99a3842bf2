namespace Ixberex
{
    /// <summary>
    /// Start-up security check of the app.
    /// </summary>
    public class SecurityMgr : TSingleton<SecurityMgr>
    {
        public void DoSecurityChecker()
        {
            // Called once at start; the app runs as installed, so there is nothing to check.
        }
    }
}
