namespace SydaTia.Game
{
    /// <summary>
    /// Guide ids as GuideMgr knows them.
    /// </summary>
    public enum GuideID
    {
        /// <summary>
        /// The super upgrade guide, started at SUPER_UPGRADE_TUTORIAL_TRIGGER_BLOCK_ID.
        /// </summary>
        UPGRADE = Define.TUTORIAL_SUPER_UPGRADE_ID,
    }
}
