/*
 * A pooled particle effect that returns itself to the pool. Play marks it active, and Update
 * pushes the GameObject back once the particle system is no longer alive. The pool's Init clears
 * particles and resets the position and the flag.
 */
using Game.Managers;
using Game.Pools;
using Game.Utils;
using UnityEngine;
namespace Game.Enemies
{
    public class ParticlesEnemyController : MonoBehaviour, IGameObjectPool
    {
        GameObject IGameObjectPool.Prefab
        {
            get { return _prefab; }

            set { _prefab = value; }
        }

        private GameObject _prefab;

        private ParticleSystem _particleSystem;
        private bool _simulating;

        void IGameObjectPool.Init()
        {
			transform.position = Vector3.zero;
			_simulating = false;
			_particleSystem.Clear();
        }

        void Awake() {
            // Awake points the prefab reference at this instance itself.
            _prefab = gameObject;
            _particleSystem = GetComponent<ParticleSystem>();
        }

        void Update()
        {
            if(_simulating && !_particleSystem.IsAlive())
            {
                GameObject go = gameObject;
                Singleton<PoolsManager>.Instance.Push(ref go, true);
            }
        }

        public void Play()
        {
            _simulating = true;
			_particleSystem.Play();
        }

    }
}
