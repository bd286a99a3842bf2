/*
 * Configures table loading for this game. It lists the table metadata to preload: framework tables
 * first, then game tables such as block, boss, level, skill, telephone and mission configs. Once
 * loading finishes, it builds the constant-table arrays from ConstType and logs completion.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class TableModule : AbstractTableModule
    {
        public TableModule()
        {
        }

        protected override void OnTableLoadFinish()
        {
            // This runs after loading, so the arrays are built from rows that are already in
            // memory.
            TDConstTable.InitArrays(typeof(ConstType));
            Log.i("Load table finished");
        }

        protected override void InitPreLoadTableMetaData()
        {
            // The whole preload list is replaced with a new array here rather than added to.
            TableConfig.preLoadTableArray = new Ixberex.TDTableMetaData[]{
                TDConstTable.metaData,
                TDLanguageTable.GetLanguageMetaData(),
                TDGuideTable.metaData,
                TDGuideStepTable.metaData,
                TDSocialAdapterTable.metaData,
                TDAdConfigTable.metaData,
                TDAdPlacementTable.metaData,
                TDAppConfigTable.metaData,
                TDRemoteConfigTable.metaData,
                TDPurchaseTable.metaData,

                TDBlockConfigTable.metaData,
                TDBossConfigTable.metaData,
                TDLevelConfigTable.metaData, 
                TDPassiveSkillConfigTable.metaData, 
                TDTelephoneConfigTable.metaData, 
                TDMissionConfigTable.metaData
             };
        }
    }
}
