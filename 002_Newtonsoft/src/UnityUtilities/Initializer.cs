/*
 * Keeps one persistent host object: the first Initializer to wake survives scene loads and becomes
 * Instance, and later copies destroy their own objects; IAPManager runs its store coroutine on it.
 */
using UnityEngine;

namespace UnityUtilities
{
    /// <summary>
    /// 工具库的宿主物体：广告、网页视图挂在它上面，跨场景保留
    /// </summary>
    public class Initializer : MonoBehaviour
    {
        public static Initializer Instance { get; private set; }

        public GameObject WebViewMask;

        private void Awake()
        {
            if (Instance == null)
            {
                DontDestroyOnLoad(gameObject);
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }
    }
}
