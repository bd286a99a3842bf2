/*
 * Each table listed in TableConfig.preLoadTableArray is loaded by name from Resources/Config
 * through one ResLoader and its bytes go to that table's onParse callback, so all loading happens
 * synchronously inside the module's awake.
 */
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Loads every table of TableConfig.preLoadTableArray from Resources/Config when the module
    /// is added, then calls OnTableLoadFinish and sets isTableLoadFinish.
    /// </summary>
    public abstract class AbstractTableModule : AbstractModule
    {
        private bool m_IsTableLoadFinish = false;

        public bool isTableLoadFinish
        {
            get { return m_IsTableLoadFinish; }
        }

        protected override void OnComAwake()
        {
            // This must come first, because the array it fills is read on the next lines; if the
            // array stays null, nothing loads but the finish steps still run.
            InitPreLoadTableMetaData();

            ResLoader loader = ResLoader.Allocate();
            TDTableMetaData[] tables = TableConfig.preLoadTableArray;
            if (tables != null)
            {
                foreach (TDTableMetaData table in tables)
                {
                    TextAsset asset = loader.LoadSync("Resources/Config/" + table.tableName) as TextAsset;
                    if (asset == null)
                    {
                        Log.e("Table file not found: " + table.tableName);
                        // A missing file leaves only that table unparsed; the rest still load and
                        // loading still reports finished.
                        continue;
                    }
                    table.onParse(asset.bytes);
                }
            }
            loader.Recycle2Cache();

            OnTableLoadFinish();
            // The flag is raised after the hook, so code that checks isTableLoadFinish sees true
            // only once OnTableLoadFinish has run.
            m_IsTableLoadFinish = true;
        }

        /// <summary>
        /// Fills TableConfig.preLoadTableArray.
        /// </summary>
        protected virtual void InitPreLoadTableMetaData()
        {
        }

        protected virtual void OnTableLoadFinish()
        {
        }
    }
}
