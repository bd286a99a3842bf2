namespace Ixberex
{
    /// <summary>
    /// Base of a saved data section: SetDataDirty marks its recorder, so the data is saved.
    /// </summary>
    public class DataDirtyHandler
    {
        protected DataDirtyRecorder m_Recorder;

        public void SetDirtyRecorder(DataDirtyRecorder recorder)
        {
            m_Recorder = recorder;
        }

        public void SetDataDirty()
        {
            if (m_Recorder != null)
            {
                m_Recorder.isDirty = true;
            }
        }
    }
}
