    /*
     * Tracks progress on the current mission and counts only the kind of progress that the
     * mission's config type asks for. The config row is fetched lazily from TDMissionConfigTable
     * by curMissionId. OnMissionDone moves to the next id, clamps it at the maximum and clears all
     * counters. The coin total is a BigInteger, mirrored in missionCashNum so it is saved as a
     * string and rebuilt by Init.
     */
    using Ixberex;
    using UnityEngine;

    namespace SydaTia.Game
    {
        public class MissionData : DataDirtyHandler
        {
            public int curMissionId = 1;
            /// <summary>
            /// Saved decimal form of m_CoinNum; it is kept in step on every change.
            /// </summary>
            public string missionCashNum = string.Empty;
            public int talentUpgradedNum = 0;
            public bool isCallAnswered = false;
            /// <summary>
            /// Set only when OnMissionDone steps past Define.MISSION_MAX_ID.
            /// </summary>
            public bool allComplete;

            BigInteger m_CoinNum;
            /// <summary>
            /// Cached config row for curMissionId; it starts as null after a load and is fetched on
            /// first use.
            /// </summary>
            TDMissionConfigTable.MissionItem m_CurItem;

            public void SetDefaultValue()
            {
                curMissionId = 1;
                m_CoinNum = new BigInteger(0);
                missionCashNum = m_CoinNum.ToString();
                talentUpgradedNum = 0;
                isCallAnswered = false;
                SetDataDirty();
            }

            public void OnMissionDone(int id)
            {
                // If MISSION_MAX_ID were 10, finishing mission 10 gives 11, which is clamped back
                // to 10 and marks allComplete.
                curMissionId = id + 1;
                if (curMissionId > Define.MISSION_MAX_ID)
                {
                    curMissionId = Define.MISSION_MAX_ID;
                    allComplete = true;
                }

                m_CurItem = TDMissionConfigTable.GetMissionItem(curMissionId);
                // Progress is cleared so the next mission starts from zero.
                ResetData();

                SetDataDirty();
            }

            void ResetData()
            {
                isCallAnswered = false;
                m_CoinNum = new BigInteger(0);
                missionCashNum = "0";
                talentUpgradedNum = 0;
            }

            /// <summary>
            /// Rebuilds the coin total from the saved string after a load; it should run before
            /// AddCoinNum.
            /// </summary>
            public void Init()
            {
                if (m_CoinNum == null)
                {
                    m_CoinNum = new BigInteger(missionCashNum);
                }
            }

            public void AddCoinNum(BigInteger delta)
            {
                // PlayerInfoData.AddCoinNum forwards every change, including spending, so negative
                // deltas are ignored to keep progress from going down.
                if (delta < 0)
                {
                    return;
                }

                if (m_CurItem == null)
                {
                    m_CurItem = TDMissionConfigTable.GetMissionItem(curMissionId);
                }

                // Coins count only while the current mission is a CollectCash mission; otherwise
                // nothing changes and nothing is marked dirty.
                if (m_CurItem.type == MissionType.CollectCash)
                {
                    m_CoinNum = m_CoinNum + delta;
                    missionCashNum = m_CoinNum.ToString();

                    SetDataDirty();
                }
            }

            public void OnPhoneAnswered()
            {
                if (m_CurItem == null)
                {
                    m_CurItem = TDMissionConfigTable.GetMissionItem(curMissionId);
                }

                // Answering the phone counts only for an AnswerCall mission.
                if (m_CurItem.type == MissionType.AnswerCall)
                {
                    isCallAnswered = true;
                    SetDataDirty();
                }
            }

            /// <summary>
            /// TalentData.OnTalentUpgrade calls this with 1 for each upgrade.
            /// </summary>
            public void OnTalentUpgraded(int delta)
            {
                if (delta < 0)
                {
                    return;
                }

                if (m_CurItem == null)
                {
                    m_CurItem = TDMissionConfigTable.GetMissionItem(curMissionId);
                }

                // Upgrades count only for an UpgradeSkill mission.
                if (m_CurItem.type == MissionType.UpgradeSkill)
                {
                    talentUpgradedNum = talentUpgradedNum + delta;

                    SetDataDirty();
                }
            }

            public BigInteger GetMissionCoinNum()
            {
                return m_CoinNum;
            }
        }
    }
