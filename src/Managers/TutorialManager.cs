/*
 * Singleton that runs the first-play tutorial only until it is marked done. Awake restores the
 * DONE state from PlayerPrefs. When the state is not DONE, TryStartTutorial shows the tutorial
 * screen and starts a coroutine that reveals each hint after its set delay and ends by showing
 * tap-to-continue. The coroutine never marks the tutorial done. Done must be called on its own; it
 * saves the flag so later launches skip the tutorial.
 */
using UnityEngine;
using System.Collections;
using Game.UI;
using Game.Utils;

namespace Game.Managers{
    public class TutorialManager : Singleton<TutorialManager>{
        public enum State{
            NONE,
            INPROGRESS,
            DONE
        }

        State _currentState;
        TutorialScreenController _tutorialScreenController;
        IEnumerator _tutorial;

        [SerializeField]
        float _initialTime = 1.0f;
        [SerializeField]
        float _lifeTime = 1.0f;
        [SerializeField]
        float _padTime = 1.0f;
        [SerializeField]
        float _grenadesTime = 1.0f;
        [SerializeField]
        float _shootTime = 1.0f;

        public State CurrentState{
            get{ return _currentState;}
        }

        public bool IsTutorialDone{
            get{ return _currentState == State.DONE; }
        }

        #region Awake
        private void Awake(){
            base.Awake();
            // The tutorial counts as done only if the stored int is 1. Any other value, including
            // a missing key (default 0), gives NONE.
            _currentState = PlayerPrefs.GetInt(GlobalConstants.Persistence.TutorialDone, 0) == 1 ? State.DONE : State.NONE;
        }
        #endregion

        #region StartTutorial
        /// <summary>
        /// Returns false and does nothing once the state is DONE. The check only excludes DONE, so
        /// a call while INPROGRESS shows the screen again and starts another coroutine without
        /// stopping the one already held in _tutorial.
        /// </summary>
        public bool TryStartTutorial(){
            if(_currentState != State.DONE){
                _tutorialScreenController = ScreenManager.Instance.Get<TutorialScreenController>();
                _tutorialScreenController.Show();
                _tutorial = Tutorial();
                StartCoroutine(_tutorial);
                _currentState = State.INPROGRESS;
                return true;
            }
            else{
                return false;
            }
        }
        #endregion

        public void Done(){
            _currentState = State.DONE;
            // The flag is saved straight away, so the completed state does not depend on a later
            // save.
            PlayerPrefs.SetInt(GlobalConstants.Persistence.TutorialDone, 1);
            PlayerPrefs.Save();
        }

        #region Corroutine
        /// <summary>
        /// With every delay at its default of 1 s, the hints appear at 1, 2, 3 and 4 s and
        /// tap-to-continue at 5 s. _tutorial is then cleared.
        /// </summary>
        IEnumerator Tutorial(){
            yield return new WaitForSeconds(_initialTime);
            _tutorialScreenController.ShowLifeTutorial();
            yield return new WaitForSeconds(_lifeTime);
            _tutorialScreenController.ShowPadTutorial();
            yield return new WaitForSeconds(_padTime);
            _tutorialScreenController.ShowGrenadesTutorial();
            yield return new WaitForSeconds(_grenadesTime);
            _tutorialScreenController.ShowShootTutorial();
            yield return new WaitForSeconds(_shootTime);
            _tutorialScreenController.ShowTapToContinue();
            _tutorial = null;
        }
        #endregion
    }
}
