using System.IO;
using Ixberex;
using LitJson;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Owns the save: GameData written as JSON to GameData.json under
    /// Application.persistentDataPath. Init loads it, or starts a new game when there is none.
    /// </summary>
    public class GameDataMgr : TSingleton<GameDataMgr>
    {
        private const string SAVE_FILE_NAME = "GameData.json";

        private GameData m_GameData;

        public void Init()
        {
            string path = GetSavePath();
            if (File.Exists(path))
            {
                m_GameData = JsonMapper.ToObject<GameData>(File.ReadAllText(path));
                Log.i("Game data loaded: " + path);
            }
            else
            {
                m_GameData = new GameData();
                m_GameData.InitWithEmptyData();
                Log.i("No game data yet, new game started");
            }
            m_GameData.OnDataLoadFinish();

            // The private values behind the saved strings (coins, exp, mission cash) and the boss
            // ids are rebuilt before anything reads them.
            m_GameData.playerInfoData.Init();
            m_GameData.blockData.Init();
            m_GameData.missionData.Init();
        }

        public GameData GetGameData()
        {
            return m_GameData;
        }

        public PlayerInfoData GetPlayerInfoData()
        {
            return m_GameData.playerInfoData;
        }

        public BlockData GetBlockData()
        {
            return m_GameData.blockData;
        }

        public BossData GetBossData()
        {
            return m_GameData.bossData;
        }

        public TalentData GetTalentData()
        {
            return m_GameData.talentData;
        }

        public MissionData GetMissionData()
        {
            return m_GameData.missionData;
        }

        /// <summary>
        /// Writes the save when something changed since the last write.
        /// </summary>
        public void Save()
        {
            if (!GameDataHandler.s_DataDirtyRecorder.isDirty)
            {
                return;
            }
            File.WriteAllText(GetSavePath(), JsonMapper.ToJson(m_GameData));
            GameDataHandler.s_DataDirtyRecorder.isDirty = false;
            Log.i("Game data saved");
        }

        /// <summary>
        /// Brings the data up to this version of the game. The block lists of the other countries
        /// (from 2001, 3001 and 4001) came later than the first one, so a save without them gets
        /// them here.
        /// </summary>
        public void SetDataByVersion()
        {
            if (m_GameData.blockData.blockItemDatas2.Count == 0)
            {
                m_GameData.blockData.SetOtherCountryBlockItemData();
            }
        }

        private string GetSavePath()
        {
            return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME);
        }
    }
}
