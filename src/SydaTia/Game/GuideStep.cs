namespace SydaTia.Game
{
    /// <summary>
    /// Guide step ids; the steps of guide N are numbered from N * 1000.
    /// </summary>
    public enum GuideStep
    {
        /// <summary>
        /// The first step of the LevelUp guide.
        /// </summary>
        EventLevelUpgrate = 3001,
    }
}
