/*
 * Starts a round when shown, with the tutorial flag set if the tutorial manager starts a tutorial,
 * and disables the main camera while gameplay is visible. Hiding re-enables the camera.
 */
namespace Game.UI
{
    using Game.Managers;
    using Game.Utils;
    using UnityEngine;
    using UnityEngine.UI;
    using Game.Events;
	using Game.Player;

    public class GameplayScreenController : ScreenController
    {
		public override void Show()
		{
			base.Show();

			if(!TutorialManager.Instance.TryStartTutorial())
			{
				LevelManager.Instance.Init(false);
			}
			else
			{
				LevelManager.Instance.Init(true);
			}
			
			CameraManager.Instance.SetEnableMainCamera(false);
		}
		
		public override void Hide()
		{
			base.Hide ();
			
			CameraManager.Instance.SetEnableMainCamera(true);
		}
		
		public override void UpdateValues()
		{
		}
    }
}
