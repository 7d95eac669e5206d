/*
 * Gives a MonoBehaviour type one shared instance, reached through Instance. The first access looks
 * for an existing component in the scene and, failing that, builds a GameObject that survives
 * scene loads and carries a new one. Once an instance of T is destroyed, Instance returns null
 * from then on.
 */
using UnityEngine;

namespace Analytics
{
    /// <summary>
    /// MonoBehavior to embed
    /// allows to have singleton pattern
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;
        private static bool s_IsDestroyed;

        public static T Instance
        {
            get
            {

                // Checked first so that access during or after teardown does not build a fresh
                // object.
                if (s_IsDestroyed)
                {
                    return null;
                }
                if (s_Instance == null)
                {
                    //Search if already setted in the scene
                    s_Instance = FindObjectOfType(typeof (T)) as T;

                    // If not, instantiate a new one
                    if (s_Instance == null)
                    {
                        var go = new GameObject(typeof (T).Name);
                        DontDestroyOnLoad(go);
                        s_Instance = go.AddComponent(typeof (T)) as T;
                    }
                }
                return s_Instance;
            }
        }

        protected virtual void OnDestroy()
        {
            if (s_Instance)
            {
                Destroy(s_Instance);
            }
            s_Instance = null;
            s_IsDestroyed = true;
        }
    }
}
