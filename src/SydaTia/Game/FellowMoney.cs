/*
 * Runs a walker on a repeating 10-second timer. From None it walks from the spawn point to the
 * target, plays one arrival animation, walks back and hides. SetState sets target, animation and
 * facing on entry, and Update only moves the walker and detects arrival. The completion of the
 * arrival animation is what moves it from Wait to MoveBack. It listens to no events, and its timer
 * is cancelled on destroy.
 */
using DG.Tweening;
using Ixberex;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class FellowMoney : EventObj
    {
        [SerializeField] private Transform m_SpawnPos;
        [SerializeField] private Transform m_TargetPos;

        protected SkeletonGraphic m_SkeletonGraphic;
        protected Spine.AnimationState m_AnimationState;
        protected bool m_IsShowingGraphic = true;

        private State m_State;
        private Transform m_MoveToPos;
        private float m_MoveSpeed = 2f;
        private int m_MoveDir = 1;
        private float m_ShowInterval = 10f;
        /// <summary>
        /// Id returned by the timer, kept so OnDestroy can cancel it; -1 until Init runs.
        /// </summary>
        private int m_ShowTimerId = -1;

        public enum State
        {
            None,
            MoveToBoss,
            Wait,
            MoveBack
        }

        protected override void SetInterestEvent()
        {

        }

        public override void HandleEvent(int eventId, params object[] param)
        {

        }

        void Start()
        {
            Init();
        }

        protected void Init()
        {
            m_SkeletonGraphic = GetComponentInChildren<SkeletonGraphic>();
            m_AnimationState = m_SkeletonGraphic.AnimationState;

            SetState(State.None);

            m_ShowTimerId = TMonoSingleton<Timer>.S.Post2Really(Show, m_ShowInterval, -1);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The repeating timer would otherwise go on calling Show on the destroyed walker.
            TMonoSingleton<Timer>.S.Cancel(m_ShowTimerId);
        }

        private void Show(int count)
        {
            // Ticks during a visit are ignored, so at most one visit runs at a time.
            if (m_State == State.None)
            {
                SetState(State.MoveToBoss);
            }
        }

        protected void PlayAnim(string name, bool loop)
        {
            m_AnimationState.SetAnimation(0, name, loop);
        }

        protected void PlayAnimWithCallback(string name, Action callback)
        {
            TrackEntry trackEntry = m_AnimationState.SetAnimation(0, name, false);
            trackEntry.Complete += entry =>
            {
                callback();
            };
        }

        private void ShowSpine(bool show)
        {
            m_SkeletonGraphic.gameObject.SetActive(show);
        }

        protected void Update()
        {
            // Null until the first MoveToBoss, so nothing moves before the timer first fires.
            if (m_MoveToPos == null)
            {
                return;
            }
            // There is no Wait branch: the walker stands still until the arrival animation's
            // completion callback switches it to MoveBack.
            if (m_State == State.MoveToBoss)
            {
                // Arrival means passing left of the target's x, so the target is expected left of
                // the spawn point. MoveBack finishes once x passes right of the spawn.
                if (transform.position.x < m_MoveToPos.position.x)
                {
                    SetState(State.Wait);
                }
                else
                {
                    transform.position += new Vector3(m_MoveDir * m_MoveSpeed * GameConfig.s_TimeScale * Time.deltaTime, 0f, 0f);
                }
            }
            else if (m_State == State.MoveBack)
            {
                if (transform.position.x > m_MoveToPos.position.x)
                {
                    SetState(State.None);
                }
                else
                {
                    transform.position += new Vector3(m_MoveDir * m_MoveSpeed * GameConfig.s_TimeScale * Time.deltaTime, 0f, 0f);
                }
            }
        }

        private void SetState(State state)
        {
            switch (state)
            {
                case State.None:
                    ShowSpine(false);
                    break;
                case State.MoveToBoss:
                    m_MoveToPos = m_TargetPos;
                    ShowSpine(true);
                    PlayAnim("walk_2", true);
                    SetPlayerFaceDirection(m_MoveToPos.position.x);
                    break;
                case State.Wait:
                    // Plays the arrival animation once. Its completion starts the walk back, after
                    // m_State has been set to Wait below.
                    PlayAnimWithCallback("outwell", () => {
                        SetState(State.MoveBack);
                    });
                    break;
                case State.MoveBack:
                    m_MoveToPos = m_SpawnPos;
                    PlayAnim("walk_1", true);
                    SetPlayerFaceDirection(m_MoveToPos.position.x);
                    break;
                default:
                    break;
            }
            m_State = state;
        }

        private void SetPlayerFaceDirection(float targetPosX)
        {
            // Heading right gives x scale -1 and heading left +1, the reverse of the bunny girl
            // walker.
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
    }
}
