namespace Ixberex
{
    /// <summary>
    /// Shared flag that data sections raise when they change; the save code writes the data when
    /// it is set and then clears it.
    /// </summary>
    public class DataDirtyRecorder
    {
        public bool isDirty;
    }
}
