/*
 * Steers an EnemyController through the pool lifecycle. The pool's Init resets the enemy to IDLE,
 * and the next Update aims it at the player once. After that it keeps issuing Move along that
 * fixed direction, and any trigger contact switches it to attacking, which ends steering.
 */
using UnityEngine;

using Game.Pools;

namespace Game.Enemies {
    [RequireComponent(typeof(EnemyController))]
    public class IAEnemyController : MonoBehaviour,IGameObjectPool
    {
        private enum State
        {
            IDLE,
            MOVING,
            ATTACKING,
            DYING
        }

        private State _currentState = State.MOVING;
        
        GameObject IGameObjectPool.Prefab { get { return _prefab; } set { _prefab = value; } }
        private GameObject _prefab;

        private EnemyController _enemyController;
        

        void IGameObjectPool.Init()
        {
            _enemyController.Init();
            _currentState = State.IDLE;
        }
        // Use this for initialization
        void Awake ()
        {
            _enemyController = GetComponent<EnemyController>();
        }
	
        // Update is called once per frame
        void Update ()
        {

            // This is checked before the switch so a dying enemy gets no more Move calls. DYING
            // has no case, so steering stays stopped until the next Init.
            if (_enemyController.CurrentState == EnemyController.State.DYING)
            {
                _currentState = State.DYING;
            }

            switch (_currentState)
            {
                case State.IDLE:
                    _enemyController.LookPlayer();
                    _currentState = State.MOVING;
                    break;
                case State.MOVING:                    
                    _enemyController.Move(_enemyController.Forward);
                    break;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            _enemyController.StartAttack();
            _currentState = State.ATTACKING;
        }
    }
}
