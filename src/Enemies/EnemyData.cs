/*
 * A serializable stat block for one enemy type, set in the inspector and exposed through getters.
 * EnemyController copies life, speed and damage on Init and adds Score on death.
 */
using System;
using UnityEngine;
namespace Game.Enemies
{    
    [Serializable]
    public class EnemyData
    {
        [SerializeField]
        private float _life = 100.0f;
        [SerializeField]
        private float _speed = 0.1f;
        [SerializeField]
        private float _damage = 10.0f;
        [SerializeField]
        private int _score = 100;
        /// <summary>
        /// This field is not serialized, so Points always returns 1.
        /// </summary>
        private int _points = 1;
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float _probability = 1.0f;

        public float Life { get { return _life; } }
        public float Speed { get { return _speed; } }
        public float Damage { get { return _damage; } }
        public int Points { get { return _points; } }
        public int Score { get { return _score; } }
        public float Probability { get { return _probability; } }
    }
}
