/*
 * Singleton that runs an Action after a delay in seconds. The delay runs as a coroutine on this
 * object, so the call does not happen if the object is turned off or destroyed first.
 */
using UnityEngine;
using System.Collections;
using Game.Utils;
using System;

namespace Game.Managers{
    public class UtilsManager : Singleton<UtilsManager>{
        public void ExecuteDelay(Action function , float time = 0){
            StartCoroutine(DelayCoroutine(function, time));
        }

        #region Corroutines
        IEnumerator DelayCoroutine(Action function, float time){
            // Even a delay of 0 yields once before the call; a null action is skipped.
            yield return new WaitForSeconds(time);
            if(function != null){
                function();
            }
        }
        #endregion
    }
}
