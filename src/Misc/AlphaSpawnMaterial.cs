/*
 * Fades a skinned mesh's material in from fully transparent each time the object is enabled. Alpha
 * rises by _speed every frame until it reaches 1. Reading .material gives this renderer its own
 * material instance, so other renderers that share the material do not fade.
 */
using UnityEngine;

namespace Game.Misc{
    [RequireComponent(typeof(SkinnedMeshRenderer))]
    public class AlphaSpawnMaterial : MonoBehaviour {
        Material _image;
        Color _aux;

        [SerializeField]
        float _speed = 0.1f;

        bool _enabling;

        #region Functions
        void Awake () {
            _image = GetComponent<SkinnedMeshRenderer>().material;
            _aux = _image.color;
        }

        void OnEnable () {
            _enabling = true;
            _aux.a = 0;
            _image.color = _aux;
        }

        void Update () {
            if(_enabling){
                // The step is per frame and does not use Time.deltaTime, so with 0.1 the fade
                // takes about 10 frames whatever the frame rate.
                _aux.a += _speed;
                _image.color = _aux;
            }
            if(_image.color.a >= 1){
                _enabling = false;        
            }
        }
        #endregion

    }

}
