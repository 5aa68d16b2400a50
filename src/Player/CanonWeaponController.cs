/*
 * Holds a weapon's serialized canon transform and exposes it read-only as CanonLocation.
 */
using UnityEngine;
using Game.Pools;
using Game.Utils;
using Game.Managers;

namespace Game.Player{
    public class CanonWeaponController : MonoBehaviour{
        [SerializeField]
        Transform _canonLocation;

        public Transform CanonLocation{
            get{ return _canonLocation; }
        }
    }
}
