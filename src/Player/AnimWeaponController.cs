/*
 * Drives the weapon's Animator through two bool parameters, Shooting and Reloading, and direct
 * Play calls on named states. The Reloading bool works as a lock. While it is set, the shooting
 * calls only update their flag. Only StopReloading clears it and plays ReloadOUT.
 */
using UnityEngine;

namespace Game.Player
{
	[RequireComponent (typeof(Animator))]
	public class AnimWeaponController : MonoBehaviour
	{
		//=============================================
		//	PRIVATE VARIABLES
		//=============================================
		private Animator					_animator						= null;

		//=============================================
		//	UNITY CALLBACKS
		//=============================================
		void Awake()
		{
			// RequireComponent guarantees an Animator on this object, so this lookup is not null.
			// Every method below relies on it, so none of them may be called before Awake.
			_animator = GetComponent<Animator>();
		}

		//=============================================
		//	PUBLIC METHODS
		//=============================================
		public void Init()
		{
			// Both flags are cleared before Idle plays. A Reloading flag left over from an earlier
			// use would otherwise keep StartShooting from ever playing the Shooting state.
			_animator.SetBool(GlobalConstants.Animations.Player.Params.Shooting, false);
			_animator.SetBool(GlobalConstants.Animations.Player.Params.Reloading, false);
			_animator.Play(GlobalConstants.Animations.Player.Names.Idle);
		}

		/// <summary>
		/// Shooting and stopping it set their parameter but do not cut a reload short.
		/// </summary>
		public void StartShooting()
		{
			_animator.SetBool(GlobalConstants.Animations.Player.Params.Shooting, true);

			// The Shooting flag above is set even during a reload, so the animator still holds the
			// wish to shoot when the reload ends.
			if(!_animator.GetBool(GlobalConstants.Animations.Player.Params.Reloading))
			{
				_animator.Play(GlobalConstants.Animations.Player.Names.Shooting);
			}
		}

		public void StopShooting()
		{
			_animator.SetBool(GlobalConstants.Animations.Player.Params.Shooting, false);

			if(!_animator.GetBool(GlobalConstants.Animations.Player.Params.Reloading))
			{
				_animator.Play(GlobalConstants.Animations.Player.Names.Idle);
			}
		}

		public void StartReloading()
		{
			_animator.SetBool(GlobalConstants.Animations.Player.Params.Reloading, true);
			// ReloadIN plays at once, even while the Shooting state runs.
			_animator.Play(GlobalConstants.Animations.Player.Names.ReloadIN);
		}

		public void StopReloading()
		{
			_animator.SetBool(GlobalConstants.Animations.Player.Params.Reloading, false);
			_animator.Play(GlobalConstants.Animations.Player.Names.ReloadOUT);
		}
	}
}
