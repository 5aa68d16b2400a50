/*
 * Creates a scene singleton with an inspector-set pause flag that this class never reads; its
 * Update body is empty.
 */
namespace Game.Managers {
using Game.Utils;
using Game.Events;
using UnityEngine;


public class DebugManager : Singleton<DebugManager> {

	// PRIVATE ATTRIBUTES //////////////////////////////////////////////////////////////////////////
	[SerializeField]
	private bool _pause;

	// LIFECYCLE ///////////////////////////////////////////////////////////////////////////////////

	private void Awake()
	{
		base.Awake();
	}

	private void Update() {


	}
}

}
