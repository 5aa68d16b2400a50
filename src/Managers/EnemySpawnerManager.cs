/*
 * Spawns waves of pooled enemies against a points budget, using a state machine in Update. Init
 * resets the budget, unlocks the first spawn points, subscribes to enemy deaths and enters
 * WAITING. After the wave delay, SPAWNING pulls one enemy per interval and subtracts its cost
 * until the budget reaches zero. WAITING_ENEMY_DIE then waits for the spawned list to empty, and
 * finishing the wave grows the budget, shortens the interval and unlocks points. Init must run
 * after Start has cached the events center.
 */
namespace Game.Managers {

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Game.Utils;
using Game.Events;
using Game.Enemies;

public class EnemySpawnerManager : Singleton<EnemySpawnerManager> {

	private enum State {
		IDLE,
		WAITING,
		SPAWNING,
		WAITING_ENEMY_DIE
	}

	// PRIVATE ATTRIBUTES //////////////////////////////////////////////////////////////////////////
	[HeaderAttribute("References")]
	[SerializeField]
	private EnemyController _normal;
	[SerializeField]
	private EnemyController _fast;
	[SerializeField]
	private EnemyController _heavy;
	[SerializeField]
	private GameObject[] _spawnPoints;

	[HeaderAttribute("Data")]
	[SerializeField]
	private EnemiesData _enemiesData;

	// PRIVATE ATTRIBUTES //////////////////////////////////////////////////////////////////////////
	private State _currentState;

	/// <summary>
	/// Holds spawn point indices in unlock order; UnlockSpawnPoint takes them from the front.
	/// </summary>
	private Queue<int> _spawnPointsRoute;
	private List<GameObject> _avaliableSpawnPoints;

	private List<GameObject> _spawnedEnemies;

	/// <summary>
	/// Created once and then kept, so later Init calls draw from the same generator.
	/// </summary>
	private System.Random seed;

	private DefaultEventsCenter _cachedEnemiesEventsCenter;

	private float _nextEnemySpawn;
	private float _nextWaveSpawn;
	private float _currentEnemySpawnTime;

	private int _points;
	private int _maxPoints;

	private int _wave;

	[HeaderAttribute("Spawn")]
	[SerializeField]
	private int _initialSpawnPointsUnlocked = 1;
	[SerializeField]
	private int _spawnPointsUnlockIncreasePerWave = 1;
	[SerializeField]
	private float _spawnPointRadio = 15;

	[HeaderAttribute("Points")]
	[SerializeField]
	private int _initialPoints = 10;
	[SerializeField]
	private int _pointsIncreasePerWave = 2;

	[HeaderAttribute("Time")]
	[SerializeField]
	private float _maxSpawnTime = 3.0f;
	[SerializeField]
	private float _minSpawnTime = 0.5f;
	[SerializeField]
	private float _reductionSpawnTime = 0.5f;
	[SerializeField]
	private float _timeBetweenWaves = 5.0f;


	// PROPERTIES //////////////////////////////////////////////////////////////////////////////////

	public EnemiesData EnemiesData {
		get {
			return _enemiesData;
		}
	}

	public int Wave {
		get {
			return _wave;
		}
	}

	// LIFECYCLE ///////////////////////////////////////////////////////////////////////////////////

	private void Awake()
	{
		base.Awake();

		_avaliableSpawnPoints = new List<GameObject>();
		_spawnedEnemies = new List<GameObject>();
	}

	private void Start()
	{

		_cachedEnemiesEventsCenter = EventsManager.Instance.GetEventCenter<DefaultEventsCenter>();

	}

	private void Update() {

		switch(_currentState) {
		case State.WAITING:
			if (UnityEngine.Time.time > _nextWaveSpawn) {

				StartSpawnWave();

			}
			break;
		case State.SPAWNING:
			if (Time.time > _nextEnemySpawn) {

				SpawnEnemy();

			}
			break;
		case State.WAITING_ENEMY_DIE:

			// Only OnEnemyDie shrinks this list, so a wave ends once every enemy spawned in it has
			// reported its death.
			if (_spawnedEnemies.Count == 0) {

				FinishSpawnWave();

			}
			break;

		}
	}

	// PUBLIC METHODS //////////////////////////////////////////////////////////////////////////////

	public void Init() {

		_points = _initialPoints;
		_maxPoints = _initialPoints;

		_wave = 0;

		_nextWaveSpawn = Time.time + _timeBetweenWaves;

		_currentEnemySpawnTime = _maxSpawnTime;

		GenerateSpawPointUnlockRoute ();
		// With the defaults, one point is open in wave 1 and each finished wave adds one more,
		// until the route is used up.
		for (int i = 0; i < _initialSpawnPointsUnlocked; i++) {
			
			UnlockSpawnPoint ();

		}

		// Paired with the UnRegister in Stop; Init and Stop must alternate so the handler stays
		// registered once.
		_cachedEnemiesEventsCenter.Register (DefaultEventsCenter.OnEnemyDie, OnEnemyDie);

		_currentState = State.WAITING;

	}

	public void Stop() {

		GameObject enemy = null;

		for (int i = 0; i < _spawnedEnemies.Count; i++) {
			
			enemy = _spawnedEnemies [i];

			PoolsManager.Instance.Push (ref enemy);

		}

		_spawnPointsRoute.Clear ();
		_spawnedEnemies.Clear ();
		_avaliableSpawnPoints.Clear ();

		_cachedEnemiesEventsCenter.UnRegister (DefaultEventsCenter.OnEnemyDie, OnEnemyDie);

		_currentState = State.IDLE;

	}

	// PRIVATE METHODS /////////////////////////////////////////////////////////////////////////////

	private void GenerateSpawPointUnlockRoute() {

		if (seed == null) {
			
			seed = new System.Random();

		}

		_spawnPointsRoute = Game.Utils.Random.GenerateRandomExcluding (seed, 0, _spawnPoints.Length);

	}

	private void UnlockSpawnPoint() {

		if (_spawnPointsRoute.Count > 0) {

			_avaliableSpawnPoints.Add (_spawnPoints [_spawnPointsRoute.Dequeue ()]);

		}

	}

	private void SpawnEnemy() {

		EnemyController enemy = SelectEnemy ();

		GameObject enemyCloned = PoolsManager.Instance.Pull (enemy.gameObject, false, true);

		Vector3 spawnPoint = SelectSpawnPoint ();

		// Offsets x and z by 0 to _spawnPointRadio each, which places enemies in a square on the
		// positive x and z side of the point.
		spawnPoint = new Vector3 (UnityEngine.Random.Range (0, _spawnPointRadio) + spawnPoint.x, spawnPoint.y, UnityEngine.Random.Range (0, _spawnPointRadio) + spawnPoint.z);

		enemyCloned.transform.position = spawnPoint;

		_spawnedEnemies.Add (enemyCloned);

		_nextEnemySpawn = Time.time + _currentEnemySpawnTime;

		// The cost comes from the prefab's type, read before the clone was placed.
		SubstractPoints (_enemiesData.GetData (enemy.Type).Points);

	}

	private EnemyController SelectEnemy() {

		Type type = SelectType ();

		switch(type) {
		case Type.NORMAL:
			return _normal;
		case Type.FAST:
			return _fast;
		case Type.HEAVY:
			return _heavy;
		}

		return null;

	}

	private Type SelectType() {

		float selected = UnityEngine.Random.Range (0, 1.0f);

		// Choices narrow as the budget runs low: below 3 points HEAVY is excluded, and below 2
		// only NORMAL spawns.
		if (_points >= 3) {

			// This is a cumulative test. With NORMAL at 0.6 and FAST at 0.3, a roll of 0.75 passes
			// 0.6 but falls under 0.9 and gives FAST; any roll from 0.9 up gives HEAVY.
			if (selected < _enemiesData.GetData (Type.NORMAL).Probability) {
				return Type.NORMAL;
			} else if (selected < _enemiesData.GetData (Type.NORMAL).Probability + _enemiesData.GetData (Type.FAST).Probability) {
				return Type.FAST;
			} else {
				return Type.HEAVY;
			}

		} else if (_points >= 2) {
			
			if (selected < 0.5f) {
				return Type.NORMAL;
			} else {
				return Type.FAST;
			}

		} else {
			return Type.NORMAL;
		}

	}

	private Vector3 SelectSpawnPoint() {

		// The integer Range excludes its maximum, so the index stays in bounds. The list must hold
		// at least one point.
		return _avaliableSpawnPoints [UnityEngine.Random.Range (0, _avaliableSpawnPoints.Count)].transform.position;

	}

	private void SubstractPoints(int points) {

		// Clamps at zero. With 2 points left and a cost of 3, the enemy still spawns, the budget
		// becomes 0 and spawning ends.
		if (_points - points > 0) {

			_points -= points;

		} else {

			_points = 0;

		}

		if (_points == 0) {

			_currentState = State.WAITING_ENEMY_DIE;

		}


	}

	private void StartSpawnWave() {
		
		// The counter starts at 0 in Init, so the first wave reported to analytics is wave 1.
		_points = _maxPoints;
		_wave++;

		AnalyticsManager.Instance.SendEventStartGame (_wave);

		_currentState = State.SPAWNING;
		
	}

	private void FinishSpawnWave() {

		_nextWaveSpawn = Time.time + _timeBetweenWaves;

		// With the defaults, the interval drops by 0.5 each wave, from 3.0 down to 0.5, and then
		// stays there.
		if (_currentEnemySpawnTime > _minSpawnTime) {

			_currentEnemySpawnTime -= _reductionSpawnTime;

		}

		// With the defaults, the budget grows by 2 each wave: 10 in wave 1, 12 in wave 2 and 14 in
		// wave 3.
		_maxPoints += _pointsIncreasePerWave;
		_points = _maxPoints;

		for (int i = 0; i < _spawnPointsUnlockIncreasePerWave; i++) {

			UnlockSpawnPoint ();

		}

		AnalyticsManager.Instance.SendEventEndGame (_wave);

		_currentState = State.WAITING;

	}

	private void OnEnemyDie(MonoBehaviour sender, MessageWrapper e) {

		GameObject enemy = sender.gameObject;

		if (_spawnedEnemies.Contains (enemy)) {
		
			_spawnedEnemies.Remove (enemy);

		}

		// The enemy goes back to the pool even when it was not in the spawned list.
		PoolsManager.Instance.Push (ref enemy);

	}

}

}
