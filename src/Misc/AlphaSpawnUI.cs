/*
 * Fades a UI Image in from fully transparent each time the object is enabled. Alpha rises by
 * _speed every frame until it reaches 1, and the color's RGB keeps the value read in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Managers;

namespace Game.Misc{
    [RequireComponent(typeof(Image))]
    public class AlphaSpawnUI : MonoBehaviour{
        Image _image;
        Color _aux;

        [SerializeField]
        float _speed = 0.01f;

        bool _enabling;

        #region Functions
        void Awake () {
            _image = GetComponent<Image>();
            _aux = _image.color;
        }

        void OnEnable () {
            _enabling = true;
            _aux.a = 0;
            _image.color = _aux;
        }

        void Update () {
            if(_enabling){
                // The step is per frame, not time-scaled, so with 0.01 the fade takes about 100
                // frames; at 30 fps that is about 3.3 s.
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
