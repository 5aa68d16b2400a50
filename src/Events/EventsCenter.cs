/*
 * Maps event names to MessageWrapper handler lists. Register creates a slot the first time a name
 * is used, while UnRegister, UnRegisterAll and Broadcast do nothing for an unknown name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Events {
	public class EventsCenter
    {
		protected Dictionary<string, MessageWrapper> _eventMessages;

		public EventsCenter(){
			_eventMessages = new Dictionary<string, MessageWrapper>();
		}

		public void Register(string _event, EventHandlerSignature function){
			if(!_eventMessages.ContainsKey(_event))
            {
				_eventMessages.Add(_event, new MessageWrapper());
            }
			_eventMessages[_event].Register(function);
		}
		public void UnRegister(string _event, EventHandlerSignature function){
            if(_eventMessages.ContainsKey(_event))
            {
                _eventMessages[_event].UnRegister(function);
            }
		}
			
		public void UnRegisterAll(string _event){
            if(_eventMessages.ContainsKey(_event))
            {
                _eventMessages[_event].UnRegisterAll();
            }
        }

		/// <summary>
		/// The caller's message object goes to the handlers as the payload; the stored wrapper only
		/// supplies the handler list.
		/// </summary>
		public void Broadcast(string _event, MonoBehaviour sender, MessageWrapper message){
            if(_eventMessages.ContainsKey(_event))
            {
                _eventMessages[_event].Broadcast (sender, message);
            }
		}
	}
}
