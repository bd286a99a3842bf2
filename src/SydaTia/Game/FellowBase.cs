/*
 * The shared base for fellows. It sets up the Spine graphic, caches the block's income and pays it
 * into the player's coins, and hides the Spine graphic while its block content is off screen.
 * Subclasses call Init first and then use PlayAnim, PlayAnimWithCallback, GetMoney and
 * SpawnPopDialog. Those methods check m_IsShowingGraphic, which CheckVisible updates every 0.3 s
 * from Update. Events refresh the cached income when talents or this block change, and reapply the
 * animation speed when the money speed changes.
 */
using DG.Tweening;
using Ixberex;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class FellowBase : EventObj
    {
        protected Spine.AnimationState m_AnimationState;
        protected BlockData.BlockItemData m_BlockItemData;

        protected SkeletonGraphic m_SkeletonGraphic;
        protected string m_SkinName = string.Empty;

        /// <summary>
        /// Becomes false when CheckVisible finds the block content not visible; animations, coin
        /// effects and pop dialogs are skipped while it is false.
        /// </summary>
        protected bool m_IsShowingGraphic = true;

        protected float m_SpeedScale = 1f;

        protected BlockContent m_BlockContent;

        /// <summary>
        /// Written only by subclass overrides of RefreshTalentRatio.
        /// </summary>
        protected float m_TalentRatio;

        protected override void SetInterestEvent()
        {
            m_InteresetEvents = new int[] {
                (int)EventID.OnMoneySpeedUp,
                (int)EventID.OnMoneySpeedDown,
                (int)EventID.OnTalentUpgraded,
                (int)EventID.OnBlockUpgraded, (int)EventID.OnBlockReseted,
                (int)EventID.OnBlockUnlocked
            };
        }

        public override void HandleEvent(int eventId, params object[] param)
        {
            if (eventId == (int)EventID.OnMoneySpeedUp || eventId == (int)EventID.OnMoneySpeedDown)
            {
                if (m_SkeletonGraphic != null)
                {
                    // Combines the current game time scale with this fellow's click speed; for
                    // example, time scale 2 and speed scale 1 give an animation speed of 2.
                    m_SkeletonGraphic.timeScale = GameConfig.s_TimeScale * m_SpeedScale;
                }
            }
            else if(eventId == (int)EventID.OnTalentUpgraded)
            {
                UpdateIncome();
            }
            else if(eventId == (int)EventID.OnBlockUpgraded || eventId == (int)EventID.OnBlockReseted || eventId == (int)EventID.OnBlockUnlocked)
            {
                // Fellows without block data, such as one initialised with null, ignore block
                // events.
                if (m_BlockItemData != null)
                {
                    // OnBlockUnlocked passes the block id, the others the block data.
                    BlockData.BlockItemData blockItemData = param[0] as BlockData.BlockItemData ?? TSingleton<GameDataMgr>.S.GetBlockData().GetBlockItemData((int)param[0]);
                    if (blockItemData.blockId == m_BlockItemData.blockId)
                    {
                        UpdateIncome();
                    }
                }                
            }
        }

        private void UpdateIncome()
        {
            if(m_BlockItemData != null)
            {
                // Cached so GetMoney does not recompute income on each payout; it changes only
                // here, called from Init and the events above.
                m_Income = m_BlockItemData.GetIncome();
            }
        }

        protected void Init(BlockContent blockContent)
        {
            // With null, the content and data stay unset, which turns off visibility checks and
            // leaves no parent for coin effects.
            if (blockContent != null)
            {
                m_BlockContent = blockContent;
                m_BlockItemData = blockContent.BlockItemData;
            }

            // Needs a SkeletonGraphic among the children; PlayAnim reads the animation state again
            // if it is still null.
            m_SkeletonGraphic = GetComponentInChildren<SkeletonGraphic>();           
            m_AnimationState = m_SkeletonGraphic.AnimationState;
            UpdateIncome();            
        }

        protected void PlayAnim(string name, bool loop)
        {
            // Exceptions from setting the animation are logged, not rethrown.
            try
            {
                // While hidden, no animation is set, so when the graphic reappears it shows
                // whatever it was playing before.
                if (m_IsShowingGraphic)
                {
                    if (m_AnimationState == null)
                    {
                        m_AnimationState = m_SkeletonGraphic.AnimationState;
                    }
                    m_AnimationState.SetAnimation(0, name, loop);
                }
            }
            catch(Exception e)
            {
                Log.e("Error in fellowbase PlayAnim:" + e.ToString() + e.StackTrace);
            }
        }

        protected void PlayAnimWithCallback(string name, Action callback)
        {
            if (m_IsShowingGraphic)
            {
                if (m_AnimationState == null)
                {
                    m_AnimationState = m_SkeletonGraphic.AnimationState;
                }
                // Plays once on track 0, replacing whatever is running on that track.
                var track = m_AnimationState.SetAnimation(0, name, false);
                // The handler is attached to this track entry, so it answers this play and not
                // later animations.
                track.Complete += (entry) =>
                {
                    callback.Invoke();
                };
            }
            else
            {
                // Hidden fellows get the callback at once, inside this call, before
                // PlayAnimWithCallback returns.
                callback.Invoke();
            }
        }

        private BigInteger m_Income;
        private RectTransform m_RectTransform;
        protected void GetMoney()
        {
            // Coins are added whether or not the fellow is visible; only the effect is skipped.
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddCoinNum(m_Income);
            if (m_IsShowingGraphic)
            {
                if(m_RectTransform == null)
                {
                    m_RectTransform = GetComponent<RectTransform>();
                }
                PlayCoinRewardEffect(m_Income, m_RectTransform.anchoredPosition3D);
            }
        }

        protected bool IsNearToTargetPos(Transform targetPos, float randomDeltaX)
        {
            float xDelta = Mathf.Abs((transform.position.x + randomDeltaX) - targetPos.position.x);
            // The arrival tolerance is 0.5 world units on x; y is ignored.
            return xDelta < 0.5f;
        }

        protected bool IsNearToTargetPos(Vector3 targetPos, float randomDeltaX)
        {
            float xDelta = Mathf.Abs((transform.position.x + randomDeltaX) - targetPos.x);
            return xDelta < 0.5f;
        }

        protected virtual bool IsTooFarToTargetPos(Transform targetPos)
        {
            float xDelta = Mathf.Abs(transform.position.x - targetPos.position.x);
            return xDelta > 10f;
        }

        protected void PlayCoinRewardEffect(BigInteger coinNum, Vector3 pos)
        {
            GameObject coinReward = Ixberex.TSingleton<UILoader>.S.SpawnCoinReward();
            // Parented under the block content, so m_BlockContent must be set; the position passed
            // in is the fellow's anchoredPosition3D.
            coinReward.transform.SetParent(m_BlockContent.transform);
            coinReward.GetComponent<CoinReward>().ShowCoinRewardEffect(pos, coinNum);
        }

        public void SetSkin(string skinName)
        {
            // Only stored here; Update applies it on a later frame.
            m_SkinName = skinName;
        }

        /// <summary>
        /// The skin is applied on the next Update when it differs from the current one (none while
        /// the default skin is in use), and slots are reset so attachments match the new skin.
        /// </summary>
        protected virtual void Update()
        {
            try
            {
                CheckVisible();
                if (!string.IsNullOrEmpty(m_SkinName))
                {
                    string curSkinName = m_SkeletonGraphic.Skeleton.Skin?.name;
                    if (curSkinName != m_SkinName)
                    {
                        m_SkeletonGraphic.Skeleton.SetSkin(m_SkinName);
                        m_SkeletonGraphic.Skeleton.SetSlotsToSetupPose();
                    }
                }
            }catch(Exception e)
            {
                Log.e("Error in fellowbase update:" + e.ToString() + e.StackTrace);
            }
        }

        public void IncreaseSpeed(bool increase)
        {
            if (increase)
            {
                m_SpeedScale = Define.CLICK_SPEED_SCALE;
            }
            else
            {
                m_SpeedScale = 1f;
            }
            // Takes effect at once; for instance, a speed scale of 2 at time scale 1.5 gives an
            // animation speed of 3.
            m_SkeletonGraphic.timeScale = GameConfig.s_TimeScale * m_SpeedScale;
        }

        private float m_CheckVisibleTime;
        private float m_CheckVisibleInterval = 0.3f;

        private void CheckVisible()
        {
            // Fellows without block content keep m_IsShowingGraphic true.
            if (m_BlockContent == null)
            {
                return;
            }

            m_CheckVisibleTime += Time.deltaTime;
            if (m_CheckVisibleTime < m_CheckVisibleInterval)
            {
                return;
            }
            m_CheckVisibleTime = 0f;

            bool isItemVisible = m_BlockContent.IsItemVisible();
            // SetActive is called only when visibility changes, not on every check.
            if (isItemVisible)
            {
                if(!m_IsShowingGraphic)
                {
                    m_SkeletonGraphic.gameObject.SetActive(true);
                    m_IsShowingGraphic = true;
                }
            }
            else
            {
                if(m_IsShowingGraphic)
                {
                    m_SkeletonGraphic.gameObject.SetActive(false);
                    m_IsShowingGraphic = false;
                }
            }

            
        }

        protected void SpawnPopDialog(Vector3 pos)
        {
            if(!m_IsShowingGraphic)
            {
                return;
            }
            // Handed the block content along with the position, so the dialog is placed for this
            // block.
            TSingleton<PopDialogMgr>.S.SpawnPopDialog(pos, m_BlockContent);
        }

        protected virtual void RefreshTalentRatio()
        {
            
        }
    }
}
