/*
 * Runs one enemy through a small state machine. Init loads stats for its Type and sets IDLE, Move
 * and StartAttack switch to MOVING or ATTACKING, and Update moves it or attacks each frame. Hits
 * arrive through the shared DefaultEventsCenter and OnEnemyHit keeps only those aimed at this
 * GameObject, while a grenade event kills every listening enemy. Each hit stuns the enemy and
 * saves the state to resume. At zero life Die turns off the collider, plays effects and updates
 * level stats, and a coroutine sets DEAD once the death animation ends.
 */
using UnityEngine;
using System.Collections;

using Game.Utils;
using Game.Managers;
using Game.Events;
using Game.UI;

namespace Game.Enemies
{
    [RequireComponent(typeof(AudioSource))]
    public class EnemyController : MonoBehaviour
    {
        [SerializeField]
        private ParticlesEnemyController _enemyParticleController;
        [SerializeField]
        private AnimEnemyController _animEnemyController;
        [SerializeField]

        private LifeBar _lifeBar;
        [SerializeField]
        private Type _type;

        private AudioSource _audioSource;

        public enum State
        {
            IDLE,
            MOVING,
            STUN,
            ATTACKING,
            DYING,
            DEAD
        }

        /// <summary>
        /// Damage overwrites _previousState only when the enemy is not already stunned, so repeated
        /// hits keep the state from before the first hit.
        /// </summary>
        private State _currentState;
        private State _previousState;

        private Vector3 _cachedDisplacement = Vector3.zero;
        private Vector3 _direction = Vector3.zero;
        private Vector3 _forward = Vector3.zero;
        private float _life = 100.0f;
        /// <summary>
        /// This is added to the position on every Update without Time.deltaTime, so 0.1 at 60
        /// frames per second covers about 6 units per second.
        /// </summary>
        private float _speed = 0.1f;
        private float _damage = 10.0f;
        /// <summary>
        /// Init does not load _attackRate or _stunTime from EnemyData, so every type keeps these
        /// one-second defaults.
        /// </summary>
        private float _attackRate = 1.0f;
        private float _stunTime = 1.0f;
        /// <summary>
        /// This holds the Time.time of the next allowed OnPlayerHit; it starts at 0, so the first
        /// attack fires at once.
        /// </summary>
        private float _nextAttackAvaliable;
        private float _stunRelease;
        private DefaultEventsCenter _cachedEnemiesEventsCenter;
        private IEnumerator _dieProgress;
        private Collider _collider;

        public AnimEnemyController AnimEnemyController { get { return _animEnemyController; } }

        public Vector3 Forward { get { return _forward; } }

        public Type Type { get { return _type; } }

        public State CurrentState { get { return _currentState; } }

        void Awake()
        {
            _collider = GetComponent<Collider>();
            _audioSource = GetComponent<AudioSource>();
        }
        /// <summary>
        /// The events center is fetched once and cached, while the handlers are added on each
        /// enable and removed in OnDisable, so a disabled enemy gets no hit or grenade events.
        /// </summary>
        void OnEnable()
        {
            if (_cachedEnemiesEventsCenter == null)
            {
                _cachedEnemiesEventsCenter = Singleton<EventsManager>.Instance.GetEventCenter<DefaultEventsCenter>();
            }

            _cachedEnemiesEventsCenter.Register(DefaultEventsCenter.OnEnemyHit, OnEnemyHit);
            _cachedEnemiesEventsCenter.Register(DefaultEventsCenter.OnPlayerThrowGrenade, OnPlayerThrowGrenade);

        }
        void OnDisable()
        {
            _cachedEnemiesEventsCenter.UnRegister(DefaultEventsCenter.OnEnemyHit, OnEnemyHit);
            _cachedEnemiesEventsCenter.UnRegister(DefaultEventsCenter.OnPlayerThrowGrenade, OnPlayerThrowGrenade);
        }

        void Update()
        {                       
            switch (_currentState)
            {
                case State.MOVING:
                    _cachedDisplacement = transform.position;
                    transform.position += _direction * _speed;
                    break;
                case State.STUN:
                    // When the stun time passes, the state saved by Damage is restored, and
                    // StartAttack restarts the attack animation for an attacking enemy. While
                    // stunned, the enemy neither moves nor attacks.
                    if (Time.time > _stunRelease)
                    {
                        if (_previousState == State.MOVING)
                        {
                            Move(Forward);
                        }
                        else if (_previousState == State.ATTACKING)
                        {
                            StartAttack();
                        }
                        _currentState = _previousState;
                    }
                    break;
                case State.ATTACKING:
                    Attack();
                    break;
            }
        }

        /// <summary>
        /// Prepares the enemy for reuse. Stats come from the spawner's EnemiesData, the collider
        /// and life bar that Die switched off are turned back on, and IDLE makes IAEnemyController
        /// aim it at the player on the next frame.
        /// </summary>
        public void Init()
        {
            EnemyData enemyData = Singleton<EnemySpawnerManager>.Instance.EnemiesData.GetData(_type);
            _life = enemyData.Life;
            _speed = enemyData.Speed;
            _damage = enemyData.Damage;
            _animEnemyController.ApplyRootMotion(false);
            _collider.enabled = true;
            _lifeBar.UpdateMaxLife(_life);
            _lifeBar.gameObject.SetActive(true);
            _animEnemyController.Init();
            _currentState = State.IDLE;
        }

        /// <summary>
        /// The body faces the player fully, but _forward is flattened and normalised. For example,
        /// a player offset of (3, 5, 4) gives (3, 0, 4) and then (0.6, 0, 0.8).
        /// </summary>
        public void LookPlayer()
        {
            transform.LookAt(Singleton<LevelManager>.Instance.PlayerController.transform);
            //we compute the direction vector between the player and the enemy. While walking the enemy will follow this direction
            Vector3 direction = Singleton<LevelManager>.Instance.PlayerController.transform.position - transform.position;
            direction.y = 0.0f;
            _forward = direction;
            _forward.Normalize();
        }

        /// <summary>
        /// The call is ignored while stunned or dead; otherwise it stores the direction Update will
        /// follow.
        /// </summary>
        public void Move(Vector3 direction)
        {
            if (_currentState != State.STUN && _currentState != State.DEAD)
            {
                _direction = direction;
                _currentState = State.MOVING;
            }
        }

        public void StartAttack()
        {
            _animEnemyController.StartAttacking();
            _currentState = State.ATTACKING;
        }

        private void Attack()
        {
            // At most one OnPlayerHit carrying _damage goes out per _attackRate seconds, so after
            // a broadcast at t=2.0 the next comes no sooner than 3.0.
            if (Time.time >= _nextAttackAvaliable)
            {
                MessageWrapperFloat message = new MessageWrapperFloat(_damage);
                Singleton<EventsManager>.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnPlayerHit, this, message);
                _nextAttackAvaliable = Time.time + _attackRate;
            }
        }

        /// <summary>
        /// Life is clamped at zero, so 30 life hit for 50 becomes exactly 0, which the equality
        /// check below relies on. Every hit, the lethal one included, restarts the stun.
        /// </summary>
        private void Damage(float damage)
        {
            if (_life - damage > 0)
            {
                _life -= damage;
            }
            else
            {
                _life = 0.0f;
            }       
            _stunRelease = Time.time + _stunTime;
            _animEnemyController.StartStun();
            if (_currentState != State.STUN)
            {
                _previousState = _currentState;
            }

            _currentState = State.STUN;            
            _lifeBar.UpdateLife(_life);
            if (_life == 0.0f)
            {
                Die();
            }
        }

        /// <summary>
        /// Root motion lets the death animation move the body, and the collider is turned off. The
        /// state is set to DYING last, which is the state IAEnemyController watches to stop
        /// steering.
        /// </summary>
        private void Die()
        {
            _animEnemyController.ApplyRootMotion(true);
            _collider.enabled = false;
            _dieProgress = DieProgress();
            _animEnemyController.StartDeath();
            StartCoroutine(_dieProgress);
            _lifeBar.gameObject.SetActive(false);
            Singleton<AudioManager>.Instance.PlayExtern(GlobalConstants.Audio.RobotDeath, _audioSource, false);
            GameObject particles = Singleton<PoolsManager>.Instance.Pull(_enemyParticleController.gameObject, false, true);
            Vector3 particlesPosition = transform.position;
            // The pulled particles are placed one unit above the enemy.
            particlesPosition.y++;
            particles.transform.position = particlesPosition;
            particles.GetComponent<ParticlesEnemyController>().Play();

            UpdateLevelManagerData();
            Singleton<LevelManager>.Instance.CheckUnlockAchievement();
            _currentState = State.DYING;
        }

        private void UpdateLevelManagerData()
        {
            switch (_type)
            {
                case Type.NORMAL:
                    Singleton<LevelManager>.Instance.NumberNormalEnemiesEliminated++;
                    break;
                case Type.FAST:
                    Singleton<LevelManager>.Instance.NumberFastEnemiesEliminated++;
                    break;
                case Type.HEAVY:
                    Singleton<LevelManager>.Instance.NumberHeavyEnemiesEliminated++;
                    break;
            }
            EnemyData enemyData = Singleton<EnemySpawnerManager>.Instance.EnemiesData.GetData(_type);
            Singleton<LevelManager>.Instance.Score += enemyData.Score;
        }

        /// <summary>
        /// Checks every 0.1 seconds whether the death animation has finished. Once it has, it
        /// broadcasts OnEnemyDie with this enemy as sender, stops the animator and sets DEAD.
        /// </summary>
        private IEnumerator DieProgress()
        {
            while (true)
            {
                if (_animEnemyController.CheckDieFinish())
                {
                    MessageWrapper message = new MessageWrapper();
                    Singleton<EventsManager>.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnEnemyDie, this, message);
                    _animEnemyController.Stop();
                    _currentState = State.DEAD;
                }
                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// Every enemy gets every hit broadcast. The cast expects a MessageWrapperFloatGameObject,
        /// and only the enemy whose GameObject matches takes FloatValue as damage.
        /// </summary>
        private void OnEnemyHit(MonoBehaviour sender, MessageWrapper e)
        {
            MessageWrapperFloatGameObject message = (MessageWrapperFloatGameObject)e;
            if (message.MessageGameObject == gameObject)
            {
                Damage(message.FloatValue);
            }
        }

        /// <summary>
        /// A grenade kills at any life value. Enemies already DYING or DEAD are skipped, so Die and
        /// the score update do not run for them again.
        /// </summary>
        private void OnPlayerThrowGrenade(MonoBehaviour sender, MessageWrapper e)
        {
            if (_currentState == State.DYING || _currentState == State.DEAD)
            {
                return;
            }
            _life = 0f;
            _lifeBar.UpdateLife(_life);
            Die();
        }

        
    }
}
