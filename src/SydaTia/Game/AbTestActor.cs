namespace SydaTia.Game
{
    /// <summary>
    /// The A/B test switches, read from the remote config ("1" is on); a switch the config does not
    /// hold is off. As shipped, only the changed tutorial (RemoteConfigKey.tutorial_change) is on:
    /// the task, bunny girl, super upgrade and talent features arrive with their trigger blocks
    /// (Define.*_TUTORIAL_TRIGGER_BLOCK_ID).
    /// </summary>
    public static class AbTestActor
    {
        public static bool IsTutorialChanged()
        {
            return IsOn(RemoteConfigKey.tutorial_change.ToString());
        }

        /// <summary>
        /// The new look of a locked block tile.
        /// </summary>
        public static bool IsLockedItemChanged()
        {
            return IsOn("locked_item_change");
        }

        /// <summary>
        /// The new look of an unlocked block tile.
        /// </summary>
        public static bool IsUnlockedItemChanged()
        {
            return IsOn("unlocked_item_change");
        }

        /// <summary>
        /// Every upgrade click opens PopUpgradePanel instead of upgrading at once.
        /// </summary>
        public static bool IsInUpgradePanelAlwaysShowTest()
        {
            return IsOn("upgrade_panel_always_show");
        }

        /// <summary>
        /// PopUpgradePanel offers the ad upgrade itself, in place of the super upgrade panel.
        /// </summary>
        public static bool IsSuperUpgradeBtnShow()
        {
            return IsOn("super_upgrade_btn_show");
        }

        private static bool IsOn(string key)
        {
            return TDRemoteConfigTable.GetValue(key) == "1";
        }
    }
}
