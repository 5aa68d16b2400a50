/*
 * Holds at most one EventsCenter per type, and Awake adds the default center that other managers
 * fetch in their Start. Lookups compare exact runtime types, so a subclass does not match its base
 * type. A type that was never added gives null.
 */
namespace Game.Managers {

using Game.Events;
using Game.Utils;
using System.Collections.Generic;

public class EventsManager : Singleton<EventsManager> {

	private List<EventsCenter> _eventCenters;

	private void Awake()
	{
		base.Awake();

		_eventCenters = new List<EventsCenter> ();

		AddEventCenter<DefaultEventsCenter> ();

	}

	public void AddEventCenter<T>() where T : EventsCenter, new() {

		for (int i = 0; i < _eventCenters.Count; i++) {
			if (_eventCenters [i].GetType () == typeof(T)) {

				return;

			}
		}

		_eventCenters.Add (new T ());

	}

	public T GetEventCenter<T>() where T : EventsCenter {

		for (int i = 0; i < _eventCenters.Count; i++) {
			if (_eventCenters [i].GetType () == typeof(T)) {

				return (T)_eventCenters [i];

			}
		}

		return default(T);

	}


}

}
