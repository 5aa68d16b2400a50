/*
 * Reads the on-screen joystick each frame and zeroes any axis whose size is inside its dead zone.
 * It then passes both axes to PlayerController.MoveView.
 */
using UnityEngine;

namespace Game.Player{
    [RequireComponent(typeof(PlayerController))]
    public class InputPlayerController : MonoBehaviour{
        [SerializeField]
        UltimateJoystick _ultimateJoystick;

        [SerializeField]
        float _xDeadZone = 0.05f;
        [SerializeField]
        float _yDeadZone = 0.05f;

        PlayerController _playerController;

        float _x;
        float _y;


        #region Functions
        private void OnEnable(){
        }

        void Start () {
            _playerController = GetComponent<PlayerController>();
        }

        void Update(){
            // Example with dead zone 0.05: x = 0.03 becomes 0, while x = 0.2 is passed unchanged.
            // Values are not rescaled, so the output jumps from 0 to just over 0.05.
            _x = Mathf.Abs(_ultimateJoystick.GetPosition().x) > _xDeadZone? _ultimateJoystick.GetPosition().x : 0;
            _y = Mathf.Abs(_ultimateJoystick.GetPosition().y) > _yDeadZone? _ultimateJoystick.GetPosition().y : 0;
            _playerController.MoveView(_x, _y);



        }
        #endregion
    }
}
