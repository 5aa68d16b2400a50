/*
 * Turns UI pointer input into three events: one on press, one on release, and a held event once
 * the pointer has stayed down for 0.1 s.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI
{		
	public class ButtonHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{					
		//=============================================
		//	PUBLIC EVENTS
		//=============================================
		public event Action OnButtonDown;

		public event Action OnButtonPressed;
	
		public event Action OnButtonUp;

		//=============================================
		// PUBLIC METHODS
		//=============================================
		public void OnPointerDown(PointerEventData eventData)
		{											
			if (OnButtonDown != null)
			{
				OnButtonDown ();
			}
			
	        _currentState = State.DOWN;
		}
		
		public void OnPointerUp(PointerEventData eventData)
		{			
			// Resetting the held time here is what stops the repeated pressed events.
			_pressingTime = 0;

			if (OnButtonUp != null)
			{
				OnButtonUp ();
			}

	        _currentState = State.IDLE;
		}

		//=============================================
		//	PRIVATE VARIABLES
		//=============================================
		//---------------------------------------------
		// NON-SERIALIZABLES
		//---------------------------------------------
		// Enums
		private enum State
		{
			IDLE,
			DOWN,
			PRESSEING
		}

		// States
		private State _currentState = State.IDLE;

		// Cached variables
		private static readonly float _timeThreshold 		= 0.1f;
		private float _pressingTime;

		//=============================================
		//	UNITY METHODS
		//=============================================
		void Update ()
		{
			if(_currentState == State.DOWN)
			{
				// Time accumulates only in DOWN, so it stops growing after the switch to
				// PRESSEING.
				_pressingTime += Time.deltaTime;
			}

			// Once the held time reaches 0.1 s, OnButtonPressed fires every frame until release.
			// The time stays at or above the threshold after the state changes, and only
			// OnPointerUp resets it to 0.
			if(_pressingTime >= _timeThreshold)
			{
				// Pressing
				if (OnButtonPressed != null)
				{					
					OnButtonPressed ();
				}                
                
                _currentState = State.PRESSEING;
			}
		}		
	}
}
