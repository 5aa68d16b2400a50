/*
 * Holds three inspector-set EnemyData entries and maps an enemy Type to one of them for
 * EnemyController's stats and scoring.
 */
using Game.Utils;
using System;
using UnityEngine;

namespace Game.Enemies
{
    [Serializable]
    public class EnemiesData {
        [SerializeField]
        private EnemyData _normal;
        [SerializeField]
        private EnemyData _fast;
        [SerializeField]
        private EnemyData _heavy;

        public EnemyData GetData(Type type)
        {
            switch (type)
            {
                case Type.NORMAL:
                    return _normal;
                case Type.FAST:
                    return _fast;
                case Type.HEAVY:
                    return _heavy;
                // Any Type other than the three listed returns null.
                default:
                    return null;
            }
        }
    }
}
