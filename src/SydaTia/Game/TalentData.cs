    /*
     * Stores talent levels as a list of id and level pairs. Defaults create talents 1 to 10 at
     * level 0. An upgrade raises the level, capped at 9, then notifies EventSystem and counts one
     * step toward the mission. GetTalentData creates and stores an entry for an unknown id, so
     * callers always get an item back.
     */
    using Ixberex;
    using UnityEngine;
    using System.Collections.Generic;

    namespace SydaTia.Game
    {
        public class TalentData : DataDirtyHandler
        {
            /// <summary>
            /// 玩家的属性数据
            /// </summary>
            public List<TalentItemData> talentDataList = new List<TalentItemData>();

            public TalentData()
            {
            }

            public void SetDefaultValue()
            {
                // i runs from 0 to 9, giving ids 1 to 10, all at level 0.
                for (int i = 0; i <= 9; i++)
                {
                    talentDataList.Add(new TalentItemData(i + 1, 0));
                }
            }

            public void OnTalentUpgrade(TalentItemData data)
            {
                data.level++;
                // At the cap the level stays 9, but the event and the mission progress are still
                // sent.
                if (data.level > 9)
                {
                    data.level = 9;
                }

                TSingleton<EventSystem>.S.Send(EventID.OnTalentUpgraded, data.talentId);
                // Each upgrade counts one step toward an UpgradeSkill mission.
                TSingleton<GameDataMgr>.S.GetMissionData().OnTalentUpgraded(1);
                SetDataDirty();
            }

            public TalentItemData GetTalentData(int talentId)
            {
                // Linear search that returns the first entry with a matching id.
                foreach (var talentItemData in talentDataList)
                {
                    if (talentItemData.talentId == talentId)
                    {
                        return talentItemData;
                    }
                }

                // An unknown id is added at level 0 and marked dirty, so later lookups find the
                // same object.
                var newTalentData = new TalentItemData(talentId, 0);
                talentDataList.Add(newTalentData);
                SetDataDirty();
                return newTalentData;
            }

            public class TalentItemData
            {
                public int talentId;
                public int level;

                public TalentItemData()
                {
                }

                public TalentItemData(int talentId, int level)
                {
                    this.talentId = talentId;
                    this.level = level;
                }

                /// <summary>
                /// Goes through GameDataMgr's TalentData, which also sends the upgrade events and
                /// mission progress.
                /// </summary>
                public void OnUpgrade()
                {
                    TSingleton<GameDataMgr>.S.GetTalentData().OnTalentUpgrade(this);
                }
            }
        }
    }
