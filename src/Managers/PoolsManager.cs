using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Utils;
using Game.Pools;

namespace Game.Managers
{
    /// <summary>
    /// Keeps inactive clones of the configured prefabs under its own transform, so that robots
    /// and particles are reused instead of instantiated during the game.
    /// </summary>
    public class PoolsManager : Singleton<PoolsManager>
    {
        [Serializable]
        public class Pool
        {
            [SerializeField]
            GameObject _prefab;
            [SerializeField]
            int _count;

            public GameObject Prefab { get { return _prefab; } }
            public int Count { get { return _count; } }
        }

        [SerializeField]
        Pool[] _pools;

        /// <summary>
        /// Raised once, when every pool is filled.
        /// </summary>
        public event Action OnLoaded;

        Dictionary<GameObject, Queue<GameObject>> _pooled;

        #region Awake
        private void Awake()
        {
            base.Awake();
            _pooled = new Dictionary<GameObject, Queue<GameObject>>();
        }
        #endregion

        #region Start
        /// <summary>
        /// The pools fill in a coroutine, so OnLoaded comes after every Start, including the one
        /// that subscribes to it.
        /// </summary>
        private void Start()
        {
            StartCoroutine(Load());
        }
        #endregion

        #region Pool
        /// <summary>
        /// Hands back an inactive clone of the prefab, a new one when its pool is empty, out of the
        /// pool's transform, with the Init of its IGameObjectPool components run. With activate it
        /// is activated before it is returned.
        /// </summary>
        public GameObject Pull(GameObject prefab, bool worldPositionStays, bool activate)
        {
            Queue<GameObject> pool = GetPool(prefab);
            GameObject go = pool.Count > 0 ? pool.Dequeue() : Create(prefab);

            go.transform.SetParent(null, worldPositionStays);

            IGameObjectPool[] components = go.GetComponents<IGameObjectPool>();
            for (int i = 0; i < components.Length; i++)
            {
                components[i].Init();
            }

            if (activate)
            {
                go.SetActive(true);
            }
            return go;
        }

        /// <summary>
        /// Deactivates the object, puts it back under the pool's transform, in the pool of the
        /// prefab it came from, and clears the caller's reference.
        /// </summary>
        public void Push(ref GameObject go, bool worldPositionStays = false)
        {
            go.SetActive(false);
            go.transform.SetParent(transform, worldPositionStays);
            GetPool(go.GetComponent<IGameObjectPool>().Prefab).Enqueue(go);
            go = null;
        }

        Queue<GameObject> GetPool(GameObject prefab)
        {
            if (!_pooled.ContainsKey(prefab))
            {
                _pooled.Add(prefab, new Queue<GameObject>());
            }
            return _pooled[prefab];
        }

        /// <summary>
        /// Some components set Prefab to their own object in Awake, which on a clone is the clone:
        /// Prefab is set again here, after Instantiate has awoken it.
        /// </summary>
        GameObject Create(GameObject prefab)
        {
            GameObject go = Instantiate(prefab, transform);

            IGameObjectPool[] components = go.GetComponents<IGameObjectPool>();
            for (int i = 0; i < components.Length; i++)
            {
                components[i].Prefab = prefab;
            }

            go.SetActive(false);
            return go;
        }
        #endregion

        #region Corroutine
        IEnumerator Load()
        {
            yield return null;
            for (int i = 0; i < _pools.Length; i++)
            {
                Queue<GameObject> pool = GetPool(_pools[i].Prefab);
                for (int j = 0; j < _pools[i].Count; j++)
                {
                    pool.Enqueue(Create(_pools[i].Prefab));
                }
                yield return null;
            }

            if (OnLoaded != null)
            {
                OnLoaded();
            }
        }
        #endregion
    }
}
