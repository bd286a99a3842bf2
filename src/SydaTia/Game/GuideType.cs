namespace SydaTia.Game
{
    /// <summary>
    /// Guide ids as GuideMgr knows them: LevelUp is the guide of a block reaching the top level
    /// (3), EnterMap the one after it (4), as FieldItemView checks them.
    /// </summary>
    public enum GuideType
    {
        LevelUp = 3,
        EnterMap = 4,
    }
}
