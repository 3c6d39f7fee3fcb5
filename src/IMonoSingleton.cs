/*
 * Gives each subclass a static instance, found lazily with FindObjectOfType on first access and
 * then cached.
 */
using UnityEngine;

namespace cynotor {
    /// <summary>
    /// シングルトンパターンをもとにした MonoBehavior を継承するクラス
    /// </summary>
    public class IMonoSingleton<T> : MonoBehaviour where T : IMonoSingleton<T> {
        private static T mInstance;

        public static T instance{
            get {
                // A destroyed Unity object compares equal to null, so the search also reruns after
                // the cached one is destroyed. If nothing is found, an error is logged and null is
                // returned.
                if(mInstance == null) {
                    // シーンにアタッチされているかをチェックして、有ったらそれ、無かったらNULL
                    mInstance = FindObjectOfType(typeof(T)) as T;
                    if(mInstance == null) {
                        Debug.LogError(typeof(T) + " is nothing");
                    }
                }
                return mInstance;
            }
        }

        public static bool Existence() {
            // Checks only the cached field without searching, so it reports false until instance
            // has found an object.
            if(mInstance != null) {
                return true;
            }
            return false;
        }
    }
}
