using UnityEngine;

namespace Game.Pools
{
    /// <summary>
    /// A component of a pooled object. Prefab names the pool the object goes back to, and Init
    /// runs each time the object is pulled from it.
    /// </summary>
    public interface IGameObjectPool
    {
        GameObject Prefab { get; set; }

        void Init();
    }
}
