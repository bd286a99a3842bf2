/*
 * Runs a visiting character that walks from a spawn point to a target point, waits there offering
 * a telephone panel, then walks back and hides. A visit starts on a repeating timer or when a
 * particular block unlocks. SetState sets the target, the animation and the facing when each stage
 * begins, and Update moves the character and ends each stage. The click button, the timer and two
 * events only move it out of None or Wait. Movement is scaled by GameConfig.s_TimeScale, but
 * waiting counts plain Time.deltaTime.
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
    public class FellowBunnyGirl : EventObj
    {
        [SerializeField] private Transform m_SpawnPos;
        [SerializeField] private Transform m_TargetPos;
        [SerializeField] private Button m_ClickBtn;

        protected SkeletonGraphic m_SkeletonGraphic;
        protected Spine.AnimationState m_AnimationState;
        protected bool m_IsShowingGraphic = true;

        /// <summary>
        /// Current stage. It is assigned at the end of SetState, so code inside that switch still
        /// sees the previous stage.
        /// </summary>
        private State m_State;
        private Transform m_MoveToPos;
        private float m_MoveSpeed = 3f;
        private float m_WaitTime = 0;
        private int m_MoveDir = 1;
        /// <summary>
        /// Seconds spent in Wait before walking back, in the branches that count time. It is also
        /// written into m_WaitTime when the panel closes, which ends the wait at once.
        /// </summary>
        private float m_TotalWaitTime = 20f;
        private float m_ShowInterval = 60f;
        private bool m_IsShowingTelephonePanel = false;

        public enum State
        {
            None,
            MoveToBoss,
            Wait,
            MoveBack
        }

        protected override void SetInterestEvent()
        {
            m_InteresetEvents = new int[] { (int)EventID.OnTelephonePanelClosed, (int)EventID.OnBlockUnlocked };
        }

        public override void HandleEvent(int eventId, params object[] param)
        {
            switch (eventId)
            {
                // Closing the panel clears the pause flag and fills the wait timer, so the next
                // Update in Wait sees 20 >= 20 and walks back. This also ends a wait in the
                // tutorial branch that never counts time by itself.
                case (int)EventID.OnTelephonePanelClosed:
                    m_IsShowingTelephonePanel = false;
                    m_WaitTime = m_TotalWaitTime;
                    break;
                case (int)EventID.OnBlockUnlocked:
                    // The first parameter is cast to int, so the event must carry the unlocked
                    // block id there.
                    int blockId = (int)param[0];
                    if (blockId == Define.BUNNY_GIRL_TUTORIAL_TRIGGER_BLOCK_ID)
                    {
                        bool tutorialChanged = AbTestActor.IsTutorialChanged();
                        // The walk starts only from None, so a visit that is already under way is
                        // left alone.
                        bool blockUnlocked = GameDataMgr.S.GetBlockData().GetMaxUnlockedBlockId() >= Define.BUNNY_GIRL_TUTORIAL_TRIGGER_BLOCK_ID;
                        if(tutorialChanged && blockUnlocked && m_State == State.None)
                        {
                            SetState(State.MoveToBoss);
                        }
                    }
                    break;
            }
        }

        void Start()
        {
            Init();
        }

        protected void Init()
        {
            m_IsShowingTelephonePanel = false;

            m_SkeletonGraphic = GetComponentInChildren<SkeletonGraphic>();
            // Both lookups expect a SkeletonGraphic among the children, and every later animation
            // call goes through this cached state.
            m_AnimationState = m_SkeletonGraphic.AnimationState;

            // Hides the skeleton. m_MoveToPos is still null, so Update does nothing until the
            // first MoveToBoss.
            SetState(State.None);

            // Clicks outside Wait are ignored, so the panel opens only while the character stands
            // at the target.
            m_ClickBtn.onClick.AddListener(() => {
                if(m_State == State.Wait)
                {
                    ShowBunnyGirlPanel();
                }
            });

            // Show is called every 60 seconds; a call during a running visit changes nothing.
            TMonoSingleton<Timer>.S.Post2Really(Show, m_ShowInterval, -1);
        }

        private void Show(int count)
        {
            bool tutorialChanged = AbTestActor.IsTutorialChanged();
            bool blockUnlocked = GameDataMgr.S.GetBlockData().GetMaxUnlockedBlockId() >= Define.BUNNY_GIRL_TUTORIAL_TRIGGER_BLOCK_ID;

            // Under the changed tutorial, a visit also needs the trigger block unlocked. Otherwise
            // any tick in None starts one.
            if (tutorialChanged)
            {
                if(blockUnlocked && m_State == State.None)
                {
                    SetState(State.MoveToBoss);
                }
            }
            else if (m_State == State.None)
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
            // The callback runs on this track entry's Complete event, once the non-looping
            // animation reaches its end.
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
            if (m_MoveToPos == null)
            {
                return;
            }
            if(m_State == State.MoveToBoss)
            {
                // Arrival means passing the target's x, so the target is expected to lie right of
                // the spawn point. MoveBack checks the opposite side.
                if(transform.position.x > m_MoveToPos.position.x)
                {
                    SetState(State.Wait);
                }
                else
                {
                    // Example: at speed 3, time scale 2 and a 0.016 s frame, the step is 3 * 2 *
                    // 0.016 = 0.096 units along x.
                    transform.position += new Vector3(m_MoveDir * m_MoveSpeed * GameConfig.s_TimeScale * Time.deltaTime, 0f, 0f);
                }
            }
            else if(m_State == State.MoveBack)
            {
                if (transform.position.x < m_MoveToPos.position.x)
                {
                    SetState(State.None);
                }
                else
                {
                    transform.position += new Vector3(m_MoveDir * m_MoveSpeed * GameConfig.s_TimeScale * Time.deltaTime, 0f, 0f);
                }
            }
            else if (m_State == State.Wait)
            {
                // While the telephone panel is open the wait timer is frozen.
                if (m_IsShowingTelephonePanel)
                {
                    return;
                }

                // Under the changed tutorial, time counts only after the bunny girl guide is
                // finished. Before that, the stay ends only when the panel-closed event fills
                // m_WaitTime.
                if (AbTestActor.IsTutorialChanged())
                {
                    if(TMonoSingleton<GuideMgr>.S.IsGuideFinish(Define.TUTORIAL_BUNNY_GIRL_ID))
                    {
                        m_WaitTime += Time.deltaTime;
                        if (m_WaitTime >= m_TotalWaitTime)
                        {
                            SetState(State.MoveBack);
                            m_WaitTime = 0;
                        }
                    }
                    else
                    {
                        if (m_WaitTime >= m_TotalWaitTime)
                        {
                            SetState(State.MoveBack);
                            m_WaitTime = 0;
                        }
                    }
                }
                else
                {
                    m_WaitTime += Time.deltaTime;
                    if (m_WaitTime >= m_TotalWaitTime)
                    {
                        SetState(State.MoveBack);
                        m_WaitTime = 0;
                    }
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
                    PlayAnim("walk", true);
                    SetPlayerFaceDirection(m_MoveToPos.position.x);
                    break;
                case State.Wait:
                    // Plays give once, then loops call until the next state replaces it.
                    PlayAnimWithCallback("give", () => {
                        PlayAnim("call", true);
                    });
                    TSingleton<EventSystem>.S.Send(EventID.OnBunnyGirlWaiting);
                    break;
                case State.MoveBack:
                    m_MoveToPos = m_SpawnPos;
                    PlayAnim("walk", true);
                    SetPlayerFaceDirection(m_MoveToPos.position.x);
                    break;
                default:
                    break;
            }
            m_State = state;
        }

        private void SetPlayerFaceDirection(float targetPosX)
        {
            // Sets the walk direction and mirrors the sprite: x scale +1 when heading right, -1
            // when heading left.
            if (targetPosX > transform.position.x)
            {
                m_MoveDir = 1;
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                m_MoveDir = -1;
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }

        private void ShowBunnyGirlPanel()
        {
            // The flag is cleared only by the OnTelephonePanelClosed event.
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.TelephonePanel, null);
            m_IsShowingTelephonePanel = true;
        }
    }
}
