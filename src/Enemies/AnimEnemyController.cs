using UnityEngine;

namespace Game.Enemies
{
    /// <summary>
    /// Drives the robot's Animator: each Start method sets its parameter and plays its state.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class AnimEnemyController : MonoBehaviour
    {
        private Animator _animator;

        void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Clears the parameters and runs again, also after Stop.
        /// </summary>
        public void Init()
        {
            _animator.enabled = true;
            _animator.SetBool(GlobalConstants.Animations.Enemy.Params.Attacking, false);
            _animator.SetBool(GlobalConstants.Animations.Enemy.Params.Stun, false);
            _animator.SetBool(GlobalConstants.Animations.Enemy.Params.Death, false);
            _animator.Play(GlobalConstants.Animations.Enemy.Names.Run);
        }

        public void ApplyRootMotion(bool applyRootMotion)
        {
            _animator.applyRootMotion = applyRootMotion;
        }

        public void StartAttacking()
        {
            _animator.SetBool(GlobalConstants.Animations.Enemy.Params.Attacking, true);
            _animator.Play(GlobalConstants.Animations.Enemy.Names.Attacking);
        }

        public void StartStun()
        {
            _animator.SetBool(GlobalConstants.Animations.Enemy.Params.Stun, true);
            _animator.Play(GlobalConstants.Animations.Enemy.Names.Stun);
        }

        public void StartDeath()
        {
            _animator.SetBool(GlobalConstants.Animations.Enemy.Params.Death, true);
            _animator.Play(GlobalConstants.Animations.Enemy.Names.Death);
        }

        /// <summary>
        /// True once the Death state has played through.
        /// </summary>
        public bool CheckDieFinish()
        {
            AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
            return stateInfo.IsName(GlobalConstants.Animations.Enemy.Names.Death) && stateInfo.normalizedTime >= 1;
        }

        public void Stop()
        {
            _animator.enabled = false;
        }
    }
}
