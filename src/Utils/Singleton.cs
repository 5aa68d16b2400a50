using UnityEngine;

namespace Game.Utils
{
    /// <summary>
    /// Base of the managers: one instance per scene, reached through Instance. Instance is null
    /// until the Awake of that instance has run, so a subclass that declares its own Awake must
    /// call base.Awake().
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Instance { get; private set; }

        protected void Awake()
        {
            Instance = this as T;
        }
    }
}
