namespace Ixberex
{
    /// <summary>
    /// The guide's module in GameMgr: it creates GuideMgr, which keeps the guides' progress.
    /// </summary>
    public class GuideModule : AbstractModule
    {
        private GuideMgr m_GuideMgr;

        protected override void OnComAwake()
        {
            m_GuideMgr = TMonoSingleton<GuideMgr>.S;
        }
    }
}
