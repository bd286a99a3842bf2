namespace Ixberex
{
    /// <summary>
    /// Game state service, set up when the gameplay starts.
    /// </summary>
    public class GameStateMgr : TSingleton<GameStateMgr>
    {
        public void Init()
        {
            // Called once when the gameplay starts; the state needs no set-up.
        }
    }
}
