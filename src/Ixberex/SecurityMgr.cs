namespace Ixberex
{
    /// <summary>
    /// Start-up security check of the app.
    /// </summary>
    public class SecurityMgr : TSingleton<SecurityMgr>
    {
        public void DoSecurityChecker()
        {
            // Called once at start, by InitModuleNode.
        }
    }
}
