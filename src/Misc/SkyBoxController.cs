/*
 * Spins the scene skybox by adding _speed to its "_Rotation" shader float in every LateUpdate,
 * wrapping back to 0 at 360. RenderSettings.skybox is read once in Awake, and OnApplicationQuit
 * sets the rotation back to 0.
 */
using UnityEngine;

namespace Game.Misc{
    public class SkyBoxController : MonoBehaviour {
        Material _skybox;

        float _auxRotation;

        [SerializeField]
        float _speed = 0.1f;

        #region Functions
        private void Awake(){
            _skybox = RenderSettings.skybox;
        }

        void LateUpdate(){
            _auxRotation = _skybox.GetFloat("_Rotation");
            // The wrap is checked before the add, so the stored value can go past 360 by up to
            // _speed for one frame.
            if(_auxRotation >= 360f){
                _auxRotation = 0f;
            }
            _auxRotation += _speed;
            _skybox.SetFloat("_Rotation", _auxRotation);
        }

        private void OnApplicationQuit(){
            _skybox.SetFloat("_Rotation", 0);
        }

        #endregion
    }
}
