/*
 * Pooled particle effect for weapon fire. Play starts the particle system and sets _simulating.
 * While _simulating is set, Update moves the effect each frame to the selected weapon's
 * CanonLocation and turns it from the player's rotation. Once the system is no longer alive, the
 * effect pushes itself back to PoolsManager. The pool interface's Init resets the transform,
 * clears the flag and clears the particles so the object can be used again. Awake records this
 * object as its own prefab.
 */
using UnityEngine;
using Game.Pools;
using Game.Utils;
using Game.Managers;

namespace Game.Player{
    public class ParticlesWeaponController : MonoBehaviour, IGameObjectPool{
        GameObject _prefab;
        ParticleSystem _particleSystem;

        Vector3 _aux;

        bool _simulating;

        #region IGameObjectPool
        GameObject IGameObjectPool.Prefab{
            get{ return _prefab; }
            set{ _prefab = value; }
        }
        
        void IGameObjectPool.Init(){
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
            _simulating = false;
            _particleSystem.Clear();
        }
        #endregion


        #region Functions
        private void Awake(){
            _prefab = gameObject;
            _aux = new Vector3();
            _particleSystem = GetComponent<ParticleSystem>();
        }

        private void Update(){
            if(_simulating){
                gameObject.transform.position = Singleton<InventoryManager>.Instance.SelectedWeapon.Graphics.CanonLocation.position;

                Vector3 rot = Singleton<LevelManager>.Instance.PlayerController.transform.rotation.eulerAngles;
                // Pitch is negated and yaw turned by 180. Example: player euler (10, 30, 0)
                // becomes (-10, 210, 0).
                _aux.x = -rot.x;
                _aux.y = rot.y + 180;
                _aux.z = rot.z;
                gameObject.transform.rotation = Quaternion.Euler(_aux);
            }

            // The push only happens while _simulating is set, and Init clears the flag, so a
            // reused instance is not pushed again until Play runs.
            if(_simulating && !_particleSystem.IsAlive()){
                GameObject part = gameObject;
                // The object is copied into a local because Push takes a ref parameter, and a
                // property such as gameObject cannot be passed by ref.
                Singleton<PoolsManager>.Instance.Push(ref part, true);
            }
        }

        public void Play(){
            _simulating = true;
            _particleSystem.Play();
        }
        #endregion
    }
}
