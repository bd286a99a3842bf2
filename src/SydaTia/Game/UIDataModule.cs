/*
 * Registers UI panels with UIDataTable. Each AddPanelData call ties an id from the UIID, EngineUI
 * or SDKUI enum to a prefab path relative to the prefixes that InitUIPath sets, plus a flag and a
 * trailing number. The static RegisterStaticPanel registers only the logo panel, with asset-bundle
 * mode off, and needs no module instance. OnComAwake later sets the prefixes again and registers
 * the full set with asset-bundle mode on.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class UIDataModule : AbstractModule 
	{
		public UIDataModule()
		{
		}

		/// <summary>
		/// Sets the prefixes before the registration call so that the logo panel's relative path is
		/// paired with them.
		/// </summary>
		public static void RegisterStaticPanel()
		{
			InitUIPath();
			// The mode is set before each batch of registrations: off here, on in
			// RegisterAllPanel.
			UIDataTable.SetABMode(false);
			UIDataTable.AddPanelData<UIID>( UIID.LogoPanel, null, "LogoPanel/LogoPanel", true, 0);
		}

		/// <summary>
		/// Calls InitUIPath again, so the prefixes are set even if RegisterStaticPanel was never
		/// called.
		/// </summary>
		protected override void OnComAwake()
		{
			InitUIPath();
			RegisterAllPanel();
		}
		/// <summary>
		/// Initializes the UI path.
		/// </summary>
		private static void InitUIPath()
		{
			// Panels and pages share one format string. A relative path such as Common/MsgBoxPanel
			// fills its {0} slot, giving Resources/UI/Panels/Common/MsgBoxPanel.
			PanelData.PREFIX_PATH = "Resources/UI/Panels/{0}";
			PageData.PREFIX_PATH = "Resources/UI/Panels/{0}";

		}

		private void RegisterAllPanel()
		{
			// Every panel added below is registered while asset-bundle mode is on.
			UIDataTable.SetABMode(true);
			UIDataTable.AddPanelData<EngineUI>( EngineUI.FloatMessagePanel, null, "Common/FloatMessagePanel", true, 1);
			UIDataTable.AddPanelData<EngineUI>( EngineUI.MsgBoxPanel, null, "Common/MsgBoxPanel", true, 1);
			UIDataTable.AddPanelData<EngineUI>( EngineUI.HighlightMaskPanel, null, "Guide/HighlightMaskPanel", true, 0);
			UIDataTable.AddPanelData<EngineUI>( EngineUI.GuideHandPanel, null, "Guide/GuideHandPanel", true, 0);
			UIDataTable.AddPanelData<EngineUI>( EngineUI.MaskPanel, null, "Common/MaskPanel", true, 1);
			UIDataTable.AddPanelData<EngineUI>( EngineUI.ColorFadeTransition, null, "Common/ColorFadeTransition", true, 1);
			// AdDisplayer is the only entry in this method that passes false as the fourth
			// argument.
			UIDataTable.AddPanelData<SDKUI>( SDKUI.AdDisplayer, null, "Common/AdDisplayer", false, 1);
			// This path has no folder part, so it sits directly under the prefix.
			UIDataTable.AddPanelData<SDKUI>( SDKUI.OfficialVersionAdPanel, null, "OfficialVersionAdPanel", true, 0);
			UIDataTable.AddPanelData<EngineUI>( EngineUI.RatePanel, null, "Common/RatePanel", true, 0);

			// These guide panels use UIID ids but live under GuidePanels, a different folder from
			// the EngineUI guide panels above.
			UIDataTable.AddPanelData<UIID>( UIID.GuideWordsPanel, null, "GuidePanels/GuideWordsPanel", true, 0);
			UIDataTable.AddPanelData<UIID>( UIID.UIClipPanel, null, "GuidePanels/UIClipPanel", true, 0);
			UIDataTable.AddPanelData<UIID>( UIID.SkipGuidePanel, null, "GuidePanels/SkipGuidePanel", true, 0);
			UIDataTable.AddPanelData<UIID>( UIID.UIParticalPanel, null, "Common/UIParticalPanel", true, 0);

			// Among the UIID entries, only MainGamePanel passes 1 as the last argument; every
			// other one passes 0.
			UIDataTable.AddPanelData<UIID>( UIID.MainGamePanel, null, "GamePanels/MainGamePanel", true,  1);
			UIDataTable.AddPanelData<UIID>( UIID.PopSuperUpgradePanel, null, "GamePanels/PopSuperUpgradePanel", true,  0);
			UIDataTable.AddPanelData<UIID>( UIID.PopResetPanel, null, "GamePanels/PopResetPanel", true,  0);
			UIDataTable.AddPanelData<UIID>( UIID.LevelUpPanel, null, "GamePanels/LevelUpPanel", true,  0);
			// The id name and the prefab name differ here: the id is OfflinePanel and the path
			// ends in OfflineRewardPanel.
			UIDataTable.AddPanelData<UIID>( UIID.OfflinePanel, null, "GamePanels/OfflineRewardPanel", true,  0);
			UIDataTable.AddPanelData<UIID>( UIID.BossFightPanel, null, "GamePanels/BossFightPanel", true,  0);
			UIDataTable.AddPanelData<UIID>( UIID.BossFightOverPanel, null, "GamePanels/BossFightOverPanel", true,  0);
			UIDataTable.AddPanelData<UIID>( UIID.TelephonePanel, null, "GamePanels/TelephonePanel", true,  0);
			UIDataTable.AddPanelData<UIID>( UIID.TalentPanel, null, "GamePanels/TalentPanel", true,  0);
			UIDataTable.AddPanelData<UIID>( UIID.ShopPanel, null, "GamePanels/ShopPanel", true,  0);
			UIDataTable.AddPanelData<UIID>( UIID.TaskPanel, null, "GamePanels/TaskPanel", true,  0);
			// The id is spelled SettingPanle, while the prefab path uses SettingPanel.
			UIDataTable.AddPanelData<UIID>( UIID.SettingPanle, null, "GamePanels/SettingPanel", true,  0);
			UIDataTable.AddPanelData<UIID>( UIID.TipPanel, null, "GamePanels/TipPanel", true,  0);
			UIDataTable.AddPanelData<UIID>( UIID.TreasureBoxPanel, null, "GamePanels/TreasureBoxPanel", true,  0);
            UIDataTable.AddPanelData<UIID>(UIID.SpeedUpPanel, null, "GamePanels/SpeedUpPanel", true, 0);
            UIDataTable.AddPanelData<UIID>(UIID.PopUpgradePanel, null, "GamePanels/PopUpgradePanel", true, 0);
            // MapPanel is the last registration; any panel without an entry here has no path
            // recorded by this module.
            UIDataTable.AddPanelData<UIID>(UIID.MapPanel, null, "GamePanels/MapPanel", true, 0);
        }
	}
}
//End of file
