/*
 * Draws the in-game HUD every frame from LevelManager's player: ammo count, magazine or reload
 * fill, grenade cooldown, life and armor sliders, and score. Show sets the slider maximums from
 * the player's current life and armor, and resets the fills, the hit overlays and the joystick. A
 * player-hit event makes two side overlays fully opaque, and UpdateLife fades them out again.
 * Start wires the shoot and grenade buttons directly to the player controller.
 */
namespace Game.UI
{
	using Game.Managers;
	using Game.Player;
	using Game.Utils;	
	using Game.Events;
	using UnityEngine;
	using UnityEngine.UI;
	using Game.Misc;
	
    public class HUDScreenController : ScreenController {	
		//=============================================
		// PUBLIC METHODS
		//=============================================
		public override void Show()
		{
			base.Show ();

			// The slider maximums take the player's life and armor at the moment Show runs.
			this._life.maxValue = LevelManager.Instance.PlayerController.Life;			
			this._armor.maxValue 	= LevelManager.Instance.PlayerController.Armor;
			this._weaponIcon.sprite = InventoryManager.Instance.SelectedWeapon.Sprite;
			this._grenadesIcon.sprite = InventoryManager.Instance.SelectedGrenades.Sprite;
			_bulletsImage.fillAmount = 1;
			_grenadesImage.fillAmount = 1;

			// aux keeps whatever colour it last held, so only its alpha is forced to 0 to hide
			// both overlays.
			aux.a = 0;
			_deathLeft.color = aux;
			_deathRight.color = aux;

			_ultimateJoystickController.Reset();
		}
		
		public override void Hide()
		{
			base.Hide ();
		}
		
		private void Update()
		{
			UpdateValues();
		}			
		
		public override void UpdateValues()
		{		
			UpdateWeapon();

			UpdateGrenades();

			UpdateLife();

			UpdateArmor();

			UpdateScore();
		}

		private void UpdateWeapon()
		{
			// Bullets			
			this._bullets.text = LevelManager.Instance.PlayerController.WeaponController.Bullets.ToString ();
			
			// Update Bullets UI
			if(LevelManager.Instance.PlayerController.WeaponController.CurrentState == WeaponController.State.RELOADING ||
			   LevelManager.Instance.PlayerController.WeaponController.CurrentState == WeaponController.State.RELOADINGSHOOTING)
			{
				// The reload fill grows from 0 to 1 over the reload. Example: with a 2 s reload
				// and 1.5 s remaining, the fill is 1 - 0.75 = 0.25.
				_bulletsImage.fillAmount = 1 - (LevelManager.Instance.PlayerController.WeaponController.ReloadTimeFinish - Time.time) / LevelManager.Instance.PlayerController.WeaponController.ReloadTime;
			}
			else
			{
				// The cast avoids integer division: 15 of 20 bullets gives 0.75 instead of 0.
				_bulletsImage.fillAmount = (float) LevelManager.Instance.PlayerController.WeaponController.Bullets / LevelManager.Instance.PlayerController.WeaponController.MaxBullets;	
			}
		}

		private void UpdateGrenades()
		{
			// Grenades			
			if(LevelManager.Instance.PlayerController.GrenadesController.CurrentSeconsdsCoolDown == 0)
			{
				this._grenades.text = "Ready!";				
			}
			else
			{
				this._grenades.text = LevelManager.Instance.PlayerController.GrenadesController.CurrentSeconsdsCoolDown.ToString () + "s";
			}
			
			// Update Grenades UI
			if(LevelManager.Instance.PlayerController.GrenadesController.CurrentState == GrenadesController.State.COOLDOWN)
			{
				// Uses the same progress formula as the reload fill, with the grenade cooldown
				// length in place of the reload time.
				_grenadesImage.fillAmount = 1 - (LevelManager.Instance.PlayerController.GrenadesController.NextGrenadeAvaliable - Time.time) / LevelManager.Instance.PlayerController.GrenadesController.SecondsCoolDown;
			}
			else
			{
				_grenadesImage.fillAmount = 1f;
			}
		}

		/// <summary>
		/// Alpha removed from each overlay per frame, so the fade depends on the frame rate: 0.1
		/// takes about 10 frames from fully opaque.
		/// </summary>
		[SerializeField]
		private float _deathResetSpeed		= 0.1f;

		private void UpdateLife()
		{
			// Health			
			this._life.value     = LevelManager.Instance.PlayerController.Life;			

			// Death
			if(_deathLeft.color.a > 0 || _deathRight.color.a > 0)
			{
				// Image.color returns a copy, so each overlay's colour is copied, faded, clamped
				// to the 0 to 1 range and then written back.
				aux = _deathLeft.color;			
				aux.a -= _deathResetSpeed;					                
				aux.a = Mathf.Clamp(aux.a, 0, 1);
				_deathLeft.color = aux;

				aux = _deathRight.color;			
				aux.a -= _deathResetSpeed;					                
				aux.a = Mathf.Clamp(aux.a, 0, 1);
				_deathRight.color = aux;
			}
		}

		private void UpdateArmor()
		{
			// Armor			
			this._armor.value = LevelManager.Instance.PlayerController.Armor;			
		}

		private void UpdateScore()
		{
			// Score			
			this._score.text = LevelManager.Instance.Score.ToString ();
		}
		
		//=============================================
		// PUBLIC METHODS
		//=============================================
		public void StartShooting()
		{
			LevelManager.Instance.PlayerController.StartShooting();
		}
		
		public void StopShooting()
		{
			LevelManager.Instance.PlayerController.StopShooting();
		}
		
		public void ThrowGrenade()
		{
			LevelManager.Instance.PlayerController.GrenadesController.Throw();
		}
		
		//=============================================
		// SERIALIZABLES REFERENCES
		//=============================================
		[Header ("View")]
		[SerializeField]
		private Slider 								_armor 					= null;		
		
		[SerializeField]
		private Slider 								_life 					= null;
		
		[SerializeField]
		private Text 								_bullets 				= null;

		[SerializeField]
		private Image 								_bulletsImage			= null;
		
		[SerializeField]
		private Image 								_weaponIcon				= null;
		
		[SerializeField]
		private Text 								_grenades 				= null;		

		[SerializeField]
		private Image 								_grenadesImage			= null;
		
		[SerializeField]
		private Image 								_grenadesIcon			= null;

		[SerializeField]
		private Image 								_deathLeft				= null;

		[SerializeField]
		private Image 								_deathRight				= null;

		[SerializeField]
		private Text 								_score					= null;

		[Header ("Handlers")]
		[SerializeField]
		private ButtonHandler 						_shoot					= null;
		
		[SerializeField]
		private ButtonHandler 						_grenade				= null;

		[SerializeField]
		private UltimateJoystickController			_ultimateJoystickController = null;

		//=============================================
		// CACHED
		//=============================================		
		// Events
		private DefaultEventsCenter					_cachedEnemiesEventsCenter			= null;

		// Cached temporals
		private Color								aux;

		//=============================================
		// UNITY METHODS
		//=============================================
		// Called once!
		void Awake()
		{
			// The cached colour starts as opaque white. Later code changes only its alpha or
			// copies an overlay's colour into it.
			aux = new Color();
			aux.r = 1;
			aux.g = 1;
			aux.b = 1;
			aux.a = 1;
		}
		
		/// <summary>
		/// Callbacks
		/// </summary>
		void OnEnable()
		{			 
			// OnDisable clears the cache, so registration is redone on each enable and hits flash
			// the overlays only while the HUD is active.
			if( _cachedEnemiesEventsCenter == null && EventsManager.Instance != null)
			{
				_cachedEnemiesEventsCenter = EventsManager.Instance.GetEventCenter<DefaultEventsCenter>();
				_cachedEnemiesEventsCenter.Register(DefaultEventsCenter.OnPlayerHit, OnPlayerHit);
			}	
			
			// Refreshes every widget as soon as the screen becomes active.
			UpdateValues();
		}
		
		void OnDisable()
		{
			if( _cachedEnemiesEventsCenter != null && EventsManager.Instance != null)
			{
				_cachedEnemiesEventsCenter.UnRegister(DefaultEventsCenter.OnPlayerHit, OnPlayerHit);
				_cachedEnemiesEventsCenter = null;
			}	
		}
		
		// First frame		
		void Start()
		{						
			// The buttons are bound to the PlayerController and GrenadesController that
			// LevelManager holds when Start runs. These bindings are made only once.
			this._shoot.OnButtonDown += LevelManager.Instance.PlayerController.StartShooting;            
            this._shoot.OnButtonUp   += LevelManager.Instance.PlayerController.StopShooting;
			
			this._grenade.OnButtonDown   += LevelManager.Instance.PlayerController.GrenadesController.Throw;			
		}			
		
		//=============================================
		// EVENT HANDLERS
		//=============================================
		private void OnPlayerHit(MonoBehaviour sender, MessageWrapper e)
		{
			// Any hit makes both overlays fully opaque, and the fade in UpdateLife then takes them
			// back to transparent.
			aux.a = 1;
			_deathLeft.color = aux;
			_deathRight.color = aux;
		}
	}
}
