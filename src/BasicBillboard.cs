/*
 * In Start, turns this object once to face the level manager's player controller; it does not keep
 * facing it afterwards.
 */
using UnityEngine;
using Game.Utils;
using Game.Managers;

public class BasicBillboard : MonoBehaviour {
	void Start () {
		gameObject.transform.LookAt(Singleton<LevelManager>.Instance.PlayerController.transform);
	}
}
