using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Holds the dirty flag shared by the whole save: GameData and each of its sections raise it
    /// when they change, and GameDataMgr.Save writes the data only while it is raised.
    /// </summary>
    public class GameDataHandler
    {
        public static DataDirtyRecorder s_DataDirtyRecorder = new DataDirtyRecorder();
    }
}
