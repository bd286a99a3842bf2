namespace Ixberex
{
    /// <summary>
    /// What UIDataTable keeps for one panel id: where its prefab lives and how it is opened.
    /// </summary>
    public class PanelData
    {
        /// <summary>
        /// Format of a panel's prefab path; {0} takes the path given to AddPanelData.
        /// </summary>
        public static string PREFIX_PATH = "Resources/UI/Panels/{0}";

        public int panelID;
        public string path;
        public IPanelEventLogger eventLogger;
        /// <summary>
        /// One instance at a time: opening it again reuses the open one.
        /// </summary>
        public bool isSingleton;
        public int cacheCount;
        public bool isABMode;

        public string fullPath
        {
            get { return string.Format(PREFIX_PATH, path); }
        }

        public string name
        {
            get { return System.IO.Path.GetFileName(path); }
        }
    }
}
