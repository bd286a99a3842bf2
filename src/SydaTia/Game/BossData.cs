/*
 * Tracks boss progress for saving: which bosses were killed, in kill order, plus two per-boss
 * timer lists, one for fight cooldowns and one for fight progress. Both lists reuse
 * FightBossCDData, whose cdTime holds a cooldown in one list and a progress time in the other.
 * Setters update an existing entry or add one, and removers drop it. Each change marks the data
 * dirty through DataDirtyHandler. Getters return 0 when a boss has no entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class BossData : DataDirtyHandler
    {
        /// <summary>
        /// Holds each killed boss once, in the order OnBossKilled first recorded it.
        /// </summary>
        public List<int> killedBossIdList = new List<int>();
        public List<FightBossCDData> fightBossCDList = new List<FightBossCDData>();
        public List<FightBossCDData> fightBossProgressList = new List<FightBossCDData>();
        public void SetDefaultValue()
        {
        
        }
    
        /// <summary>
        /// Pairs a boss id with a time; what the time means depends on which list holds the entry.
        /// </summary>
        public class FightBossCDData
        {
            public int bossId;
            public int cdTime;
            public FightBossCDData()
            {
            }
            public FightBossCDData(int bossId, int cdTime)
            {
                this.bossId = bossId;
                this.cdTime = cdTime;
            }
        }
        /// <summary>
        /// Duplicates are ignored, and only a new kill marks the data dirty.
        /// </summary>
        public void OnBossKilled(int bossId)
        {
            if (!killedBossIdList.Contains(bossId))
            {
                killedBossIdList.Add(bossId);
                SetDataDirty();
            }
        }

        public bool IsBossKilled(int bossId)
        {
            return killedBossIdList.Contains(bossId);
        }

        /// <summary>
        /// Returns the most recently added kill, or 0 when none is recorded.
        /// </summary>
        public int GetLastBossId()
        {
            if (killedBossIdList.Count > 0)
            {
                return killedBossIdList[killedBossIdList.Count - 1];
            }
            return 0;
        }
        public bool IsBossCDing(int id)
        {
            FightBossCDData cdData = GetKillBossFailedData(id);
            if (cdData == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public int GetCDTime(int id)
        {
            if (IsBossCDing(id))
            {
                return GetKillBossFailedData(id).cdTime;
            }
            return 0;
        }

        /// <summary>
        /// Adds an entry or overwrites the time of the existing one, so each boss gets at most one
        /// cooldown entry from here.
        /// </summary>
        public void SetFightBossCD(int bossId, int cdTime)
        {
            FightBossCDData cdData = GetKillBossFailedData(bossId);
            if (cdData == null)
            {
                cdData = new FightBossCDData(bossId, cdTime);
                fightBossCDList.Add(cdData);
            }
            else
            {
                cdData.cdTime = cdTime;
            }
            SetDataDirty();
        }
        /// <summary>
        /// Marks the data dirty even when the boss had no entry.
        /// </summary>
        public void RemoveFightBossCD(int bossId)
        {
            FightBossCDData cdData = GetKillBossFailedData(bossId);
            if (cdData != null)
            {
                fightBossCDList.Remove(cdData);
            }
            SetDataDirty();
        }
        /// <summary>
        /// Same add-or-update as SetFightBossCD but on the progress list, storing the progress time
        /// in cdTime.
        /// </summary>
        public void SetFightBossProgress(int bossId, int progressTime)
        {
            FightBossCDData cdData = GetFightingBossData(bossId);
            if (cdData == null)
            {
                cdData = new FightBossCDData(bossId, progressTime);
                fightBossProgressList.Add(cdData);
            }
            else
            {
                cdData.cdTime = progressTime;
            }
            SetDataDirty();
        }
        public void RemoveFightBossProgress(int bossId)
        {
            FightBossCDData cdData = GetFightingBossData(bossId);
            if (cdData != null)
            {
                fightBossProgressList.Remove(cdData);
            }
            SetDataDirty();
        }
        public bool IsFightingBoss(int id)
        {
            FightBossCDData cdData = GetFightingBossData(id);
            if (cdData == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public int GetProgressTime(int id)
        {
            if (IsFightingBoss(id))
            {
                return GetFightingBossData(id).cdTime;
            }
            return 0;
        }

        /// <summary>
        /// Linear search that returns the first cooldown entry for the boss, or null.
        /// </summary>
        private FightBossCDData GetKillBossFailedData(int bossId)
        {
            foreach (FightBossCDData cdData in fightBossCDList)
            {
                if (cdData.bossId == bossId)
                {
                    return cdData;
                }
            }
            return null;
        }
        private FightBossCDData GetFightingBossData(int bossId)
        {
            foreach (FightBossCDData cdData in fightBossProgressList)
            {
                if (cdData.bossId == bossId)
                {
                    return cdData;
                }
            }
            return null;
        }
    }
}
