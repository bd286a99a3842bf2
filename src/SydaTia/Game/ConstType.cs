namespace SydaTia.Game
{
    /// <summary>
    /// Keys of the const table. Each field is named after a Key of ConstConfig;
    /// TDConstTable.InitArrays gives it its index for QueryString.
    /// </summary>
    public class ConstType
    {
        public static int SOUND_BUTTONCLICK;
    }
}
