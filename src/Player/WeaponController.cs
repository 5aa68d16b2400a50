/*
 * Runs the player's gun as a state machine driven from Update. StartShooting and StopShooting move
 * it between idle and shooting, or between the two reload states. While shooting, Update fires at
 * most one shot per frame, limited by the DPS rate, and starts a timed reload when the magazine is
 * empty. Each shot casts a ray from the player camera through the screen centre and broadcasts the
 * damage and the hit object as an enemy-hit event. Init loads the selected inventory weapon's
 * stats and resets ammo and counters.
 */
using UnityEngine;
using Game.Managers;
using Game.Events;

namespace Game.Player
{
	public class WeaponController : MonoBehaviour
	{
		//=============================================
		//	PUBLIC VARIABLES
		//=============================================
		public State CurrentState
		{
			get		{ return _currentState;	}
		}			
		
		public AnimWeaponController AnimWeaponController
		{
			get		{ return _animWeaponController;			}			
		}

		public int MaxBullets
		{
			get		{ return _maxBullets;			}			
		}

		public int Bullets
		{
			get		{ return _bullets;			}			
		}
		
		public int NumberShots
		{
			get		{ return _numberShots;			}			
		}	

		public float ReloadTime
		{
			get		{ return _reloadTime;			}			
		}
		
		public float DPS
		{
			get		{ return _DPS;			}			
		}			
		
		public float ReloadTimeFinish
		{
			get		{ return _reloadTimeFinish;			}			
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
		private ParticlesWeaponController 	_particlesWeaponController				= null;
		
		[SerializeField]			
		private AnimWeaponController 		_animWeaponController					= null;
		
		[SerializeField]			
		private AudioWeaponController 		_audioWeaponController					= null;
		
		//---------------------------------------------
		// SERIALIZABLE CONFIG.
		//---------------------------------------------	
		private int							_maxBullets								= 20;

		/// <summary>
		/// Reload length in seconds. It is 0 until Init copies the selected weapon's value.
		/// </summary>
		private float						_reloadTime;

		/// <summary>
		/// Shots per second. The gap between shots is 1 / DPS, so a value of 4 gives 0.25 s.
		/// </summary>
		private float						_DPS									= 1;

		private float						_damage									= 50f;

		private float						_shootRange								= 100f;

		//---------------------------------------------
		// NON-SERIALIZABLE
		//---------------------------------------------	
		// States		
		private State						_currentState;
		
		//RAYCAST
		private Ray							_ray;	
		private RaycastHit					_hit;			
		
		private Vector3						_center;
		
		/// <summary>
		/// Time.time at which the current reload completes. The HUD also reads it to draw reload
		/// progress.
		/// </summary>
		private float						_reloadTimeFinish;
		/// <summary>
		/// Earliest Time.time at which the next shot may fire.
		/// </summary>
		private float						_nextShotAvaliable;

		private int							_bullets;
		private int							_numberShots;
		
		//=============================================
		//	PUBLIC ENUMS
		//=============================================
		public enum State
		{
			IDLE,
			SHOOTING,
			/// <summary>
			/// Reloading while the trigger is still held. When the reload ends, shooting resumes
			/// without a new press.
			/// </summary>
			RELOADINGSHOOTING,
			/// <summary>
			/// Reloading after the trigger was released. The reload still completes and then
			/// returns to IDLE.
			/// </summary>
			RELOADING
		}
		
		//=============================================
		//	UNITY CALLBACKS
		//=============================================
		void Start ()
		{
			// Centro de la pantalla
			_center 		= new Vector3(Screen.width / 2, Screen.height / 2, 0);
		}
		
		void Update()
		{
			switch (_currentState)
			{
				case State.SHOOTING:			
					// An empty magazine starts a reload instead of firing. The trigger is still
					// held, so the state becomes RELOADINGSHOOTING.
					if(_bullets == 0)
					{							
						_reloadTimeFinish = Time.time + _reloadTime;
						
						// Animator
						_animWeaponController.StartReloading ();
						
						// Sound
						_audioWeaponController.Play(GlobalConstants.Audio.Reload);
						
						_currentState =  State.RELOADINGSHOOTING;
					}
					else if(_bullets > 0 && Time.time >= _nextShotAvaliable)
					{
						// Stats
						_numberShots++;

						// Sustrae la bala
						_bullets--;

						// The ray passes through the centre computed in Start with integer
						// division; a 1080x1920 screen gives (540, 960).
						_ray = LevelManager.Instance.PlayerController.Camera.ScreenPointToRay(_center);
						
						// Lanzamos el rayo
						if(Physics.Raycast(_ray, out _hit, _shootRange))
						{								
							// The broadcast is sent for any collider within range, not only for
							// enemies.
							MessageWrapperFloatGameObject wrapper = new MessageWrapperFloatGameObject(_damage, _hit.collider.gameObject);

							EventsManager.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnEnemyHit, this, wrapper);
						}
						
						// Example: a DPS of 4 blocks the next shot for 0.25 s. A DPS of 0 gives an
						// infinite delay, so no further shot fires.
						_nextShotAvaliable = Time.time + (1 / _DPS);

						// Sound
						_audioWeaponController.Play(GlobalConstants.Audio.Bullet);
                        
                        // Effects
                        GameObject go = PoolsManager.Instance.Pull(_particlesWeaponController.gameObject, false, true);
                        go.GetComponent<ParticlesWeaponController>().Play();						
					}
					break;				
				case State.RELOADINGSHOOTING:							
					// The whole magazine refills at once after the finish time, and the state
					// returns to SHOOTING while the trigger is still held.
					if(Time.time > _reloadTimeFinish)
					{
						_bullets = _maxBullets;
						
						_animWeaponController.StopReloading ();

						_currentState = State.SHOOTING;
					}
					break;
				case State.RELOADING:							
					if(Time.time > _reloadTimeFinish)
					{
						_bullets = _maxBullets;
						
						_animWeaponController.StopReloading ();				
						
						_currentState = State.IDLE;
					}
					break;
			}			        
		}	
		
		//=============================================
		//	PUBLIC METHODS
		//=============================================					
		public void Init()
		{
			// Default stats
			_maxBullets = InventoryManager.Instance.SelectedWeapon.MaxBullets;
			_reloadTime = InventoryManager.Instance.SelectedWeapon.ReloadTime;
			_DPS = InventoryManager.Instance.SelectedWeapon.DPS;
			_damage = InventoryManager.Instance.SelectedWeapon.Damage;

			// Apears in game
			InventoryManager.Instance.WeaponNormal.Graphics.gameObject.SetActive(false);
			InventoryManager.Instance.WeaponAd.Graphics.gameObject.SetActive(false);
			InventoryManager.Instance.WeaponInApp.Graphics.gameObject.SetActive(false);
			// The selected weapon is shown after all three variants are hidden, so it stays
			// visible even when it is one of them.
			InventoryManager.Instance.SelectedWeapon.Graphics.gameObject.SetActive(true);

			_bullets = _maxBullets;
			// A next-shot time of zero lets the first shot fire on the first shooting frame.
			_nextShotAvaliable = 0;
			_numberShots = 0;

			// States
			_animWeaponController.Init();
			_currentState = State.IDLE;
		}
		
		public bool StartShooting()
		{						
			// The shooting animation starts on every press, whatever the state. Only the state
			// change and the return value depend on the state.
			_animWeaponController.StartShooting ();
			
			// Returns true only from IDLE. A press during a reload turns RELOADING into
			// RELOADINGSHOOTING, so firing resumes when the reload ends, but it still returns
			// false. A press while already shooting also returns false.
			if(_currentState == State.IDLE)
			{
				_currentState =  State.SHOOTING;
				return true;
			}
			else if(_currentState == State.RELOADING)
			{
				_animWeaponController.StartReloading ();
				
				_currentState =  State.RELOADINGSHOOTING;
				return false;
			}
			return false;
		}
		
		public bool StopShooting()
		{		
			_animWeaponController.StopShooting ();
			
			// A release during a reload keeps the reload running by turning RELOADINGSHOOTING into
			// RELOADING. True is returned only when leaving SHOOTING.
			if(_currentState == State.SHOOTING)
			{
				_currentState =  State.IDLE;				
				return true;
			}
			else if(_currentState == State.RELOADINGSHOOTING)
			{					
				_currentState = State.RELOADING;				
				return false;
			}
			return false;
		}	
	}
}
