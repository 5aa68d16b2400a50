/*
 * Runs a grenade cooldown in game time. Init reads the cooldown length from the selected grenades
 * in InventoryManager and clears the throw count. Throw broadcasts OnPlayerThrowGrenade, plays the
 * explosion sound, counts the throw and stores the time the next grenade is allowed. Update turns
 * the state back to READY once Time.time reaches that time. Until Init runs, the cooldown length
 * is 0 and the state is READY, the enum's first value.
 */
using UnityEngine;
using Game.Managers;
using Game.Events;

namespace Game.Player
{
	public class GrenadesController : MonoBehaviour
	{
		//=============================================
		//	PUBLIC VARIABLES
		//=============================================
		public State CurrentState
		{
			get		{ return _currentState;	}
		}

		/// <summary>
		/// Whole seconds left until the next grenade, 0 when one is ready.
		/// </summary>
		public int CurrentSeconsdsCoolDown
		{
			// Example: with a 10 s cooldown and a throw at Time.time 5, the next grenade is at 15.
			// At 7.2 this gives Ceil(7.8) = 8. Max(0) covers the frame after that time is reached
			// but before Update has switched the state.
			get		{ return _currentState == State.COOLDOWN ? Mathf.CeilToInt(Mathf.Max(0, _nextGrenadeAvaliable - Time.time)) : 0;	}
		}

		public float NextGrenadeAvaliable
		{
			get		{ return _nextGrenadeAvaliable;	}
		}

		public float SecondsCoolDown
		{
			get		{ return _secondsCoolDown;	}
		}

		public int NumberGrenadesThrown
		{
			get		{ return _numberGrenadesThrown;	}
		}

		//=============================================
		//	PRIVATE VARIABLES
		//=============================================
		// States
		private State						_currentState;

		private float						_secondsCoolDown;
		private float						_nextGrenadeAvaliable;

		private int							_numberGrenadesThrown;

		//=============================================
		//	PUBLIC ENUMS
		//=============================================
		public enum State
		{
			READY,
			COOLDOWN
		}

		//=============================================
		//	UNITY CALLBACKS
		//=============================================
		void Update()
		{
			// The check runs once per frame, so READY can come up to a frame after the cooldown
			// ends. Time.time is scaled time, so the cooldown does not advance while timeScale is
			// 0.
			if(_currentState == State.COOLDOWN && Time.time >= _nextGrenadeAvaliable)
			{
				_currentState = State.READY;
			}
		}

		//=============================================
		//	PUBLIC METHODS
		//=============================================
		public void Init()
		{
			// The length is read only here. A grenade selection changed later takes effect only at
			// the next Init.
			_secondsCoolDown = InventoryManager.Instance.SelectedGrenades.SecondsCoolDown;
			_nextGrenadeAvaliable = 0;
			_numberGrenadesThrown = 0;

			_currentState = State.READY;
		}

		/// <summary>
		/// Kills every robot through OnPlayerThrowGrenade, then cools down. Does nothing while
		/// cooling down.
		/// </summary>
		public void Throw()
		{
			if(_currentState == State.COOLDOWN)
			{
				return;
			}

			// The broadcast carries an empty MessageWrapper. Listeners learn only that a grenade
			// was thrown and which controller threw it.
			EventsManager.Instance.GetEventCenter<DefaultEventsCenter>().Broadcast(DefaultEventsCenter.OnPlayerThrowGrenade, this, new MessageWrapper());

			// Sound
			AudioManager.Instance.Play(GlobalConstants.Audio.Explosion, false, AudioManager.Line.Second);

			// Stats
			_numberGrenadesThrown++;

			// Setting this time and COOLDOWN here blocks a second Throw until Update has seen the
			// time pass.
			_nextGrenadeAvaliable = Time.time + _secondsCoolDown;
			_currentState = State.COOLDOWN;
		}
	}
}
