namespace Ixberex
{
    /// <summary>
    /// Root of the saved data: InitWithEmptyData fills a fresh save, OnDataLoadFinish runs after a
    /// save is loaded.
    /// </summary>
    public class IDataClass : DataDirtyHandler
    {
        public virtual void InitWithEmptyData()
        {
        }

        public virtual void OnDataLoadFinish()
        {
        }
    }
}
