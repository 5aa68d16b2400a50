/*
 * Gives other code a Reset that puts off UltimateJoystick.ResetJoystick until the end of the
 * current frame. It does this by starting a coroutine that waits for WaitForEndOfFrame. The call
 * has to go through this MonoBehaviour because that is what runs the coroutine.
 */
using UnityEngine;
using System.Collections;

namespace Game.Misc{
    [RequireComponent(typeof(UltimateJoystick))]
    public class UltimateJoystickController : MonoBehaviour {
        UltimateJoystick _ultimateJoystick;

        #region Functions
        private void Awake(){
            _ultimateJoystick = GetComponent<UltimateJoystick>();
        }

        public void Reset(){
            StartCoroutine(ResetDelay());
        }
        #endregion

        #region Corrutines
        IEnumerator ResetDelay(){
            yield return new WaitForEndOfFrame();
            _ultimateJoystick.ResetJoystick();
        }
        #endregion

    }
}
