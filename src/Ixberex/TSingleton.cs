namespace Ixberex
{
    /// <summary>
    /// Plain singleton: the instance is created on first use of S, then OnSingletonInit runs once.
    /// </summary>
    public class TSingleton<T> : ISingleton where T : TSingleton<T>, new()
    {
        private static T s_Instance;

        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new T();
                    s_Instance.OnSingletonInit();
                }
                return s_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }
}
