using UnityEngine;

namespace PelbeLor.Library.Unity
{
    /// <summary>
    /// A MonoBehaviour that lives once, on its own GameObject, created on first use.
    /// </summary>
    public abstract class TMonoSingleton<T> : MonoBehaviour where T : TMonoSingleton<T>
    {
        #region Fields
        private static T m_instance;
        #endregion

        #region Properties
        public static T Instance
        {
            get
            {
                if ((Object)m_instance == null)
                {
                    Create();
                }
                return m_instance;
            }
        }
        #endregion

        public static void Create()
        {
            if ((Object)m_instance != null)
            {
                return;
            }

            GameObject singleton = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(singleton);

            //Stored before Initialize, which may ask for Instance again.
            m_instance = singleton.AddComponent<T>();
            m_instance.Initialize();
        }

        public abstract void Initialize();
    }
}
