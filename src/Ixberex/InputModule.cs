namespace Ixberex
{
    /// <summary>
    /// The input module in GameMgr; it starts InputMgr's touch forwarding.
    /// </summary>
    public class InputModule : AbstractModule
    {
        protected override void OnComAwake()
        {
            TSingleton<InputMgr>.S.Init();
        }
    }
}
