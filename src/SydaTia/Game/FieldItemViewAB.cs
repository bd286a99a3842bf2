/*
 * Holds a block tile's star icons, progress bars and texts, and offers small setters for them. The
 * star images are only ever switched on here, never off. Both fill setters write the value
 * straight to Image.fillAmount without clamping. The income and name texts are exposed so callers
 * can set them directly.
 */
using DG.Tweening;
using SydaTia.Game;
using Ixberex;
using Ixberex.Extension;
using IxberexExtension;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class FieldItemViewAB : MonoBehaviour
    {
        [SerializeField]
        private Image m_Star2Img;

        [SerializeField]
        private Image m_Star3Img;

        [SerializeField]
        private Text m_IncomeText;

        [SerializeField]
        private Image m_ProgressImg;

        [SerializeField]
        private Image m_UnlockedProgressImg;

        [SerializeField]
        private Text m_BlockNameText;

        [SerializeField]
        private Text m_LevelProgressText;

        public Text IncomeText { get => m_IncomeText; }

        public Text BlockNameText { get => m_BlockNameText; }

        public void SetStar2ImgShow()
        {
            m_Star2Img.enabled = true;
        }

        public void SetStar3ImgShow()
        {
            m_Star3Img.enabled = true;
        }

        public void UpdateStarProgress(float fill, int curLevel)
        {
            m_ProgressImg.fillAmount = fill;
            // The label is the fixed prefix, then curLevel, then the maximum from
            // Define.BLOCK_UPGRADE_LEVEL_MAX. Fill is set separately and is not checked against
            // curLevel.
            m_LevelProgressText.text = "等级: " + curLevel + " / " + Define.BLOCK_UPGRADE_LEVEL_MAX;
        }

        public void UpdateUnlockProgress(float fill)
        {
            m_UnlockedProgressImg.fillAmount = fill;
        }
    }
}
