    /*
     * GameData is the root save object for five sections: player info, blocks, boss, talents and
     * missions. The constructor binds it to the shared dirty recorder from GameDataHandler.
     * InitWithEmptyData builds a fresh save with defaults. OnDataLoadFinish runs after a load: it
     * passes the recorder to every section, rebuilds the talent and mission sections when they are
     * absent, and fills in block and time fields that are still unset.
     */
    using System;
    using Ixberex;

    namespace SydaTia.Game
    {
        public class GameData : IDataClass
        {
            public PlayerInfoData playerInfoData = null;
            public BlockData blockData = null;
            public BossData bossData = null;
            public TalentData talentData = null;
            public MissionData missionData = null;

            public GameData() : base()
            {
                // Every GameData instance is bound to the same static recorder from
                // GameDataHandler.
                SetDirtyRecorder(GameDataHandler.s_DataDirtyRecorder);
            }

            /// <summary>
            /// No recorder is set on the sections here; only OnDataLoadFinish does that.
            /// </summary>
            public override void InitWithEmptyData()
            {
                playerInfoData = new PlayerInfoData();
                playerInfoData.SetDefaultValue();

                blockData = new BlockData();
                blockData.SetDefaultValue();

                bossData = new BossData();
                bossData.SetDefaultValue();

                talentData = new TalentData();
                talentData.SetDefaultValue();

                missionData = new MissionData();
                missionData.SetDefaultValue();
            }

            public override void OnDataLoadFinish()
            {
                // Player info, block and boss data are used without a null check, so a load
                // without them throws here.
                playerInfoData.SetDirtyRecorder(m_Recorder);
                blockData.SetDirtyRecorder(m_Recorder);
                bossData.SetDirtyRecorder(m_Recorder);

                // Talent and mission sections can be absent from loaded data, so they are rebuilt
                // with defaults before the recorder is attached.
                if (talentData == null)
                {
                    talentData = new TalentData();
                    talentData.SetDefaultValue();
                }
                talentData.SetDirtyRecorder(m_Recorder);

                if (missionData == null)
                {
                    missionData = new MissionData();
                    missionData.SetDefaultValue();
                }
                missionData.SetDirtyRecorder(m_Recorder);

                // A count of zero is treated as unset: saves that have unlocked block 1020 or
                // higher get 25, and the others get Define.INIT_BLOCK_COUNT.
                if (blockData.creatBlockCount == 0)
                {
                    bool unlock1020 = blockData.GetMaxUnlockedBlockId() >= 1020;
                    if (unlock1020)
                    {
                        blockData.creatBlockCount = 25;
                    }
                    else
                    {
                        blockData.creatBlockCount = Define.INIT_BLOCK_COUNT;
                    }
                }

                if (string.IsNullOrEmpty(blockData.nextSupUpTime))
                {
                    // Stored as a full date and time string, unlike fistStartTime below.
                    blockData.SetNextSupUpTime(DateTime.Now.ToString());
                }

                if (string.IsNullOrEmpty(playerInfoData.fistStartTime))
                {
                    // Long date only; PlayerInfoData.GetPassDay parses this string, so it must be
                    // set before that is called.
                    playerInfoData.fistStartTime = DateTime.Now.ToLongDateString();
                }
            }
        }
    }
