namespace SydaTia.Game
{
    /// <summary>
    /// The A/B test switches. The remote config gives none of them a value (its table has no rows),
    /// so each returns its default. The changed tutorial (RemoteConfigKey.tutorial_change) is on:
    /// the task, bunny girl, super upgrade and talent features arrive with their trigger blocks
    /// (Define.*_TUTORIAL_TRIGGER_BLOCK_ID). The other tests keep the original UI.
    /// </summary>
    public static class AbTestActor
    {
        public static bool IsTutorialChanged()
        {
            return true;
        }

        /// <summary>
        /// The new look of a locked block tile.
        /// </summary>
        public static bool IsLockedItemChanged()
        {
            return false;
        }

        /// <summary>
        /// The new look of an unlocked block tile.
        /// </summary>
        public static bool IsUnlockedItemChanged()
        {
            return false;
        }

        /// <summary>
        /// Every upgrade click opens PopUpgradePanel instead of upgrading at once.
        /// </summary>
        public static bool IsInUpgradePanelAlwaysShowTest()
        {
            return false;
        }

        /// <summary>
        /// PopUpgradePanel offers the ad upgrade itself, in place of the super upgrade panel.
        /// </summary>
        public static bool IsSuperUpgradeBtnShow()
        {
            return false;
        }
    }
}
