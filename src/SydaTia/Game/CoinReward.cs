using Ixberex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// A pooled floating label over a block: the coins a payout earned, or the "+N" of new
    /// workers. It rises for a moment, then goes back to its pool (UILoader).
    /// </summary>
    public class CoinReward : MonoBehaviour
    {
        [SerializeField] private Text m_NumText;

        private const float RISE_DISTANCE = 60f;
        private const float RISE_TIME = 1f;

        public void ShowCoinRewardEffect(Vector3 pos, BigInteger coinNum)
        {
            Show(pos, "+" + StringHelper.FormatBigMoney(coinNum));
        }

        public void ShowAddGansterEffect(Vector3 pos, string text)
        {
            Show(pos, text);
        }

        /// <summary>
        /// pos is the anchored position in the new parent's space.
        /// </summary>
        private void Show(Vector3 pos, string text)
        {
            m_NumText.text = text;
            RectTransform rt = GetComponent<RectTransform>();
            rt.localScale = Vector3.one;
            rt.anchoredPosition3D = pos;
            transform.DOLocalMoveY(transform.localPosition.y + RISE_DISTANCE, RISE_TIME).OnComplete(() =>
            {
                TSingleton<UILoader>.S.RecycleObj(gameObject);
            });
        }
    }
}
