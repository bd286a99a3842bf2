/*
 * Sets a fixed main panel layout: the talent, shop, task and setting buttons and the treasure box
 * are shown, while the bottom UI and the level object are hidden. MainGamePanel calls Init once
 * during its setup when this component is on the same object.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class MainGamePanelABTest : MonoBehaviour
    {
		[SerializeField] private GameObject m_LevelObj;
		[SerializeField] private GameObject m_MoneyObj;
        [SerializeField] private GameObject m_DiamondObj;
		[SerializeField] private GameObject m_TreasureBoxObj;

		[SerializeField] private GameObject m_TalentBtn;
		[SerializeField] private GameObject m_ShopBtn;
		[SerializeField] private GameObject m_TaskBtn;
		[SerializeField] private GameObject m_SettingBtn;
		[SerializeField] private BottomUI m_BottomUIObj;

        /// <summary>
        /// Only toggles active states, so calling it more than once gives the same result.
        /// </summary>
        public void Init()
        {
            m_TalentBtn.SetActive(true);

            m_ShopBtn.SetActive(true);

            m_TaskBtn.SetActive(true);
            
            m_SettingBtn.SetActive(true);

            m_BottomUIObj.gameObject.SetActive(false);

            m_LevelObj.SetActive(false);

            m_TreasureBoxObj.SetActive(true);
        }
    }
}
