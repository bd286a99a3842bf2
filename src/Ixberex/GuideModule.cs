namespace Ixberex
{
    /// <summary>
    /// The guide's module in GameMgr: it starts GuideMgr, which runs the guides and keeps their
    /// progress.
    /// </summary>
    public class GuideModule : AbstractModule
    {
        private GuideMgr m_GuideMgr;

        protected override void OnComAwake()
        {
            m_GuideMgr = TMonoSingleton<GuideMgr>.S;
            m_GuideMgr.InitGuideMgr();
        }
    }
}
