/*
 * A fellow that wanders between houses in a small state machine: it walks to a randomly chosen
 * house, plays an enter animation, waits about two seconds, plays a leave animation, then picks
 * another house. Init stores the spawn point and house list, jitters speed and wait time, and
 * enters MoveToTarget, which picks the first target at once. Animation completion callbacks
 * normally advance Enter and GetOut. While the graphic is hidden, Update moves those states on
 * itself.
 */
using Ixberex;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CasinoPlayer : FellowBase
    {
        private int m_MoveDir = 1;
        /// <summary>
        /// World units per second; Init shifts it by up to ±0.5 for each fellow.
        /// </summary>
        private float m_MoveSpeed = 5f;

        private Transform m_SpawnPos;
        private List<Transform> m_HouseList;

        private Vector3 m_MoveToPos;
        private int m_LastHouseIndex = -1;
        /// <summary>
        /// An offset in [-0.5, 0.5], re-rolled with each target and added to this fellow's x when
        /// testing arrival, so fellows stop at slightly different spots.
        /// </summary>
        private float m_RandomDeltaPosX;

        public enum State
        {
            None,
            MoveToTarget,
            Enter,
            GetOut,
            Wait
        }

        private State m_State;

        private float m_WaitTime;
        /// <summary>
        /// Init shifts this by up to ±0.2 s.
        /// </summary>
        private float m_MaxWaitTime = 2f;
       
        public void Init(BlockContent blockContent, Transform spawnPos, List<Transform> houseList)
        {
            Init(blockContent); 
            m_SpawnPos = spawnPos;
            m_HouseList = houseList;
            m_MoveSpeed += UnityEngine.Random.Range(-0.5f, 0.5f);
            m_MaxWaitTime += UnityEngine.Random.Range(-0.2f, 0.2f);

            SetState(State.MoveToTarget);
        }

        protected override void Update()
        {
            base.Update();

            if (m_State == State.MoveToTarget)
            {
                // A target more than 10 units away in x is replaced by a new house pick, and the
                // facing follows it.
                bool isTooFar = IsTooFarToTargetPos(m_MoveToPos);
                if(isTooFar)
                {
                    m_MoveToPos = GetTargetPos();
                    SetPlayerFaceDirection(m_MoveToPos.x);
                }

                bool isNear = IsNearToTargetPos(m_MoveToPos, m_RandomDeltaPosX);
                // Arrival means within 0.5 units in x after adding the offset. For example, at x
                // 3.2 with offset 0.3 and a target at 3.9 the gap is 0.4, so the fellow enters.
                if (isNear)
                {
                    SetState(State.Enter);
                }
                else
                {
                    // Moves only along world x, with the sign taken from SetPlayerFaceDirection;
                    // the click speed scale is not applied here.
                    transform.position += new Vector3(m_MoveDir * m_MoveSpeed * GameConfig.s_TimeScale * Time.deltaTime, 0f, 0f);
                }
            }
            else if(m_State == State.Wait)
            {
                m_WaitTime += Time.deltaTime;
                if(m_WaitTime > m_MaxWaitTime)
                {
                    SetState(State.GetOut);
                }
            }
            else if(m_State == State.Enter)
            {
                // While hidden, the enter callback already ran inside SetState before m_State was
                // set to Enter, so this check is what moves the fellow on to Wait.
                if (!m_IsShowingGraphic)
                {
                    SetState(State.Wait);
                }
            }
            else if(m_State == State.GetOut)
            {
                // Likewise for GetOut: the fellow goes back to walking when it is hidden, which
                // picks another house.
                if (!m_IsShowingGraphic)
                {
                    SetState(State.MoveToTarget);
                }
            }
        }

        private void SetState(State state)
        {
            switch (state)
            {
                case State.MoveToTarget:

                    m_MoveToPos = GetTargetPos();

                    PlayAnim("common_walk", true);
                    SetPlayerFaceDirection(m_MoveToPos.x);
                    break;
                case State.Enter:

                    PlayAnimWithCallback("common_idle1", () =>
                    {
                        SetState(State.Wait);
                    });
                    break;
                case State.GetOut:
                    PlayAnimWithCallback("common_idle1", () =>
                    {
                        SetState(State.MoveToTarget);
                        HideBody(false);
                    });
                    break;
                case State.Wait:
                    m_WaitTime = 0f;
                    break;
                default:
                    break;
            }
            // Assigned after the switch, so a state set by a callback that ran synchronously is
            // overwritten with this one.
            m_State = state;
        }

        private void HideBody(bool hide)
        {

        }

        private void SetPlayerFaceDirection(float targetPosX)
        {
            if(targetPosX > transform.position.x)
            {
                m_MoveDir = 1;
                // The x scale is -1 when the target is to the right and +1 otherwise.
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                m_MoveDir = -1;
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        /// <summary>
        /// Picks a house other than the last one visited (the only one, when there is one), with a
        /// ±1.5 unit random offset along x.
        /// </summary>
        private Vector3 GetTargetPos()
        {
            int houseNum = m_HouseList.Count;
            // Integer Range excludes the upper bound, so indices run from 0 to houseNum - 1.
            int randomIndex = UnityEngine.Random.Range(0, houseNum);
            while(randomIndex == m_LastHouseIndex)
            {
                if(houseNum == 1)
                {
                    break;
                }
                else
                {
                    randomIndex = UnityEngine.Random.Range(0, houseNum);
                }
            }
            m_LastHouseIndex = randomIndex;

            m_RandomDeltaPosX = UnityEngine.Random.Range(-0.5f, 0.5f);

            return m_HouseList[randomIndex].position + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0f, 0f);
        }

        protected bool IsTooFarToTargetPos(Vector3 targetPos)
        {
            float xDelta = Mathf.Abs(transform.position.x - targetPos.x);
            // The same 10-unit x rule as FellowBase's Transform overload, here taking a position.
            return xDelta > 10f;
        }

    }
}
