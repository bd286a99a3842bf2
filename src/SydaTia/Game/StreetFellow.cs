/*
 * Moves a street worker between randomly picked houses. At each house it knocks, plays a horror
 * animation, collects income, idles about two seconds and then picks another house. SetState sets
 * target, animation and facing on entry, and Update moves the worker and ends each stage, using
 * FellowBase helpers to judge distance to the target. When the graphic is hidden, the animations
 * are skipped and Update pays at once.
 */
using DG.Tweening;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;

namespace SydaTia.Game
{
    public class StreetFellow : FellowBase
    {
        private float m_MoveSpeed = 3f;

        private State m_State;

        private Transform m_SpawnPos;
        private List<Transform> m_HouseList;
        private Transform m_MoveToPos;

        private float m_RandomDeltaPosX;
        private float m_WaitTime = 0;

        private int m_MoveDir = 1;
        private int m_LastHouseIndex = -1;
        private float m_MaxWaitTime = 2;

        public enum State
        {
            None,
            MoveToTarget,
            KnockAndHorror,
            Wait
        }

        public void Init(BlockContent blockContent, Transform spawnPos, List<Transform> houseList)
        {
            Init(blockContent);
            m_SpawnPos = spawnPos;
            m_HouseList = houseList;
            // Speed ranges from 2.5 to 3.5 and the idle pause from 1.8 to 2.2 seconds, both rolled
            // once per worker.
            m_MoveSpeed += Random.Range(-0.5f, 0.5f);
            m_MaxWaitTime += Random.Range(-0.2f, 0.2f);
            SetState(State.MoveToTarget);
        }

        protected override void Update()
        {
            base.Update();
            if (m_State == State.MoveToTarget)
            {
                if (m_MoveToPos == null)
                {
                    return;
                }
                // A worker judged too far from its house drops it for a new random one and turns
                // toward it.
                if (IsTooFarToTargetPos(m_MoveToPos))
                {
                    m_MoveToPos = GetTargetPos();
                    SetPlayerFaceDirection(m_MoveToPos.position.x);
                }
                if (IsNearToTargetPos(m_MoveToPos, m_RandomDeltaPosX))
                {
                    SetState(State.KnockAndHorror);
                }
                else
                {
                    transform.position += new Vector3(m_MoveDir * m_MoveSpeed * GameConfig.s_TimeScale * m_SpeedScale * Time.deltaTime, 0f, 0f);
                }
            }
            else if (m_State == State.Wait)
            {
                // Counts plain Time.deltaTime, so GameConfig.s_TimeScale does not shorten the idle
                // pause.
                m_WaitTime += Time.deltaTime;
                if (m_WaitTime > m_MaxWaitTime)
                {
                    SetState(State.MoveToTarget);
                }
            }
            else if (m_State == State.KnockAndHorror)
            {
                if(!m_IsShowingGraphic)
                {
                    GetMoney();
                    SetState(State.Wait);
                }
            }
        }

        private void SetState(State state)
        {
            switch (state)
            {
                case State.None:
                    break;
                case State.MoveToTarget:
                    m_MoveToPos = GetTargetPos();
                    PlayAnim("common_walk", true);
                    SetPlayerFaceDirection(m_MoveToPos.position.x);
                    break;
                case State.KnockAndHorror:
                    if (m_IsShowingGraphic)
                    {
                        // The one-shot animations are chained, so payment and the switch to Wait
                        // happen only after the horror animation completes.
                        PlayAnimWithCallback("street_knock", () => {
                            PlayAnimWithCallback("street_horror", () => {
                                GetMoney();
                                SetState(State.Wait);
                            });
                        });
                    }
                    // The integer roll spans 0 to 119, so 29 of 120 values (about 24%) show a
                    // pop-up dialog 50 units above the worker.
                    int random = Random.Range(0, 120);
                    if(random > 90)
                    {
                        Vector3 pos = GetComponent<RectTransform>().anchoredPosition3D + new Vector3(0f, 50f, 0f);
                        SpawnPopDialog(pos);
                    }
                    break;
                case State.Wait:
                    m_WaitTime = 0;
                    PlayAnim("common_idle1", true);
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

        private Transform GetTargetPos()
        {
            if (m_HouseList == null)
            {
                return null;
            }
            int listCount = m_HouseList.Count;
            if (listCount < 1)
            {
                Log.e("House list is empty, this should not happen");
                return null;
            }

            // Rerolls until the pick differs from the previous house; with a single house the loop
            // is skipped and index 0 is reused. For example, with three houses and last index 1, a
            // roll of 1 repeats until 0 or 2 comes up.
            int randomIndex = UnityEngine.Random.Range(0, listCount);
            while (randomIndex == m_LastHouseIndex && listCount > 1)
            {
                randomIndex = UnityEngine.Random.Range(0, listCount);
            }
            m_LastHouseIndex = randomIndex;

            // A fresh offset of up to half a unit either way varies the stopping point at each
            // house.
            m_RandomDeltaPosX = Random.Range(-0.5f, 0.5f);

            return m_HouseList[randomIndex];
        }

        protected override void RefreshTalentRatio()
        {
            base.RefreshTalentRatio();
            m_TalentRatio = TSingleton<GameConfig>.S.GetStreetIncomeRatio();
        }
    }
}
