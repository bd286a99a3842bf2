using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Singleton living on a GameObject: S returns the live instance in the scene, or creates a
    /// GameObject named after the type that survives scene loads. A destroyed instance is replaced
    /// on the next use of S.
    /// </summary>
    public class TMonoSingleton<T> : MonoBehaviour, ISingleton where T : TMonoSingleton<T>
    {
        private static T s_Instance;

        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    T instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                        // Awake may already have asked for S and set it up.
                        if (s_Instance == instance)
                        {
                            return s_Instance;
                        }
                    }
                    s_Instance = instance;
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
