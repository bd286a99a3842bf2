/*
 * Moves a harbor worker back and forth between a ship point and a car point and pays income each
 * time it reaches the car. On the way back it carries a cargo box attached to a skeleton bone.
 * Init stores the points and starts MoveToShip. Update moves the worker and detects arrival with
 * FellowBase helpers, while SetState sets target, animation, facing and box visibility on entry.
 * The Wait stage at the ship ends either when the hold animation completes or, with the graphic
 * hidden, on the next Update.
 */
using DG.Tweening;
using Ixberex;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class HarborFellow : FellowBase
    {
        private float m_MoveSpeed = 3f;

        private State m_State;

        private Transform m_SpawnPos;
        private Transform m_CarPos;
        private Transform m_ShipPos;
        private Transform m_MoveToPos;

        private float m_RandomDeltaPosX;

        private int m_MoveDir = 1;

        private GameObject m_Box;
        private BoneFollowerGraphic m_BoneFollower;

        private Vector3 m_DeltaPos = Vector3.zero;

        public enum State
        {
            None,
            MoveToShip,
            Wait,
            MoveToCar
        }

        public void Init(BlockContent blockContent, Transform spawnPos, Transform carPos, Transform shipPos)
        {
            Init(blockContent);
            m_SpawnPos = spawnPos;
            m_CarPos = carPos;
            m_ShipPos = shipPos;
            // Each worker gets its own speed between 2.5 and 3.5.
            m_MoveSpeed += Random.Range(-0.5f, 0.5f);
            SetState(State.MoveToShip);
        }

        void Start()
        {
            // Finds the box by fixed child names and pins it to the bone man_jx so it follows the
            // skeleton. This reads m_SkeletonGraphic and m_BlockItemData, which must be set by the
            // time Start runs.
            m_Box = transform.Find("SkeletonGraphic (man)").Find("Box").gameObject;
            m_BoneFollower = m_Box.AddComponent<BoneFollowerGraphic>();
            m_BoneFollower.skeletonGraphic = m_SkeletonGraphic;
            m_BoneFollower.SetBone("man_jx");

            Image boxImage = m_Box.GetComponentInChildren<Image>();
            string path = m_BlockItemData.GetCargoImageName();
            TSingleton<SpriteLoader>.S.ResetImageSprite(path, boxImage);
            EnableBox(false);
        }

        private void EnableBox(bool enable)
        {
            // SetState can run from Init before Start has found the box, so the call is skipped
            // while m_Box is null.
            if (m_Box != null)
            {
                 m_Box.SetActive(enable);
            }
        }

        protected override void Update()
        {
            base.Update();
            if (m_MoveToPos == null)
            {
                return;
            }
            if (m_State == State.MoveToShip)
            {
                if (IsNearToTargetPos(m_MoveToPos, m_RandomDeltaPosX))
                {
                    SetState(State.Wait);
                }
                else
                {
                    // The step multiplies the per-worker speed, the global time scale, the
                    // remote-config factor, the instance speed scale and the frame time, e.g. 3 *
                    // 1 * 1 * 1 * 0.02 = 0.06 units.
                    m_DeltaPos.x = m_MoveDir * GetMoveSpeed() * GameConfig.s_TimeScale * TSingleton<GameConfig>.S.fellowMoveSpeedScaleInRemoteCofing * m_SpeedScale * Time.deltaTime;
                    transform.position += m_DeltaPos;
                }
                // Facing is recomputed only when the worker is judged too far from the target,
                // which turns it back toward the target after an overshoot.
                if (IsTooFarToTargetPos(m_MoveToPos))
                {
                    SetPlayerFaceDirection(m_MoveToPos.position.x);
                }
            }
            else if(m_State == State.MoveToCar)
            {
                if (IsNearToTargetPos(m_MoveToPos, m_RandomDeltaPosX))
                {
                    // Entering MoveToShip hides the box first, then income is paid for the
                    // delivered cargo.
                    SetState(State.MoveToShip);
                    GetMoney();
                }
                else
                {
                    m_DeltaPos.x = m_MoveDir * GetMoveSpeed() * GameConfig.s_TimeScale * TSingleton<GameConfig>.S.fellowMoveSpeedScaleInRemoteCofing * m_SpeedScale * Time.deltaTime;
                    transform.position += m_DeltaPos;
                }
                if (IsTooFarToTargetPos(m_MoveToPos))
                {
                    SetPlayerFaceDirection(m_MoveToPos.position.x);
                }
            }
            else if (m_State == State.Wait)
            {
                // With the graphic hidden, no hold animation runs, so this branch heads for the
                // car without delay.
                if(!m_IsShowingGraphic)
                {
                    SetState(State.MoveToCar);
                }
            }
        }

        private float GetMoveSpeed()
        {
            return m_MoveSpeed;
        }

        private void SetState(State state)
        {
            switch (state)
            {
                case State.None:
                    break;
                case State.MoveToShip:
                    m_MoveToPos = m_ShipPos;
                    PlayAnim("common_walk", true);
                    SetPlayerFaceDirection(m_MoveToPos.position.x);
                    EnableBox(false);
                    break;
                case State.Wait:
                    if (m_IsShowingGraphic)
                    {
                        // The box appears as the hold animation starts, and the worker turns
                        // toward the car when the animation completes.
                        PlayAnimWithCallback("harbor_hold", () => {
                            SetState(State.MoveToCar);
                        });
                        EnableBox(true);
                    }
                    break;
                case State.MoveToCar:
                    m_MoveToPos = m_CarPos;
                    PlayAnim("harbor_walk_1", true);
                    SetPlayerFaceDirection(m_MoveToPos.position.x);
                    break;
            }
            m_State = state;
        }

        private void SetPlayerFaceDirection(float targetPosX)
        {
            if (targetPosX > transform.position.x)
            {
                m_MoveDir = 1;
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                m_MoveDir = -1;
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        protected override void RefreshTalentRatio()
        {
            base.RefreshTalentRatio();
            // Replaces whatever ratio the base method set with the harbor income ratio.
            m_TalentRatio = TSingleton<GameConfig>.S.GetHarborIncomeRatio();
        }
    }
}
