/*
 * Holds the player's life, armor and view rotation, and links the weapon and grenade controllers.
 * Init resets the view, loads life and armor from the selected inventory items, and then
 * initializes both controllers. MoveView and the shooting methods receive input; the shooting
 * methods pass it on to the weapon. Damage arrives through the events center's player-hit event.
 * Armor absorbs a hit first and any excess spills into life; when life reaches zero, a death event
 * is broadcast and an analytics report is sent.
 */
using UnityEngine;
using Game.Utils;
using Game.Managers;
using Game.Events;
using Game.Enemies;
using Game.Player;

namespace Game.Player
{
	[RequireComponent (typeof(Camera))]
	public class PlayerController : MonoBehaviour {
		//=============================================
		//	PUBLIC ENUMS
		//=============================================
		
		//=============================================
		// PUBLIC EVENTS
		//=============================================

		//=============================================
		//	PUBLIC VARIABLES
		//=============================================
		public float Armor
		{
			get		{ return _armor;		}
		}				
		
		public float Life
		{
			get		{ return _life;		}			
		}

		public WeaponController WeaponController
		{
			get		{ return _weaponController;		}			
		}

		public GrenadesController GrenadesController
		{
			get		{ return _grenadesController;		}			
		}			
		
		// Renderer
		public Camera Camera
		{
			get		{ return _playerCamera;		}
		}

		//=============================================
		//	PUBLIC METHODS
		//=============================================

		//=============================================
		//	PRIVATE VARIABLES
		//=============================================
		//---------------------------------------------
		// SERIALIZABLEREFERENCES
		//---------------------------------------------
		[SerializeField]
		[Header("Player")]
		private WeaponController			_weaponController				= null;

		[SerializeField]
		private GrenadesController			_grenadesController				= null;		

		[SerializeField]
		[Header("Camera")]
		private Camera						_playerCamera    				= null;

		//---------------------------------------------
		// SERIALIZABLE CONFIG.
		//---------------------------------------------
		[SerializeField]
		private float						_sensibilityX					= 2;
		
		[SerializeField]
		private float						_sensibilityY					= 2;
		
		/// <summary>
		/// Despite the X in its name, this bounds the pitch (rotation about the X axis), which is
		/// kept between minus and plus this value.
		/// </summary>
		[SerializeField]
		private float						_maxXRotation					= 50;
		
		/// <summary>
		/// Bounds the yaw (rotation about the Y axis), which is kept between minus and plus this
		/// value.
		/// </summary>
		[SerializeField]
		private float						_maxYRotation					= 50;
		
		//---------------------------------------------
		// NON-SERIALIZABLE
		//---------------------------------------------		
		// States
		private State						_currentState;

		// Events
		private DefaultEventsCenter			_cachedEnemiesEventsCenter		= null;
		
		// Player Controls
		private float						_yaw							= 0;
		/// <summary>
		/// Accumulated view angles in degrees. MoveView adds input to them and clamps them before
		/// writing them to the transform.
		/// </summary>
		private float						_pitch							= 0;
		/// <summary>
		/// Armor and life keep these starting values until Init replaces them with the values of
		/// the selected inventory items.
		/// </summary>
		private float						_armor							= 100f;
		
		// Cached temporals
		private Vector3						_cachedEulerAngled				= new Vector3(0, 0, 0);

		// View
		private float _life = 100f;

		//=============================================
		//	PRIVATE ENUMS
		//=============================================
		private enum State
		{
			IDLE,
			REALOADING,
			SHOOTING
		}

		//---------------------------------------------
		//	UNITY CALLBACKS
		//---------------------------------------------

		/// <summary>
		/// Callbacks
		/// </summary>
		void OnEnable()
		{			 
			// Registers for player hits once per instance, because the cached center stays set
			// afterwards. If EventsManager does not exist yet, nothing is registered until a later
			// enable.
			if( _cachedEnemiesEventsCenter == null && EventsManager.Instance != null)
			{
				_cachedEnemiesEventsCenter = EventsManager.Instance.GetEventCenter<DefaultEventsCenter>();
				_cachedEnemiesEventsCenter.Register(DefaultEventsCenter.OnPlayerHit, OnPlayerHit);
			}
		}

		void Update()
		{
		}

		//=============================================
		//	PUBLIC METHODS
		//=============================================
		public void Init()
		{
			// Clearing the accumulated angles together with the transform makes the next MoveView
			// start from a level, forward view instead of the previous orientation.
			_yaw = 0;
			_pitch = 0;
			transform.eulerAngles = Vector3.zero;
			transform.rotation = Quaternion.identity;

			// Life and armor are reloaded from the currently selected inventory items each time
			// Init runs.
			_life = InventoryManager.Instance.SelectedHealth.Life;
			_armor = InventoryManager.Instance.SelectedArmor.Armor;
			_weaponController.Init();
			_grenadesController.Init();
		}

		public void MoveView(float x, float y)
		{	
			// Input is scaled by the sensitivities. Pitch subtracts, so positive y input gives a
			// negative X angle, which tilts the view up. Example: a sensitivity of 2 and y of 30
			// give pitch -60, which is clamped to -50.
			_yaw += _sensibilityX * x;
			_pitch -= _sensibilityY * y;
			
			if(_pitch > _maxXRotation)
			{
				_pitch = _maxXRotation; 
			}
			
			if(_pitch < -_maxXRotation) 
			{
				_pitch = -_maxXRotation;
			}
			if(_yaw > _maxYRotation)
			{
				_yaw = _maxYRotation; 
			}
			
			if(_yaw < -_maxYRotation) 
			{
				_yaw = -_maxYRotation;
			}
			
			// Z stays 0 in the cached vector, so roll is never applied.
			_cachedEulerAngled.x = _pitch;
			_cachedEulerAngled.y = _yaw;
		
			transform.eulerAngles = _cachedEulerAngled;
		}
		
		public void StartShooting()
		{			
			// SHOOTING is recorded only when the weapon accepts the request, which happens only
			// from its idle state. A press during a reload leaves this state unchanged.
			if(_weaponController.StartShooting())
			{
				_currentState = State.SHOOTING;
			}
		}
		
		public void StopShooting()
		{
			_weaponController.StopShooting ();
			// Always returns to IDLE here, even when the weapon itself is still in a reload.
			_currentState = State.IDLE;
		}

		private void Damage(EnemyController enemy, float damage)
		{						
			// Armor damage
			if(_armor > 0)
			{
				// Any remaining armor takes the whole hit, and DamageArmor passes the excess on to
				// life.
				DamageArmor(damage);
			}
			else
			// Health damage
			{
				DamageLife(damage);
			}
			
			// Death
			if(_life == 0)
			{
				// The exact zero comparison works because DamageLife sets life to exactly 0
				// instead of letting it go negative.
				Die(enemy);
			}
		}

		private void DamageArmor(float damage)
		{
			// Example: armor 30 and damage 50 give -20, so the else branch sets armor to 0 and
			// passes 20 to life. When the two values are equal, the remainder is 0 and life is
			// unchanged.
			if(_armor - damage > 0)
			{
				_armor -= damage;
			}
			else
			{
				damage = Mathf.Abs(_armor - damage);
				_armor = 0;
				DamageLife(damage);
			}
		}

		private void DamageLife(float damage)
		{
			// Life never drops below 0. Any hit that would reach or pass zero sets it to exactly
			// 0.
			if(_life - damage > 0)
			{
				_life -= damage;
			}
			else
			{
				_life = 0;
			}
		}

		private void Die(EnemyController enemy)
		{
			MessageWrapper wrapper = new MessageWrapper();

			// The death broadcast carries an empty wrapper. The analytics call then reports the
			// wave, the killing enemy's type, and the round's kill, shot and grenade counts.
			EventsManager.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnPlayerDie, this, wrapper);			
			AnalyticsManager.Instance.SendEventDead(EnemySpawnerManager.Instance.Wave,
			                                        (int) enemy.Type,
			                                        LevelManager.Instance.NumberNormalEnemiesEliminated,
			                                        LevelManager.Instance.NumberFastEnemiesEliminated,
			                                        LevelManager.Instance.NumberHeavyEnemiesEliminated,
			                                        _weaponController.NumberShots,
			                                        _grenadesController.NumberGrenadesThrown);
		}

		//=============================================
		//	EVENT HANDLERS
		//=============================================
		private void OnPlayerHit(MonoBehaviour sender, MessageWrapper e)
		{			
			// Hits after death are ignored, so Die runs only once per life. The payload must be a
			// MessageWrapperFloat that holds the damage, and the sender is the enemy that landed
			// the hit.
			if(_life > 0)
			{
				Damage(sender.GetComponent<EnemyController>(), ((MessageWrapperFloat) e).FloatValue);
			}
		}
	}
}
